using Lanvovio.Mobile.UI;
using Lanvovio.Mobile;

namespace Evolution
{
	/// <summary>
	/// Register button behaviour base: a click on the target calls HandleTargetClicked, which the
	/// game's subclass fills in.
	/// </summary>
	public class RegisterButtonBehaviour : BehaviourGenericBase<Button>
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
		}
	}
}
