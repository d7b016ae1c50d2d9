// Stand-in for Unity's serialization as Object.Instantiate uses it (the engine is not here): a GameObject tree cloned with its components' serialized fields, references inside the tree pointing to the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Serialization
	{
		static readonly Assembly engineAssembly = typeof(Object).Assembly;
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static Object Instantiate(Object original) { return Instantiate(original, false, Vector3.zero, Quaternion.identity); }
		internal static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Instantiate(original, true, position, rotation); }

		static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject originalGameObject = original as GameObject ?? (original as Component)?.gameObject;
			if (originalGameObject == null) return CloneAsset(original);

			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			List<GameObject> newGameObjects = new List<GameObject>();
			GameObject clone = CloneTree(originalGameObject, null, copies, newGameObjects);
			clone.name = originalGameObject.name + "(Clone)";
			Dictionary<object, object> copiedValues = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			foreach (KeyValuePair<Object, Object> pair in copies)
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, copies, copiedValues);
			if (placed)
			{
				clone.transform.position = position;
				clone.transform.rotation = rotation;
			}
			// wake only once every field is in place
			foreach (GameObject gameObject in newGameObjects)
				foreach (Component component in gameObject.components.ToArray())
					if (component is MonoBehaviour behaviour) Engine.Refresh(behaviour);
			return copies[original];
		}

		// The copies are made asleep, their components in the originals' order
		static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> copies, List<GameObject> newGameObjects)
		{
			GameObject clone = new GameObject(original.name);
			newGameObjects.Add(clone);
			clone.tag = original.tag;
			clone.layer = original.layer;
			if (!original.activeSelf) clone.SetActive(false);
			if (original.transform is RectTransform) clone.components[0] = clone.transform.ToRectTransform();
			clone.transform.parentTransform = parent;
			if (parent != null) parent.children.Add(clone.transform);
			copies[original] = clone;
			copies[original.transform] = clone.transform;
			foreach (Component component in original.components)
			{
				if (component is Transform || component.destroyed) continue;
				Component componentCopy = Engine.CreateComponent(clone, component.GetType());
				copies[component] = componentCopy;
				Engine.AttachComponent(componentCopy, false);
			}
			foreach (Transform child in original.transform.children)
				CloneTree(child.gameObject, clone.transform, copies, newGameObjects);
			return clone;
		}

		static Object CloneAsset(Object original)
		{
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			Object copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
			copies[original] = copy;
			CopyFields(original, copy, copies, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static void CopyFields(object source, object target, Dictionary<Object, Object> copies, Dictionary<object, object> copiedValues)
		{
			foreach (FieldInfo field in SerializedFields(source.GetType()))
				field.SetValue(target, CopyValue(field.GetValue(source), copies, copiedValues));
		}

		// Unity's rule for the game's scripts: public or [SerializeField], not static, readonly or [NonSerialized], of a
		// type Unity serializes. The engine's own classes (stand-ins for native state) keep every field not [NonSerialized].
		static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] fields;
			if (fieldCache.TryGetValue(type, out fields)) return fields;
			List<FieldInfo> found = new List<FieldInfo>();
			for (Type current = type; current != null && current != typeof(object); current = current.BaseType)
			{
				bool engineType = current.Assembly == engineAssembly;
				foreach (FieldInfo field in current.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((field.Attributes & FieldAttributes.NotSerialized) != 0 || field.IsLiteral) continue;
					if (engineType || (!field.IsInitOnly && (field.IsPublic || field.IsDefined(typeof(SerializeField), true)) && IsSerializable(field.FieldType)))
						found.Add(field);
				}
			}
			fields = found.ToArray();
			fieldCache[type] = fields;
			return fields;
		}

		static bool IsSerializable(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return true;
			if (type.IsArray) return type.GetArrayRank() == 1 && IsSerializableElement(type.GetElementType());
			if (IsList(type)) return IsSerializableElement(type.GetGenericArguments()[0]);
			// Any non-generic struct counts here, while Unity serializes a custom struct only when
			// it is marked [Serializable].
			if (type.IsValueType) return !type.IsGenericType;
			return IsSerializableClass(type);
		}

		static bool IsSerializableElement(Type type)
		{
			return !type.IsArray && !IsList(type) && IsSerializable(type);
		}

		static bool IsList(Type type) { return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>); }

		// [Serializable] classes of the game or the engine (UnityEvent, AnimationCurve), not .NET's own or delegates
		static bool IsSerializableClass(Type type)
		{
			return type.IsClass && (type.Attributes & TypeAttributes.Serializable) != 0 && !type.IsAbstract && !type.IsGenericType && !typeof(Delegate).IsAssignableFrom(type)
				&& type.Assembly != typeof(object).Assembly && (type.Namespace == null || !type.Namespace.StartsWith("System"));
		}

		static object CopyValue(object value, Dictionary<Object, Object> copies, Dictionary<object, object> copiedValues)
		{
			// A null field stays null and an instance keeps its runtime type. Unity, without
			// [SerializeReference], writes a plain serializable class by its declared field type,
			// so its copy of a null field is a new instance and a derived instance comes back as
			// the base type.
			if (value == null) return null;
			if (value is Object obj) return copies.TryGetValue(obj, out Object copy) ? copy : obj;
			Type type = value.GetType();
			if (type.IsValueType || value is string) return value;
			if (value is Delegate call) return CopyDelegate(call, copies);
			// An object reached twice stays shared in the copy, so two fields holding one list
			// still hold one list; Unity without [SerializeReference] gives each field its own
			// copy.
			if (copiedValues.TryGetValue(value, out object copied)) return copied;
			if (value is Array array)
			{
				Array arrayCopy = Array.CreateInstance(type.GetElementType(), array.Length);
				copiedValues[value] = arrayCopy;
				for (int i = 0; i < array.Length; i++) arrayCopy.SetValue(CopyValue(array.GetValue(i), copies, copiedValues), i);
				return arrayCopy;
			}
			if (IsList(type))
			{
				IList listCopy = (IList)Activator.CreateInstance(type);
				copiedValues[value] = listCopy;
				foreach (object item in (IList)value) listCopy.Add(CopyValue(item, copies, copiedValues));
				return listCopy;
			}
			// Unity never serializes a Dictionary, but one is copied here when an engine class
			// holds it, since those classes keep every field.
			if (value is IDictionary dictionary && type.GetConstructor(Type.EmptyTypes) != null)
			{
				IDictionary dictionaryCopy = (IDictionary)Activator.CreateInstance(type);
				copiedValues[value] = dictionaryCopy;
				foreach (DictionaryEntry entry in dictionary) dictionaryCopy[CopyValue(entry.Key, copies, copiedValues)] = CopyValue(entry.Value, copies, copiedValues);
				return dictionaryCopy;
			}
			if (type.Assembly == engineAssembly || IsSerializableClass(type))
			{
				object objectCopy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
				copiedValues[value] = objectCopy;
				CopyFields(value, objectCopy, copies, copiedValues);
				return objectCopy;
			}
			return value;
		}

		// A listener on an object of the clone calls the copy
		static Delegate CopyDelegate(Delegate call, Dictionary<Object, Object> copies)
		{
			Delegate result = null;
			foreach (Delegate single in call.GetInvocationList())
			{
				Delegate copy = single;
				if (single.Target is Object target && copies.TryGetValue(target, out Object targetCopy))
					copy = Delegate.CreateDelegate(single.GetType(), targetCopy, single.Method);
				result = Delegate.Combine(result, copy);
			}
			return result;
		}

		// As a component out of a scene file: serialized fields of class, array or list type are never null
		internal static void FillSerializedDefaults(Component component)
		{
			for (Type current = component.GetType(); current != null && current.Assembly != engineAssembly; current = current.BaseType)
			{
				foreach (FieldInfo field in SerializedFields(current))
				{
					if (field.DeclaringType != current || field.GetValue(component) != null) continue;
					Type type = field.FieldType;
					if (type == typeof(string)) field.SetValue(component, "");
					else if (type.IsArray) field.SetValue(component, Array.CreateInstance(type.GetElementType(), 0));
					else if (IsList(type)) field.SetValue(component, Activator.CreateInstance(type));
					else if (IsSerializableClass(type) && type.GetConstructor(Type.EmptyTypes) != null) field.SetValue(component, Activator.CreateInstance(type));
				}
			}
		}
	}
}
