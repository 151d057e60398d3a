using UnityEngine;

/// <summary>
/// Each equipment-attachable object in the scene will have this script. If the script gets disabled,
/// the associated attachment will be destroyed.
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour
{
	/// <summary>
	/// The type of item that this attachment point represents.
	/// </summary>

	public InvBaseItem.Slot slot;

	/// <summary>
	/// Currently attached item. Can be used to detect changes of attachment from outside the script.
	/// </summary>

	GameObject mPrefab;

	/// <summary>
	/// Currently instantiated object.
	/// </summary>

	GameObject mChild;

	/// <summary>
	/// Attach the specified item, deleting the previous one if necessary.
	/// </summary>

	public GameObject Attach (GameObject prefab)
	{
		// The same prefab keeps the existing instance and returns it; null removes the current
		// attachment.
		if (mPrefab != prefab)
		{
			// Save the new attachment
			mPrefab = prefab;

			// Delete the previous child
			if (mChild != null) Destroy(mChild);

			// If a prefab has been specified, instantiate it
			if (mPrefab != null)
			{
				Transform t = transform;
				// Spawned at the point's pose so it never appears elsewhere for a frame.
				mChild = Instantiate(mPrefab, t.position, t.rotation) as GameObject;

				Transform ct = mChild.transform;
				// Parenting keeps the world pose; the local resets below align the child exactly
				// with the point and give it the point's scale.
				ct.parent = t;
				ct.localPosition = Vector3.zero;
				ct.localRotation = Quaternion.identity;
				ct.localScale = Vector3.one;
			}

		}
		return mChild;
	}
}
