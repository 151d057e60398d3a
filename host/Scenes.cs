using System.IO;
using System.Reflection;
using Evolution;
using Evolution.Achievements;
using Evolution.IAP;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Preloader;
using Evolution.IndianHunter.Web;
using Evolution.IndianHunter.World.Resources;
using Evolution.IndianHunter.GUI;
using GameService;
using Lanvovio.Mobile.UI;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The scenes as their files would hold them: only the objects the game's code needs and finds
	/// by name, tag or type, with the game's real classes.
	/// </summary>
	public static class Scenes
	{
		/// <summary>The game-server stand-in, started by Setup; its state is in the data folder.</summary>
		public static GameServer Server;

		/// <summary>
		/// The engine settings of a start: screen, data folder, saved preferences, and the web
		/// service and debug-log URLs the code names, mapped to the game-server stand-in.
		/// </summary>
		public static void Setup(string dataFolder)
		{
			Directory.CreateDirectory(dataFolder);
			Screen.width = 1024;
			Screen.height = 768;
			Application.persistentDataPath = dataFolder + "/";
			PlayerPrefs.FilePath = Path.Combine(dataFolder, "prefs.json");
			Server = new GameServer(Path.Combine(dataFolder, "server.json"));
			Server.Start();
			string serviceUrl = (string)typeof(IHWebserviceManager).GetField("ServiceUrl", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			EngineHost.UrlMap[serviceUrl] = Server.BaseUrl;
			EngineHost.UrlMap["http://logserver.example/"] = Server.BaseUrl;
			EngineHost.UrlMap["https://logserver.example/"] = Server.BaseUrl;
			EngineHost.RegisterScene("IN_Main", BuildMain);
			CampScenes.Register();
			LevelScenes.Register();
			WorldScenes.Register();
			QuestScenes.Register();
			AnimalScenes.Register();
			NguiScenes.Register();
			MapScenes.Register();
			CombatScenes.Register();
		}

		/// <summary>The first scene: the preloader with its UI and sound, and the camera it keeps.</summary>
		public static Preloader BuildFirstScene()
		{
			var camera = new GameObject("Main Camera", typeof(Camera), typeof(AudioListener)) { tag = "MainCamera" };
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
			// The debug logger stays across scene loads (isDisabled off), so its log upload still runs on the map.
			var debug = new GameObject("IHDebug");
			debug.SetActive(false);
			debug.AddComponent<IHDebug>().isDisabled = false;
			debug.SetActive(true);
			new GameObject("AchievementManager", typeof(AchievementManager));
			new GameObject("IAPManager", typeof(IAPManager));
			// What a scene file holds for IHData: its styles (default fonts), materials and textures.
			var data = new GameObject("IHData");
			data.SetActive(false);
			var assets = data.AddComponent<IHData>();
			foreach (FieldInfo f in typeof(IHData).GetFields())
			{
				if (f.FieldType == typeof(GUIStyle)) f.SetValue(assets, new GUIStyle { name = f.Name });
				else if (f.FieldType == typeof(Material)) f.SetValue(assets, new Material { name = f.Name });
				else if (f.FieldType == typeof(Texture)) f.SetValue(assets, Resources.Load(f.Name, typeof(Texture)));
			}
			// The music the layout's sound settings name.
			assets.AudioNames = new[] { "IH:Music:Map", "IH:Music:Level" };
			assets.AudioClips = new[] { (AudioClip)Resources.Load("Music/Map", typeof(AudioClip)), (AudioClip)Resources.Load("Music/Level", typeof(AudioClip)) };
			data.SetActive(true);
			new GameObject("ResourceManager", typeof(ResourceManager));
			new GameObject("IHMessageManager", typeof(IHMessageManager));
			// Its Awake adds the EvoHttpConnection and logs in with the stored user at once.
			new GameObject("IHWebserviceManager", typeof(IHWebserviceManager));
			// The layout UI: GameHUD loads it once the preloader has finished.
			var ui = new GameObject("UI", typeof(UIContainer), typeof(GameHUD));
			// Kept with it, the NGUI state holder of the map: it names each new screen on MISC (the tutorials wait for "Map").
			var mapState = new GameObject("IH:Map", typeof(StateContainer));
			mapState.transform.parent = ui.transform;
			mapState.GetComponent<StateContainer>().State = UIState.Map;
			// StateManager's first use needs IHData and IHWebserviceManager in place.
			StateManager.ActiveUIChanged += (from, to) => Debug.Log("UI state: " + from + " -> " + to);
		}
	}
}
