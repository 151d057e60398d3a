using UnityEngine;
using System;
using System.Security.Cryptography;
using Lanvovio.Mobile.UI;
using Lanvovio.Mobile;

namespace Evolution
{
	/// <summary>
	/// Login behaviour example.
	/// </summary>
	public class GuestLoginBehaviour : BehaviourGenericBase<Button> 
	{	

		/// <summary>
		/// This method is called when the behaviour is attached to a target for the first time.
		/// </summary>
		/// <param name="target">Target.</param>
       protected override void Initialize(Button target)
		{
		    target.Click += HandleTargetClicked;
		}
		
		/// <summary>
		/// This method is called before the behaviour is detached from the target.
		/// </summary>
		/// <param name="target">Target.</param>
        protected override void Deinitialize(Button target)
		{
		    target.Click -= HandleTargetClicked;
		}
		
		/// <summary>
		/// This method is called when a "click" event is raised by the target.
		/// </summary>
		protected virtual void HandleTargetClicked()
		{

            // An empty string means no hash yet. It is generated once and stored under "Hash", and
            // later clicks reuse it.
            string hash = PlayerPrefs.GetString("Hash", "");

            if (hash == "")//wenn noch kein HASH vorhanden -> einmalig generieren: MD5 aus Timestamp + Geraete-ID
            {
            

                // The timestamp text follows the current culture's format.
                string timestamp = DateTime.Now.ToString();
                hash = timestamp + SystemInfo.deviceUniqueIdentifier;


                //HASH:
                byte[] bytes = System.Text.Encoding.ASCII.GetBytes(hash);
                // MD5 over the ASCII bytes, where non-ASCII characters become '?'. The 16-byte
                // digest gives a 24-character Base64 string.
                MD5 md5 = new MD5CryptoServiceProvider();
                bytes = md5.ComputeHash(bytes);
                hash = Convert.ToBase64String(bytes);


                PlayerPrefs.SetString("Hash", hash);
            }

		}
	}
}
