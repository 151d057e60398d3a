/*
 * Starts a scripted horse ride when the Return key is released. With nextTrigger set, player input
 * is locked and the horse heads to nextTrigger's position; without it, input returns and the horse
 * stops.
 */
using UnityEngine;
using Evolution.IndianHunter.Character.Player;

public class TriggerStartRiding : MonoBehaviour
{

    public Transform nextTrigger;
    public MoveCharacter horse;
    public CharacterMotor playerMotor;
    public PlayerCharacterExtensions PlayerCharacter;

    // Update is called once per frame
    void Update()
    {
        // Fires once per release, not on every frame the key is held.
        if (Input.GetKeyUp(KeyCode.Return))
        {
            StartRiding();
        }
    }

    void StartRiding()
    {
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
