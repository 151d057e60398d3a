using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using Lanvovio.Mobile.UI.Converter;
using UnityEngine;

namespace Evolution.IndianHunter.GUI.Controls
{
	/// <summary>
	/// One tutorial of the Tutorial overlay it is attached to: picture, placement and text keys.
	/// A TUTORIAL action named TutorialID with state START shows it, while tutorials are enabled.
	/// </summary>
	internal class TutorialInfo : BehaviourGenericBase<Tutorial>
	{
		private Tutorial _Target;
		private float _Alpha = 1;

		#region Properties

		[XmlTypeConverter(typeof(Vector2Converter))]
		public Vector2 Size { get; set; }

		[XmlTypeConverter(typeof(Vector2Converter))]
		public Vector2 Position { get; set; }

		public HorizontalAlignment HAlign { get; set; }

		public VerticalAlignment VAlign { get; set; }

		/// <summary>
		/// Resources path of the tutorial picture.
		/// </summary>
		public string Texture { get; set; }

		public float Alpha
		{
			get { return _Alpha; }
			set { _Alpha = value; }
		}

		/// <summary>
		/// Prefix of the text page keys; null shows no text.
		/// </summary>
		public string TextKey { get; set; }

		/// <summary>
		/// Darkens the screen behind the tutorial and shows its text more opaque.
		/// </summary>
		public bool Highlight { get; set; }

		public string TutorialID { get; set; }

		#endregion

		#region Methods

		protected override void Initialize(Tutorial target)
		{
			_Target = target;
			EvoApplication.ActionChannels["TUTORIAL"].Add(HandleTutorialAction);
		}

		protected override void Deinitialize(Tutorial target)
		{
			EvoApplication.ActionChannels["TUTORIAL"].Remove(HandleTutorialAction);
			_Target = null;
		}

		#endregion

		#region Event-Handling

		/// <summary>
		/// Tutorial itself sends TutorialID with Inside (text closed) and takes Outside (close),
		/// so only START opens it.
		/// </summary>
		private void HandleTutorialAction(ActionData data)
		{
			if (data.Name == TutorialID && data.State == ActionState.Started && StateManager.TutorialsEnabled)
			{
				_Target.configureTutorial(this);
			}
		}

		#endregion
	}
}
