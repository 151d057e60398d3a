using UnityEngine;


namespace Evolution.IndianHunter.World.Items
{
    [AddComponentMenu("! EVO !/Items/Destroy after seconds")]
    public class DestroyAfterSeconds : MonoBehaviour
    {
        public float Time = 4;

        //Start is called before the first frame update
        private void Start()
        {
            // Counts from Start, not from Awake, with Time in seconds.
            Destroy(gameObject, Time);
        }
    }
}
