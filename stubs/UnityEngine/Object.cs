// Stand-in for the Unity engine (the host, not rebuilt): scene objects, components and Instantiate.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		internal bool destroyed;

		// As in the engine, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			return ReferenceEquals(a, b) || (a is null || a.destroyed) && (b is null || b.destroyed);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		/// <summary>
		/// The rotation argument is ignored here, while Unity applies it to the clone.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			((copy as GameObject) ?? ((Component)copy).gameObject).transform.position = position;
			return copy;
		}

		/// <summary>
		/// Clones the object's GameObject with its children and components; fields of the clone that
		/// pointed inside the original point at the clone's own parts.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			var map = new Dictionary<Object, Object>();
			((original as GameObject) ?? ((Component)original).gameObject).Clone(null, map);
			foreach (Component copy in map.Values.OfType<Component>())
			{
				for (Type type = copy.GetType(); type != typeof(Component); type = type.BaseType)
				{
					foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						Object value = field.GetValue(copy) as Object;
						if (value is not null && map.ContainsKey(value))
						{
							field.SetValue(copy, map[value]);
						}
					}
				}
			}
			foreach (MonoBehaviour behaviour in map.Values.OfType<MonoBehaviour>().ToList())
			{
				behaviour.gameObject.Awake(behaviour);
			}
			return map[original];
		}

		public static void Destroy(Object obj)
		{
			// This takes effect at once, unlike Unity, which delays destruction until after the
			// current frame's updates.
			obj.destroyed = true;
			if (obj is GameObject go)
			{
				go.components.OfType<MonoBehaviour>().ToList().ForEach(b => Frames.Send(b, "OnDestroy"));
				Frames.Scene.Remove(go);
				go.components.ForEach(c => c.destroyed = true);
				go.transform.children.ToList().ForEach(t => Destroy(t.gameObject));
				go.transform.parent = null;
			}
			else
			{
				((Component)obj).gameObject.components.Remove((Component)obj);
			}
		}

		public static Object FindObjectOfType(Type type)
		{
			return Frames.Scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();

		private bool active = true;

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			this.transform = this.AddComponent<Transform>();
			Frames.Scene.Add(this);
		}

		public Transform transform { get; private set; }

		public bool activeSelf
		{
			get { return this.active; }
		}

		public bool activeInHierarchy
		{
			get { return this.active && (this.transform.parent is null || this.transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Only the flag changes, unlike Unity: no OnEnable or OnDisable is sent, and a behaviour
		/// that missed Awake while inactive never gets it later.
		/// </summary>
		public void SetActive(bool value)
		{
			this.active = value;
		}

		public T GetComponent<T>() where T : Component
		{
			return this.components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)this.AddComponent(typeof(T));
		}

		internal Component AddComponent(Type type)
		{
			var component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			this.components.Add(component);
			this.Awake(component as MonoBehaviour);
			return component;
		}

		internal void Awake(MonoBehaviour behaviour)
		{
			if (behaviour is not null && this.activeInHierarchy && Frames.Scene.Contains(this))
			{
				Frames.Send(behaviour, "Awake");
			}
		}

		internal GameObject Clone(Transform parent, Dictionary<Object, Object> map)
		{
			// Unity names a clone with a (Clone) suffix, but this stub keeps the original name.
			var copy = new GameObject(this.name) { active = this.active };
			map[this] = copy;
			map[this.transform] = copy.transform;
			copy.transform.parent = parent;
			copy.transform.localPosition = this.transform.localPosition;
			copy.transform.localScale = this.transform.localScale;
			foreach (Component component in this.components.Where(c => c is not Transform))
			{
				Component clone = component.Copy();
				clone.gameObject = copy;
				copy.components.Add(clone);
				map[component] = clone;
			}
			this.transform.children.ForEach(t => t.gameObject.Clone(copy.transform, map));
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return this.gameObject.transform; }
		}

		/// <summary>
		/// Unity's renderer property gives null when no renderer is attached, but this stub adds
		/// one instead.
		/// </summary>
		public Renderer renderer
		{
			get { return this.GetComponent<Renderer>() ?? this.gameObject.AddComponent<Renderer>(); }
		}

		public T GetComponent<T>() where T : Component
		{
			return this.gameObject.GetComponent<T>();
		}

		internal virtual Component Copy()
		{
			return (Component)this.MemberwiseClone();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		internal override Component Copy()
		{
			var copy = (MonoBehaviour)base.Copy();
			copy.started = false;
			return copy;
		}

		public Coroutine StartCoroutine(System.Collections.IEnumerator routine)
		{
			return new Coroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return new Coroutine(this, (System.Collections.IEnumerator)Frames.Send(this, methodName), methodName);
		}

		public void StopCoroutine(string methodName)
		{
			Frames.Routines.FindAll(c => c.owner == this && c.name == methodName).ForEach(c => c.done = true);
		}
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();

		private Transform parentTransform;

		public Vector3 localPosition;

		public Vector3 localScale = new Vector3(1f, 1f, 1f);

		public Transform parent
		{
			get { return this.parentTransform; }
			// Setting parent keeps localPosition here, so the world position moves, whereas Unity
			// keeps the world position.
			set
			{
				this.parentTransform?.children.Remove(this);
				this.parentTransform = value;
				value?.children.Add(this);
			}
		}

		public Vector3 position
		{
			// Only the parents' positions are summed here; Unity also applies their rotation and
			// scale.
			get { return this.parent is null ? this.localPosition : this.parent.position + this.localPosition; }
			set { this.localPosition = this.parent is null ? value : value - this.parent.position; }
		}

		public Transform GetChild(int index)
		{
			return this.children[index];
		}

		public void Translate(Vector3 translation)
		{
			this.localPosition += translation;
		}
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public class Material : Object
	{
		private Dictionary<string, float> floats = new Dictionary<string, float>();

		public void SetFloat(string propertyName, float value)
		{
			this.floats[propertyName] = value;
		}
	}

	public class Camera : Behaviour
	{
		public TransparencySortMode transparencySortMode;
	}
}
