// Stand-in for the Unity engine: animation, rendering, particles and the multiplayer network.
namespace UnityEngine {
	public enum WrapMode { Default, Once, Loop }

	public class Animation : Behaviour {
		string playing;
		public WrapMode wrapMode;

		public void Stop () { playing = null; }
		public void CrossFade (string animation) { playing = animation; }
		public bool IsPlaying (string animation) { return playing == animation; }
	}

	public class Material {
		public Color color;
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material = new Material();
	}

	public class LineRenderer : Renderer {
		Vector3[] positions = new Vector3[0];
		public float startWidth, endWidth;

		public void SetVertexCount (int count) { System.Array.Resize(ref positions, count); }
		public void SetWidth (float start, float end) { startWidth = start; endWidth = end; }
		public void SetPosition (int index, Vector3 position) { positions[index] = position; }
		public Vector3 GetPosition (int index) { return positions[index]; }
	}

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }

		public void Play (bool withChildren) { isPlaying = true; }
		public void Stop (bool withChildren) { isPlaying = false; }
	}

	public struct NetworkPlayer { }

	/// <summary>
	/// The multiplayer network without sockets: the host sets this machine's role, and what is
	/// created or destroyed over the network happens here.
	/// </summary>
	public static class Network {
		public static bool isServer;
		public static bool isClient;
		public static NetworkPlayer[] connections = new NetworkPlayer[0];

		public static Object Instantiate (Object prefab, Vector3 position, Quaternion rotation, int group) {
			return Object.Instantiate(prefab, position, rotation);
		}

		public static void Destroy (GameObject gameObject) { Object.Destroy(gameObject); }
	}

	public class NetworkView : Behaviour {
		public bool isMine = true;
	}
}
