/*
 * Checks terrain heights and obstruction marks, how far keys move the player, the camera and
 * structure heights, and right-click walking across a grid. Every test first resets the shared
 * scene, then steps it before asserting, because placement happens only once the scene is stepped.
 * The walking tests share helpers: Centre and Cell convert between 2-unit grid cells and world
 * positions, Walker builds the scene with a player already turned by a key walk, and Map hands
 * back the live obstruction map so a test can block cells before it clicks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class GroundTests {
	[Fact]
	public void TerrainInterpolatesItsGridAndMarksHighCellsObstructed () {
		TerrainGenerator terrain = Play.NewScene();
		terrain.ObstructionHeight = 5;
		Scene.Step();
		// Cell (i, j) has its centre at (-9.5 + i, -9.5 + j).
		float a = terrain.getHeight(-9.5f, -9.5f), b = terrain.getHeight(-8.5f, -9.5f);
		// A point halfway between two neighbouring centres gets the mean of their heights, so
		// heights are interpolated linearly between cells.
		Assert.Equal((a + b) / 2, terrain.getHeight(-9f, -9.5f), 4);
		// A point far outside the 20 x 20 grid gets the corner cell's height, so lookups clamp to
		// the edge.
		Assert.Equal(a, terrain.getHeight(-30f, -30f), 4);
		int[,] map = terrain.GetObstructionMap();
		int obstructed = 0;
		for (int i = 0; i < 20; i++) {
			for (int j = 0; j < 20; j++) {
				bool high = terrain.getHeight(-9.5f + i, -9.5f + j) > 5;
				Assert.Equal(high ? -1 : 0, map[i, j]);
				if (high) obstructed++;
			}
		}
		// Requires at least one obstructed cell and at least one free cell, so both branches of
		// the loop are exercised.
		Assert.InRange(obstructed, 1, 399);
		// (-10, -10) is the outer edge of the corner cell, whose centre is at -9.5.
		Assert.Equal(-10f, terrain.GetStartCorner().x);
		Assert.Equal(-10f, terrain.GetStartCorner().y);
	}

	[Fact]
	public void PlayerWalksWithTheKeysAndFacesWhereItGoes () {
		Play.NewScene();
		GameObject player = GameScene.Player(new Vector3(0, 1, 0));
		Scene.Step();
		Vector3 start = player.transform.position;
		Scene.Step(1);
		// With no key held, a full second leaves the player where it was.
		Assert.Equal(start, player.transform.position);
		Input.SetKey(KeyCode.W, true);
		Scene.Step(1);
		// W held for one second moves 10 along +x (10 units/s) and turns the player to face +x.
		Assert.Equal(start + new Vector3(10, 0, 0), player.transform.position);
		Assert.Equal(new Vector3(1, 0, 0), player.transform.forward);
		Input.SetKey(KeyCode.W, false);
		Input.SetKey(KeyCode.LeftArrow, true);
		Scene.Step(0.5f);
		// LeftArrow for half a second adds 5 on z at the same 10 units/s.
		Assert.Equal(start + new Vector3(10, 0, 5), player.transform.position);
	}

	[Fact]
	public void CameraStaysTwentyAboveTheGround () {
		Play.NewScene();
		GameObject camera = GameScene.MainCamera(new Vector3(3, 50, -2));
		Scene.Step();
		Assert.Equal(Play.Ground(3, -2) + 20, camera.transform.position.y, 4);
		camera.transform.position = new Vector3(-7, 0, 8);
		Scene.Step();
		// The camera is pulled to 20 above the ground from a start 50 high and again from a start
		// at 0.
		Assert.Equal(Play.Ground(-7, 8) + 20, camera.transform.position.y, 4);
	}

	[Fact]
	public void StructureStandsThreeAboveTheGround () {
		Play.NewScene();
		GameObject structure = GameScene.Structure(new Vector3(4, 0, -6));
		Scene.Step();
		Assert.Equal(Play.Ground(4, -6) + 3, structure.transform.position.y, 4);
	}

	// A 20 x 20 grid of 2-unit cells: the walker stops within 1 unit of a centre, inside that cell.
	static Vector3 Centre (int i, int j) {
		// Cell i spans -20 + 2i to -18 + 2i, so i = 0 gives a centre at -19 and i = 5 a centre at
		// -9.
		return new Vector3(-19 + 2 * i, 2, -19 + 2 * j);
	}

	static string Cell (Vector3 position) {
		// Inverse of Centre: x = -9 gives (11) / 2 = 5.5, which truncates to cell 5.
		return (int) ((position.x + 20) / 2) + "," + (int) ((position.z + 20) / 2);
	}

	/** The example's player in cell (5, 5) of an unobstructed grid, turned to +x by a key walk. */
	static GameObject Walker () {
		Scene.Reset();
		// A threshold of 100 leaves every cell unobstructed before a test blocks its own cells.
		GameScene.Terrain(20, 40).ObstructionHeight = 100;
		// Starts at -9.5; 0.1 s at 10 units/s ends at -8.5, still inside cell 5, which spans -10
		// to -8.
		GameObject walker = GameScene.Player(Centre(5, 5) - new Vector3(0.5f, 0, 0));
		Input.SetKey(KeyCode.W, true);
		Scene.Step(0.1f);
		Input.SetKey(KeyCode.W, false);
		return walker;
	}

	static int[,] Map () {
		return ((TerrainGenerator) GameObject.Find("Terrain").GetComponent("TerrainGenerator")).GetObstructionMap();
	}

	[Fact]
	public void RightClickWalksThePathCellByCellAroundAnObstruction () {
		GameObject walker = Walker();
		// Blocks the cell straight between the walker at (5, 5) and the target at (7, 5), after
		// Walker has built the scene.
		Map()[6, 5] = -1;
		Play.Click(1, Centre(7, 5));
		List<string> cells = new List<string>();
		float closest = float.MaxValue;
		for (int n = 0; n < 100; n++) {
			Scene.Step();
			cells.Add(Cell(walker.transform.position));
			closest = Math.Min(closest, Vector3.Distance(walker.transform.position, Centre(6, 5)));
		}
		// The path's first cell is beside the obstruction; cutting straight to the second crosses it.
		Assert.True(cells.Contains("6,4") || cells.Contains("6,6"), string.Join(" ", cells));
		// Staying more than 0.5 from the blocked centre shows that the walker never cut through
		// that cell.
		Assert.True(closest > 0.5f, "came within " + closest + " of the obstructed centre");
		Assert.Equal("7,5", cells[cells.Count - 1]);
	}

	[Fact]
	public void RightClickOnANeighbourMovesOntoItAndAnObstructedCellCannotBeReached () {
		GameObject walker = Walker();
		Play.Click(1, Centre(6, 6));
		Scene.Step(1);
		Assert.Equal("6,6", Cell(walker.transform.position));

		Map()[8, 8] = -1;
		Vector3 before = walker.transform.position;
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try {
			Play.Click(1, Centre(8, 8));
			Scene.Step(1);
		} finally {
			Console.SetOut(console);
		}
		Assert.Contains("Can not reach!", output.ToString());
		// The unreachable click must leave the walker exactly where it stood.
		Assert.Equal(before, walker.transform.position);
	}
}
