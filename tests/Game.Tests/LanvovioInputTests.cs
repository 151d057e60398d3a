/*
 * Drives Lanvovio UI controls through EngineHost's simulated mouse, touch and keyboard input, and
 * checks their events and state. Screen places the given controls under a new UIContainer, and
 * each test then taps, drags or types at screen positions. The last test loads language
 * dictionaries from text streams and checks how a TextBlock's keyed text follows them.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Lanvovio;
using Lanvovio.Mobile.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LanvovioInputTests : EngineTest
	{
		static UIContainer Screen(params Control[] controls)
		{
			// The GameObject is named "UI", like the object the base constructor destroys before
			// each test.
			var ui = new GameObject("UI", typeof(UIContainer)).GetComponent<UIContainer>();
			foreach (var c in controls) ui.AddChild(c);
			return ui;
		}

		[Fact]
		public void ButtonClickedWithTheMouseRaisesClickOnce()
		{
			Application.platform = RuntimePlatform.WindowsPlayer;
			var button = new Button("b") { Position = new Vector2(100, 100), Size = new Vector2(80, 40) };
			var disabled = new Button("d") { Position = new Vector2(300, 100), Size = new Vector2(80, 40), IsDisabled = true };
			int clicks = 0, disabledClicks = 0;
			button.Click += () => clicks++;
			disabled.Click += () => disabledClicks++;
			Screen(button, disabled);

			// (140, 120) lies inside the button's 100..180 by 100..140 rect, (10, 10) misses both
			// controls and (340, 120) hits only the disabled one.
			EngineHost.Tap(new Vector2(140, 120));
			EngineHost.Tap(new Vector2(10, 10));
			EngineHost.Tap(new Vector2(340, 120));
			EngineHost.Step(8);

			Assert.Equal(1, clicks);
			Assert.Equal(0, disabledClicks);
		}

		[Fact]
		public void TouchReachesOnlyTheButtonsUnderIt()
		{
			// No platform is set here, so the touch platform from the base constructor applies.
			var panel = new Container("p") { Position = new Vector2(0, 0), Size = new Vector2(500, 500) };
			var hit = new Button("hit") { Position = new Vector2(10, 10), Size = new Vector2(50, 50) };
			var missed = new Button("missed") { Position = new Vector2(200, 200), Size = new Vector2(50, 50) };
			// "ignoring" covers the same rect as "hit", so only IgnoreInput keeps it from getting
			// the tap at (30, 30).
			var ignoring = new Button("ignoring") { Position = new Vector2(10, 10), Size = new Vector2(50, 50), IgnoreInput = true };
			panel.AddChild(hit, missed, ignoring);
			var clicked = new List<string>();
			hit.Click += () => clicked.Add("hit");
			missed.Click += () => clicked.Add("missed");
			ignoring.Click += () => clicked.Add("ignoring");
			Screen(panel);

			EngineHost.Tap(new Vector2(30, 30));
			EngineHost.Step(3);

			Assert.Equal(new[] { "hit" }, clicked);
		}

		[Fact]
		public void SliderDragChangesValue()
		{
			Application.platform = RuntimePlatform.WindowsPlayer;
			var slider = new Slider("s") { Position = new Vector2(100, 100), Size = new Vector2(200, 20), UpperLimit = 10 };
			var changes = new List<float>();
			slider.ValueChanged += (sender, value, old) => changes.Add(value);
			Screen(slider);

			// The 50 px drag over a 200 px track with upper limit 10 runs in 2 steps of 25 px, and
			// each step adds 25 / 200 × 10 = 1.25, ending at 2.5.
			EngineHost.Drag(new Vector2(100, 110), new Vector2(150, 110), 2);
			EngineHost.Step(6);

			Assert.Equal(2.5f, slider.Value, 3);
			Assert.Equal(new[] { 1.25f, 2.5f }, changes);
		}

		[Fact]
		public void TextFieldTakesTypedTextAfterAClick()
		{
			Application.platform = RuntimePlatform.WindowsPlayer;
			var name = new TextField("name") { Position = new Vector2(0, 0), Size = new Vector2(200, 30) };
			var password = new PasswordTextField("password") { Position = new Vector2(0, 50), Size = new Vector2(200, 30) };
			Screen(name, password);

			// y = 60 falls in the password field (50..80), not the name field (0..30), so the
			// typed text goes to the password.
			EngineHost.Tap(new Vector2(10, 60));
			EngineHost.Type("se");
			EngineHost.Step(4);

			Assert.Equal("", name.Text);
			Assert.Equal("se", password.Text);
			Assert.Contains(EngineHost.Drawn, d => d.Kind == "PasswordField" && d.Text == "**");
		}

		[Fact]
		public void TextKeyFollowsTheLoadedLanguage()
		{
			var dictionary = LanguageDictionary.GetInstance();
			var block = new TextBlock("t") { TextKey = "TEST_GREETING" };
			// "#n" becomes a newline and only the first '=' splits, so the value keeps
			// "Hallo=Welt". The second TEST_GREETING line does not replace the first, and the line
			// with no separator does not stop loading.
			dictionary.LoadFromStream(new MemoryStream(Encoding.UTF8.GetBytes("TEST_GREETING=Hallo=Welt#nzwei\nTEST_GREETING=again\nno separator")));
			Assert.Equal("Hallo=Welt" + System.Environment.NewLine + "zwei", block.Text);

			dictionary.LoadFromStream(new MemoryStream(Encoding.UTF8.GetBytes("TEST_GREETING=Hello\nTEST_B=b\nOTHER=o")));
			Assert.Equal("Hello", block.Text);
			// GetKeys returns only keys with the prefix, in this order, and leaves out OTHER.
			Assert.Equal(new[] { "TEST_B", "TEST_GREETING" }, dictionary.GetKeys("TEST_"));

			dictionary.LoadFromStream(new MemoryStream(Encoding.UTF8.GetBytes("OTHER=o")));
			// When a loaded dictionary lacks the key, the block keeps its last text while GetText
			// returns null.
			Assert.Equal("Hello", block.Text);
			Assert.Null(dictionary.GetText("TEST_GREETING"));
		}
	}
}
