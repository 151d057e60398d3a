/*
 * On a click of the attached button, switches the active UI to Map and loads Level.Map with the
 * flag true. Both branches run these same two steps in this order, whatever PreviousActiveUI
 * holds.
 */
using Lanvovio.Mobile;
using Evolution.IndianHunter.GUI.Controls;


namespace Evolution.IndianHunter.GUI.Behaviours
{
	public class QuitHighscoreBehaviour : BehaviourGenericBase<IHButton>
	{
		protected override void Deinitialize(IHButton target)
		{
			target.Click -= HandleTargetClicked;
		}
		
		protected override void Initialize(IHButton target)
		{
			target.Click += HandleTargetClicked;
		}
		
		private void HandleTargetClicked()
		{
			if (StateManager.PreviousActiveUI == UIState.IngameHUD)
			{
				StateManager.ActiveUI = UIState.Map;
				StateManager.LoadLevel(Level.Map, true);
			}
			else
			{
				StateManager.ActiveUI = UIState.Map;
				StateManager.LoadLevel(Level.Map, true);
			}
		}    
    }
}
