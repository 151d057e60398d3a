/*
 * Destroys any object entering this trigger that carries a FishAI component and ignores every
 * other collider.
 */
using UnityEngine;

namespace Evolution.IndianHunter.AI
{
    public class FishDespawner : MonoBehaviour
    {
        void OnTriggerEnter(Collider enteredCollider)
        {
            FishAI fish = enteredCollider.gameObject.GetComponent<FishAI>();
            if (fish!=null)
            {
                Destroy(enteredCollider.gameObject);
            }
        }
    }
}
