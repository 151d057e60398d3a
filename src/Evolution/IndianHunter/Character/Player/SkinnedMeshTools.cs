using UnityEngine;

namespace Evolution.IndianHunter.Character.Player
{
	/// <summary>
	/// Moves skinned meshes (clothes, gear) onto a character's skeleton.
	/// </summary>
	public static class SkinnedMeshTools
	{
		/// <summary>
		/// Gives root a child copy of each SkinnedMeshRenderer in obj, bound to root's bones of the
		/// same names (null where root has no such bone), then destroys obj.
		/// </summary>
		public static void AddSkinnedMeshTo(GameObject obj, Transform root)
		{
			foreach (SkinnedMeshRenderer source in obj.GetComponentsInChildren<SkinnedMeshRenderer>())
			{
				GameObject copy = new GameObject(source.gameObject.name);
				copy.transform.parent = root;
				copy.transform.localPosition = Vector3.zero;
				copy.transform.localRotation = Quaternion.identity;

				SkinnedMeshRenderer renderer = copy.AddComponent<SkinnedMeshRenderer>();
				Transform[] bones = new Transform[source.bones.Length];
				for (int i = 0; i < bones.Length; i++)
				{
					Helper.Search(root, source.bones[i].name, out bones[i]);
				}

				renderer.bones = bones;
				renderer.sharedMesh = source.sharedMesh;
				renderer.sharedMaterials = source.sharedMaterials;
			}

			UnityEngine.Object.Destroy(obj);
		}
	}
}
