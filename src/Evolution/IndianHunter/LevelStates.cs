/*
 * Tracks a level's score in five separate point buckets, derives a feather rating by comparing the
 * total with the current level's settings, and reports changes through two events. Each bucket
 * setter raises PointsEarned with the change, stores the new value, then UpdateFeathers recomputes
 * Feathers and raises PointsChanged with the total. A LevelLoading notification from StateManager
 * resets everything for the new level.
 */
namespace Evolution.IndianHunter
{
	using System;
	using Types;
	using GUI.Utilities;

	public sealed class LevelStates : ILevelStates
	{
		private int _TrackPoints;
		private int _TimerPoints;
		private int _MiscPoints;
		private int _HuntPoints;

		public Level Level { get; private set; }
		/// <summary>
		/// The getter sums all five buckets. The setter acts only on zero, which clears every
		/// bucket without raising PointsEarned; any other value is ignored.
		/// </summary>
		public int Points
		{
			get { return _FeatherPoints + _TrackPoints + _TimerPoints + _MiscPoints + _HuntPoints; }
			set
			{
				if (value == 0)
				{
					_TrackPoints = 0;
					_MiscPoints = 0;
					_FeatherPoints = 0;
					_TimerPoints = 0;
					_HuntPoints = 0;
					UpdateFeathers();
				}
			}
		}
		public int TrackPoints {
			get {
				return _TrackPoints;
			}
			// PointsEarned receives the delta before the field changes: going from 10 to 25 passes
			// 15, and a drop passes a negative number.
			set {
				if (_TrackPoints != value)
				{
					if (_PointsEarned != null) {
						_PointsEarned(value - _TrackPoints);
					}
					_TrackPoints = value;
					UpdateFeathers ();
				}
			}
		}
		public int HuntPoints
		{
			get { return _HuntPoints; }
			set
			{
				if (_HuntPoints != value)
				{
					if (_PointsEarned != null)
					{
						_PointsEarned(value - _HuntPoints);
					}
					_HuntPoints = value;
					UpdateFeathers();
				}
			}
		}
		public int TimerPoints {
			get {
				return _TimerPoints;
			}
			set {
				if (_TimerPoints != value)
				{
					if (_PointsEarned != null) {
						_PointsEarned(value - _TimerPoints);
					}
					_TimerPoints = value;
					UpdateFeathers ();
				}
			}
		}

		private int _FeatherPoints;
		public int FeatherPoints {
			get {
				return _FeatherPoints;
			}
			set {
				if (_FeatherPoints != value)
				{
					if (_PointsEarned != null) {
						_PointsEarned(value - _FeatherPoints);
					}
					_FeatherPoints = value;
					UpdateFeathers ();
				}
			}
		}
		public int MiscPoints {
			get {
				return _MiscPoints;
			}
			set {
				if (_MiscPoints != value)
				{
					if (_PointsEarned != null) {
						_PointsEarned(value - _MiscPoints);
					}
					_MiscPoints = value;
					UpdateFeathers ();
				}
			}
		}

		/// <summary>
		/// Reads Level, which stays null until HandleLevelLoading sets it. Feathers counts the
		/// limits the total has reached: with limits of 100, 200, 300, 400 and 500, a total of 250
		/// gives 2.
		/// </summary>
		private void UpdateFeathers()
		{
			LevelSettings s = Level.LevelSettings;

			Feathers = 0;
			if (Points >= s.OneFeatherLimit) {
				Feathers += 1;
			}
			if (Points >= s.TwoFeatherLimit) {
				Feathers += 1;
			}
			if (Points >= s.ThreeFeatherLimit) {
				Feathers += 1;
			}
			if (Points >= s.FourFeatherLimit) {
				Feathers += 1;
			}
			if (Points >= s.FiveFeatherLimit) {
				Feathers += 1;
			}
			
			if (_PointsChanged != null) {
				_PointsChanged(Points);
			}
		}

		/// <summary>
		/// Same total and same zero-only reset as Points.
		/// </summary>
		public int ChallengePoints
		{
			get { return _FeatherPoints + _TrackPoints + _TimerPoints + _MiscPoints + _HuntPoints; }
			set
			{
				if (value == 0)
				{
					_TrackPoints = 0;
					_MiscPoints = 0;
					_FeatherPoints = 0;
					_TimerPoints = 0;
					_HuntPoints = 0;
					UpdateFeathers();
				}
			}
		}
		public int Feathers { get; private set; }

		private System.Action<int> _PointsChanged;
		private System.Action<int> _PointsEarned;
		public event System.Action<int> PointsChanged
		{
			add { _PointsChanged += value; }
			remove { _PointsChanged -= value; }
		}
		public event System.Action<int> PointsEarned
		{
			add { _PointsEarned += value; }
			remove { _PointsEarned -= value; }
		}

		public bool Failed;

		public LevelStates ()
		{
			// Until the first LevelLoading arrives, Level is null.
			StateManager.LevelLoading += HandleLevelLoading;
		}

		private void HandleLevelLoading(Level level)
		{
			// Level is set before the reset so that UpdateFeathers reads the new level's limits.
			Level = level;
			Points = 0;
			Failed = false;
		}
	}
}
