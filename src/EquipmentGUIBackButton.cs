/*
 * A back button for the equipment screen that switches the UI state straight to TipiMainMenu.
 */
using UnityEngine;
using Evolution.IndianHunter;
using Evolution.IndianHunter.GUI;
using Evolution.Equipment;
using Evolution.IndianHunter.Web;
using Evolution.IndianHunter.Character;
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.Types;

class EquipmentGUIBackButton : MonoBehaviour
{	
    public Camera MainCamera ;
    public Camera EditorCamera ;

		/// <summary>
		/// Same lookup as BackButton's: returns the slots of the PlayerEquipmentEditor found at the
		/// scene path, or logs which of the object or component is missing and returns null.
		/// </summary>
		public Evolution.Equipment.CharacterEquipmentSlots GetCharacterEquipmentSlots() {
		GameObject obj = GameObject.Find ("CharacterEditor/char_child_editor");
		if (obj != null) {
			var equipmentEditorComponent = obj.GetComponent<Evolution.IndianHunter.Character.Player.PlayerEquipmentEditor> ();
			if (equipmentEditorComponent != null) {
				return equipmentEditorComponent.EquipmentSlots;
			} else {
				Debug.Log ("Can't find PlayerEquipmentEditor Component in CharacterEditor/char_child_editor");
			}	
		} else {
			Debug.Log ("Can't find CharacterEditor/char_child_editor GameObject");
		}
		
		return null;
	}

	public void OnClick()
	{
		// Always goes to TipiMainMenu and never saves equipment, unlike BackButton leaving the
		// CharacterEditor.
		StateManager.ActiveUI = UIState.TipiMainMenu;
	}
}
