using System;
using System.Linq;
using System.Reflection;
using Evolution.IndianHunter;
using Evolution.IndianHunter.GUI;
using Evolution.IndianHunter.GUI.Controls;
using Lanvovio;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The layout UI of the booted game, driven as a player clicks it (the host's "click NAME").</summary>
	public static class LayoutUI
	{
		/// <summary>
		/// The booted game with a freshly loaded layout on IN_Main's "UI" object (GameHUD loads it
		/// at once after the boot), so the behaviours read the prefs as they are now; with keepLoaded
		/// a layout that is still registered stays.
		/// </summary>
		public static void Load(bool keepLoaded = false)
		{
			Booted.Ensure();
			// The replies to an earlier test's requests land before the layout is made again.
			Booted.Settle();
			// Other tests load dictionaries of their own.
			if (Text("IH_MENU_BACK") == null) Evolution.EvoApplication.LoadLanguage(StateManager.Language);
			if (keepLoaded && UIContext.Instance["IH:Ingame"] != null && Booted.BackgroundImages.All(i => UIContext.Instance.Contains(i.Name))) return;
			var old = GameObject.Find("UI");
			// IN_Main's state holder of the map goes with the layout's object (made again where a
			// test of the engine dropped that).
			var mapState = GameObject.Find("IH:Map") ?? new GameObject("IH:Map", typeof(StateContainer));
			mapState.GetComponent<StateContainer>().State = UIState.Map;
			mapState.transform.parent = null;
			if (old != null) UnityEngine.Object.Destroy(old);
			UIContext.Instance.Clear();
			foreach (var image in Booted.BackgroundImages)
			{
				if (image.Parent != null) image.Parent.RemoveChild(image);
				UIContext.Instance.AddComponent(image);
			}
			EngineHost.Step();
			var ui = new GameObject("UI", typeof(UIContainer), typeof(GameHUD));
			mapState.transform.parent = ui.transform;
			EngineHost.Step();
			DropEarlierLayouts();
		}

		/// <summary>
		/// The game loads its layout once. Controls of earlier loads in this test run (dropped from
		/// the registry here or by another test's reset) stay subscribed to StateManager's static
		/// events, and some throw there (ItemBuildInterface disposing unregistered children on
		/// LevelLoading); their handlers are taken off.
		/// </summary>
		static void DropEarlierLayouts()
		{
			foreach (var field in typeof(StateManager).GetFields(BindingFlags.NonPublic | BindingFlags.Static).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
			{
				var handlers = (Delegate)field.GetValue(null);
				if (handlers == null) continue;
				foreach (Delegate handler in handlers.GetInvocationList())
				{
					var behaviour = handler.Target as BehaviourBase;
					var component = (behaviour != null ? behaviour.Parent : handler.Target) as Lanvovio.Mobile.Component;
					if (component != null && !(UIContext.Instance.Contains(component.Name) && UIContext.Instance[component.Name] == component))
						handlers = Delegate.Remove(handlers, handler);
				}
				field.SetValue(null, handlers);
			}
			// Their touch controls (the stick) stay with the touch manager and would take the touches.
			var queue = (System.Collections.IEnumerable)typeof(TouchManager).GetField("_PriorityQueue", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(TouchManager.Instance);
			foreach (var listener in queue.OfType<Lanvovio.Mobile.Component>().ToArray())
				if (listener.Name != null && !(UIContext.Instance.Contains(listener.Name) && UIContext.Instance[listener.Name] == listener))
					TouchManager.Instance.RemoveListener((ITouchListener)listener);
		}

		public static string Text(string key)
		{
			return LanguageDictionary.GetInstance().GetText(key);
		}

		public static T Get<T>(string name) where T : class, IComponent
		{
			return Assert.IsAssignableFrom<T>(UIContext.Instance[name]);
		}

		public static bool Shown(Control c)
		{
			return c.Visible && (!(c.Parent is Control) || Shown((Control)c.Parent));
		}

		public static string[] Screens()
		{
			return UIContext.Instance.OfType<UIStateContainer>().Where(Shown).Select(c => c.Name).ToArray();
		}

		public static void ClickAt(Vector2 point)
		{
			EngineHost.Tap(point);
			EngineHost.Step(2);
		}

		/// <summary>A click on the centre of a shown control, as the host's "click NAME".</summary>
		public static void Click(string name)
		{
			var control = Get<Control>(name);
			Assert.True(Shown(control), name + " is not shown");
			ClickAt(control.GlobalPosition + control.Size / 2);
		}
	}
}
