/*
 * Exercises the game through the example's scene builders. Each test loads a fresh scene, advances
 * it with Scenes.Run or Scenes.Press, and reads state straight from the stub's static Engine,
 * Input and Time. Because that state is static and shared, each test rebuilds its scene through
 * LoadLevel, and Place fixes cows where the beam can or cannot reach them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using State = CowLogic.CowState;

public class JobTests {

	/// <summary>
	/// xUnit makes a new instance for each test, so this reset runs before every test; timeScale is
	/// static and would otherwise carry over from the previous test.
	/// </summary>
	public JobTests() {
		Scenes.Register();
		Time.timeScale = 1;
	}

	static GameScript Game() {
		Application.LoadLevel("GameScene");
		return Find<GameScript>().Single();
	}

	/// <summary>
	/// Searches every loaded object, including hidden ones, while Cows keeps only active objects
	/// tagged cow; the template cow is in neither list, having been removed from Engine.objects.
	/// </summary>
	static T[] Find<T>() => Engine.objects.Select(o => o.GetComponent<T>()).Where(c => c != null).ToArray();

	static GameObject[] Cows() => GameObject.FindGameObjectsWithTag("cow");

	/// <summary>
	/// Stands the first cows still under the beam at these x and the rest far away.
	/// </summary>
	static GameObject[] Place(params float[] xs) {
		GameObject[] cows = Cows();
		for (int i = 0; i < cows.Length; i++) {
			// x 100 is far outside the beam, which is 1 wide, and a walking speed of 0 keeps each
			// cow where it is put.
			cows[i].transform.position = new Vector2(i < xs.Length ? xs[i] : 100, -4);
			cows[i].GetComponent<CowLogic>().walkingSpeed = 0;
		}
		return cows.Take(xs.Length).ToArray();
	}

	[Fact]
	public void MenuStartsAndQuitsTheGame() {
		Application.LoadLevel("StartScene");
		Application.quit = false;
		Scenes.Press("QuitGame");
		Assert.True(Application.quit);
		Scenes.Press("StartGame");
		Assert.Equal("GameScene", Application.loadedLevelName);
		Assert.Single(Find<GameScript>());
	}

	[Fact]
	public void RoundCountsDownPlaysAndStartsTheNext() {
		GameScript game = Game();
		Scenes.Run(0.5f);
		Assert.Equal("ROUND 1", game.RoundText.text);
		Assert.Equal("1", game.CounterText.text);
		Scenes.Run(2);
		Assert.Equal("3", game.CounterText.text);
		Scenes.Run(1);
		Assert.Equal("GO!", game.CounterText.text);
		Assert.False(game.GameUI.activeSelf);
		// The saucer may move while Horizontal is held, yet it has to be back at the origin when
		// round 2 begins.
		Scenes.Run(0.6f, 1);
		Assert.Equal(GameScript.GameState.GAMEON, game.State);
		Assert.False(game.RoundStartUI.activeSelf);
		Assert.True(game.GameUI.activeSelf);
		Assert.Equal("Score: 0", game.ScoreText.text);
		Assert.Equal("20", game.TimeText.text);
		Scenes.Run(5.5f);
		Assert.Equal("15", game.TimeText.text);
		Assert.Equal(4, Cows().Length);
		Scenes.Run(15);
		Assert.Equal(GameScript.GameState.ROUNDSTART, game.State);
		Assert.Equal("ROUND 2", game.RoundText.text);
		Assert.False(game.GameUI.activeSelf);
		Assert.Equal(new Vector3(0, 0, 0), game.transform.position);
		Assert.Equal(4 + 2 * 4, Cows().Length);
	}

	[Fact]
	public void GameEndsAfterMaxRoundsAndGoesOn() {
		GameScript game = Game();
		// A 1 s round lets all three rounds and the end fit inside the 20 s loop; the score is set
		// after the first frame, once every Start has run.
		game.RoundDuration = 1;
		Scenes.Run(1 / 60f);
		game.Score = 300;
		var rounds = new List<string>();
		for (int i = 0; i < 60 * 20; i++) {
			Scenes.Run(1 / 60f);
			if (game.RoundStartUI.activeSelf && !rounds.Contains(game.RoundText.text))
				rounds.Add(game.RoundText.text);
		}
		Assert.Equal(new[] { "ROUND 1", "ROUND 2", "ROUND 3" }, rounds);
		Assert.Equal(GameScript.GameState.GAMEEND, game.State);
		Assert.True(game.GameEndUI.activeSelf);
		Assert.Equal("300", game.TotalScoreText.text);
		Scenes.Press("PlayAgain");
		Assert.Equal("GameScene", Application.loadedLevelName);
		Assert.NotSame(game, Find<GameScript>().Single());
		Scenes.Press("MainMenu");
		Assert.Equal("StartScene", Application.loadedLevelName);
	}

	[Fact]
	public void SpawnersMakeCowsNearThem() {
		Game();
		CowSpawner spawner = Find<CowSpawner>()[0];
		spawner.spawnAtStart = true;
		spawner.startSpawnAmount = 3;
		Scenes.Run(1 / 60f);
		// Each spawner adds 2 cows and the changed one adds 3 more, giving 7; Find lists spawners
		// in build order, so this is the one at x -4, which leaves 3 + 2 cows left of 0.
		Assert.Equal(3 + 2 * 2, Cows().Length);
		Assert.All(Cows(), c => {
			Assert.Equal(-4, c.transform.position.y);
			Assert.InRange(Mathf.Abs(c.transform.position.x), 3, 5);
		});
		Assert.Equal(3 + 2, Cows().Count(c => c.transform.position.x < 0));
		spawner.SpawnCow();
		Assert.Equal(spawner.transform.position, Cows().Last().transform.position);
	}

	[Fact]
	public void SaucerFliesOnlyInPlayWithinBounds() {
		GameScript game = Game();
		Scenes.Run(1, 1, 1);
		Assert.Equal(new Vector3(0, 0, 0), game.transform.position);
		Scenes.Run(3.5f);
		// Worked through: 30 frames at speed 0.1 give x = 30 × 0.5 × 0.1 = 1.5 and y = 3, which is
		// held to the upper bound 2; then 120 frames at -1 bring x to -10.5 and y below 0, which
		// are held to (-8, 0).
		Scenes.Run(0.5f, 0.5f, 1);
		Assert.Equal(1.5f, game.transform.position.x, 3);
		Assert.Equal(2, game.transform.position.y);
		Scenes.Run(2, -1, -1);
		Assert.Equal(new Vector3(-8, 0, 0), game.transform.position);
	}

	[Fact]
	public void BeamPullsItsCowsInEntryOrder() {
		Game();
		Scenes.Run(1);
		GameObject[] cows = Place(0.5f, -0.5f, 0.8f);
		Beam beam = Find<Beam>().Single();
		beam.MinDragForce = 2.6f;
		Scenes.Run(1, 0, 0, true);
		// During the countdown the beam already lists the cows in the order they entered, but none
		// of them is lifted.
		Assert.Equal(cows, beam.GetBeamObjects());
		Assert.All(cows, c => Assert.Equal(0, c.GetComponent<Rigidbody2D>().velocity.y));
		Scenes.Run(3.2f);
		Scenes.Run(1 / 60f, 0, 0, true);
		Rigidbody2D[] bodies = cows.Select(c => c.GetComponent<Rigidbody2D>()).ToArray();
		// velocity × 60 reads back the force from this one frame: 3 for the first cow, then 3 ×
		// 0.85 = 2.55 and 2.55 × 0.85 = 2.1675.
		Assert.Equal(3, bodies[0].velocity.y * 60, 3);
		Assert.Equal(2.55f, bodies[1].velocity.y * 60, 3);
		Assert.Equal(2.1675f, bodies[2].velocity.y * 60, 3);
		Assert.True(bodies[0].angularVelocity > 0);
		Assert.Equal(0, cows[0].transform.position.x);
		Assert.Equal(-0.5f, cows[1].transform.position.x);
		cows[2].transform.position = new Vector2(5, -4);
		// x 5 moves the third cow out of the beam, so the exit event on the next frame drops it
		// from the list.
		Scenes.Run(1 / 60f);
		Assert.Equal(cows.Take(2), beam.GetBeamObjects());
	}

	[Fact]
	public void PortalTakesBeamedCowsForPoints() {
		GameScript game = Game();
		Scenes.Run(4.5f);
		GameObject cow = Place(0.5f)[0];
		var rock = new GameObject("rock");
		rock.AddComponent<Collider2D>();
		Beam beam = Find<Beam>().Single();
		// The rock's collider is not a trigger and overlaps both the beam and the portal at the
		// origin, yet it must not be taken.
		for (int i = 0; i < 300 && Engine.objects.Contains(cow); i++)
			Scenes.Run(1 / 60f, 0, 0, true);
		Assert.DoesNotContain(cow, Engine.objects);
		Assert.DoesNotContain(cow, beam.GetBeamObjects());
		Assert.Equal(100, game.Score);
		Assert.Contains(rock, Engine.objects);
	}

	[Fact]
	public void CowStatesFollowTheirTimers() {
		Game().RoundDuration = 1000;
		Scenes.Run(0.1f);
		CowLogic cow = Cows()[0].GetComponent<CowLogic>();
		var next = new HashSet<(State, State)>();
		State last = cow.currentState;
		// The starting state is taken to have begun with a 4 s timer, so the time already spent is
		// 4 minus what remains.
		float since = 4 - cow.currentStateTimer;
		for (int i = 0; i < 60 * 600; i++) {
			float x = cow.transform.position.x, timer = cow.currentStateTimer;
			Scenes.Run(1 / 60f);
			since += Time.deltaTime;
			// A timer that rises marks a new state; the time spent in the state that was left must
			// be 5, 4 or 3 s, chosen by that state's enum value.
			if (cow.currentStateTimer > timer) {
				Assert.Equal(new[] { 5f, 4, 3 }[(int)last], since, 0.05f);
				next.Add((last, cow.currentState));
				(last, since) = (cow.currentState, 0);
			}
			bool left = cow.currentDirection == CowLogic.CowDirection.Left;
			if (cow.currentState == State.Walking) {
				Assert.Equal(left ? -1 : 1, cow.transform.localScale.x);
				// At walkingSpeed 1 a walking cow moves 1/60 per frame, and the sign of
				// localScale.x shows its direction.
				Assert.Equal(left ? -1 / 60f : 1 / 60f, cow.transform.position.x - x, 4);
			}
			Assert.Equal(cow.currentState == State.Walking ? 1 : cow.currentState == State.Sleeping ? 2 : 0, cow.anim.GetInteger("cowstate"));
			Assert.Equal(cow.currentState == State.Walking ? "walking" : "spacing1", cow.audio.clip.name);
		}
		Assert.Equal(new[] { (State.Sleeping, State.Spacing), (State.Spacing, State.Sleeping), (State.Spacing, State.Spacing), (State.Spacing, State.Walking), (State.Walking, State.Spacing) },
			next.OrderBy(p => p.ToString()));
	}

	[Fact]
	public void TiltAndLockMakeCowsPanic() {
		Game();
		Scenes.Run(0.1f);
		CowLogic cow = Place(100)[0].GetComponent<CowLogic>();
		cow.transform.rotation.eulerAngles.z = -2;
		Scenes.Run(1 / 60f);
		Assert.Equal(State.Panicking, cow.currentState);
		Assert.Equal(0, cow.anim.GetInteger("cowstate"));
		Assert.Equal("panic", cow.audio.clip.name);
		Scenes.Run(1);
		// After 1 s of panic the timer reads about 4; locking sets it to 5 and holds it there for
		// the 10 s that follow.
		Assert.Equal(4, cow.currentStateTimer, 0.05f);
		cow.transform.rotation.eulerAngles.z = 0;
		cow.setLockedPanicState(true);
		Scenes.Run(10);
		Assert.Equal(State.Panicking, cow.currentState);
		Assert.Equal(5, cow.currentStateTimer);
		cow.setLockedPanicState(false);
		// Unlocking ends the panic at once in Spacing; a second unlock 1 s later leaves the
		// Spacing timer running, at about 3.
		Assert.Equal(State.Spacing, cow.currentState);
		Assert.Equal("spacing1", cow.audio.clip.name);
		Scenes.Run(1);
		cow.setLockedPanicState(false);
		Assert.Equal(3, cow.currentStateTimer, 0.05f);
	}

	[Fact]
	public void CameraFollowsTheSaucerWithinBounds() {
		GameScript game = Game();
		CameraMovement cam = Find<CameraMovement>().Single();
		game.transform.position = new Vector2(2, 1);
		Scenes.Run(1 / 60f);
		// The camera takes the saucer's x and y clamped to its bounds, so (7, 3) becomes (4, 2),
		// and it stays at z -1.
		Assert.Equal(new Vector3(2, 1, -1), cam.transform.position);
		game.transform.position = new Vector2(7, 3);
		Scenes.Run(1 / 60f);
		Assert.Equal(new Vector3(4, 2, -1), cam.transform.position);
		game.transform.position = new Vector2(-7, -3);
		Scenes.Run(1 / 60f);
		Assert.Equal(new Vector3(-4, -2, -1), cam.transform.position);
	}
}
