/*
 * xUnit tests that build the example's scene with Scene.build, play it through Engine.Frame and
 * check what the scripts in src/ do to objects, static counters, printed output and analytics
 * hits. Each test begins with load, which quits what the previous test left and builds a fresh
 * scene, so tests share no objects. Static values such as the scoring counters, Time.time and
 * PlayerPrefs do carry over, so times and counts are compared as differences. Collisions are fed
 * by SendMessage, and time moves in 0.1 s frames unless a test gives another step.
 */
using System.IO;
using System.Linq;
using CardboardControlDelegates;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Program;

// The engine's state is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test for each thing the scripts do, each on the example's scene.
public class GameTests {
	// Ends the last scene, builds the example's scene anew and plays its first frame.
	static void load(bool intro = false) {
		// Quit destroys every object an earlier test left; Time.time is not reset, so tests
		// measure time from their own start.
		Application.Quit();
		SceneManager.sceneBuilder = Scene.build;
		splashSequence.playedIntro = !intro;
		Scene.build(0);
		// One frame so every Start has run: the round timer already reads 60 − 0.1 = 59.9.
		Engine.Frame(0.1f);
	}

	// Plays frames until done, ten seconds at most; returns the time.
	static float until(System.Func<bool> done) {
		// 100 frames of 0.1 s make the ten-second cap; done is checked before each frame, so a
		// condition already true plays none. The absolute time is returned, so callers subtract an
		// earlier reading.
		for (int frame = 0; frame < 100 && !done(); frame++) {
			Engine.Frame(0.1f);
		}
		return Time.time;
	}

	// Over a second of frames, shown only in the first half of each second.
	static void blinks(System.Func<bool> shown) {
		for (int frame = 0; frame < 10; frame++) {
			Engine.Frame(0.1f);
			// Time.time % 1 below 0.5 is the first half of a second: 12.3 expects shown, 12.7
			// hidden.
			Assert.Equal(Time.time % 1f < 0.5f, shown());
		}
	}

	static GameObject find(string name) {
		return GameObject.Find(name);
	}

	static void hit(GameObject target, float speed) {
		target.SendMessage("OnCollisionEnter", new Collision(new Vector3(0, 0, speed)));
	}

	// A scoring hit kills 6 times in 10: hits until it does.
	static void kill(GameObject target) {
		// The 60-hit cap ends the loop if the target never dies; death is read from its renderer
		// being turned off.
		for (int i = 0; i < 60 && target.GetComponent<MeshRenderer>().enabled; i++) {
			hit(target, 10f);
		}
	}

	[Fact]
	public void hardHitScoresOnceAndCountsItsTag() {
		load();
		// Counters are static, so they are read first and checked as increases.
		int blocks = scoring.numBlocks, cars = scoring.numCars, helicopters = scoring.numHelicopters, tanks = scoring.numTanks;
		GameObject block2 = find("block2");
		// Speed 1 is a soft hit: the body gets gravity but nothing scores.
		hit(block2, 1f);
		Assert.True(block2.GetComponent<Rigidbody>().useGravity);
		Assert.Equal(0, scoring.score);

		GameObject block1 = find("block1");
		hit(block1, 10f);
		// A second hard hit on the same block adds nothing, so the score stays 1.
		hit(block1, 10f);
		Assert.Equal(1, scoring.score);
		Assert.Equal("1", text("text_HUDscore"));
		foreach (string name in new[] { "car", "police", "helicopter", "tank" }) {
			hit(find(name), 10f);
		}
		// Four hits add two to numCars: the police hit counts as a car.
		Assert.Equal((blocks + 1, cars + 2, helicopters + 1, tanks + 1), (scoring.numBlocks, scoring.numCars, scoring.numHelicopters, scoring.numTanks));

		// After time up a hard hit still raises score to 6, but the HUD keeps showing 5.
		DinoCharacterController.timeRemaining = 0;
		hit(block2, 10f);
		Assert.Equal(6, scoring.score);
		Assert.Equal("5", text("text_HUDscore"));
	}

