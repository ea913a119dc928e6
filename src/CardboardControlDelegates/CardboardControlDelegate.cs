/*
 * Declares a callback type that receives only the sending object and returns nothing.
 */
namespace CardboardControlDelegates {
    public delegate void CardboardControlDelegate(object sender);
}
