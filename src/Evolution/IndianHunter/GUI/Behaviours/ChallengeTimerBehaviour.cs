using Evolution.IndianHunter.GUI.Controls;
using Lanvovio.Mobile;
using UnityEngine;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	/// <summary>
	/// Shows on its button the mm:ss played since a challenge level loaded; the button is hidden
	/// in every other level.
	/// </summary>
	class ChallengeTimerBehaviour : BehaviourGenericBase<IHButton>
	{
		private float _StartTime;
		private IHButton _Target;

		protected override void Deinitialize (IHButton target)
		{
			StateManager.LevelLoaded -= HandleLevelLoaded;
			this._Target.Visible = false;
			_Target = null;
		}

		protected override void Initialize (IHButton target)
		{
			StateManager.LevelLoaded += HandleLevelLoaded;
			_Target = target;
			this._Target.Visible = false;
		}

		private void HandleLevelLoaded (Level level)
		{
			_StartTime = Time.time;
			this._Target.Visible = REFACTOR_LEGACY_TODO.IsChallengeLevel ();
		}

		protected override void InternalUpdate ()
		{
			float playedTime = Time.time - _StartTime;
			// 125.7 s shows as 02:05.
			var minutes = (int)(playedTime / 60);
			var seconds = (int)(playedTime - minutes * 60);
			this._Target.Text = minutes.ToString ("D2") + ":" + seconds.ToString ("D2");
		}
	}
}
