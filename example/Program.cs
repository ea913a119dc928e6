// The start: does the host's part for the scripts in src/. It builds the scene in code (Scene.build, which the
// tests use too), plays it by frames, feeds collisions, the trigger and quit, and prints what the scripts produce.
using System;
using CardboardControlDelegates;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scene {
	// Scene 0, built again on every reload. Art is a blank placeholder.
	public static void build(int index) {
		GameObject panel = new GameObject("resultsPanel");
		foreach (string text in new[] { "text_score", "text_statsBlock", "text_statsCar", "text_statsHelicopter", "text_statsTank", "text_restart" }) {
			child(text, panel).AddComponent<Text>();
		}
		// The panel starts inactive, and the engine runs Start and Update only on active objects,
		// so its script waits until the controller activates the panel at time up.
		panel.AddComponent<resultsPanel>();
		panel.SetActive(false);
		new GameObject("text_HUDscore").AddComponent<Text>();
		GameObject character = new GameObject("Character");
		character.AddComponent<scoring>();
		// The panel is handed over by reference: GameObject.Find skips inactive objects and could
		// not find it.
		character.AddComponent<DinoCharacterController>().resultsPanel = panel;

		GameObject screens = new GameObject("screens");
		child("cardboardInst", screens);
		child("logo", screens).AddComponent<MeshRenderer>().material = new Material();
		// The title starts fully transparent (alpha 0), the logo opaque; Main and the tests read
		// the intro's progress from these alphas.
		child("title", screens).AddComponent<MeshRenderer>().material = new Material { color = new Color(1f, 1f, 1f, 0f) };
		child("startText", screens).AddComponent<TextMesh>();
		// The screens start inactive, so Find("logo") in Main only works once splashSequence has
		// made them active.
		screens.SetActive(false);
		GameObject intro = new GameObject("intro");
		intro.AddComponent<AudioSource>();
		intro.AddComponent<splashSequence>().screens = screens;

		GameObject explosion = new GameObject("explosion");
		ParticleSystem particles = explosion.AddComponent<ParticleSystem>();
		explosion.AddComponent<ParticleSystemRenderer>();
		explosion.AddComponent<particleSelfDestruct>();
		// An inactive template: its particleSelfDestruct never runs and Find never returns it,
		// while the copies Object.Instantiate makes start active.
		explosion.SetActive(false);
		// One clip shared by all smashables; its name is what PlayOneShot prints.
		AudioClip crash = new AudioClip { name = "crash", length = 0.5f };
		smashable("block1", "block", new Vector3(3, 0, 5), particles, crash);
		smashable("block2", "block", new Vector3(-3, 0, 5), particles, crash);
		smashable("car", "car", new Vector3(5, 0, -8), particles, crash);
		// The three vehicles with enemyAI are the ones that move; blocks and the car stay put.
		smashable("police", "police", new Vector3(0, 0, 20), particles, crash).AddComponent<enemyAI>();
		smashable("helicopter", "helicopter", new Vector3(20, 5, 0), particles, crash).AddComponent<enemyAI>();
		smashable("tank", "tank", new Vector3(-20, 0, -20), particles, crash).AddComponent<enemyAI>();

		GameObject city = new GameObject("cityGroup");
		// The group sits 150 units up the z axis; its one child is later reached by index.
		city.transform.position = new Vector3(0, 0, 150);
		child("cityBlocks", city);
		city.AddComponent<citySpawner>();

		GameObject analytics = new GameObject("analytics");
		analytics.AddComponent<GoogleAnalyticsV3>();
		analytics.AddComponent<analyticsController>();
		analytics.AddComponent<saveGame>();
	}

	static GameObject child(string name, GameObject parent) {
		GameObject o = new GameObject(name);
		o.transform.parent = parent.transform;
		return o;
	}

	static GameObject smashable(string name, string tag, Vector3 position, ParticleSystem explosion, AudioClip deathSFX) {
		GameObject o = new GameObject(name) { tag = tag };
		o.transform.position = position;
		// Gravity starts off so the body stays where it is placed.
		o.AddComponent<Rigidbody>().useGravity = false;
		o.AddComponent<AudioSource>();
		o.AddComponent<MeshRenderer>().material = new Material();
		o.AddComponent<Collider>();
		block b = o.AddComponent<block>();
		b.explosionParticles = explosion;
		b.deathSFX = deathSFX;
		return o;
	}
}

