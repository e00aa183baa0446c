using System;
using System.Collections.Generic;

namespace CoreEntity
{
	/// <summary>
	/// The base of the game's and the view's entities: an entity is little more than the
	/// decorators attached to it, looked up by their type.
	/// </summary>
	public abstract class CoreEntity
	{
		protected List<EntityDecorator> decorators = new List<EntityDecorator>();

		/// <summary>
		/// The decorators in the order they were added.
		/// </summary>
		public List<EntityDecorator> Decorators
		{
			get { return decorators; }
		}

		public void AddDecorator(EntityDecorator decorator)
		{
			decorators.Add(decorator);
		}

		/// <summary>
		/// The first decorator that is a T (its own type or a base), false when there is none.
		/// </summary>
		public bool TryLookupDecorator<T>(out T decorator) where T : class
		{
			for (int i = 0; i < decorators.Count; i++)
			{
				T found = decorators[i] as T;
				if (found != null)
				{
					decorator = found;
					return true;
				}
			}
			decorator = null;
			return false;
		}

		/// <summary>
		/// The first decorator that is a T, or null.
		/// </summary>
		public T LookupDecorator<T>() where T : class
		{
			T decorator;
			TryLookupDecorator<T>(out decorator);
			return decorator;
		}

		public bool TryGetDecorator<T>(out T decorator) where T : class
		{
			return TryLookupDecorator<T>(out decorator);
		}

		public T GetDecorator<T>() where T : class
		{
			return LookupDecorator<T>();
		}

		public bool HasDecorator<T>() where T : class
		{
			return LookupDecorator<T>() != null;
		}

		/// <summary>
		/// Ticks every decorator once.
		/// </summary>
		public virtual void ManagedUpdate()
		{
			for (int i = 0; i < decorators.Count; i++)
			{
				decorators[i].ManagedUpdate();
			}
		}
	}

	/// <summary>
	/// A piece of behaviour attached to an entity; made by CDecoratorFactory from its name, loaded
	/// from the entity's blueprint, then ticked with its entity.
	/// </summary>
	public abstract class EntityDecorator
	{
		public virtual void LoadFromBlueprint(CBlueprint bp)
		{
		}

		/// <summary>
		/// Called once every decorator of the entity has loaded from the blueprint.
		/// </summary>
		public virtual void OnDecoratorsLoadedFromBlueprint()
		{
		}

		public virtual void ManagedUpdate()
		{
		}
	}
}
