/*
 * A practice target that slides side to side. When clicked, it passes itself to the Player-tagged
 * object through "OnObjectTargeted", or unmarks itself if already marked. Marking shows as a green
 * material.
 */
using UnityEngine;

using Evolution.World;

public class DummyTarget : MonoBehaviour, ITargetable
{
	public GameObject BodyPartCritical;
	public GameObject BodyPartModerate;
	public GameObject BodyPartMinor;
	
	private bool _isMarked;
	public bool IsMarked { get; private set; }

	public bool CanBeTargeted = true;
	
	public float Speed = 1f;

	public Transform Center { get; private set; }

	#region Implementation of IDestroyable

	public event System.Action Destroyed;

	#endregion

	private void Awake()
	{
		Center = transform;
	}

	public void Update()
	{
		// PingPong over Time.time × 0.5 runs a full cycle in 4 seconds; Lerp maps it to -1..1, so
		// velocity swings between -Speed and +Speed along the right axis.
		var dir
			= Mathf.Lerp(-1f, 1f, Mathf.PingPong(Time.time * 0.5f, 1f))
				* Time.deltaTime * Speed;

		transform.position += transform.right * dir;
	}

	#region Implementation of ITargetable

	public bool IsInRange (float maxDistance, Vector3 fromPos)
	{
		// Compares squared lengths, so no square root is needed.
		return (transform.position - fromPos).sqrMagnitude 
					< (maxDistance * maxDistance);
	}

	#endregion

	#region Implementation of IHoverable

	public void OnClick ()
	{
		if(!CanBeTargeted) {
			return;
		}
	
		if(IsMarked) {
			Unmark();
			return;
		}

		GameObject player = GameObject.FindGameObjectWithTag("Player");
		if(player == null) {
			Debug.LogWarning(GetType().Name.ToUpper() +  ": Could not find player!");
			return;
		}

		// SendMessage needs a component on the player with a method of this name.
		player.SendMessage("OnObjectTargeted", this);
	}

	#endregion

	public void Mark()
	{
		IsMarked = true;
		this.renderer.material.color = Color.green;
	}

	public void Unmark()
	{
		IsMarked = false;
		this.renderer.material.color = Color.white;
	}

	#region Implementation of ITargetable
	/// <summary>
	/// Returns the squared distance, not the distance.
	/// </summary>
	public float GetDistance (Vector3 fromPos)
	{
		return (transform.position - fromPos).sqrMagnitude;
	}

	/// <summary>
	/// Returns only the center position, whatever hitzone is asked for.
	/// </summary>
	public Vector3[] GetHitzone(Hitzone hitzone)
	{
		return new Vector3[] {transform.position};
	}


	#endregion

	#region Implementation of IHoverable

	public Transform Transform {get {return transform; }}

	#endregion
}
