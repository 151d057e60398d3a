/*
 * An image control that presents one tutorial step together with a darkening overlay, an animated
 * picture, a description picture and a MultiTextBlock. These four are added beside it in its
 * parent whenever Parent is set. configureTutorial fills them from a TutorialInfo and shows them.
 * When the text block closes, a TUTORIAL action with state Inside goes out. A TUTORIAL Outside
 * action for the current tutorial, or any level load, hides everything and releases the textures.
 * GUIINVISIBLE Start and Stop actions dim this image and restore it, and the dimming persists into
 * later configureTutorial calls.
 */
using System;
using Lanvovio.Mobile.UI;
using Lanvovio.Mobile.UI.Converter;
using Lanvovio;
using Lanvovio.Mobile;
using Evolution.IndianHunter;
using Evolution.IndianHunter.GUI.Behaviours;
using Evolution.IndianHunter.Quests;
using Evolution.IndianHunter.World;
using UnityEngine;
using Action = System.Action;
using Component = Lanvovio.Mobile.Component;

namespace Evolution.IndianHunter.GUI.Controls
{
	internal class Tutorial : Image
	{
		/// <summary>
		/// Null until the first configureTutorial. HandleTutorialAction checks for null, and
		/// HandleTextBlockClosed reads its TutorialID.
		/// </summary>
		private TutorialInfo _Info;
		private AnimatedImage TutorialPicture;
		private Image DescriptionPicture;
	    private Image darkingLayer;
		private MultiTextBlock _TextBlock;
		private ScalableContainer container;
		/// <summary>
		/// Set by a GUIINVISIBLE Start action so that later configureTutorial calls also apply
		/// InactiveBehaviour.MinAlpha. _OriginalAlpha keeps the info alpha to restore on Stop.
		/// </summary>
		private bool _UseMinAlpha;
		private float _OriginalAlpha;
		
		public override IContainer Parent
		{
			get
			{
				return base.Parent;
			}
			protected internal set
			{
				// The companions are siblings of this image, not children. Before the four are
				// added to the new parent, only the text block is removed from the old one.
				if (Parent != null)
				{
					Parent.RemoveChild(_TextBlock);
				}
				
				base.Parent = value;
                Parent.AddChild(darkingLayer);
				Parent.AddChild(_TextBlock);
				Parent.AddChild(TutorialPicture);
				Parent.AddChild(DescriptionPicture);
			}
		}
		
		public Tutorial(string name = null) : base(name)
		{
		    darkingLayer = new Image();
		    darkingLayer.Texture = Resources.Load("UI/darkenTex") as Texture;
        // Sized to the screen as it is at construction time.
        darkingLayer.Size = new Vector2(Screen.width, Screen.height);
        darkingLayer.Position = new Vector2(0.0f, 0.0f);
        darkingLayer.TextureScaleMode = ScaleMode.StretchToFill;
            
			TutorialPicture = new AnimatedImage();
			DescriptionPicture = new Image();
            DescriptionPicture.VAlign = VerticalAlignment.Top;
            DescriptionPicture.HAlign = HorizontalAlignment.Center;
            DescriptionPicture.TextureScaleMode = ScaleMode.StretchToFill;

			 TextureScaleMode = ScaleMode.StretchToFill;
			DescriptionPicture.Size = new Vector2(Screen.width/2, Screen.height);
			Size = new Vector2(500.0f, 300.0f);

			// Arguments: no fade, no game pause, maximum alpha 0.3 and an 11-second timer per key.
			_TextBlock = new MultiTextBlock("tutorialTextBlock", 0f, false, .3f, 11);  
			_TextBlock.Size = Size;
			_TextBlock.Position = new Vector2(200.0f, 10.0f);
			_TextBlock.VAlign = VerticalAlignment.Bottom;

		    // Widths of 1136 or 960 select the RegularText_22 font and the phone background. Any
		    // other width uses RegularText_18 and the default background. Word wrap ends up on in
		    // both cases.
		    var scaling = UnityEngine.Screen.width == 1136 || Screen.width == 960;
		    var style = new GUIStyle();
            
            style.font = IHData.Instance.RegularText_18.font;
		    style.wordWrap = IHData.Instance.RegularText_22.wordWrap;
		    style.wordWrap = true;

		    if (scaling)
		    {
		        style.font = IHData.Instance.RegularText_22.font;
		        style.wordWrap = true;
            }

			style.normal.textColor = new Color(80.0f / 256.0f, 43.0f / 256.0f, 15.0f / 256.0f);
		    if (scaling)
		    {
		        style.normal.background = (Texture2D)Resources.Load("UI/tutorial/tutorialtext_phone");
		    }
		    else
		    {
		        style.normal.background = (Texture2D)Resources.Load("UI/tutorial/tutorialtext");
		    }

		    style.padding = new RectOffset(65, 30, 47, 30);

			TextureScaleMode = ScaleMode.StretchToFill;
			_TextBlock.TextStyle = style;		
			_TextBlock.Closed += HandleTextBlockClosed;
			Visible = false;   
			_TextBlock.Visible = false;
			// The layers it puts beside itself stay hidden too until a tutorial is configured.
			darkingLayer.Visible = TutorialPicture.Visible = DescriptionPicture.Visible = false;
			EvoApplication.ActionChannels["TUTORIAL"].Add(HandleTutorialAction);
			EvoApplication.ActionChannels["GUIINVISIBLE"].Add(HandleGUIInvisibleAction);
            LanguageDictionary.GetInstance().LanguageChanged += HandleLanguageChanged;

            StateManager.LevelLoading += HandleLevelLoading;
		}   

