// Stand-in for the Unity engine (not the engine): its objects, components and scripts, played by
// Engine.cs. Nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		// As in Unity, a destroyed object equals null.
		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		// Copies the object with its components and their fields; their scripts wake at once.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Only the object's own components are copied, not its children, and the rotation is
			// ignored. Unity clones the whole hierarchy.
			var source = (GameObject)original;
			var copy = new GameObject(source.name + "(Clone)") { tag = source.tag, layer = source.layer };
			copy.transform.position = position;
			foreach (var component in source.components)
			{
				var clone = (Component)Activator.CreateInstance(component.GetType());
				// Every instance field is copied, private and unserialized ones too. Unity copies
				// only serialized fields.
				for (var type = component.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
					foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						field.SetValue(clone, field.GetValue(component));
				copy.Attach(clone);
			}
			foreach (var component in copy.components.ToArray())
				Engine.Wake(component);
			return copy;
		}

		public static void Destroy(Object obj) { Engine.doomed.Add(obj); }

		public static void DestroyImmediate(Object obj) { Engine.Destroy(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			(target is Component c ? c.gameObject : (GameObject)target).keep = true;
		}

		public static Object FindObjectOfType(Type type) { return Engine.Components().FirstOrDefault(type.IsInstanceOfType); }

		public static T[] FindObjectsOfType<T>() { return Engine.Components().OfType<T>().ToArray(); }
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool keep;
		public Transform transform;
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf = true;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Only the flag changes here. Unity also runs OnEnable or OnDisable.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T();
			Attach(component);
			Engine.Wake(component);
			return component;
		}

		internal void Attach(Component component)
		{
			component.gameObject = this;
			components.Add(component);
		}

		public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }

		public T GetComponentInChildren<T>() where T : Component
		{
			return GetComponent<T>() ?? transform.children.Select(t => t.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
		}

		public static GameObject Find(string name) { return Engine.Active().FirstOrDefault(o => o.name == name); }

		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.Active().Where(o => o.tag == tag).ToArray(); }
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

		public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
	}

	public class Transform : Component
	{
		public Vector3 position;
		internal List<Transform> children = new List<Transform>();
		private Transform _parent;

		public Transform parent
		{
			get { return _parent; }
			// The old parent keeps this child in its list, and a null value throws. Unity moves
			// the child, and null detaches it.
			set { _parent = value; value.children.Add(this); }
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		public void Invoke(string methodName, float time)
		{
			Engine.After(time, () => Engine.Call(this, methodName), this);
		}

		// Runs the routine to its next yield, then again when its WaitForSeconds (or the next frame) comes.
		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext())
				Engine.After(routine.Current is WaitForSeconds wait ? wait.seconds : 0f, () => StartCoroutine(routine), this);
		}

		public static void print(object message) { Console.WriteLine(message); }
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }
}
