using System;
using System.Collections.Generic;
using System.Reflection;

namespace BehaviorTreeLib
{
	public enum StatusCode
	{
		Success,
		Failure,
		Running
	}

	/// <summary>
	/// What a behaviour tree remembers, by key; a key not written reads as the type's default.
	/// </summary>
	public class Blackboard
	{
		private Dictionary<int, object> values = new Dictionary<int, object>();

		public T Read<T>(int key)
		{
			object value;
			return values.TryGetValue(key, out value) ? (T)value : default(T);
		}

		public void Write<T>(int key, T value)
		{
			values[key] = value;
		}

		public bool HasValue(int key)
		{
			return values.ContainsKey(key);
		}

		public void Remove(int key)
		{
			values.Remove(key);
		}
	}

	/// <summary>
	/// Builds behaviour trees from their leaves' names: a tree is a selector that runs its leaves
	/// in order until one does not fail. A leaf is a public static method of the leaves' class
	/// taking the blackboard: an action (giving a StatusCode) or a condition (a bool, success when
	/// true). A decorator node, when given, wraps each leaf. One for the game (a
	/// <see cref="DetachedSingleton{T}"/>).
	/// </summary>
	public class BehaviorTreeManager : DetachedSingleton<BehaviorTreeManager>
	{
		public Func<Blackboard, StatusCode> BuildSelector(Type leaves, IEnumerable<string> leafNames, Func<Func<Blackboard, StatusCode>, Func<Blackboard, StatusCode>> decorator = null)
		{
			List<Func<Blackboard, StatusCode>> children = new List<Func<Blackboard, StatusCode>>();
			foreach (string leafName in leafNames)
			{
				MethodInfo method = leaves.GetMethod(leafName, BindingFlags.Public | BindingFlags.Static);
				if (method.ReturnType == typeof(bool))
				{
					Func<Blackboard, bool> condition = (Func<Blackboard, bool>)Delegate.CreateDelegate(typeof(Func<Blackboard, bool>), method);
					children.Add(board => condition(board) ? StatusCode.Success : StatusCode.Failure);
				}
				else
				{
					children.Add((Func<Blackboard, StatusCode>)Delegate.CreateDelegate(typeof(Func<Blackboard, StatusCode>), method));
				}
				if (decorator != null)
				{
					children[children.Count - 1] = decorator(children[children.Count - 1]);
				}
			}
			return board =>
			{
				foreach (Func<Blackboard, StatusCode> child in children)
				{
					StatusCode status = child(board);
					if (status != StatusCode.Failure)
					{
						return status;
					}
				}
				return StatusCode.Failure;
			};
		}
	}
}
