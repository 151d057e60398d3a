/*
 * Moves this object's CharacterMotor toward a stored target each frame while move is true; the
 * target is Vector3.zero until SetNewTarget sets it.
 */
using Evolution.IndianHunter.Character.Player;
using UnityEngine;

public class MoveCharacter : MonoBehaviour
{

    public bool move;

    private CharacterMotor motor;
    private Vector3 target;

    void Start()
    {
        motor = GetComponent<CharacterMotor>();
    }

    void Update()
    {
        if (move)
        {
            motor.MoveTo(target, 1.0f);
        }
    }

    public void SetNewTarget(Vector3 position)
    {
        target = position;
    }
}
