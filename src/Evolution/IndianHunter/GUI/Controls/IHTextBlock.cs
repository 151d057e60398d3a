/*
 * A TextBlock that keeps its display current when the shared LanguageDictionary raises
 * LanguageChanged, by re-applying its style and re-resolving its text key. The subscription lives
 * until Dispose, which removes it before disposing the base.
 */
using Lanvovio;
using Lanvovio.Mobile.UI;

namespace Evolution.IndianHunter.GUI.Controls
{
    public class IHTextBlock : TextBlock
    {
        public IHTextBlock (string name = null) : base(name)
        { 
            // Subscribes to the shared dictionary; Dispose unsubscribes.
            LanguageDictionary.GetInstance().LanguageChanged += HandleLanguageChanged2;
        }

        public override void Dispose()
        {
            LanguageDictionary.GetInstance().LanguageChanged -= HandleLanguageChanged2;
            base.Dispose();
        }
        
        public void HandleLanguageChanged2()
        {
            if (Style != null)
            {
                // Assigning Style to itself runs the Style setter again after the language switch.
                Style = Style;
            }
            
            if (_TextKey != null)
            {
                string text = LanguageDictionary.GetInstance().GetText(_TextKey);
                
                // A key with no text in the new language leaves the previous text on screen.
                if (text != null)
                {
                    this.Text = text;
                }
            }  
    }
}
}
