/*
 * On click, sends the weapon info that Start looked up for ItemType to the Player object as an
 * OnWeaponSelect message.
 */
using UnityEngine;
using Evolution;
using Evolution.IndianHunter;

public class WeaponDummyButton : MonoBehaviour {

    public GameObject Player;

    public IH_ItemType ItemType;

    private Evolution.Components.Character.Items.WeaponInfo _weaponInfo;

    private bool _isSelected = false;


    public void Start()
    {

        _weaponInfo = Evolution.IndianHunter.ItemLibrary.GetItem(ItemType) as Evolution.Components.Character.Items.WeaponInfo;
    }

    public void OnClick()
    {
        Debug.Log("Change weapon to: " + _weaponInfo.Name);

        // SendMessage calls OnWeaponSelect on every component of Player that defines it.
        Player.SendMessage("OnWeaponSelect", _weaponInfo);
    }


}
