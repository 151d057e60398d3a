using System;
using Evolution;
using Evolution.IndianHunter;
using Evolution.IndianHunter.GUI;
using UnityEngine;
using Evolution.IndianHunter.Types;
using Object = UnityEngine.Object;

public class PopupManager : MonoBehaviour
{
	public GameObject ItemUnlockedPopup;
	//Call Alert(DescriptionKey, TitleKey) to display the Text
	public static PopupManager Instance;


	public GameObject NotEnoughWorkerPopup;

	// Use this for initialization
	void Start ()
	{
		// The first instance wins, and a second throws from Start, so only one may exist.
		if (Instance == null)
		{
			Instance = this;
		}
		else
		{
			throw new Exception("Singleton cant be instantiated twice");
		}
		// Any change of active UI destroys every popup parented under this object.
		StateManager.ActiveUIChanged += HandleActiveUIChanged;

		// Each EQUIPMENT action opens an unlock popup named after the action.
		EvoApplication.ActionChannels["EQUIPMENT"].Add(HandleEquipmentUnlockAction);
	}

	private void HandleActiveUIChanged(UIState value, UIState newValue)
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			Destroy(transform.GetChild(i).gameObject);
		}
	}

	// The manager lives in a scene: a destroyed one stops opening popups (each scene load would
	// otherwise add one more unlock popup per action).
	void OnDestroy()
	{
		if (Instance == this) Instance = null;
		StateManager.ActiveUIChanged -= HandleActiveUIChanged;
		EvoApplication.ActionChannels["EQUIPMENT"].Remove(HandleEquipmentUnlockAction);
	}

	private void HandleEquipmentUnlockAction(ActionData data)
	{
		var unlockPopup = EvoUIHelper.AddPopup(ItemUnlockedPopup);
		var controller = unlockPopup.GetComponent<UnlockViewController>();
		controller.ItemName = data.Name;
	}

	// Update is called once per frame
	void Update ()
	{

	}

	public void Alert(string DescriptionKey, string TitleKey)
	{
		// Alerts reuse the not-enough-worker prefab and take their text keys from the caller.
		var alert = EvoUIHelper.AddPopup(NotEnoughWorkerPopup);
		var controller = alert.GetComponent<NotificationViewController>();
		controller.AbstractKey = DescriptionKey;
		controller.TitleKey = TitleKey;

	}

}
