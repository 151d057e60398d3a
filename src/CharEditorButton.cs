/*
 * Raises a static ButtonClicked event carrying this button's FocusOn value when clicked.
 */
using UnityEngine;
using System;

public class CharEditorButton : MonoBehaviour
{
    #region public members

    public CharEditorFocus FocusOn;

    #endregion
    
    #region private members

    /// <summary>
    /// Static, so one handler hears every button; subscribers stay referenced until they remove
    /// themselves.
    /// </summary>
    public static event Action<CharEditorFocus> ButtonClicked
    {
        add { _buttonClicked += value; }

        remove { _buttonClicked -= value; }
    }

    private static Action<CharEditorFocus> _buttonClicked;
    #endregion

    void OnClick()
    {
        if (_buttonClicked != null) _buttonClicked(FocusOn);
    }

}
