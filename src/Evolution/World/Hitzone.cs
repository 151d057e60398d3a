namespace Evolution.World
{
    public enum Hitzone
    {
        /// <summary>
        /// None is -1, so an unset field defaults to Minor, not None.
        /// </summary>
        None      = -1,
        Minor     = 0,
        Moderate  = 1,
        Critical  = 2,

        // The same zones under the names the game parts use; the names are never turned into
        // strings, so equal-valued aliases. The combat mini game picks Head/Body/Leg (green,
        // yellow, red), an NPC answers ONE/TWO/FOUR with its head/chest/rest parts, and the
        // dartboard Core/Inner/Edge (300/200/100 points).
        NONE      = None,
        Head      = Critical,
        ONE       = Critical,
        Core      = Critical,
        Body      = Moderate,
        TWO       = Moderate,
        Inner     = Moderate,
        Leg       = Minor,
        FOUR      = Minor,
        Edge      = Minor,
    }
}
