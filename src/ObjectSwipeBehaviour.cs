/*
 * Turns drags on this collider into OnSwipeRight, OnSwipeLeft, OnSwipeUp or OnSwipeDown messages
 * on the same GameObject, and disables the scene's InputHandler while a press is held.
 */
using UnityEngine;
using Evolution.IndianHunter.Character.Player;

[RequireComponent(typeof(Collider))]
public class ObjectSwipeBehaviour : MonoBehaviour {

	#region Feilds
	public int SwipeThreshold = 20;

	private InputHandler _inputHandler;
	#endregion

	#region Methods
	void Awake () 
	{
		_inputHandler = FindObjectOfType<InputHandler>();
	}
	
	void OnPress(bool isDown) 
	{
		if(_inputHandler != null)
		{
			_inputHandler.enabled = !isDown;
		}
	}

	void OnDrag(Vector2 delta)
	{
		float horizontal = Mathf.Abs(delta.x);
		float vertical = Mathf.Abs(delta.y);
		// The dominant axis wins, and ties go horizontal. For example, a delta of (-30, 10) passes
		// the threshold of 20 on x and sends OnSwipeLeft; each drag event is judged alone, not as
		// a running total.
		float maxValue = Mathf.Max(horizontal, vertical);

		if(Mathf.Approximately(maxValue, horizontal)) 
		{
			if(horizontal < SwipeThreshold)
			{
				return;
			}

			if(Mathf.Sign(delta.x) == 1)
			{
				SendMessage("OnSwipeRight", SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				SendMessage("OnSwipeLeft", SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			if(vertical < SwipeThreshold)
			{
				return;
			}

			if(Mathf.Sign(delta.y) == 1)
			{
				SendMessage("OnSwipeUp", SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				SendMessage("OnSwipeDown", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	#endregion
}
