/*
 * Feeds the example program four typed console commands and checks what it prints: four status
 * lines, a "cannot read" message for "jump", and the player, time, portal, snakes and bullets
 * fields of those lines.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ExampleTests {
	static float PlayerX (string status) {
		// Skips the eight characters of "player=(" and reads up to the next comma, so
		// "player=(12.5,0,3)" yields 12.5.
		int at = status.IndexOf("player=(") + 8;
		return float.Parse(status.Substring(at, status.IndexOf(',', at) - at), System.Globalization.CultureInfo.InvariantCulture);
	}

	[Fact]
	public void GameStartsAndPlaysFromTypedInput () {
		StringWriter output = new StringWriter();
		TextReader input = Console.In;
		TextWriter console = Console.Out;
		Console.SetIn(new StringReader("key W 1\njump\nwait 4\nmouse 0 500 300 0.5\n"));
		Console.SetOut(output);
		try {
			Program.Main();
		} finally {
			// Restored in finally so a failing Main still leaves the real console for later tests.
			Console.SetIn(input);
			Console.SetOut(console);
		}
		string[] statuses = Array.FindAll(output.ToString().Split('\n'), line => line.StartsWith("t="));
		Assert.Equal(4, statuses.Length);
		Assert.Contains("cannot read: jump", output.ToString());
		Assert.Equal(PlayerX(statuses[0]) + 10, PlayerX(statuses[1]), 3);
		Assert.StartsWith("t=5.02 ", statuses[2]);
		Assert.Contains("portal=400", statuses[2]);
		Assert.DoesNotContain(" snakes=0 ", statuses[2]);
		Assert.Matches("bullets=[1-9]", statuses[3]);
	}
}
