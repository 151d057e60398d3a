using Evolution.IndianHunter.Web;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	/// <summary>
	/// Guards a screen that needs the game's web service: while its control is shown and the user
	/// is not logged in to the service, it switches to the connection error screen.
	/// </summary>
	public class CheckDatabaseConnection : BehaviourGenericBase<Control>
	{
		protected override void Initialize(Control target)
		{
		}

		protected override void Deinitialize(Control target)
		{
		}

		/// <summary>
		/// Runs only while the control is visible, because Control updates its behaviours only
		/// then.
		/// </summary>
		protected override void InternalUpdate()
		{
			if (!IHWebserviceManager.Instance.LoggedIn)
			{
				StateManager.ActiveUI = UIState.ConnectionError;
			}
		}
	}
}
