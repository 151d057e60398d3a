/*
 * Drives one lexicon navigation button. A click sends a LEXICON action addressed to the next level
 * and switches the UI state. Every instance listens on that channel, and when an action names its
 * own level, it loads its texture from the action's tag and its own name. The handler uses
 * _Target, so Deinitialize removes it from the channel when it clears the target.
 */
using Lanvovio;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using Lanvovio.Mobile.UI.Converter;
using UnityEngine;
using Evolution.IndianHunter.GUI.Controls;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	[BehaviourComponent(typeof(IHButton))]
	internal class LexiconButtonBehaviour : BehaviourGenericBase<IHButton>
	{
		private UIState _State;
		private IHButton _Target;
		private static TextureConverter _Converter = new TextureConverter();
		private string _Prefix ="";
		
		#region Fields

		private string _Name;

		private string _ButtonName;

		private bool _ShowBorder;
		#endregion

		#region Properties
		[XmlTypeConverter(typeof(UIStateConverter))]
		public UIState State 
		{
			get 
			{
				return _State;
			}
			set 
			{
				_State = value;
			}
		}
		
		public int Level { get; set; }

		public string Name 
		{
			get 
			{
				return _Name;
			}
			set 
			{
				_Name = value;
				// Derives the texture file name; for example, Name "3" gives "button-3".
				_ButtonName = "button-" + _Name;
			}
		}

		public bool ShowBorder 
		{
			get 
			{
				return _ShowBorder;
			}
			set 
			{
				_ShowBorder = value;
			}
		}

		#endregion

		#region Methods

		protected override void Deinitialize(IHButton target)
		{
			target.Click -= HandleTargetClicked;
			_Target = null;
			EvoApplication.ActionChannels["LEXICON"].Remove(HandleLexiconAction);
		}

		protected override void Initialize(IHButton target)
		{
			target.Click += HandleTargetClicked;
			_Target = target;
			EvoApplication.ActionChannels["LEXICON"].Add(HandleLexiconAction);
		}

		#endregion

		#region Event-Handling

		private void HandleTargetClicked()
		{
			// The action name is the next level as text: Level 1 sends "2", which matches only
			// listeners whose Level is 2. The last argument carries _Prefix plus Name.
			ActionData ad = new ActionData(this, (this.Level+1).ToString(), ActionState.Triggered, _Prefix+Name);
			ad.Send("LEXICON");

			StateManager.ActiveUI =  this.State;
		}

		private void HandleLexiconAction(ActionData lexiconData) {
			if (lexiconData.Name == this.Level.ToString())
			{
				// The tag becomes a folder: tag "birds" with Name "3" loads
				// "UI/lexikon/birds/button-3".
				_Prefix = (string)lexiconData.Tag + "/";

				/*UI/lexikon/target/button-1*/
				Texture texture = (Texture)_Converter.ConvertTo("UI/lexikon/" + _Prefix + _ButtonName, null);
				// With no texture at that path, the button is hidden and its border is left
				// untouched.
				if (texture == null)
				{
					_Target.Visible = false;
					return;
				}
				_Target.Visible = true;
				_Target.Texture = texture;

				// Only LexiconButton targets carry a border, which is shown using the shared
				// border texture.
				if (_Target is LexiconButton)
				{
					Texture borderTexture = (Texture)_Converter.ConvertTo("UI/lexikon/buttonborder", null);
					((LexiconButton)_Target)._Border.Visible = true;
					((LexiconButton)_Target)._Border.Texture = borderTexture;
				}
				
			}
		}

		#endregion
	}
}
