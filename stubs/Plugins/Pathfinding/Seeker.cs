// Stand-in for the A* Pathfinding plug-in's Seeker and LocalAvoidance (global namespace) and Path
// (namespace Pathfinding), as in the plug-in. There is no navigation graph here: a path runs
// straight from start to end and is delivered on the next frame, as the plug-in delivers its paths
// later; LocalAvoidance moves the CharacterController without avoiding other agents.
using System.Collections;
using UnityEngine;

public class Seeker : MonoBehaviour
{
    public Pathfinding.OnPathDelegate pathCallback;

    public Pathfinding.Path StartPath(Vector3 start, Vector3 end)
    {
        var path = new Pathfinding.Path { vectorPath = new[] { start, end } };
        StartCoroutine(Deliver(path));
        return path;
    }

    IEnumerator Deliver(Pathfinding.Path path)
    {
        yield return null;
        if (pathCallback != null) pathCallback(path);
    }
}

[RequireComponent(typeof(CharacterController))]
public class LocalAvoidance : MonoBehaviour
{
    /// <summary>How much of the avoiding this agent takes on.</summary>
    public float responability = 0.5f;

    public void SimpleMove(Vector3 velocity)
    {
        GetComponent<CharacterController>().SimpleMove(velocity);
    }

    /// <summary>
    /// The project's own addition: moves by this frame's motion, upward parts included (its only
    /// caller, PlayerCharacter_LEGACY.Move, has already scaled it by the frame time).
    /// </summary>
    public void JumpMove(Vector3 motion)
    {
        GetComponent<CharacterController>().Move(motion);
    }
}

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    public class Path
    {
        public bool error;
        public string errorLog = "";
        public Vector3[] vectorPath;
    }
}
