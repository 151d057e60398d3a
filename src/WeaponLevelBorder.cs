/*
 * Trigger volume that tells any WeaponBase entering it that it has left the play area.
 */
using UnityEngine;

using Evolution.IndianHunter;


	public class WeaponLevelBorder : MonoBehaviour
	{
		void Start () 
		{
		}
	       
		void OnTriggerEnter (Collider collision) 
		{
			WeaponBase aWeapon = collision.GetComponent<WeaponBase>();
			if(aWeapon != null)
			{
				aWeapon.WeaponLeftArea();
			}
		}
	}
