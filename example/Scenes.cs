// Plays the engine's part: builds the two scenes in code, runs the frames and presses the buttons.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Register has to run before Application.LoadLevel, which builds a scene by calling the builder
/// stored under its name in Engine.scenes.
/// </summary>
public static class Scenes {

	public static void Register() {
		Engine.scenes["StartScene"] = () => new GameObject("menu").AddComponent<TutoLogic>();
		Engine.scenes["GameScene"] = BuildGame;
	}

	/// <summary>
	/// The parent is set before the position so that the stub's position setter stores (x, y) as an
	/// offset from the parent; under a saucer at (0, 0), a child made at (0, -5) lands at (0, -5).
	/// </summary>
	static GameObject Make(string name, float x, float y, GameObject parent = null) {
		var o = new GameObject(name);
		o.transform.parent = parent?.transform;
		o.transform.position = new Vector2(x, y);
		return o;
	}

	static void Trigger(GameObject o, float width, float height) {
		Collider2D c = o.AddComponent<Collider2D>();
		c.size = new Vector2(width, height);
		c.isTrigger = true;
	}

	static Text Label(string name, GameObject panel) => Make(name, 0, 0, panel).AddComponent<Text>();

	static void BuildGame() {
		GameObject cow = Make("cow", 0, 0);
		// Once out of the loaded objects, the cow is only a template: no step updates it, no tag
		// search finds it, and the spawners get it as spawnObject.
		Engine.objects.Remove(cow);
		cow.tag = "cow";
		cow.AddComponent<Rigidbody2D>();
		cow.AddComponent<Collider2D>();
		cow.AddComponent<AudioSource>();
		CowLogic logic = cow.AddComponent<CowLogic>();
		logic.anim = cow.AddComponent<Animator>();
		logic.walkingSpeed = 1;
		logic.runningSpeed = 2;
		logic.audio_spacin1 = new AudioClip { name = "spacing1" };
		logic.audio_spacing2 = new AudioClip { name = "spacing2" };
		logic.audio_panic = new AudioClip { name = "panic" };
		logic.audio_walking = new AudioClip { name = "walking" };
		// One spawner at x = -4 and one at x = 4, both at y = -4, the height the tests stand cows
		// at.
		foreach (float x in new[] { -4f, 4f }) {
			GameObject spawn = Make("spawn", x, -4);
			spawn.tag = "spawn";
			spawn.AddComponent<CowSpawner>().spawnObject = cow;
		}

		GameObject saucer = Make("saucer", 0, 0);
		GameScript game = saucer.AddComponent<GameScript>();
		game.MaxRounds = 3;
		game.RoundDuration = 20;
		UFOMovement ufo = saucer.AddComponent<UFOMovement>();
		ufo.Game = game;
		ufo.HorizontalSpeed = ufo.VerticalSpeed = 0.1f;
		ufo.MinPos = new Vector2(-8, 0);
		ufo.MaxPos = new Vector2(8, 2);
		// The beam is 10 high and centred 5 below the saucer, so with the saucer at y 0 it spans y
		// -10 to 0 and reaches cows at y -4.
		GameObject beamObject = Make("beam", 0, -5, saucer);
		Trigger(beamObject, 1, 10);
		Beam beam = ufo.BeamObject = beamObject.AddComponent<Beam>();
		beam.Game = game;
		beam.MaxForce = 3;
		beam.MinDragForce = 1;
		GameObject portalObject = Make("portal", 0, 0, saucer);
		Trigger(portalObject, 1, 1);
		Portal portal = portalObject.AddComponent<Portal>();
		portal.Game = game;
		portal.BeamObject = beam;

		CameraMovement cam = Make("camera", 0, 0).AddComponent<CameraMovement>();
		cam.Follow = saucer.transform;
		cam.MinPos = new Vector2(-4, -2);
		cam.MaxPos = new Vector2(4, 2);

		game.RoundStartUI = Make("RoundStartUI", 0, 0);
		// Each panel starts hidden; its labels are children, so they count as inactive until the
		// panel is shown.
		game.RoundStartUI.SetActive(false);
		game.RoundText = Label("RoundText", game.RoundStartUI);
		game.CounterText = Label("CounterText", game.RoundStartUI);
		game.GameUI = Make("GameUI", 0, 0);
		game.GameUI.SetActive(false);
		game.ScoreText = Label("ScoreText", game.GameUI);
		game.TimeText = Label("TimeText", game.GameUI);
		game.GameEndUI = Make("GameEndUI", 0, 0);
		game.GameEndUI.SetActive(false);
		game.TotalScoreText = Label("TotalScoreText", game.GameEndUI);
	}

	/// <summary>
	/// Runs seconds of 60 frames a second with the axes and the "Pull" button held as given.
	/// </summary>
	public static void Run(float seconds, float horizontal = 0, float vertical = 0, bool pull = false) {
		// The axes and the button keep these values after Run returns, until the next Run sets
		// them.
		Input.axes["Horizontal"] = horizontal;
		Input.axes["Vertical"] = vertical;
		if (pull)
			Input.buttons.Add("Pull");
		else
			Input.buttons.Remove("Pull");
		// Rounding gives whole frames: 0.5 s is 30 steps and 1/60 s is one.
		for (int i = 0; i < Math.Round(seconds * 60); i++)
			Engine.Step(1 / 60f);
	}

	/// <summary>
	/// Presses a button that calls the named public method, with its arguments, on the loaded scene's behaviours.
	/// </summary>
	public static void Press(string method, params string[] args) {
		// The list is copied first because a called method may load a scene, which clears
		// Engine.objects during the loop. Every behaviour with a public method of that name and
		// that argument count is called, with each string converted to the parameter's type.
		foreach (MonoBehaviour b in Engine.objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList()) {
			var m = b.GetType().GetMethod(method);
			if (m != null && m.GetParameters().Length == args.Length)
				m.Invoke(b, m.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
		}
	}
}
