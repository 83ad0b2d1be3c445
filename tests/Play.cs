using UnityEngine;
using Xunit;

// The scene is global: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds test scenes from the example's pieces and plays them the way the host does.
/// </summary>
static class Play {
	/** An empty scene with a 20 x 20 terrain of 1-unit cells. */
	public static TerrainGenerator NewScene () {
		Scene.Reset();
		return GameScene.Terrain(20, 20);
	}

	public static float Ground (float x, float z) {
		return ((TerrainGenerator) GameObject.Find("Terrain").GetComponent("TerrainGenerator")).getHeight(x, z);
	}

	public static GameObject Spawn (GameObject template, Vector3 position) {
		return (GameObject) Object.Instantiate(template, position, Quaternion.identity);
	}

	/** An object with a collider that counts the damage sent to it. */
	public static Hurt Target (string name, string tag, Vector3 position) {
		GameObject target = new GameObject(name);
		target.tag = tag;
		target.transform.position = position;
		target.AddComponent<SphereCollider>();
		return target.AddComponent<Hurt>();
	}

	/** Presses a mouse button for one frame on the centre pixel of a camera straight above the point. */
	public static void Click (int button, Vector3 point) {
		GameObject camera = GameObject.FindWithTag("MainCamera") ?? GameScene.MainCamera(point);
		camera.transform.position = point + Vector3.up * 30;
		Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		Input.SetMouseButton(button, true);
		Scene.Step();
		Input.SetMouseButton(button, false);
	}
}

public class Hurt : MonoBehaviour {
	public float Taken;
	public int Hits;

	public void ApplyDamage (float damage) {
		Taken += damage;
		Hits++;
	}
}
