/*
 * Runs the game from the console: it registers the scenes, loads the start scene and prints it.
 * Each later line either runs frames, when its first word is a number of seconds (optionally
 * followed by the horizontal and vertical axes and "pull"), or presses the first word as a method
 * name with the other words as arguments. The scene is printed again after each line.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

Scenes.Register();
Application.LoadLevel("StartScene");
Show();
string line;
while (!Application.quit && (line = Console.ReadLine()) != null) {
	string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	if (words.Length == 0)
		continue;
	// Numbers parse with the invariant culture, so "1.5 -1 0 pull" runs 90 frames with Horizontal
	// -1 and Pull held; axes that are left out become 0.
	float[] numbers = words.Take(3).Select(w => float.TryParse(w, CultureInfo.InvariantCulture, out float n) ? n : float.NaN).ToArray();
	if (!float.IsNaN(numbers[0]))
		Scenes.Run(numbers[0], numbers.ElementAtOrDefault(1), numbers.ElementAtOrDefault(2), words.Length > 3 && words[3] == "pull");
	else
		Scenes.Press(words[0], words.Skip(1).ToArray());
	Show();
}

static void Show() {
	Console.WriteLine("== " + Application.loadedLevelName);
	foreach (GameObject o in Engine.objects.Where(o => o.activeInHierarchy)) {
		Text text = o.GetComponent<Text>();
		CowLogic cow = o.GetComponent<CowLogic>();
		if (text != null)
			Console.WriteLine(o.name + ": " + text.text);
		else if (cow != null)
			Console.WriteLine($"cow {o.transform.position} {cow.currentState} cowstate {cow.anim.GetInteger("cowstate")} clip {cow.audio.clip?.name}");
		else if (o.name == "saucer" || o.name == "camera")
			Console.WriteLine(o.name + " " + o.transform.position);
	}
}
