/*
 * Holds one message's fields, raises ModelChanged to subscribers when OnModelChanged is called,
 * and derives localisation keys and display text from TextKey, Text and Params.
 */
using System;
using System.Collections.Generic;

namespace Evolution.Messages
{
    public class Message
    {
		private Action<Message> _modelChanged;
		public int Id;
		public string Text;
		public string TextKey;
		public Dictionary<string, string> Params;
		public MessageType Type;
		public int TimeStamp;
        public bool Read;
        /// <summary>
        /// Explicit accessors route subscriptions to the private delegate, which only
        /// OnModelChanged invokes.
        /// </summary>
        public event Action<Message> ModelChanged
        {
            add
            {
                _modelChanged += value;
            }
            remove
            {
                _modelChanged -= value;
            }
        }
        public void OnModelChanged()
        {
            // Copying to a local first means an unsubscribe between the null check and the call
            // cannot null the delegate being invoked.
            Action<Message> action = _modelChanged;
            if (action != null)
            {
                action(this);
            }
        }
        public String TitleKey { get { return TextKey + "_TITLE"; } }
        /// <summary>
        /// Params must be non-null. A HasChallenged value of "true" gives IH_HAS_CHALLENGED,
        /// "false" gives IH_WAS_CHALLENGED, and any unparseable text gives "". With no such key,
        /// TryGetValue sets key to null, which is what gets returned.
        /// </summary>
        public String AbstractKey
        {
            get
            {
                string key = "";
                if (Params.TryGetValue("HasChallenged", out key))
                {
                    bool value;
                    if (!bool.TryParse(key, out value)) return "";
                    if (!value) return "IH_WAS_CHALLENGED";
                    return "IH_HAS_CHALLENGED";
                }
                return key;
            }
        }
        public override string ToString()
        {
            return String.Format("Text: {0}, TextKey: {1}, Params: {2}, Id: {3}", Text, TextKey, Params, Id);
        }
        /// <summary>
        /// A non-empty TextKey takes precedence: Text is overwritten with TextKey plus "
        /// NotImplemented" and returned. Otherwise each {key} in Text is replaced by its value, so
        /// "Won {count} times" with count = "3" becomes "Won 3 times", and Text itself is left
        /// unchanged.
        /// </summary>
        public string GetText()
        {
            if(!String.IsNullOrEmpty(TextKey))
            {
                Text = TextKey + " NotImplemented";
                return Text;
            }
            string text = Text;
            if (Params != null)
            {
                foreach (KeyValuePair<string, string> pair in Params)
                {
                    text = text.Replace("{" + pair.Key + "}", pair.Value);
                }
            }
            return text;
        }
    }
}
