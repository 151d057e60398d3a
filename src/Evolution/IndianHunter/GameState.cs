namespace Evolution.IndianHunter
{
    /// <summary>
    /// Whether the player is in the menus or in a played scene.
    /// </summary>
    public enum GameState
    {
        IN_MENU,
        IN_GAME
    }
}
