/*
 * Base popup component whose virtual Init does nothing; subclasses add Init overloads with their
 * own parameters.
 */
using UnityEngine;
using Evolution;
using Evolution.IndianHunter.Types;

public class Popup : MonoBehaviour
{
	public virtual void Init()
	{
		
	}	
}
