using UnityEngine;

namespace Lanvovio.Mobile.UI
{
	/// <summary>
	/// A TextField that shows its text masked.
	/// </summary>
	public class PasswordTextField : TextField
	{
		public PasswordTextField(string name = null) : base(name)
		{
		}

		protected override string Edit(Rect rect, string text, GUIStyle style)
		{
			return GUI.PasswordField(rect, text, '*', style);
		}
	}
}
