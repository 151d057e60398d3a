using System;
using UnityEngine;

namespace Lanvovio.Mobile.UI
{
	#region Enums

	/// <summary>
	/// specifies the horizontal align mode
	/// </summary>
	public enum HorizontalAlignment
	{
		/// <summary>
		/// left aligned
		/// </summary>
		Left,
		Right,
		Center,
		CENTER = Center,
		LEFT = Left
	}

	/// <summary>
	/// specifies the vertical align mode
	/// </summary>
	public enum VerticalAlignment
	{
		/// <summary>
		/// top aligned
		/// </summary>
		Top,
		/// <summary>
		/// bottom aligned
		/// </summary>
		Bottom,
		Center,
		TOP = Top,
		CENTER = Center,
		Middle = Center
	}

	#endregion

	#region EventHandler

	public delegate void SizeChangedHandler(Vector2 newSize, Vector2 oldSize);
	public delegate void PositionChangedHandler(Vector2 newPosition, Vector2 oldPosition);
	public delegate void VisibleChangedHandler(Control control, bool visible);
	public delegate void TouchEventHandler(TouchEvent args);
	/// <summary>
	/// Either parent may be null when the control has no parent before or after the change.
	/// </summary>
	public delegate void ParentChangedEvent(IContainer previousParent, IContainer newParent);
	public delegate void TextChangedHandler(string newText, string oldText);
	public delegate void TextureChangedHandler(Texture newTexture, Texture oldTexture);

	#endregion

	/// <summary>
	/// Interface for all visual controls
	/// </summary>
	public interface IVisualComponent : IComponent
	{
		event TouchEventHandler TouchesBegan;
		event TouchEventHandler TouchesMoved;
		event TouchEventHandler TouchesEnded;

		event Action Click;

		event SizeChangedHandler SizeChanged;
		event PositionChangedHandler PositionChanged;

		/// <summary>
		/// gets or sets the position of this component, plus the inset
		/// </summary>
		Vector2 Position { get; set; }

		/// <summary>
		/// gets or sets the size of this control, will not handle the inset
		/// </summary>
		Vector2 Size { get; set; }

		/// <summary>
		/// gets or sets the global position of this component, plus the inset
		/// </summary>
		Vector2 GlobalPosition { get; set; }

		/// <summary>
		/// gets or sets the x-position of this control, plus the inset
		/// </summary>
		float X { get; set; }

		/// <summary>
		/// gets or sets the y-position of this control, plus the inset
		/// </summary>
		float Y { get; set; }

		/// <summary>
		/// gets or sets the width of this control, will not handle the inset-width
		/// </summary>
		float Width { get; set; }

		/// <summary>
		/// gets the height of this control, will not handle the inset-height
		/// </summary>
		float Height { get; set; }

		/// <summary>
		/// gets or sets a value indicating if this object is visible and should be drawn
		/// </summary>
		bool Visible { get; set; }

		/// <summary>
		/// indicates whether this component is clickable, but renders visible
		/// </summary>
		bool IgnoreInput { get; set; }
	}
}
