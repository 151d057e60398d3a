/*
 * Save button that sends the character's attached equipment to the web service. It reads the slots
 * with the same scene-path lookup as the other equipment editor buttons.
 */
using UnityEngine;
using Evolution.IndianHunter.GUI;
using Evolution.Equipment;
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.Web;

class EquipmentGUISaveButton : MonoBehaviour
{
    public CharacterEquipmentSlots GetCharacterEquipmentSlots()
    {
        GameObject slots = GameObject.Find("CharacterEditor/char_child_editor");
        if (slots != null) {
            PlayerEquipmentEditor editor = slots.GetComponent<PlayerEquipmentEditor>();
            if (editor != null) {
                return editor.EquipmentSlots;
            } else {
                Debug.Log("Can't find PlayerEquipmentEditor Component in CharacterEditor/char_child_editor");
            }
        } else {
            Debug.Log("Can't find CharacterEditor/char_child_editor GameObject");
        }
        return null;
    }

    /// <summary>
    /// The whole CharacterEquipmentSlots object goes to IHWebserviceManager.SaveAttachedEquipment.
    /// A failed lookup logs a warning and nothing is saved.
    /// </summary>
    public void OnClick()
    {
        CharacterEquipmentSlots slots = GetCharacterEquipmentSlots();
        if (slots != null) {
            IHWebserviceManager.Instance.SaveAttachedEquipment(slots);
        } else {
            Debug.LogWarning("Can't get CharacterEquipmentSlots for SaveAttachedEquipment");
        }
    }
}
