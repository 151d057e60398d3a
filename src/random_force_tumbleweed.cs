/*
 * On every ninth physics step, pushes the rigidbody with a force whose components are each random
 * between -0.5 and 0.5.
 */
using UnityEngine;

[System.Serializable]
public class random_force_tumbleweed : MonoBehaviour {

    public int time=1;

    void FixedUpdate() {
        time++;
        if (time == 10)
        {
            float X = Random.Range(-0.5F, 0.5F);
            float Y = Random.Range(-0.5F, 0.5F);
            float Z = Random.Range(-0.5F, 0.5F);
            rigidbody.AddForce(X, Y, Z);
            time = 1;
        }
    }
}