	[Fact]
	public void dyingBlockExplodesHidesAndGoes() {
		load();
		TextWriter console = System.Console.Out;
		StringWriter output = new StringWriter();
		// Console output is captured to see the line AudioSource.PlayOneShot prints, and restored
		// before the asserts.
		System.Console.SetOut(output);
		GameObject block1 = find("block1");
		kill(block1);
		System.Console.SetOut(console);
		Assert.Contains("block1 plays crash", output.ToString());
		GameObject explosion = find("explosion");
		Assert.Same(block1.GetComponent<MeshRenderer>().material, explosion.GetComponent<ParticleSystemRenderer>().material);
		Assert.Equal(block1.transform.position, explosion.transform.position);
		Assert.False(block1.GetComponent<MeshRenderer>().enabled);
		Assert.False(block1.GetComponent<Collider>().enabled);
		// The dead block stays 0.4 s and is gone by 0.6 s.
		play(0.4f);
		Assert.Same(block1, find("block1"));
		play(0.2f);
		Assert.Null(find("block1"));

		// Moving block2 to y = −2 scores it with no collision, raising the score from 1 to 2.
		find("block2").transform.position = new Vector3(0, -2, 0);
		Engine.Frame(0.1f);
		Assert.Equal(2, scoring.score);

		GameObject car = find("car");
		car.GetComponent<AudioSource>().Play();
		// At time up a car whose sound was playing is stopped and made kinematic.
		DinoCharacterController.timeRemaining = 0;
		Engine.Frame(0.1f);
		Assert.True(car.GetComponent<Rigidbody>().isKinematic);
		Assert.False(car.GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void dyingEnemyRespawnsAtItsSpawnSpot() {
		load();
		GameObject helicopter = find("helicopter");
		kill(helicopter);
		// 0.6 s after the kill a new helicopter stands 0.1 to 1 units from the spawn point (20, 5,
		// 0), visible and without gravity, and keeps moving.
		play(0.6f);
		GameObject clone = find("helicopter");
		Assert.NotNull(clone);
		Assert.NotSame(helicopter, clone);
		Assert.InRange(Vector3.Distance(new Vector3(20, 5, 0), clone.transform.position), 0.1f, 1f);
		Assert.False(clone.GetComponent<Rigidbody>().useGravity);
		Assert.True(clone.GetComponent<MeshRenderer>().enabled);
		Vector3 respawned = clone.transform.position;
		play(1f);
		Assert.NotEqual(respawned, clone.transform.position);
	}

	[Fact]
	public void enemiesChaseThenCircleAndStopAtTimeUp() {
		load();
		Transform police = find("police").transform, character = find("Character").transform;
		police.position = new Vector3(0, 0, 30);
		// A half-second frame moves the police from z = 30 to 29.5 toward the Character at the
		// origin: 1 unit per second.
		Engine.Frame(0.5f);
		Assert.Equal(new Vector3(0, 0, 29.5f), police.position);

		// At 9.9 units it circles instead: the distance stays 9.9 and, by RotateAround, x = 9.9 ·
		// sin θ, so x from 0.8 to 0.9 is a turn of about 5 degrees.
		police.position = new Vector3(0, 0, 9.9f);
		Engine.Frame(0.5f);
		Assert.Equal(9.9f, Vector3.Distance(police.position, character.position), 3);
		Assert.InRange(System.Math.Abs(police.position.x), 0.8f, 0.9f);

		DinoCharacterController.timeRemaining = 0;
		Vector3 stopped = police.position;
		Engine.Frame(0.5f);
		Assert.Equal(stopped, police.position);
	}

	[Fact]
	public void cityGroupIsActiveOnlyNearTheCharacter() {
		load();
		GameObject group = find("cityGroup").transform.GetChild(0).gameObject;
		Transform character = find("Character").transform;
		Assert.False(group.activeSelf);
		// z = 100 is 50 units from the group at z = 150 and turns it on; z = 300 is 150 away and
		// turns it off.
		character.position = new Vector3(0, 0, 100);
		Engine.Frame(0.1f);
		Assert.True(group.activeSelf);
		character.position = new Vector3(0, 0, 300);
		Engine.Frame(0.1f);
		Assert.False(group.activeSelf);
	}

	[Fact]
	public void explosionGoesWhenItsParticlesDie() {
		load();
		ParticleSystem prefab = find("block1").GetComponent<block>().explosionParticles;
		// A copy of the inactive template, made active; its ParticleSystem is made new here, so it
		// lives one second from now: there at 0.5 s, gone at 1.1 s.
		GameObject explosion = UnityEngine.Object.Instantiate(prefab, Vector3.up, default).gameObject;
		play(0.5f);
		Assert.Same(explosion, find("explosion"));
		play(0.6f);
		Assert.Null(find("explosion"));
	}

	[Fact]
	public void roundEndsAndTheTriggerStartsANewOne() {
		load(intro: true);
		GameObject character = find("Character");
		CardboardControlDelegate trigger = character.GetComponent<DinoCharacterController>().onTrigger;
		// During the round the trigger does nothing, as canRestart is still false.
		trigger(null);
		Engine.Frame(0.1f);
		Assert.False(DinoCharacterController.reloading);
		Assert.Same(character, find("Character"));

		hit(find("block1"), 10f);
		play(60f);
		Assert.True(DinoCharacterController.canRestart);
		trigger(null);
		// reloading is set at once; the reload waits for the end of the next frame.
		Assert.True(DinoCharacterController.reloading);
		play(0.2f);
		Assert.NotSame(character, find("Character"));
		// Of the two frames the first reloads and the second runs the new Start and one Update: 60
		// − 0.1 = 59.9.
		Assert.Equal(59.9f, DinoCharacterController.timeRemaining, 3);
		Assert.False(DinoCharacterController.canRestart);
		// The new results panel starts inactive, so Find misses it.
		Assert.Null(find("resultsPanel"));
		Assert.Equal((0, 0), (scoring.score, scoring.numBlocks));
		Assert.False(find("intro").GetComponent<splashSequence>().screens.activeSelf);
	}

	[Fact]
	public void resultsShowTotalsThenBlinkingPromptThenLoading() {
		load();
		hit(find("tank"), 10f);
		// 0.05 s left ends the round in the first of two frames.
		DinoCharacterController.timeRemaining = 0.05f;
		play(0.2f);
		// The tank hit gives score 1; each stats text reads "x " and its counter.
		Assert.Equal("1", text("text_score"));
		foreach ((string name, int count) in new[] { ("Block", scoring.numBlocks), ("Car", scoring.numCars), ("Helicopter", scoring.numHelicopters), ("Tank", scoring.numTanks) }) {
			Assert.Equal("x " + count, text("text_stats" + name));
		}
		Text restart = find("text_restart").GetComponent<Text>();
		Assert.Equal("Trigger to restart!", restart.text);
		blinks(() => restart.enabled);
		find("Character").GetComponent<DinoCharacterController>().onTrigger(null);
		Engine.Frame(0.1f);
		// After the trigger the prompt reads Loading ... and stays shown.
		Assert.Equal("Loading ...", restart.text);
		Assert.True(restart.enabled);
	}

	[Fact]
	public void eachStartCountsAndOptOutSendsNothing() {
		load();
		// PlayerPrefs lasts between runs, so the session count is compared with its first reading;
		// each load adds one.
		int count = PlayerPrefs.GetInt("sessionCount", 0);
		load();
		Assert.Equal(count + 1, PlayerPrefs.GetInt("sessionCount", 0));
		GoogleAnalyticsV3 ga = find("analytics").GetComponent<GoogleAnalyticsV3>();
		Assert.Contains("Event Session/Count/Start/" + (count + 1), ga.hits);
		Application.Quit();
		Assert.Single(ga.hits, "Event Session/Event/Quit/1");
		Assert.Single(ga.hits, "StopSession");

		// With analyticsOn at 0 no hit is sent, yet the session count still rises; the setting is
		// put back to 1 before the asserts, so a failing assert leaves it on.
		PlayerPrefs.SetInt("analyticsOn", 0);
		load();
		ga = find("analytics").GetComponent<GoogleAnalyticsV3>();
		Application.Quit();
		PlayerPrefs.SetInt("analyticsOn", 1);
		Assert.Empty(ga.hits);
		Assert.Equal(count + 2, PlayerPrefs.GetInt("sessionCount", 0));
	}

	[Fact]
	public void sessionStartsOnceLogsWholeSecondsAndEndsOnce() {
		load();
		GoogleAnalyticsV3 ga = find("analytics").GetComponent<GoogleAnalyticsV3>();
		analyticsController analytics = find("analytics").GetComponent<analyticsController>();
		analytics.startSession(99);
		string[] started = { "StartSession", "Event Session/Count/Start/" + PlayerPrefs.GetInt("sessionCount", 0), "Event Session/Device/" + SystemInfo.deviceModel + "/1" };
		Assert.Equal(started, ga.hits);

		// 2.9 s is logged as 2: whole seconds, rounded down.
		analytics.logStateTime("intro", "round", 2.9f);
		Assert.Equal("Timing State Times/intro/round/2", ga.hits.Last());
		play(2.5f);
		// After 2.5 s the length is logged as 2; the second endSession and the later logEvent send
		// nothing.
		analytics.endSession();
		analytics.endSession();
		analytics.logEvent("late");
		Assert.Equal(new[] { "Timing Session/Timing/Length/2", "StopSession" }, ga.hits.Skip(4));

		// A controller on an object without GoogleAnalyticsV3 adds nothing to these hits.
		new GameObject("bare").AddComponent<analyticsController>().startSession(1);
		Assert.Equal(6, ga.hits.Count);
	}

	[Fact]
	public void introFadesTheLogoThenShowsTitleAndStartText() {
		load(intro: true);
		float start = Time.time;
		GameObject screens = find("intro").GetComponent<splashSequence>().screens;
		Material logo = screens.transform.GetChild(1).GetComponent<Renderer>().material, title = screens.transform.GetChild(2).GetComponent<Renderer>().material;
		GameObject startText = screens.transform.GetChild(3).gameObject;
		Assert.True(screens.activeSelf);
		Assert.False(startText.activeSelf);

		// Fading starts 3 to 3.35 s after load; its first frame gives alpha 1 − sin(0.1 · π/2) and
		// 0.4 s later 1 − sin(0.5 · π/2), so the fade value grows 0.1 per 0.1 s frame.
		float fading = until(() => logo.color.a < 1f);
		Assert.InRange(fading - start, 3f, 3.35f);
		Assert.Equal(1f - System.Math.Sin(0.1 * System.Math.PI / 2), logo.color.a, 3);
		play(0.4f);
		Assert.Equal(1f - System.Math.Sin(0.5 * System.Math.PI / 2), logo.color.a, 3);

		AudioSource music = find("intro").GetComponent<AudioSource>();
		// About 2 s after fading starts the title is fully shown with music playing, and about 3 s
		// later playedIntro turns true.
		float shown = until(() => title.color.a == 1f);
		Assert.InRange(shown - fading, 1.85f, 2.15f);
		Assert.True(music.isPlaying);
		Assert.False(splashSequence.playedIntro);
		float played = until(() => splashSequence.playedIntro);
		Assert.InRange(played - shown, 2.95f, 3.05f);
		Assert.Equal(Time.time % 1f < 0.5f, startText.activeSelf);
		blinks(() => startText.activeSelf);
	}
}
