/*
 * Shows localised text on a UILabel of the same object by resolving a key through
 * LanguageDictionary, and resolves it again whenever the language changes. Start caches the label,
 * subscribes to LanguageChanged and then applies the Key field through TextKey. OnDestroy removes
 * the subscription. The Text setter acts only on a real change: it writes the label and raises
 * TextChanged with the new value first and the old value second.
 */
using UnityEngine;
using Lanvovio.Mobile.UI;
using Lanvovio;

public class IHTextBehaviour : MonoBehaviour {

    UILabel label;
    public string Key;

    string _Text;
    public virtual string Text
    {
        get { return _Text; }
        set
        {
            // Assigning the same value does nothing, so no event fires for it.
            if (_Text != value)
            {
                string oldText = _Text;
                _Text = value;
                label.text=value;
                if (_TextChanged != null)
                {
                    _TextChanged(_Text, oldText);
                }
            }
        }
    }

    string _TextKey;
    public virtual string TextKey
    {
        private get
        {
            return _TextKey;
        }
        set
        {
            if (_TextKey != value)
            {
                _TextKey = value;
                if (_TextKey != null)
                {
                    string t = LanguageDictionary.GetInstance().GetText(_TextKey);

                    // A key with no translation leaves the current text unchanged.
                    if (t != null)
                    {
                        Text = t;
                    }
                }
                else
                {
                    Text = null;
                }
            }
        }
    }

    void Start()
    {
        label = this.GetComponent<UILabel>();


      LanguageDictionary.GetInstance().LanguageChanged += HandleLanguageChanged;
      // Must follow caching the label, because setting Text writes into it.
      TextKey=Key;
    }

    void OnDestroy()
    {
      LanguageDictionary.GetInstance().LanguageChanged -= HandleLanguageChanged;
    }

    public void HandleLanguageChanged()
    {
      if (_TextKey!=null) {
        string t = LanguageDictionary.GetInstance().GetText(_TextKey);

        if (t != null)
        {
          Text = t;
        }
      }
    }

    private TextChangedHandler _TextChanged;
    public event TextChangedHandler TextChanged
    {
      add
      {
        _TextChanged += value;
      }
      remove
      {
        _TextChanged -= value;
      }
    }
}
