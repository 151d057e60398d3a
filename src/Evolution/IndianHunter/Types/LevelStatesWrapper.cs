/*
 * Holds a level's point categories and reports Points as their sum until Points is set to
 * something else.
 */
namespace Evolution.IndianHunter.Types
{
	public class LevelStatesWrapper
		: ILevelStates
	{
		/// <summary>
		/// -1 means Points is unset, so setting Points to -1 makes the getter return the sum again.
		/// </summary>
		private int _points = -1;

		#region ILevelStates implementation

		public int FeatherPoints { get;set; }

		public int MiscPoints { get; set; }

		public int HuntPoints { get; set; }

		public int TimerPoints { get; set; }

		public int TrackPoints { get; set; }

		public int Points { 
			get {
				// For example, Track 10, Timer 5, Hunt 20 and the others 0 give 35.
				if (_points == -1) {
					return TrackPoints + TimerPoints + HuntPoints + MiscPoints + FeatherPoints;
				}

				return _points;
			}
			set {
				_points = value;
			}
		}

		#endregion
	}
}
