/*
 * Callback signature that receives a character sheet slot that changed.
 */
using Evolution.Components;
using Evolution.Weather;

using Lanvovio;

namespace Evolution
{
    #region Utility Classes and Enums

    public delegate void CharacterSheetSlotChanged(CharacterSheetSlot slot);

    #endregion
}
