using System.IO;
using Evolution;
using Evolution.Achievements;
using Evolution.IAP;
using Evolution.IndianHunter.Preloader;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The scenes as their files would hold them: only the objects the game's code needs and finds
	/// by name, tag or type, with the game's real classes.
	/// </summary>
	public static class Scenes
	{
		/// <summary>The engine settings of a start: screen, data folder and saved preferences.</summary>
		public static void Setup(string dataFolder)
		{
			Directory.CreateDirectory(dataFolder);
			Screen.width = 1024;
			Screen.height = 768;
			Application.persistentDataPath = dataFolder + "/";
			PlayerPrefs.FilePath = Path.Combine(dataFolder, "prefs.json");
			EngineHost.RegisterScene("IN_Main", BuildMain);
		}

		/// <summary>The first scene: the preloader with its UI and sound, and the camera it keeps.</summary>
		public static Preloader BuildFirstScene()
		{
			var camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
			var preloader = new GameObject("Preloader");
			preloader.SetActive(false);
			var component = preloader.AddComponent<Preloader>();
			component.MainCamera = camera.GetComponent<Camera>();
			component.Cover = (Texture2D)Resources.Load("UI/Cover", typeof(Texture2D));
			component.LogoSound = new AudioClip { name = "LogoSound" };
			preloader.SetActive(true);
			return component;
		}

		/// <summary>IN_Main: the managers that live for the whole game.</summary>
		public static void BuildMain()
		{
			new GameObject("IHDebug", typeof(IHDebug));
			new GameObject("AchievementManager", typeof(AchievementManager));
			new GameObject("IAPManager", typeof(IAPManager));
		}
	}
}
