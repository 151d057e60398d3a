using System.Collections.Generic;
using System.Linq;
using Evolution.Common;
using UnityEngine;

namespace Lanvovio
{

	/// <summary>
	/// provides an API to use in Touch-Input-Controls
	/// </summary>
	public sealed class TouchManager : MonoBehaviour
	{
		#region Static Part

		/// <summary>
		/// gets the instance of the _TouchManager_ of this application
		/// </summary>
		public static TouchManager Instance { get; private set; }

		/// <summary>
		/// Creating the object in the static constructor means that the first access to Instance
		/// creates the GameObject and attaches the component.
		/// </summary>
		static TouchManager() {
			Instance = new GameObject("TouchManager", typeof(TouchManager)).GetComponent<TouchManager>();
		}

		#endregion

		#region InstanceFields

		PriorityQueue<ITouchListener> _PriorityQueue = new PriorityQueue<ITouchListener>();
		PriorityQueue<IMouseListener> _MousePriorityQueue = new PriorityQueue<IMouseListener>();
		Dictionary<int, ITouchListener> _Locks = new Dictionary<int, ITouchListener>();
		IMouseListener _MouseLock;


		bool isTouch;
		#endregion

		#region MonoBehaviour Methods

		/// <summary>
		/// Only iPhone and Android read touches; every other platform, including the editor, takes
		/// the mouse path.
		/// </summary>
		void Awake() {
			if(Application.platform == RuntimePlatform.IPhonePlayer ||
				Application.platform == RuntimePlatform.Android) {
				isTouch = true;
			}

			// Survives scene loads, so listeners and locks stay registered across scenes.
			DontDestroyOnLoad(gameObject);
		}

		void Update() {
			if(isTouch) {
				var touches = Input.touches;

				foreach(var touch in touches) {

					// A locked finger goes only to its lock holder, regardless of range or
					// priority, until RemoveLock is called.
					if(_Locks.ContainsKey(touch.fingerId)) {
						_Locks[touch.fingerId].ProcessTouchInput(touch);
						continue;
					}

					// Iterating over a snapshot lets listeners add or remove listeners during
					// dispatch. The loop stops at the first in-range listener that returns true;
					// listeners that return false let the touch pass to lower ones.
					foreach(var item in this._PriorityQueue.ToArray()) {
						if(item.IsInRange(touch)) {
							if(item.ProcessTouchInput(touch))
								break;
						}
					}
				}
			} else {
				// GetMouseButtonUp is checked as well, so the release frame is still delivered
				// after the button is no longer held.
				if(Input.GetMouseButton(0) || Input.GetMouseButtonUp(0)) {

					// Flips Y so that the origin is top-left, as with GUI coordinates: on a 600 px
					// high screen, mouse y=100 becomes 500.
					var position = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
					var began = Input.GetMouseButtonDown(0);
					var ended = Input.GetMouseButtonUp(0);

					var locked = false;
					if(_MouseLock != null) {
						locked = true;
						_MouseLock.ProcessMouseInput(position, began, ended);
					}

					if(!locked) {

						// Unlike touch dispatch, only the first in-range listener receives the
						// mouse, and its return value is ignored.
						foreach(var item in this._MousePriorityQueue.ToArray()) {
							if(item.IsInRange(position)) {

								item.ProcessMouseInput(position, began, ended);

								break;
							}
						}
					}
				}
			}
		}

		#endregion

		#region StaticMethods

		/// <summary>
		/// add a touch-lock to the current __TouchManager__ (overrides all other listeners)
		/// </summary>
		/// <param name="listener"></param>
		public void AddLock(int fingerID, ITouchListener listener) {
			// Dictionary.Add throws if this finger already has a lock.
			_Locks.Add(fingerID, listener);
		}

		/// <summary>
		/// add a mouse lock to the current __TouchManager__ (overrides all other listeners)
		/// </summary>
		/// <param name="listener"></param>
		public void AddMouseLock(IMouseListener listener) {
			// The first mouse lock wins; later calls are ignored while a lock is held.
			if(_MouseLock == null)
				this._MouseLock = listener;
		}

		/// <summary>
		/// removes a touch-lock from the given finger id
		/// </summary>
		/// <param name="fingerID"></param>
		public void RemoveLock(int fingerID) {
			_Locks.Remove(fingerID);
		}

		/// <summary>
		/// adds a touch listener
		/// </summary>
		/// <param name="listener"></param>
		public void AddListener(ITouchListener listener) {
			this._PriorityQueue.Enqueue(listener);
		}

		/// <summary>
		/// removes a mouse lock from this touch manager
		/// </summary>
		/// <param name="listener"></param>
		public void RemoveMouseLock(IMouseListener listener) {
			// Only the holder can release the lock; other listeners cannot clear it.
			if(this._MouseLock == listener)
				this._MouseLock = null;
		}

		/// <summary>
		/// adds a mouse listener
		/// </summary>
		/// <param name="listener"></param>
		public void AddMouseListener(IMouseListener listener) {
			this._MousePriorityQueue.Enqueue(listener);
		}

		/// <summary>
		/// removes a listener from the queue
		/// </summary>
		/// <param name="listener"></param>
		public void RemoveListener(ITouchListener listener) {
			// Rebuilds the queue without the listener; every entry equal to it is removed.
			this._PriorityQueue = new PriorityQueue<ITouchListener>(_PriorityQueue.Where((p) => { return listener != p; }));
		}

		/// <summary>
		/// removes the mouse listener
		/// </summary>
		/// <param name="listener"></param>
		public void RemoveMouseListener(IMouseListener listener) {
			this._MousePriorityQueue = new PriorityQueue<IMouseListener>(_MousePriorityQueue.Where((p) => { return listener != p; }));
		}

		#endregion
	}

	/// <summary>
	/// provides an interface for a touch listener
	/// </summary>
	public interface ITouchListener : IPriorityItem {
		/// <summary>
		/// gets a value indicating if the given touch should be passed to this listener
		/// </summary>
		/// <param name="touch"></param>
		/// <returns></returns>
		bool IsInRange(Touch touch);

		/// <summary>
		/// called when a touch is occured 
		/// </summary>
		/// <param name="touch"></param>
		/// <returns></returns>
		bool ProcessTouchInput(Touch touch);
	}

	/// <summary>
	/// provides and interface for a mouse listener
	/// </summary>
	public interface IMouseListener : IPriorityItem {
		/// <summary>
		/// gets a value indicating if the current mouse point is in range of this listener object
		/// </summary>
		/// <param name="position"></param>
		/// <returns></returns>
		bool IsInRange(Vector2 position);

		/// <summary>
		/// called when the user clicks at a certain point
		/// </summary>
		/// <param name="position"></param>
		/// <param name="begin"></param>
		/// <param name="end"></param>
		/// <returns></returns>
		bool ProcessMouseInput(Vector2 position, bool begin, bool end);
	}
}
