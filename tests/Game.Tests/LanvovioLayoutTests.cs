/*
 * Tests the layout library: XML parsed into controls under a UIContainer, the name registry
 * UIContext, alignment against the parent, references resolved later, behaviour updates, drawing,
 * child lists and the attribute converters. Load registers the element names the tests use and
 * builds into a fresh "UI" game object. Controls register by name in UIContext.Instance, which
 * EngineTest clears before each test so names can be reused.
 */
using System;
using System.IO;
using System.Text;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using Lanvovio.Mobile.UI.Converter;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LanvovioLayoutTests : EngineTest
	{
		/// <summary>Counts its runs; attached to a control by the layout XML.</summary>
		public class CountingBehaviour : BehaviourGenericBase<Control>
		{
			/// <summary>
			/// Counts InternalUpdate calls, that is the frames in which the behaviour ran.
			/// </summary>
			public int Runs;
			protected override void Initialize(Control target) { }
			protected override void Deinitialize(Control target) { }
			protected override void InternalUpdate() { Runs++; }
		}

		static UIContainer Load(string xml)
		{
			var container = new GameObject("UI", typeof(UIContainer)).GetComponent<UIContainer>();
			using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
			{
				container.LoadXml(stream, parser =>
				{
					parser.RegisterType<Container>("Container");
					parser.RegisterType<Button>("Button");
					parser.RegisterType<TextBlock>("TextBlock");
					parser.RegisterType<Image>("Image");
					parser.RegisterType<CountingBehaviour>("Counting");
					// Registered without a tag name; the XML refers to it by its full type name.
					parser.RegisterType<LayoutHolder>();
				}, container);
			}
			return container;
		}

		[Fact]
		public void LayoutIsBuiltIntoTheContainerAndAlignedAgainstTheParent()
		{
			var ui = Load(@"<UI>
				<Container name=""menu"" Position=""100;50"" Size=""400;300"">
					<Button name=""right"" HAlign=""Right"" Position=""10;20"" Size=""50;40"" Text=""Go"" />
					<TextBlock name=""centred"" HAlign=""center"" VAlign=""Bottom"" Size=""200;0.5"" Alpha=""0.5"" />
					<Image name=""fill"" FitToParent=""true"" TextureScaleMode=""ScaleToFit"" />
				</Container>
			</UI>");

			var menu = UIContext.Instance.GetComponent<Container>("menu");
			var right = UIContext.Instance.GetComponent<Button>("right");
			var centred = UIContext.Instance.GetComponent<TextBlock>("centred");
			Assert.Same(menu, ui.Children[0]);
			Assert.Same(menu, right.Parent);
			Assert.Equal("Go", right.Text);
			// Right alignment: x = 100 + 400 - 10 - 50 = 440, y = 50 + 20 = 70. Centre/bottom: x =
			// 100 + 200 - 100 = 200, y = 50 + 300 - 0.5 = 349.5, so the height 0.5 is taken as
			// pixels.
			Assert.Equal(new Vector2(100 + 400 - 10 - 50, 70), right.GlobalPosition);
			Assert.Equal(new Vector2(100 + 200 - 100, 50 + 300 - 0.5f), centred.GlobalPosition);
			Assert.Equal(0.5f, centred.Alpha);
			Assert.Equal(new Vector2(400, 300), UIContext.Instance.GetComponent<Image>("fill").Size);

			EngineHost.Step();
			// The button's label is drawn at the aligned x of 440.
			Assert.Contains(EngineHost.Drawn, d => d.Kind == "Label" && d.Text == "Go" && d.Rect.x == 440);
		}

		[Fact]
		public void UnknownElementsAreSkippedWithTheirChildren()
		{
			Load(@"<UI><Unknown name=""u""><Button name=""inner"" /></Unknown><Button name=""b"" /></UI>");

			// An unknown element is skipped along with its whole subtree.
			Assert.False(UIContext.Instance.Contains("u"));
			Assert.False(UIContext.Instance.Contains("inner"));
			Assert.True(UIContext.Instance.Contains("b"));
		}

		[Fact]
		public void DuplicateNameIsRejected()
		{
			new Button("twice");

			Assert.Throws<UIContextException>(() => new Button("twice"));
			// A blank name gets a generated name starting with "_AUTO_" instead of clashing.
			Assert.StartsWith("_AUTO_", new Button(" ").Name);
		}

		[Fact]
		public void ReferenceToALaterComponentIsResolvedAfterTheDocument()
		{
			Load(@"<UI><Holder name=""h"" Target=""late"" /><Button name=""late"" /></UI>".Replace("Holder", typeof(LayoutHolder).FullName));

			// Target names a button declared later and is resolved after the whole document is
			// read.
			Assert.Same(UIContext.Instance["late"], UIContext.Instance.GetComponent<LayoutHolder>("h").Target);
		}

		[Fact]
		public void BehavioursRunOncePerFrameAndNotUnderAnInvisibleControl()
		{
			Load(@"<UI><Container name=""outer""><Container name=""inner""><Button name=""deep""><Counting /></Button></Container></Container></UI>");
			var counting = (CountingBehaviour)UIContext.Instance.GetComponent<Button>("deep").Behaviours[0];

			EngineHost.Step(3);
			Assert.Equal(3, counting.Runs);

			// Hiding an ancestor stops the behaviours of every control below it.
			UIContext.Instance.GetComponent<Container>("inner").Visible = false;
			EngineHost.Step(2);
			Assert.Equal(3, counting.Runs);
		}

		[Fact]
		public void ChildrenAreDrawnOnce()
		{
			Load(@"<UI><Container name=""c""><TextBlock name=""t"" Text=""once"" /></Container></UI>");

			EngineHost.Step();

			Assert.Single(EngineHost.Drawn, d => d.Text == "once");
		}

		[Fact]
		public void AddingSeveralChildrenFailsWhenOneIsRefused()
		{
			var container = new Container();
			var button = new Button();

			Assert.True(container.AddChild(button, new Button()));
			// The params overload returns false when any argument is refused. A button already in
			// a container throws when it is added to another.
			Assert.False(container.AddChild(button, "not a control"));
			Assert.Throws<CoreException>(() => new Container().AddChild(button));

			// Removed children are disposed (and leave the registry) only when asked.
			var list = new Container();
			list.AddChild(new Button("kept"));
			// Without true, removed children stay registered; with true, they are disposed and
			// leave the registry.
			list.RemoveChilds<Button>();
			Assert.True(UIContext.Instance.Contains("kept"));
			list.AddChild(new Button("gone"));
			list.RemoveChilds<Button>(true);
			Assert.False(UIContext.Instance.Contains("gone"));
		}

		[Fact]
		public void ConvertersReadTheXmlForms()
		{
			var vector = new Vector2Converter();
			// A single number fills both components; ";" separates them. The zero vector converts
			// back to null.
			Assert.Equal(new Vector2(2, 2), vector.ConvertTo("2"));
			Assert.Equal(new Vector2(3.5f, 4), vector.ConvertTo("3.5;4"));
			Assert.Equal("3.5;4", vector.ConvertBack(new Vector2(3.5f, 4)));
			Assert.Null(vector.ConvertBack(Vector2.zero));

			// Enum names are matched case-insensitively; an unknown name throws.
			Assert.Equal(ScaleMode.ScaleToFit, new ScaleModeConverter().ConvertTo("scaletofit"));
			Assert.ThrowsAny<ArgumentException>(() => new ScaleModeConverter().ConvertTo("nothing"));

			var style = new GUIStyle { name = "ConverterTestStyle" };
			StyleConverter.Register(style);
			Assert.Same(style, new StyleConverter().ConvertTo("ConverterTestStyle"));
			// Styles are found by the registered name; an unknown name gives null.
			Assert.Null(new StyleConverter().ConvertTo("unregistered"));

			Assert.Equal("tex/path", ((Texture)new TextureConverter().ConvertTo("tex/path")).name);
		}

		[Fact]
		public void NumbersInTheXmlDoNotDependOnTheCulture()
		{
			var culture = System.Globalization.CultureInfo.CurrentCulture;
			// de-DE writes decimals with a comma. The culture is put back in finally, so later
			// tests are not affected.
			System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
			try
			{
				Load(@"<UI><TextBlock name=""t"" Alpha=""0.5"" Width=""oops"" /></UI>");
			}
			finally
			{
				System.Globalization.CultureInfo.CurrentCulture = culture;
			}

			Assert.Equal(0.5f, UIContext.Instance.GetComponent<TextBlock>("t").Alpha);
			// "0.5" still reads as a half. An unparsable Width is left at 0 without failing the
			// load.
			Assert.Equal(0f, UIContext.Instance.GetComponent<TextBlock>("t").Width);
		}
	}

	/// <summary>A control with a reference to another, by name in the XML.</summary>
	public class LayoutHolder : Control
	{
		public LayoutHolder(string name) : base(name) { }
		public Button Target { get; set; }
	}
}
