/*
 * Sends the entered e-mail address to the web service's new-password request. Whatever reply
 * string comes back, the callback shows the password-sent alert and writes the string to the
 * console.
 */
using System;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Web;
using UnityEngine;

public class ForgotPasswortController : MonoBehaviour
{
	public UILabel LinkLabel;
	public UIInput MailInput;

	// Use this for initialization
	private void Start()
	{

	}

	// Update is called once per frame
	private void Update()
	{

	}

	public void RequestNewPassword()
	{
		IHWebserviceManager.Instance.RequestNewPassword(MailInput.value,callBack);
	}
	public void callBack(string s)
	{
		PopupManager.Instance.Alert("IH_PASSWORD_SEND_DESC", "IH_PASSWORD_SEND_TITLE");
		Console.WriteLine(s);
	}
}
