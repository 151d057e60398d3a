using System;

namespace Lanvovio.Mobile
{
	#region EventHandler

	/// <summary>
	/// index is the child's position inside the sender.
	/// </summary>
	public delegate void ChildHandler(IContainer sender, object child, int index);

	public delegate void UIContextEventHandler(UIContext sender, IComponent component);

	#endregion // EventHandler

	/// <summary>
	/// basic interface for all UI-Components
	/// </summary>
	public interface IComponent : IDisposable
	{
		/// <summary>
		/// gets the name of the control, use this name
		/// to retrieve a reference via the UIContext
		/// </summary>
		string Name { get; }

		/// <summary>
		/// gets or sets an object that can be used for your own purposes
		/// </summary>
		object Tag { get; set; }

		/// <summary>
		/// gets or sets a value indicating if this controll should be updated
		/// or handle user inputs
		/// </summary>
		bool Enabled { get; set; }

		/// <summary>
		/// Component-Update-Loop
		/// </summary>
		void Update();
	}

	/// <summary>
	/// provides a child-parent relationship
	/// </summary>
	public interface IContainer
	{
		/// <summary>
		/// gets a value indicating if this IContainer contains childs
		/// </summary>
		bool HasChildren { get; }

		/// <summary>
		/// gets the current child count
		/// </summary>
		int ChildCount { get; }

		/// <summary>
		/// gets an array with all childs
		/// </summary>
		object[] Children { get; }

		/// <summary>
		/// called when a child was added
		/// </summary>
		event ChildHandler ChildAdded;

		/// <summary>
		/// called when a child was removed
		/// </summary>
		event ChildHandler ChildRemoved;

		/// <summary>
		/// determins if the given child is in this container
		/// </summary>
		/// <param name="child"></param>
		/// <returns></returns>
		bool HasChild (object child);

		/// <summary>
		/// determins if the given object can be added to this container
		/// </summary>
		/// <param name="child"></param>
		/// <returns></returns>
		bool AcceptsChild (object child);

		/// <summary>
		/// adds a child to the end of the list
		/// </summary>
		bool AddChild (object child);

		/// <summary>
		/// adds a child to a given position
		/// </summary>
		bool AddChild (object child, int index);

		/// <summary>
		/// removes a child from this container, it will not dispose it
		/// </summary>
		/// <param name="child"></param>
		bool RemoveChild (object child);

		/// <summary>
		/// removes all child with cast to the given generic type, optionaly by disposing it
		/// </summary>
		/// <param name="dispose"></param>
		/// <returns></returns>
		System.Collections.Generic.IEnumerable<T> RemoveChilds <T>(bool dispose = false);
	}

	/// <summary>
	/// provides a Parent-Relationship
	/// </summary>
	public interface IChild
	{
		/// <summary>
		/// gets the parent of this child, returns null if the child has no parent
		/// </summary>
		IContainer Parent { get; }

		/// <summary>
		/// gets a value indicating if this instance has a parent
		/// </summary>
		bool HasParent { get; }
	}

	/// <summary>
	/// Component, which can handle Behaviours
	/// </summary>
	public interface IBehaviourContainer
	{
		/// <summary>
		/// gets a value indicating if this containers has behaviours attached
		/// </summary>
		bool HasBehaviours { get; }
		/// <summary>
		/// gets the attached behaviour count
		/// </summary>
		int BehaviourCount { get; }

		/// <summary>
		/// gets an array with all behaviours
		/// </summary>
		BehaviourBase[] Behaviours { get; }

		/// <summary>
		/// determins if the given behaviour is suitable for this container
		/// </summary>
		/// <param name="behaviour"></param>
		/// <returns></returns>
		bool AcceptsBehaviour(BehaviourBase behaviour);

		/// <summary>
		/// determines if the given behaviour is attacked to this component
		/// </summary>
		/// <param name="behaviour"></param>
		/// <returns></returns>
		bool HasBehaviour(BehaviourBase behaviour);

		/// <summary>
		/// attaches the behaviour to this component
		/// </summary>
		/// <param name="behaviour"></param>
		/// <returns></returns>
		bool AddBehaviour(BehaviourBase behaviour);


		/// <summary>
		/// removes the behaviour from this component
		/// </summary>
		/// <param name="behaviour"></param>
		/// <returns></returns>
		bool RemoveBehaviour(BehaviourBase behaviour);
		
	}

	/// <summary>
	/// Component, which can display a texture
	/// </summary>
	public interface ITextureComponent
	{
		/// <summary>
		/// sets the texture of this component
		/// </summary>
		/// <param name="texture"></param>
		void SetTexture(UnityEngine.Texture texture);
	}
}
