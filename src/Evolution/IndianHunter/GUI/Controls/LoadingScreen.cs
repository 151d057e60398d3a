using Lanvovio.Mobile.UI;

namespace Evolution.IndianHunter.GUI.Controls
{
	/// <summary>
	/// Picture shown while StateManager loads data (a level, or the menus after leaving a game):
	/// from each DataLoading until its DataLoaded.
	/// </summary>
	public class LoadingScreen : Image
	{
		/// <summary>
		/// Loads that have started and not yet finished.
		/// </summary>
		private int _PendingLoads;

		public LoadingScreen(string name = null) : base(name)
		{
			Visible = false;
			StateManager.DataLoading += HandleDataLoading;
			StateManager.DataLoaded += HandleDataLoaded;
		}

		public override void Dispose()
		{
			StateManager.DataLoading -= HandleDataLoading;
			StateManager.DataLoaded -= HandleDataLoaded;
			base.Dispose();
		}

		private void HandleDataLoading(string type)
		{
			_PendingLoads++;
			Visible = true;
		}

		private void HandleDataLoaded(string type)
		{
			_PendingLoads--;
			Visible = _PendingLoads > 0;
		}
	}
}
