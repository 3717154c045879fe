// Stand-in for the Unity engine (UnityEngine is not available here): objects, components, transforms,
// message dispatch and cloning, written for this project. Only what the game and its host call.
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

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// ToString gives only the name in this stub, while Unity's adds the type in parentheses
		/// after it.
		/// </summary>
		public override string ToString() { return name; }

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (var go in Engine.objects.ToList())
				if (go.activeInHierarchy)
					foreach (var c in go.components)
						if (c is T t && !c.destroyed) return t;
			return null;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			var go = original as GameObject ?? (original as Component).gameObject;
			var clone = Cloner.Clone(go, null, false);
			return clone.map[original] as T;
		}

		public static GameObject Instantiate(GameObject original, Transform parent)
		{
			return Cloner.Clone(original, parent, false).root;
		}

		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, null, true, position, rotation).root;
		}

		/// <summary>Destroys at once: children and components first get OnDisable/OnDestroy.</summary>
		public static void Destroy(Object obj)
		{
			// Unity delays destruction until after the current frame's Update loop; this stub
			// removes the object and sends OnDisable and OnDestroy during the call itself.
			if (obj == null) return;
			if (obj is GameObject go)
			{
				foreach (var child in go.transform.children.ToList()) Destroy(child.gameObject);
				foreach (var c in go.components.ToList()) if (!(c is Transform)) Destroy(c);
				go.destroyed = go.transform.destroyed = true;
				go.transform.SetParent(null);
				Engine.objects.Remove(go);
			}
			else if (obj is Component c)
			{
				// Destroying a Transform here destroys its whole GameObject; Unity refuses to
				// destroy a Transform and logs an error instead.
				if (c is Transform && !c.gameObject.destroyed) { Destroy(c.gameObject); return; }
				if (c is Behaviour b)
				{
					if (b.isActiveAndEnabled) { b.isActiveAndEnabled = false; b.SendMessage("OnDisable"); }
					if (b.awoken) b.SendMessage("OnDestroy");
					Engine.behaviours.Remove(b);
					Engine.coroutines.RemoveAll(r => r.owner == b);
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		public Transform transform { get; internal set; }
		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			Attach(transform = new Transform());
			Engine.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			Engine.Refresh(this);
		}

		internal void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			if (c is Behaviour b) Engine.behaviours.Add(b);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			if (c is Transform t)
			{
				// A RectTransform takes the place of the plain Transform.
				components.Remove(transform);
				t.parentTransform = transform.parent;
				t.children = transform.children;
				if (t.parent != null) t.parent.children[t.parent.children.IndexOf(transform)] = t;
				foreach (var child in t.children) child.parentTransform = t;
				t.localPosition = transform.localPosition; t.localRotation = transform.localRotation; t.localScale = transform.localScale;
				transform = t;
			}
			Attach(c);
			Engine.Refresh(this, false);
			return c;
		}

		public T GetComponent<T>() { return transform.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public T GetComponent<T>()
		{
			foreach (var c in gameObject.components) if (c is T t) return t;
			return default(T);
		}

		public T[] GetComponents<T>() { return gameObject.components.OfType<T>().ToArray(); }

		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent)
				if (t.gameObject.activeInHierarchy && t.GetComponent<T>() is T found) return found;
			return default(T);
		}

		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			Collect(transform, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(Transform t, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy) return;
			found.AddRange(t.gameObject.components.OfType<T>());
			foreach (var child in t.children) Collect(child, includeInactive, found);
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parentTransform; } set { SetParent(value); } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			// With worldPositionStays this stub restores only world position and rotation; Unity
			// also adjusts localScale to keep the world scale.
			Vector3 pos = position; Quaternion rot = rotation;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
			if (worldPositionStays) { position = pos; rotation = rot; }
			Engine.Refresh(gameObject);
		}

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
			set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 point)
		{
			var p = localPosition + localRotation * Vector3.Scale(localScale, point);
			return parent == null ? p : parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			var p = Quaternion.Inverse(localRotation) * ((parent == null ? point : parent.InverseTransformPoint(point)) - localPosition);
			return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			if (worldPosition != position) rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
		}

		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

		public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }
		public void Rotate(Vector3 eulerAngles) { localRotation = localRotation * Quaternion.Euler(eulerAngles); }
	}

	public class Behaviour : Component
	{
		bool enabledFlag = true;
		internal bool awoken, started, isActiveAndEnabled;

		public bool enabled
		{
			get { return enabledFlag; }
			set { if (enabledFlag != value) { enabledFlag = value; Engine.Refresh(gameObject, false); } }
		}

		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Calls the parameterless method of that name, the most derived one, at any access level.</summary>
		internal void SendMessage(string method)
		{
			var key = (GetType(), method);
			if (!messages.TryGetValue(key, out var info))
			{
				for (var t = GetType(); t != null && info == null; t = t.BaseType)
					info = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				messages[key] = info;
			}
			if (info == null) return;
			try { info.Invoke(this, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var coroutine = new Coroutine { owner = this, routine = routine };
			// No check for an inactive GameObject here: Unity logs an error and does not start a
			// coroutine on an inactive object.
			if (coroutine.MoveNext()) Engine.coroutines.Add(coroutine);
			return coroutine;
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	/// <summary>
	/// The type is ignored and AddComponent never reads this attribute, so required components are
	/// not added automatically, unlike Unity.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

	/// <summary>Instantiate's copy: serialized fields deep, references inside the tree pointed at the clones.</summary>
	class Cloner
	{
		public readonly Dictionary<Object, Object> map = new Dictionary<Object, Object>();
		public GameObject root;

		public static Cloner Clone(GameObject original, Transform parent, bool place, Vector3 position = default(Vector3), Quaternion rotation = default(Quaternion))
		{
			var cloner = new Cloner();
			var holder = new GameObject("clone holder");
			holder.active = false;
			cloner.root = cloner.CopyTree(original, holder.transform);
			cloner.root.name = original.name + "(Clone)";
			foreach (var pair in cloner.map)
				if (pair.Key is Component && !(pair.Key is Transform)) cloner.CopyFields(pair.Key, pair.Value);
			var t = cloner.root.transform;
			if (place) { t.localPosition = position; t.localRotation = rotation; }
			t.SetParent(parent, false);
			Object.Destroy(holder);
			return cloner;
		}

		GameObject CopyTree(GameObject original, Transform parent)
		{
			var go = new GameObject(original.name) { layer = original.layer, tag = original.tag, active = original.active };
			go.transform.parentTransform = parent;
			parent.children.Add(go.transform);
			map[original] = go;
			foreach (var c in original.components)
				map[c] = c.GetType() == typeof(Transform) ? go.transform : go.AddComponent(c.GetType());
			var t = go.transform; var o = original.transform;
			t.localPosition = o.localPosition; t.localRotation = o.localRotation; t.localScale = o.localScale;
			if (t is RectTransform rect) { rect.anchoredPosition = ((RectTransform)o).anchoredPosition; rect.sizeDelta = ((RectTransform)o).sizeDelta; }
			foreach (var child in o.children) CopyTree(child.gameObject, t);
			return go;
		}

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && Serializable(f.FieldType))
						yield return f;
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| (!t.IsGenericType && (t.IsDefined(typeof(SerializableAttribute), false) || t.Namespace == "UnityEngine" && t.IsValueType));
		}

		void CopyFields(object from, object to)
		{
			foreach (var f in SerializedFields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from)));
		}

		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		object Copy(object value)
		{
			if (value == null || value is string || value.GetType().IsValueType) return value;
			if (value is Object obj) return map.TryGetValue(obj, out var clone) ? clone : obj;
			if (value is Array array)
			{
				var copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Copy(array.GetValue(i)), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (var item in list) copy.Add(Copy(item));
				return copy;
			}
			var plain = memberwiseClone.Invoke(value, null);
			CopyFields(value, plain);
			return plain;
		}
	}
}
