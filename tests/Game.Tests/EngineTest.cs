using System.Linq;
using Lanvovio.Mobile;
using UnityEngine;

// The engine stand-in is one process-wide state, so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>Each test starts with an empty scene and UI registry on the touch platform.</summary>
	public abstract class EngineTest : System.IDisposable
	{
		protected EngineTest()
		{
			// The game's managers (IN_Main) are there before a test, as they are whatever test runs first.
			Booted.Ensure();
			Application.platform = RuntimePlatform.IPhonePlayer;
			// The booted game's layout UI lives on across scenes; a test builds the UI it needs.
			var ui = GameObject.Find("UI");
			if (ui != null) Object.Destroy(ui);
			EngineHost.Reset();
			// Disposing the controls of earlier tests unhooks them from the game's static events.
			foreach (var component in UIContext.Instance.ToArray())
			{
				try { component.Dispose(); } catch (System.Exception) { }
			}
			UIContext.Instance.Clear();
			// Tests load dictionaries of their own; each starts with the English texts.
			Evolution.EvoApplication.LoadLanguage(SystemLanguage.English);
		}

		/// <summary>What a test made goes with it, so its cameras take no taps of the tests after it.</summary>
		public virtual void Dispose()
		{
			EngineHost.Reset();
		}
	}
}
