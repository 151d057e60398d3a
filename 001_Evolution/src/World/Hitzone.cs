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
    }
}
