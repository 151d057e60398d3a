/*
 * Drives a scripted horse ride along trigger waypoints. When the configured target enters this
 * trigger, player input is locked and the horse is sent toward nextTrigger. A waypoint without
 * nextTrigger ends the ride and gives control back.
 */
using Evolution.IndianHunter.Character.Player;
using UnityEngine;

public class HorseWaypoint : MonoBehaviour
{

    public GameObject target;
    public Transform nextTrigger;
    public MoveCharacter horse;
    public CharacterMotor playerMotor;
    public PlayerCharacterExtensions PlayerCharacter;

    void OnTriggerEnter(Collider other)
    {

        // Colliders of any other object are ignored.
        if (other.gameObject != target)
        {
            return;
        }
        if (nextTrigger != null)
        {
            //lock player controls
            PlayerCharacter.DisableCharacterInput();
            // change player speed
            playerMotor.Settings.Acceleration = 1.0f;
            horse.move = true;
            horse.SetNewTarget(nextTrigger.position);
        }
        else
        {
            PlayerCharacter.EnableCharacterInput();
            horse.move = false;
        }
    }
}
