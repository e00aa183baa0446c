// Stand-in for NGUI's EventDelegate (NGUI is absent here): a callback kept as a delegate or as target + method name (bound by reflection).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	/// <summary>Removed from its list after it has run once.</summary>
	public bool oneShot;

	[NonSerialized] Callback mCachedCallback;

	public EventDelegate() { }
	public EventDelegate(Callback call) { Set(call); }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	void Set(Callback call)
	{
		mCachedCallback = call;
		mTarget = null;
		mMethodName = null;
		// A callback on a component is also remembered by name, so a copied component (Instantiate) rebinds to the copy.
		MonoBehaviour mb = call != null ? call.Target as MonoBehaviour : null;
		if (mb != null) { mTarget = mb; mMethodName = call.Method.Name; }
	}

	public void Set(MonoBehaviour target, string methodName)
	{
		mCachedCallback = null;
		mTarget = target;
		mMethodName = methodName;
	}

	/// <summary>Runs the callback. False if there is nothing valid to run.</summary>
	public bool Execute()
	{
		if (mCachedCallback == null && mTarget != null && !string.IsNullOrEmpty(mMethodName))
			mCachedCallback = Bind(mTarget, mMethodName);
		if (mCachedCallback == null) return false;
		mCachedCallback();
		return true;
	}

	static Callback Bind(MonoBehaviour target, string name)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo mi = t.GetMethod(name, flags, null, Type.EmptyTypes, null);
			if (mi != null && mi.ReturnType == typeof(void))
				return (Callback)Delegate.CreateDelegate(typeof(Callback), target, mi);
		}
		Debug.LogError("EventDelegate: no parameterless void method '" + name + "' on " + target.GetType().Name, target);
		return null;
	}

	public override bool Equals(object obj)
	{
		if (obj == null) return false;
		Callback cb = obj as Callback;
		if (cb != null) return mCachedCallback != null ? mCachedCallback.Equals(cb) : false;
		EventDelegate d = obj as EventDelegate;
		if (d == null) return false;
		if (ReferenceEquals(d, this)) return true;
		if (mCachedCallback != null && d.mCachedCallback != null) return mCachedCallback.Equals(d.mCachedCallback);
		return mTarget == d.mTarget && mMethodName == d.mMethodName && mTarget != null;
	}

	public override int GetHashCode() { return mMethodName != null ? mMethodName.GetHashCode() : 0; }

	public override string ToString()
	{
		if (mTarget != null) return mTarget.GetType().Name + "." + mMethodName;
		return mCachedCallback != null ? mCachedCallback.Method.Name : "[delegate]";
	}

	/// <summary>Runs every delegate of the list in order (a snapshot, so callbacks may edit the list); one-shot ones are then removed.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		EventDelegate[] snapshot = list.ToArray();
		foreach (EventDelegate d in snapshot)
		{
			if (d == null) continue;
			d.Execute();
			if (d.oneShot) list.Remove(d);
		}
	}

	/// <summary>Replaces the list's contents with this one delegate.</summary>
	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear();
		if (del != null) list.Add(del);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate e in list) if (e != null && e.Equals(callback)) return e;
		EventDelegate d = new EventDelegate(callback) { oneShot = oneShot };
		list.Add(d);
		return d;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev != null && ev.oneShot); }

	/// <summary>Adds a copy of the delegate unless an equal one is already there.</summary>
	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || ev == null) return;
		foreach (EventDelegate e in list) if (e != null && e.Equals(ev)) return;
		EventDelegate copy = new EventDelegate { mTarget = ev.mTarget, mMethodName = ev.mMethodName, mCachedCallback = ev.mCachedCallback, oneShot = oneShot };
		list.Add(copy);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; i++)
			if (list[i] != null && list[i].Equals(callback)) { list.RemoveAt(i); return true; }
		return false;
	}

	public static bool Remove(List<EventDelegate> list, EventDelegate ev)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; i++)
			if (list[i] != null && list[i].Equals(ev)) { list.RemoveAt(i); return true; }
		return false;
	}
}
