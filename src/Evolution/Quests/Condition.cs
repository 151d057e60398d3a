namespace Evolution.Quests
{
	/// <summary>
	/// A runtime condition of a quest. It reports through Completed; each set raises StateChanged.
	/// </summary>
	public abstract class Condition
	{
		private bool _Completed;
		private ConditionStateChangedHandler _StateChanged;

		protected QuestContext Context { get; private set; }

		public bool Completed
		{
			get { return _Completed; }
			protected set
			{
				_Completed = value;

				if (_StateChanged != null) _StateChanged(this, value);
			}
		}

		public event ConditionStateChangedHandler StateChanged
		{
			add { _StateChanged += value; }
			remove { _StateChanged -= value; }
		}

		protected Condition(QuestContext context)
		{
			Context = context;
		}

		/// <summary>
		/// Starts listening for the level being left (once, however often it is started).
		/// </summary>
		protected virtual void Start()
		{
			EvoApplication.LevelLeft -= HandleLevelLeft;
			EvoApplication.LevelLeft += HandleLevelLeft;
		}

		protected virtual void Stop()
		{
			EvoApplication.LevelLeft -= HandleLevelLeft;
		}

		protected virtual void Pause()
		{
		}

		protected virtual void Resume()
		{
		}

		/// <summary>
		/// By default a condition stops when the level is left. Conditions that span levels
		/// override this.
		/// </summary>
		public virtual void HandleLevelLeft()
		{
			EvoApplication.LevelLeft -= HandleLevelLeft;
			Stop();
		}

		// Quest reaches the protected members through these (see QuestCallExtensions). A condition
		// its quest stops is unmet again, so a quest started anew (after a reset) does not keep an
		// earlier run's result.
		internal void InvokeStart() { Start(); }
		internal void InvokeStop() { Stop(); _Completed = false; }
		internal void InvokePause() { Pause(); }
		internal void InvokeResume() { Resume(); }
	}
}
