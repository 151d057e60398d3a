using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Lanvovio.Mobile.UI
{
	/// <summary>
	/// Hosts the controls on a GameObject: its children lie in a root container sized to the
	/// screen, are updated each frame, drawn in OnGUI and given the touches as touch events.
	/// </summary>
	public class UIContainer : MonoBehaviour, IContainer
	{
		private readonly Container _Root = new Container();

		/// <summary>
		/// Builds the XML into the parent with a parser whose types the caller registers.
		/// </summary>
		public void LoadXml(Stream stream, Action<UIXmlParser> registerTypes, IContainer parent)
		{
			var parser = new UIXmlParser();
			registerTypes(parser);
			parser.LoadXml(stream, parent);
		}

		void Update()
		{
			_Root.Size = new Vector2(Screen.width, Screen.height);

			foreach (var touch in Input.touches)
			{
				// Touches come with the origin bottom left, the controls are placed top left.
				var args = new TouchEvent(touch.fingerId, new Vector2(touch.position.x, Screen.height - touch.position.y));
				if (touch.phase == TouchPhase.Began)
					_Root.OnTouchesBegan(args);
				else if (touch.phase == TouchPhase.Moved)
					_Root.OnTouchesMoved(args);
				else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
					_Root.OnTouchesEnded(args);
			}

			_Root.Update();
		}

		void OnGUI()
		{
			_Root.Draw();
		}

		#region IContainer Members

		public bool HasChildren { get { return _Root.HasChildren; } }

		public int ChildCount { get { return _Root.ChildCount; } }

		public object[] Children { get { return _Root.Children; } }

		public event ChildHandler ChildAdded
		{
			add { _Root.ChildAdded += value; }
			remove { _Root.ChildAdded -= value; }
		}

		public event ChildHandler ChildRemoved
		{
			add { _Root.ChildRemoved += value; }
			remove { _Root.ChildRemoved -= value; }
		}

		public bool HasChild(object child) { return _Root.HasChild(child); }

		public bool AcceptsChild(object child) { return _Root.AcceptsChild(child); }

		public bool AddChild(object child) { return _Root.AddChild(child); }

		public bool AddChild(object child, int index) { return _Root.AddChild(child, index); }

		public bool RemoveChild(object child) { return _Root.RemoveChild(child); }

		public IEnumerable<T> RemoveChilds<T>(bool dispose = false) { return _Root.RemoveChilds<T>(dispose); }

		#endregion
	}
}
