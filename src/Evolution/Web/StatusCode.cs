namespace Evolution.Web
{
    /// <summary>
    /// WebService API StatusCodes for web requests returning status codes (e.g. many PlayerService operations).
    /// </summary>
    public enum StatusCode
    {
        /// <summary>
        /// OK is implicitly 0; the other codes carry explicit values, so reordering them keeps
        /// their numbers.
        /// </summary>
        OK,

        PlayerNotLoggedInOrTimeout = 3,
        PlayerNotFound = 100,
        NameAlreadyTaken = 101,
        PlayerAlreadyRegistered = 102,

        HarvestableNotExistent = 330,

        SessionTimeOut = 400,

        /// <summary>
        /// Code the login handling of the game tests for a failed connection; no reply of the
        /// service carries it. Added after the others, so it takes 401.
        /// </summary>
        NETWORKERROR
    }
}
