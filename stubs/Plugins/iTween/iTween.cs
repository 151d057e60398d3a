// Stand-in for the iTween plug-in: PunchPosition shakes an object's local position from the given
// amount back to rest over the time, once or in a loop.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum LoopType { none, loop, pingPong }

    Vector3 _Rest;
    Vector3 _Amount;
    float _Time;
    float _Started;
    bool _Loop;

    public static void PunchPosition(GameObject target, Vector3 amount, float time)
    {
        PunchPosition(target, new Hashtable { { "amount", amount }, { "time", time } });
    }

    public static void PunchPosition(GameObject target, Hashtable args)
    {
        iTween tween = target.GetComponent<iTween>() ?? target.AddComponent<iTween>();
        tween._Rest = target.transform.localPosition;
        tween._Amount = args.ContainsKey("amount") ? (Vector3)args["amount"] : Vector3.zero;
        tween._Time = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
        tween._Loop = args.ContainsKey("looptype") && (LoopType)args["looptype"] != LoopType.none;
        tween._Started = Time.time;
    }

    void Update()
    {
        float t = (Time.time - _Started) / _Time;
        if (t >= 1f)
        {
            if (!_Loop)
            {
                transform.localPosition = _Rest;
                Destroy(this);
                return;
            }
            _Started = Time.time;
            t = 0f;
        }
        // A damped oscillation: full amount at the start, at rest at the end.
        float punch = Mathf.Sin(t * Mathf.PI * 6f) * (1f - t);
        transform.localPosition = _Rest + _Amount * punch;
    }
}
