/*
 * Exposes two float values, Horizontal and Vertical, that only this class can set.
 */
using UnityEngine;
using Evolution.IndianHunter.Types;

public class EvoInputManager : MonoBehaviour {
	public float Horizontal { get; private set;}
	public float Vertical { get; private set; }
	
	public EvoInputManager () {
	}
}
