/*
 * Destroys this object's parent Time seconds after the triggeredBy object enters its trigger
 * collider; each such entry starts another countdown.
 */
namespace Evolution.IndianHunter.Misc
{
    using UnityEngine;

    public class DestroyTimer : MonoBehaviour
    {
        public float Time;
        public GameObject triggeredBy;

        void OnTriggerEnter(Collider other)
        {
            if (triggeredBy != null && other != null && other.gameObject == triggeredBy)
            {
                this.StartCoroutine("CountDown");
            }
        }

        System.Collections.IEnumerator CountDown()
        {
            yield return new WaitForSeconds(this.Time);

            GameObject.Destroy(this.transform.parent.gameObject);
        }
    }
}
