/*
 * Fills a lexicon text block from localised keys when a LEXICON action names its Level. On level 1
 * the key is built from the upper-cased tag. On other levels the tag is mapped to a key prefix,
 * and the block's Name selects heading or body. For most prefixes, heading and body share one
 * entry, split at its first line break; four prefixes use separate title and body keys instead.
 */
using System;
using Lanvovio;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using Lanvovio.Mobile.UI.Converter;
using UnityEngine;
using Evolution.IndianHunter.GUI.Controls;
using Evolution.IndianHunter.Misc;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	[BehaviourComponent(typeof(IHTextBlock))]
	internal class LexiconTextBlockBehaviour : BehaviourGenericBase<IHTextBlock>
	{

		private UIState _State;
		private IHTextBlock _Target;
		private string _Prefix ="";
		private static TextureConverter _Converter = new TextureConverter();


		public int Level { get; set; }

		public string Name { get; set; }

		#region Methods

		protected override void Deinitialize(IHTextBlock target)
		{
			_Target = null;
			EvoApplication.ActionChannels["LEXICON"].Remove(HandleLexiconAction);
		}

		protected override void Initialize(IHTextBlock target)
		{
			_Target = target;
			EvoApplication.ActionChannels["LEXICON"].Add(HandleLexiconAction);
		}

		private void HandleLexiconAction(ActionData lexiconData) {
			if (lexiconData.Name == this.Level.ToString())
			{
                if (this.Level == 1)
                {
                    // For example, tag "wolf" with Name "TEXT" gives the key
                    // "IH_LEXICON_WOLF_TEXT".
                    _Prefix = lexiconData.Tag.ToString().ToUpper() + "_";
                    Debug.Log("key: IH_LEXICON_" + _Prefix + Name);
                    // A different key and empty text are set first, so the final key is always a
                    // change for the text block.
                    _Target.TextKey = "IH_LEXICON_ANIMALS";
                    _Target.Text = "";
                    _Target.TextKey = "IH_LEXICON_" + _Prefix + Name;


                }
                else
                {
                    InfoToLexiconMapper.LEXICONTOINFOBOXMAP.TryGetValue(lexiconData.Tag.ToString(), out _Prefix);
                    _Target.TextKey = "";
                    _Target.Text = "";

                    // These four prefixes have a dedicated title key, such as
                    // "IH_LEXICON_WIND_TITLE".
                    if (Name == "HEAD" && (_Prefix == "IH_LEXICON_SENSES" || _Prefix == "IH_LEXICON_HITZONES" || _Prefix == "IH_LEXICON_WIND" || _Prefix == "IH_LEXICON_SPIRIT_ANIMAL"))
                    {
                        _Target.TextKey = _Prefix + "_TITLE";

                    }
                    else if (Name == "HEAD")
                    {

                        // Setting the "_1" key first makes the HEAD key assignment a change. The
                        // resolved Text is then read back for splitting.
                        _Target.TextKey = _Prefix + "_1";
                        _Target.TextKey = _Prefix + "_" + Name;
                        string text = _Target.Text;

                        if (text != null && text != "")
                        {
                            text = text.Trim();
                            // The heading keeps only the first line, so "Wolf\nLives in packs"
                            // becomes "Wolf". Text without a line break is kept whole.
                            int end = text.IndexOf("\n");

                            if (end >= 0)
                            {
                                text = text.Substring(0, end);
                            }
                            text.Trim();
                            _Target.Text = text;

                        }
                    }
                    else if (_Prefix == "IH_LEXICON_SENSES" || _Prefix == "IH_LEXICON_HITZONES" || _Prefix == "IH_LEXICON_WIND" || _Prefix == "IH_LEXICON_SPIRIT_ANIMAL")
                    {
                        _Target.TextKey = _Prefix + "_" + Name;


                    }
                    else
                    {
                        _Target.TextKey = _Prefix + "_" + Name;

                        string text = _Target.Text;

                        if (text != null && text != "")
                        {
                            text = text.Trim();
                            // The body keeps everything from the first line break on, so the same
                            // entry gives "\nLives in packs". Without a break, the whole trimmed
                            // text remains.
                            int start = text.IndexOf("\n");


                            if (start >= 0)
                            {
                                text = text.Substring(start);
                            }
                            _Target.Text = text;

                        }
                    }
                }

			}
		}
		#endregion

	}
}