		public void configureTutorial(TutorialInfo info)
		{
			// Every call reloads the picture texture that TutorialClosed released.
			_Info = info;
			TutorialPicture.Size = info.Size;
			TutorialPicture.Position = info.Position;
			TutorialPicture.HAlign = info.HAlign;
			TutorialPicture.VAlign = info.VAlign;
			TutorialPicture.Texture = (Texture)Resources.Load(info.Texture);
			_OriginalAlpha = info.Alpha;
			
			// An active GUIINVISIBLE dimming wins over the info alpha until a Stop action arrives.
			if (_UseMinAlpha)
			{
				Alpha = InactiveBehaviour.MinAlpha;
			}
			else
			{
				Alpha = _OriginalAlpha;
			}
			
			// A highlighted tutorial gets text alpha 0.9 and a visible overlay. Otherwise it gets
			// 0.4 and no overlay. With no TextKey the text block stays hidden while the pictures
			// still show.
			if (info.TextKey != null)
			{
                Debug.Log(EvoApplication.Language.GetKeys(info.TextKey));
				_TextBlock.TextKeys = EvoApplication.Language.GetKeys(info.TextKey);
                
				if (info.Highlight)
				{
				    _TextBlock.Alpha = 0.9f;
				}
				else
				{
				    _TextBlock.Alpha = 0.4f;
				}
				
                // Each key stays up to 11 seconds before advancing. Passing the last key raises
                // Closed, which reaches HandleTextBlockClosed.
                _TextBlock.showTutorial();
			}
			else
			{
				_TextBlock.Visible = false;
			}
			
            Debug.Log("Setting Visisbility");
            TutorialPicture.Animate();
            darkingLayer.Visible = info.Highlight;
            TutorialPicture.Visible = true;
			DescriptionPicture.Visible = true;
			this.Visible = true;
		}

        /// <summary>
        /// Only the overlay is removed here. The pictures stay until an Outside action or a level
        /// load calls TutorialClosed.
        /// </summary>
        private void HandleTextBlockClosed()
		{
            darkingLayer.Visible = false;
            var actionData = new ActionData(this, _Info.TutorialID, ActionState.Inside);
		    actionData.Send("TUTORIAL");
		}

		private void HandleTutorialAction(ActionData data)
		{
			// An Inside action sent on this channel, including the one from HandleTextBlockClosed,
			// matches the ID but changes nothing. Only Outside closes the tutorial.
			if (_Info != null && data.Name == _Info.TutorialID)
			{
                //to kill a tutorial, send an action data with the tutorialid outside
				if (data.State == ActionState.Outside)
				{
					TutorialClosed();
				}
			}
		}

		/// <summary>
		/// Uses the same width rule as the constructor to pick the font, then assigns the style
		/// back to the text block.
		/// </summary>
		private void HandleLanguageChanged()
		{
            if (_TextBlock.Style != null)
            {
                var style = _TextBlock.Style;
                style.font = IHData.Instance.RegularText_18.font;
                if (Screen.width == 1136 || Screen.width == 960)
                {
                    style.font = IHData.Instance.RegularText_22.font;
                }
                _TextBlock.Style = style;
            }   

		}
        
        private void HandleLevelLoading(Level level)
        {
			TutorialClosed();
        }

		/// <summary>
		/// The textures of all three images are cleared first so that Resources.UnloadUnusedAssets
		/// can release them.
		/// </summary>
		private void TutorialClosed()
		{
            darkingLayer.Visible = false;
			TutorialPicture.Visible = false;
			DescriptionPicture.Visible = false;
			Visible = false;
			_TextBlock.Visible = false;
			Texture = null;
			TutorialPicture.Texture = null;
			DescriptionPicture.Texture = null;
			Resources.UnloadUnusedAssets();
		}

		private void HandleGUIInvisibleAction(ActionData data)
		{
			// Only actions with a null name count. Start dims and Stop restores _OriginalAlpha.
			// Any other state is only logged.
			if (data.Name == null)
			{
				if (data.State == ActionState.Start)
				{
					Alpha = InactiveBehaviour.MinAlpha;
					_UseMinAlpha = true;
				}
				else if (data.State == ActionState.Stop)
				{
					Alpha = _OriginalAlpha;
					_UseMinAlpha = false;
				}
				else
				{
					Debug.Log("unexpected state for invisible gui");
				}
			}
		}
		
	    
	}
}
