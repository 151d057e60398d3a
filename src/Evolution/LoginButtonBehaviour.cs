using UnityEngine;
using System.Security.Cryptography;
using Lanvovio.Mobile.UI;
using Lanvovio.Mobile;

namespace Evolution
{
	/// <summary>
	/// Login behaviour example.
	/// </summary>
	public class LoginButtonBehaviour : BehaviourGenericBase<Button> 
	{	
		protected bool m_bLoggedIn;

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
			
			// Both UIContext entries must be TextFields; otherwise "as" yields null and reading
			// Text throws.
			string username = (UIContext.Instance["LoginUsername"] as TextField).Text;
            string password = (UIContext.Instance["LoginPassword"] as TextField).Text;

            //HASH:
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(password.ToCharArray());
            // SHA-512 over the ASCII bytes gives a 64-byte digest; non-ASCII characters become '?'
            // before hashing.
            SHA512 sha512 = new SHA512Managed();
            bytes = sha512.ComputeHash(bytes);

		}
	}
}
