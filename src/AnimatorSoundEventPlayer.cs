/*
 * Plays a clip through the required AudioSource, replacing its current clip.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AnimatorSoundEventPlayer : MonoBehaviour 
{
	private void PlayClip(AudioClip clip)
	{
		audio.clip = clip;
		audio.Play();
	}
}
