using UnityEngine;

namespace Evolution.Weather
{
	public class Moon : MonoBehaviour
	{	        
		#region Variables
		
		[HideInInspector]
		[SerializeField]
		private float polar;
		[SerializeField]
		[HideInInspector]
		private float azimuth;
    	
		public DomeComponentManager domeComponentManager;

		/// <summary>
		/// Reads and writes the shared material, so every object using it changes together.
		/// </summary>
		public float Phase
		{
			get
            {
				return renderer.sharedMaterial.GetFloat("_Phase");
            }
			set 
			{
                renderer.sharedMaterial.SetFloat("_Phase", value);
			}
		}

		public float Transparency
		{
			set
			{
                renderer.sharedMaterial.SetFloat("_Transparency", value);			
			}		
		}

		/// <summary>
		/// Gets or sets the moon's position relative to a polar grid. The polar grid is easier to calculate against.
		/// </summary>
		/// <value>The polar position.</value>
		public float Polar{get{return polar;}set{polar=value;}}
		public float Azimuth{get{return azimuth;}set{azimuth=value;}}
				
	#endregion

	#region MonoBehaviour functions
	// Update is called once per frame
	public void Update ()
	{
		// Places the moon opposite the sun through the dome centre, so Update overrides any
		// position UpdatePosition gave it.
		transform.localPosition=-domeComponentManager.sun.transform.localPosition;
		transform.LookAt(transform.parent.position);
		Vector3 angs=transform.rotation.eulerAngles;
		// Removes roll after LookAt so the moon's texture stays upright.
		angs.z=0;
		transform.rotation=Quaternion.Euler(angs);
	}

	public void UpdatePosition()
	{
		// Converts degrees to radians and reuses the sun's dome radius so both bodies sit on the
		// same sphere.
		transform.SphericalToCartesianLocal(domeComponentManager.sun.DomeRadius,0.0174532925f*polar,0.0174532925f*azimuth);
		transform.LookAt(transform.parent.position);
		Vector3 angs=transform.rotation.eulerAngles;
		angs.z=0;
		transform.rotation=Quaternion.Euler(angs);
	}

	#endregion
	}
}