public static class Program {
	static void Main() {
		SceneManager.sceneBuilder = Scene.build;
		Scene.build(0);
		// One frame runs every Start, intro included, before the logo is looked up.
		play(0.1f);
		Renderer logo = GameObject.Find("logo").GetComponent<Renderer>();
		// 34 frames of 0.1 s.
		play(3.4f);
		Console.WriteLine("intro: logo alpha " + logo.material.color.a.ToString("F2"));
		play(5f);
		Console.WriteLine("intro played: " + splashSequence.playedIntro + ", title alpha " + GameObject.Find("title").GetComponent<Renderer>().material.color.a);

		CardboardControlDelegate trigger = GameObject.Find("Character").GetComponent<DinoCharacterController>().onTrigger;
		// Time remains, so canRestart is still false from Start and the trigger does nothing:
		// "reloading False" is printed.
		trigger(null);
		Console.WriteLine("trigger during the round: reloading " + DinoCharacterController.reloading);

		// Speeds 1 and 10 are the soft and hard hits the tests also use.
		hit("block2", 1f);
		Console.WriteLine("soft hit on block2: score " + scoring.score + ", gravity on " + GameObject.Find("block2").GetComponent<Rigidbody>().useGravity);
		foreach (string name in new[] { "block1", "car", "police", "helicopter", "tank" }) {
			hit(name, 10f);
			Console.WriteLine("hard hit on " + name + ": HUD score " + text("text_HUDscore"));
		}
		play(1.5f);
		// The inactive template is never found, so this reports whether a copy still exists.
		Console.WriteLine("explosions left: " + (GameObject.Find("explosion") != null));
		foreach (string name in new[] { "police", "helicopter", "tank" }) {
			Console.WriteLine(name + " at " + GameObject.Find(name).transform.position + ", " + distance(name) + " from the Character");
		}
		play(10f);
		Console.WriteLine("10 s later the police is " + distance("police") + " from the Character");

		Transform character = GameObject.Find("Character").transform;
		// Reached by index, as Find skips the inactive child.
		GameObject cityBlocks = GameObject.Find("cityGroup").transform.GetChild(0).gameObject;
		Console.WriteLine("city group far away, active: " + cityBlocks.activeSelf);
		// 50 units from the group at z = 150.
		character.position = new Vector3(0, 0, 100);
		play(0.1f);
		Console.WriteLine("Character at " + character.position + ", city group active: " + cityBlocks.activeSelf);

		// At 0.1 s per frame a 60 s round needs about 600 frames; canRestart turns true in the
		// frame where timeRemaining reaches 0.
		while (!DinoCharacterController.canRestart) {
			play(0.1f);
		}
		play(0.5f);
		// The texts can be found only now because the panel is active; the half second before gave
		// its script frames to fill them.
		foreach (string name in new[] { "text_score", "text_statsBlock", "text_statsCar", "text_statsHelicopter", "text_statsTank" }) {
			Console.WriteLine("results " + name + ": " + text(name));
		}
		Text restart = GameObject.Find("text_restart").GetComponent<Text>();
		Console.WriteLine("results text_restart: " + restart.text + (restart.enabled ? " (shown)" : " (hidden)"));
		// The trigger sets a pending load: the next frame ends by destroying every object and
		// calling Scene.build again, and the frame after runs the new Start and one Update, giving
		// 60 − 0.1 = 59.9 s.
		trigger(null);
		play(0.1f);
		// restart still refers to the old, destroyed Text, so its last text can be read.
		Console.WriteLine("trigger: " + restart.text);
		play(0.1f);
		Console.WriteLine("new round: " + DinoCharacterController.timeRemaining.ToString("F1") + " s, score " + scoring.score + ", blocks x " + scoring.numBlocks + ", intro screens shown " + GameObject.Find("intro").GetComponent<splashSequence>().screens.activeSelf);

		// OnApplicationQuit goes to every script, then every object is destroyed.
		Application.Quit();
	}

	public static void play(float seconds) {
		// Seconds become a whole count of 0.1 s frames: 3.4 gives 34, anything under 0.05 gives
		// none.
		for (int frame = 0; frame < Math.Round(seconds * 10); frame++) {
			Engine.Frame(0.1f);
		}
	}

	static void hit(string name, float speed) {
		// The collision's relative velocity points along z with the given speed.
		GameObject.Find(name).SendMessage("OnCollisionEnter", new Collision(new Vector3(0, 0, speed)));
	}

	public static string text(string name) {
		// Throws if the object is missing or inactive.
		return GameObject.Find(name).GetComponent<Text>().text;
	}

	static string distance(string name) {
		return Vector3.Distance(GameObject.Find(name).transform.position, GameObject.Find("Character").transform.position).ToString("F1");
	}
}
