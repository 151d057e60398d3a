using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evolution.IndianHunter.Preloader;
using Lanvovio.Mobile;
using UnityEngine;

namespace Game.Tests
{
	/// <summary>
	/// The game started once for the whole test run, as the host starts it: the first scene, the
	/// preloader through to IN_Main and the menu background. The managers of IN_Main are
	/// singletons and live on for the other tests.
	/// </summary>
	public static class Booted
	{
		public static readonly List<string> Events = new List<string>();
		public static readonly string DataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		public static GameObject Camera;
		public static PreloadedImage[] BackgroundImages;
		public static bool PreloaderGone;

		static Booted()
		{
			Application.platform = RuntimePlatform.IPhonePlayer;
			EngineHost.Reset();
			UIContext.Instance.Clear();
			Host.Scenes.Setup(DataFolder);
			Preloader.PreloaderCompleted += () => Events.Add("completed");
			Preloader.Invoke(() => Events.Add("queued action, completed=" + Preloader.Completed));
			var preloader = Host.Scenes.BuildFirstScene();
			Camera = preloader.MainCamera.gameObject;
			Events.Add("level " + Application.loadedLevelName);
			EngineHost.Wait(5f);
			Events.Add("level " + Application.loadedLevelName);
			BackgroundImages = UIContext.Instance.OfType<PreloadedImage>().ToArray();
			PreloaderGone = preloader == null;
		}

		/// <summary>Starts the game if this run has not yet.</summary>
		public static void Ensure()
		{
			Events.ToString();
		}

		/// <summary>IN_Main's web-service manager.</summary>
		public static Evolution.IndianHunter.Web.IHWebserviceManager Web
		{
			get { Ensure(); return Evolution.IndianHunter.Web.IHWebserviceManager.Instance; }
		}

		/// <summary>Runs frames until the condition holds, for at most the given game time.</summary>
		public static bool Until(Func<bool> done, float seconds = 30)
		{
			for (int i = 0; i < seconds * 30 && !done(); i++) EngineHost.Step();
			return done();
		}

		/// <summary>Calls a web-service method and runs frames until its callback has the reply.</summary>
		public static T Reply<T>(Action<Action<T>> call) where T : class
		{
			T got = null;
			call(r => got = r);
			Xunit.Assert.True(Until(() => got != null));
			return got;
		}

		/// <summary>
		/// Signs up a new Lakota player with a mail at the domain on the layout's screens (clicked
		/// with the mouse); the client then loads its data and the map.
		/// </summary>
		public static void SignUp(string name, string domain)
		{
			LayoutUI.Load(true);
			RuntimePlatform platform = Application.platform;
			Application.platform = RuntimePlatform.WindowsPlayer;
			try
			{
				Evolution.IndianHunter.StateManager.ActiveUI = Evolution.IndianHunter.GUI.UIState.LoginMenu;
				EngineHost.Step();
				LayoutUI.Click("registerMenuButton");
				LayoutUI.Click("clanLakota");
				foreach (var field in new[] { ("RegisterUsername", name), ("RegisterMail", name.Replace(" ", ".") + "@" + domain), ("RegisterPassword", "pw") })
				{
					LayoutUI.Get<Lanvovio.Mobile.UI.TextField>(field.Item1).Text = "";
					LayoutUI.Click(field.Item1);
					EngineHost.Type(field.Item2);
				}
				LayoutUI.Click("registerButton");
			}
			finally { Application.platform = platform; }
			Xunit.Assert.True(Until(() => Evolution.IndianHunter.StateManager.ActiveUI == Evolution.IndianHunter.GUI.UIState.Map));
		}

		/// <summary>The one live component of the type, with the name if one is given.</summary>
		public static T Find<T>(string name = null) where T : UnityEngine.Component
		{
			return UnityEngine.Object.FindObjectsOfType<T>().Single(c => name == null || c.name == name);
		}

		/// <summary>A button's method called as its onClick binding calls it, then a frame.</summary>
		public static void Click(UnityEngine.Component button)
		{
			button.SendMessage("OnClick");
			EngineHost.Step();
		}

		/// <summary>Runs frames until every request to the web service has been answered.</summary>
		public static void Settle()
		{
			var connection = Web.GetComponent<Evolution.Web.EvoHttpConnection>();
			Xunit.Assert.True(Until(() => connection.PendingRequestCount == 0 && connection.openConnections == 0));
			EngineHost.Step(2);
		}
	}
}
