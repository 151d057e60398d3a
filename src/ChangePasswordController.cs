/*
 * Handles a change-password form. ChangePassword hashes the new password with the web service's
 * salt and runs Validate; only if validation passes does it send the hash, then shows a success or
 * error alert based on the reply. Validate checks, in order, that the salted hash of the old
 * password is accepted, that both new fields are filled and that they match. It stops at the first
 * failure and shows that check's own alert.
 */
using System;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Web;
using UnityEngine;

public class ChangePasswordController : MonoBehaviour
{
	public UIInput oldPass;
	public UIInput newPass;
	public UIInput newPassRepeat;

	// Use this for initialization
	private void Start()
	{
	}

	// Update is called once per frame
	private void Update()
	{
	}

	public void ChangePassword()
	{
		Debug.Log("Trying to change the password");
		string strByhashKeyFinal = IHWebserviceManager.Instance.GetSaltedHashForPassword(newPass.value);

		if (Validate())
		{
			IHWebserviceManager.Instance.ChangePassword(strByhashKeyFinal, (x) =>
			{
				// Any reply other than exactly "SUCCESS" is treated as a failure.
				if (x == "SUCCESS")
				{
					PopupManager.Instance.Alert("IH_PASS_SUCCESSFULLY_CHANGED", "IH_SUCCESS");
				}
				else
				{
					PopupManager.Instance.Alert("IH_PASS_NOT_CHANGED", "IH_ERROR");
				}
			});
		}
	}

	public bool Validate()
	{
		string strByhashKeyFinal = IHWebserviceManager.Instance.GetSaltedHashForPassword(oldPass.value);
		
		if (!IHWebserviceManager.Instance.IsCorrectPassword(strByhashKeyFinal))
		{
			PopupManager.Instance.Alert("IH_NOT_VALID_OLD_PASS_DESC", "IH_ERROR");
			return false;
		}

		if (String.IsNullOrEmpty(newPass.value))
		{
			PopupManager.Instance.Alert("IH_NOT_VALID_PASS_DESC", "IH_ERROR");
			return false;
		}
		if (String.IsNullOrEmpty(newPassRepeat.value))
		{
			PopupManager.Instance.Alert("IH_NOT_VALID_PASSREPEAT_DESC", "IH_ERROR");
			return false;
		}
		if (newPass.value != newPassRepeat.value)
		{
			PopupManager.Instance.Alert("IH_PASSWORDS_MUST_MATCH", "IH_ERROR");
			return false;
		}
		return true;
	}
}
