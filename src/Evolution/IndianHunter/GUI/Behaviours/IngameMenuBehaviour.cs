/*
 * Shows its container only while the UI type is IngameMenu. It subscribes to
 * StateManager.UITypeChanged in Initialize and unsubscribes in Deinitialize, and each change sets
 * visibility from the new value alone.
 */
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	public sealed class IngameMenuBehaviour : BehaviourGenericBase<Container>
	{
		Container _Target;

		protected override void Deinitialize(Container target)
		{
			StateManager.UITypeChanged -= HandleActiveUIChanged;
			_Target = null;
		}

		protected override void Initialize(Container target)
		{
			_Target = target;
			StateManager.UITypeChanged += HandleActiveUIChanged;
		}

		void HandleActiveUIChanged(UIType oldValue, UIType newValue)
		{
			_Target.Visible = newValue == UIType.IngameMenu;
		}
	}
}
