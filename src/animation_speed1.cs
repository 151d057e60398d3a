/*
 * Main sets each state of the object's animation to play at 0.7 speed.
 */
using UnityEngine;

[System.Serializable]
public class animation_speed1 : MonoBehaviour {
	
	void Main () {
		foreach (AnimationState anima in animation){
		anima.speed = 0.7F;}
	}
}
