using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The host's part of a scene: sets serialized fields as Unity's serializer would, and fills the
/// empty ones with blank placeholder objects, since no scene or prefab assets exist here.
/// </summary>
public static class SceneBuilder
{
	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	/// <summary>Sets a serialized field by name, searching the base classes too.</summary>
	public static T Set<T>(T target, string field, object value) where T : class
	{
		for (var t = target.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(field, Fields | BindingFlags.DeclaredOnly);
			if (f == null) continue;
			f.SetValue(target, value);
			return target;
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}

	public static object Get(object target, string field)
	{
		for (var t = target.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(field, Fields | BindingFlags.DeclaredOnly);
			if (f != null) return f.GetValue(target);
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}

	/// <summary>A ScriptableObject asset with the given serialized fields.</summary>
	public static T Asset<T>(string name, params (string field, object value)[] fields) where T : ScriptableObject
	{
		var asset = ScriptableObject.CreateInstance<T>();
		asset.name = name;
		foreach (var (field, value) in fields) Set(asset, field, value);
		return asset;
	}

	/// <summary>
	/// An inactive GameObject with a T whose empty serialized fields hold blank placeholders
	/// (child objects with the needed component, assets, events, curves); depth limits how far
	/// the placeholders' own fields are filled in turn.
	/// </summary>
	public static T Build<T>(Transform parent = null, int depth = 1) where T : Component
	{
		var go = new GameObject(typeof(T).Name, typeof(RectTransform));
		go.SetActive(false);
		if (parent != null) go.transform.SetParent(parent, false);
		var component = go.GetComponent<T>() ?? go.AddComponent<T>();
		Fill(component, depth);
		return component;
	}

	public static void Fill(object target, int depth = 1)
	{
		for (var t = target.GetType(); t != null && t.Assembly.GetName().Name == "Game"; t = t.BaseType)
		{
			foreach (var f in t.GetFields(Fields | BindingFlags.DeclaredOnly))
			{
				if (f.IsInitOnly || f.IsLiteral || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
				var current = f.GetValue(target);
				if (current is Object o ? o : current != null) continue;
				var value = Placeholder(f.FieldType, target as Component, f.Name, depth);
				if (value != null) f.SetValue(target, value);
			}
		}
	}

	static object Placeholder(Type type, Component owner, string name, int depth)
	{
		if (type == typeof(string)) return "";
		if (type == typeof(AnimationCurve)) return AnimationCurve.Linear(0, 1, 1, 1);
		if (type.IsDefined(typeof(SerializableAttribute), false) && type.IsClass && !type.IsAbstract && !typeof(Object).IsAssignableFrom(type))
			return type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : null;
		if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
		if (typeof(ScriptableObject).IsAssignableFrom(type)) return type.IsAbstract ? null : ScriptableObject.CreateInstance(type);
		if (owner == null || !typeof(Object).IsAssignableFrom(type)) return null;
		if (type == typeof(GameObject) || type == typeof(Transform) || type == typeof(RectTransform) || typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
		{
			var child = new GameObject(name.TrimStart('_'), typeof(RectTransform));
			child.transform.SetParent(owner.transform, false);
			if (type == typeof(GameObject)) return child;
			if (typeof(Transform).IsAssignableFrom(type)) return child.transform;
			var component = child.AddComponent(type);
			if (depth > 0) Fill(component, depth - 1);
			return component;
		}
		return type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null ? null : Activator.CreateInstance(type);
	}
}
