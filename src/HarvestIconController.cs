/*
 * Maps a harvestable type and harvest stage to an icon resource path: wood gets one icon and
 * animals get one icon per stage. Any other type or stage leaves the previous path unchanged.
 */
using UnityEngine;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Types;

public class HarvestIconController : MonoBehaviour {	

	public string IconImageResourcePath = "";
	HarvestableType _type;

	/// <summary>
	/// hStage is read only when the type is Animal.
	/// </summary>
	public void SetType(HarvestableType hType, HarvestStage hStage) {
		if (hType == HarvestableType.Wood) {
			this.IconImageResourcePath = "UI/Resources/wood_icon";
		}
		if (hType == HarvestableType.Animal) {
			switch (hStage) {
				case HarvestStage.Skin:
					this.IconImageResourcePath = "UI/Resources/skin_icon";
				break;
				case HarvestStage.Meat:
					this.IconImageResourcePath = "UI/Resources/food_icon";
				break;
				case HarvestStage.Bone:
					this.IconImageResourcePath = "UI/Resources/bone_icon";
				break;
			}
			
		}

		
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
