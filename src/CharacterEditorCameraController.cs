/*
 * Moves the character editor camera. It first flies from a start pose to an overview pose, then
 * moves smoothly to the head, body or feet pose picked with editor buttons. Awake and the UI-state
 * handler start the intro, and its callback moves on to any focus picked in the meantime. While
 * the intro is moving, clicks only record the focus. Leaving the editor UI snaps the camera back
 * to the start pose and resets the focus. Focus moves run as a coroutine started by name, so a new
 * click can stop the running one.
 */
using System;
using System.Collections;
using Evolution.IndianHunter;
using Evolution.IndianHunter.GUI;
using UnityEngine;

public class CharacterEditorCameraController : MonoBehaviour
{
	/// <summary>
	/// Seconds a focus move takes at time scale 1.
	/// </summary>
	public float TimeToMove = 2;
	/// <summary>
	/// Seconds the intro flight lasts, after its fixed one-second wait.
	/// </summary>
	public float IntroSequenceLength = 1f;
	/// <summary>
	/// Poses the camera moves to for each focus; their position and forward direction are used, and
	/// overview is also the end pose of the intro.
	/// </summary>
	public Transform head;
	public Transform body;
	public Transform feet;
	public Transform overview;
	/// <summary>
	/// Pose the camera starts from and returns to when the editor UI is left.
	/// </summary>
	public Transform introStart;
	/// <summary>
	/// Maps intro progress to the blend between introStart and overview; results outside 0..1 are
	/// clamped by Lerp.
	/// </summary>
	public AnimationCurve IntroCurve;
	
	/// <summary>
	/// True while FocusOnBodyPart runs; OnButtonClicked stops that coroutine first.
	/// </summary>
	private bool _isUpdating;
	/// <summary>
	/// Set only during the intro's moving phase, not its initial wait.
	/// </summary>
	private bool _isPlayingIntro;
	/// <summary>
	/// Focus last requested; the intro callback reads it to continue there.
	/// </summary>
	private CharEditorFocus _curFocus;

	private void Awake()
	{
		// take start position
		transform.position = introStart.position;
		transform.rotation = introStart.rotation;
		
		// register at ui status changed
		StateManager.ActiveUIChanged += OnUIChanged;
		
		// After the intro reaches overview, the camera continues to any other focus picked
		// meanwhile; the move is started by name so it can be stopped by a click.
		StartCoroutine(PlayIntroSequence(() => {
			if (_curFocus != CharEditorFocus.Overview)
			{
				StartCoroutine("FocusOnBodyPart", GetBodyPartFromFocus(_curFocus));
			}
		}));
	}
	
	/// <summary>
	/// Leaving the editor resets the camera, and entering it replays the intro with the same
	/// follow-up as Awake.
	/// </summary>
	void OnUIChanged(UIState oldValue, UIState newValue)
	{
		if (newValue != UIState.CharacterEditor)
		{
			ResetCameraPosition();
		}
		else
		{
			StartCoroutine(PlayIntroSequence(() => {
				if (_curFocus != CharEditorFocus.Overview)
				{
					StartCoroutine("FocusOnBodyPart", GetBodyPartFromFocus(_curFocus));
				}
			}));
		}
	}

	private void Start()
	{
		// register at char editor button click
		CharEditorButton.ButtonClicked += OnButtonClicked;
	}
	
	/// <summary>
	/// Falls back to overview for any focus value not listed.
	/// </summary>
	private Transform GetBodyPartFromFocus(CharEditorFocus focus)
	{
		Transform result = overview;
		switch (focus)
		{
		case CharEditorFocus.Overview:
			result = overview;
			break;
		case CharEditorFocus.Head:
			result = head;
			break;
		case CharEditorFocus.Body:
			result = body;
			break;
		case CharEditorFocus.Feet:
			result = feet;
			break;
		}
		
		return result;
	}

	private void OnButtonClicked(CharEditorFocus focus)
	{
		// A repeat click on the current focus does nothing, so a running move isn't restarted.
		if (focus == _curFocus) return;
		
		Transform trans = GetBodyPartFromFocus(focus);
		
		// Recorded before the intro check so a click during the intro is honoured by the intro
		// callback.
		_curFocus = focus;
		
		if (_isPlayingIntro) return;
			
		// stop any running transition coroutines
		if (_isUpdating) {
			// StopCoroutine by name only stops coroutines started with the string overload, which
			// is why every start uses the name.
			StopCoroutine("FocusOnBodyPart");
		}
			
		StartCoroutine("FocusOnBodyPart", trans);
	}

	private IEnumerator FocusOnBodyPart(Transform bodypart)
	{
		// Example: TimeToMove 2 gives rate 0.5, so i reaches 1 after about two seconds.
		float rate = 1.0f / TimeToMove;
		
		_isUpdating = true;
		
		float i = 0.0f;
		// Each frame lerps from the current pose, so the camera closes a growing share of the
		// remaining gap; once i passes 1 the clamped lerp lands exactly on the target.
		while (i < 1.0f) {
			// move time forward
			i += rate * Time.deltaTime * Time.timeScale;
			
			// lerp camera to position
			MoveCamToPosition(bodypart, i);
			
			yield return null;
		}
		
		_isUpdating = false;
		
		yield return 1;
	}

	private void MoveCamToPosition(Transform bodypart, float t)
	{
		Vector3 goalPos = bodypart.position;
		transform.position = Vector3.Lerp(transform.position, goalPos, t);
		
		// LookRotation uses only the target's forward with world up, so the target's roll is
		// ignored.
		Quaternion goalRot = Quaternion.LookRotation(bodypart.forward);
		transform.rotation = Quaternion.Lerp(transform.rotation, goalRot, t);
	}

	private void ResetCameraPosition()
	{
		transform.position = introStart.position;
		transform.rotation = Quaternion.LookRotation(introStart.forward);
		
		// With focus reset, the next intro ends at overview without a follow-up move.
		_curFocus = CharEditorFocus.Overview;
	}
	
	// Plays the intro sequence, moving the camera from the start position
	// to the overview position after a short delay.
	// Arguments : callback - called at the end of the sequence, can be null
	private IEnumerator PlayIntroSequence(Action callback)
	{
		// wait fixed amount
		yield return new WaitForSeconds(1f);
		
		// Set after the wait, so clicks in the first second still start focus moves directly.
		_isPlayingIntro = true;
		
		// lerp camera to position
		float rate_intro = 1.0f / IntroSequenceLength;
		float i_intro = 0.0f;
		
		// Both ends are fixed poses, so only the curve shapes the motion.
		while (i_intro < 1.0f) {
			// move time forward
			i_intro += Time.deltaTime * Time.timeScale * rate_intro;
			
			transform.position = Vector3.Lerp(introStart.position, overview.position,
			                                  IntroCurve.Evaluate(i_intro));
			transform.rotation = Quaternion.Lerp(introStart.rotation, overview.rotation,
			                                     IntroCurve.Evaluate(i_intro));
			
			yield return null;
		}
		
		// Cleared before the callback, so later clicks move the camera directly.
		_isPlayingIntro = false;
		
		if (callback != null) callback();
	}
	
	void OnDestroy()
	{
		// Removes both handlers so the events stop calling this destroyed component.
		StateManager.ActiveUIChanged -= OnUIChanged;
		CharEditorButton.ButtonClicked -= OnButtonClicked;
	}
}
