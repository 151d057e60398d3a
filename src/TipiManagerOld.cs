/*
 * An empty MonoBehaviour that has only a public parameterless constructor and no behaviour.
 */
using UnityEngine;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Web;
using Evolution;

using Evolution.IndianHunter.GUI;


public class TipiManagerOld : MonoBehaviour
{
	public TipiManagerOld() { }

}
