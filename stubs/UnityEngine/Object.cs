// Stand-in for the Unity engine: objects, game objects, components and scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum PrimitiveType { Sphere }

	public class Object {
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// A destroyed object counts as null.
		static bool IsNull (Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool (Object o) { return !IsNull(o); }
		public static bool operator == (Object a, Object b) {
			return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public override bool Equals (object other) { return ReferenceEquals(this, other); }
		public override int GetHashCode () { return base.GetHashCode(); }

		public static Object Instantiate (Object original) {
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			// Only a GameObject can be copied here, since any other Object fails this cast. Unity
			// also accepts a component, cloning its whole game object.
			GameObject copy = ((GameObject) original).Copy(copies);
			copy.name = original.name + "(Clone)";
			foreach (Object o in copies.Values)
				if (o is Component && !(o is Transform)) PointAtCopies(o, copies);
			return copy;
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			GameObject copy = (GameObject) Instantiate(original);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		// A copied component's references into the copied hierarchy now lead to the copies.
		static void PointAtCopies (Object component, Dictionary<Object, Object> copies) {
			for (Type t = component.GetType(); t != typeof(Object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object value = f.GetValue(component);
					// A referenced object inside the copy is remapped, and an array is cloned and
					// remapped. A List field, however, stays the same list the original holds,
					// whereas Unity gives the copy its own serialized list.
					if (value is Object && copies.ContainsKey((Object) value)) {
						f.SetValue(component, copies[(Object) value]);
					} else if (value is Array) {
						Array array = (Array) ((Array) value).Clone();
						for (int i = 0; i < array.Length; i++) {
							Object item = array.GetValue(i) as Object;
							if (!ReferenceEquals(item, null) && copies.ContainsKey(item)) array.SetValue(copies[item], i);
						}
						f.SetValue(component, array);
					}
				}
			}
		}

		internal Object CopyFields () { return (Object) MemberwiseClone(); }

		public static void Destroy (Object obj) { Destroy(obj, 0); }
		public static void Destroy (Object obj, float t) {
			if (obj) Scene.destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal virtual void Remove () { destroyed = true; }
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool isTemplate;
		public string tag = "Untagged";

		public GameObject () : this("New Game Object") { }
		public GameObject (string name) {
			this.name = name;
			AddComponent<Transform>();
			Scene.objects.Add(this);
		}

		// As in Unity, a destroyed object's transform can no longer be reached.
		public Transform transform {
			get { return destroyed ? throw new InvalidOperationException(name + " has been destroyed") : (Transform) components[0]; }
		}
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		// In the scene: alive and not under a template.
		internal bool InScene { get { return !destroyed && !transform.root.gameObject.isTemplate; } }

		public T AddComponent<T> () where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T> () where T : Component {
			foreach (Component c in components) if (c is T && !c.destroyed) return (T) c;
			return null;
		}

		public Component GetComponent (string type) {
			foreach (Component c in components) if (c.GetType().Name == type && !c.destroyed) return c;
			return null;
		}

		public void SendMessage (string methodName, object value) {
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}
		public void SendMessage (string methodName, object value, SendMessageOptions options) {
			if (!Scene.Call(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find (string name) {
			// Names are matched whole here, so a name containing '/' finds nothing. Unity walks
			// such a name down the hierarchy as a path.
			foreach (GameObject o in Scene.Live()) if (o.name == name) return o;
			return null;
		}

		public static GameObject FindWithTag (string tag) {
			GameObject[] found = FindGameObjectsWithTag(tag);
			return found.Length > 0 ? found[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag (string tag) {
			// Any tag string is accepted here, and an unknown tag finds nothing. Unity throws for
			// a tag that is not defined in the project.
			return Scene.Live().FindAll(o => o.tag == tag).ToArray();
		}

		public static GameObject CreatePrimitive (PrimitiveType type) {
			GameObject primitive = new GameObject(type.ToString());
			primitive.AddComponent<SphereCollider>();
			primitive.AddComponent<Renderer>();
			return primitive;
		}

		internal GameObject Copy (Dictionary<Object, Object> copies) {
			GameObject copy = new GameObject(name);
			copy.tag = tag;
			copies[this] = copy;
			copies[transform] = copy.transform;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			foreach (Component c in components) {
				if (c is Transform || c.destroyed) continue;
				// Every field is copied here, private ones included. Unity copies only serialized
				// fields, and a cloned script's other fields start from their initializers.
				Component clone = (Component) c.CopyFields();
				clone.gameObject = copy;
				MonoBehaviour script = clone as MonoBehaviour;
				if (script != null) script.awoken = script.started = false;
				copy.components.Add(clone);
				copies[c] = clone;
			}
			foreach (Transform child in transform) {
				Transform childCopy = child.gameObject.Copy(copies).transform;
				childCopy.parentTransform = copy.transform;
				copy.transform.children.Add(childCopy);
			}
			return copy;
		}

		internal override void Remove () {
			base.Remove();
			foreach (Component c in components) c.destroyed = true;
			foreach (Transform child in ((Transform) components[0]).children) child.gameObject.Remove();
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public Animation animation { get { return GetComponent<Animation>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public NetworkView networkView { get { return GetComponent<NetworkView>(); } }

		public T GetComponent<T> () where T : Component { return gameObject.GetComponent<T>(); }
		public Component GetComponent (string type) { return gameObject.GetComponent(type); }
		public void SendMessage (string methodName, object value) { gameObject.SendMessage(methodName, value); }

		internal override void Remove () {
			base.Remove();
			gameObject.components.Remove(this);
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public static void print (object message) { Debug.Log(message); }
	}

	public enum Space { World, Self }

	public class Transform : Component, IEnumerable {
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

		// Setting the parent keeps the world position and rotation.
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
			set { localPosition = parentTransform == null ? value : parentTransform.rotation.Inverse() * (value - parentTransform.position); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : parentTransform.rotation.Inverse() * value; }
		}

		public Vector3 forward {
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformDirection (Vector3 direction) { return rotation * direction; }

		public void Translate (Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate (Vector3 translation, Space relativeTo) {
			position += relativeTo == Space.Self ? rotation * translation : translation;
		}
		public void Translate (float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }

		public void Rotate (Vector3 eulerAngles, Space relativeTo) {
			Quaternion turn = Quaternion.Euler(eulerAngles);
			rotation = relativeTo == Space.Self ? rotation * turn : turn * rotation;
		}

		public Transform GetChild (int index) { return children[index]; }

		public Transform Find (string childName) {
			// Only direct children are searched, by whole name. Unity's Transform.Find also
			// follows a path written with '/'.
			foreach (Transform child in children) if (child.name == childName) return child;
			return null;
		}

		public IEnumerator GetEnumerator () { return new List<Transform>(children).GetEnumerator(); }
	}
}
