/*
 * Reset button that removes all equipment from the character in the editor. It finds the
 * character's equipment slots through the same scene-path lookup the other equipment buttons use.
 */
using UnityEngine;
using Evolution.IndianHunter.GUI;
using Evolution.Equipment;
using Evolution.IndianHunter.Character.Player;

class EquipmentGUIResetButton : MonoBehaviour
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
    /// Only logs a warning when the editor's slots cannot be found.
    /// </summary>
    public void OnClick()
    {
        CharacterEquipmentSlots slots = GetCharacterEquipmentSlots();
        if (slots != null) {
            slots.DetachAllItems();
        } else {
            Debug.LogWarning("Can't get CharacterEquipmentSlots for DetachAllitems");
        }
    }
}
