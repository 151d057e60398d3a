using System;
using UnityEngine;

namespace Evolution.IndianHunter.GUI
{
    /// <summary>
    /// One stat offered in StatSelectionViewController. A click reports its Index through the static
    /// ItemSelected; the selection controller then calls OnActivate or OnDisable, which show the
    /// item pressed or normal.
    /// </summary>
    public class StatItemBehaviour : MonoBehaviour
    {
        private static Action<int> _itemSelected;

        /// <summary>
        /// Static, so every open selection screen hears every item; subscribers must unsubscribe.
        /// </summary>
        public static event Action<int> ItemSelected
        {
            add { _itemSelected += value; }
            remove { _itemSelected -= value; }
        }

        public int Index;

        // bound from outside in Editor
        public string StatKey = string.Empty;
        public string Points = string.Empty;
        public string IconTexturePath = string.Empty;
        public bool IsSelected = false;

        private void OnClick()
        {
            Action<int> selected = _itemSelected;
            if (selected != null)
            {
                selected(Index);
            }
        }

        /// <summary>
        /// Shows the item selected: the button on this object stays in its pressed colour.
        /// </summary>
        public void OnActivate()
        {
            IsSelected = true;
            UIButton button = GetComponent<UIButton>();
            if (button != null)
            {
                button.SetState(UIButtonColor.State.Pressed, false);
            }
        }

        /// <summary>
        /// Shows the item deselected. Also runs as Unity's OnDisable when the item is disabled or
        /// destroyed, which only resets the look.
        /// </summary>
        public void OnDisable()
        {
            IsSelected = false;
            UIButton button = GetComponent<UIButton>();
            if (button != null)
            {
                button.SetState(UIButtonColor.State.Normal, false);
            }
        }
    }
}
