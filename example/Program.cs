using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Plays the game from typed input, one command a line:
///   key KEYCODE SECONDS              holds a key
///   mouse BUTTON X Y SECONDS         holds a mouse button at a screen pixel (800 x 600)
///   wait SECONDS
/// After each line it prints one status line.
/// </summary>
public static class Program {
	public static void Main () {
		GameScene.Build();
		Scene.Step();
		Console.WriteLine(GameScene.Status());
		string line;
		while ((line = Console.ReadLine()) != null) {
			if (line.Trim().Length == 0) continue;
			// The camera follows the player: x and z are the player's; QuickCameraScript sets its height.
			GameObject player = GameObject.Find("Player"), camera = GameObject.FindWithTag("MainCamera");
			if (player) camera.transform.position = new Vector3(player.transform.position.x, camera.transform.position.y, player.transform.position.z);
			if (!Play(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries))) {
				Console.WriteLine("cannot read: " + line);
				continue;
			}
			Console.WriteLine(GameScene.Status());
		}
	}

	static bool Play (string[] words) {
		KeyCode key;
		int button;
		float x, y, seconds;
		if (words.Length == 3 && words[0] == "key" && Enum.TryParse(words[1], true, out key) && Number(words[2], out seconds)) {
			Input.SetKey(key, true);
			Scene.Step(seconds);
			Input.SetKey(key, false);
		} else if (words.Length == 5 && words[0] == "mouse" && int.TryParse(words[1], out button) && button >= 0 && button <= 2
				&& Number(words[2], out x) && Number(words[3], out y) && Number(words[4], out seconds)) {
			Input.mousePosition = new Vector3(x, y, 0);
			Input.SetMouseButton(button, true);
			Scene.Step(seconds);
			Input.SetMouseButton(button, false);
		} else if (words.Length == 2 && words[0] == "wait" && Number(words[1], out seconds)) {
			Scene.Step(seconds);
		} else {
			return false;
		}
		return true;
	}

	static bool Number (string word, out float value) {
		return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value) && value >= 0;
	}
}
