/*
 * Shows a lexicon picture in an Image. It listens on the LEXICON action channel, and when an
 * action names its Level, it replaces the image texture with one found under the action's tag and
 * its Name. Initialize and Deinitialize pair the subscription with storing and clearing the
 * target.
 */
using Lanvovio;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using Lanvovio.Mobile.UI.Converter;
using UnityEngine;
using Evolution.IndianHunter.GUI.Controls;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	[BehaviourComponent(typeof(Image))]
	internal class LexiconImageBehaviour : BehaviourGenericBase<Image>
	{
		private UIState _State;
		private Image _Target;
		private string _Prefix ="";
		private static TextureConverter _Converter = new TextureConverter();

		public int Level { get; set; }

		public string Name { get; set; }

		#region Methods

		protected override void Deinitialize(Image target)
		{
			Debug.Log("Deinitialising");
			_Target = null;
			EvoApplication.ActionChannels["LEXICON"].Remove(HandleLexiconAction);
		}

		protected override void Initialize(Image target)
		{
			_Target = target;
			EvoApplication.ActionChannels["LEXICON"].Add(HandleLexiconAction);
		}

		private void HandleLexiconAction(ActionData lexiconData) {
			if (lexiconData.Name == this.Level.ToString())
			{
				var oldTexture = _Target.Texture;
				// The current texture is detached and unused assets are unloaded before the next
				// texture is loaded.
				_Target.Texture = null;
				Resources.UnloadUnusedAssets();

				_Prefix = (string)lexiconData.Tag + "/";

				/*UI/lexikon/target/button-1*/
				Texture texture = (Texture)_Converter.ConvertTo("UI/lexikon/" + _Prefix + Name, null);
				// A missing texture hides the image; its texture stays null from the step above.
				if (texture == null)
				{
					_Target.Visible = false;
					return;
				}
				_Target.Visible = true;
				_Target.Texture = texture;
			}
		}

		#endregion
	}
}
