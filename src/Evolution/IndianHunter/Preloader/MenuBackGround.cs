/*
 * Holds the single IMenuBackground the preloader uses, created once in the static constructor as a
 * LowMemoryBackground.
 */
namespace Evolution.IndianHunter.Preloader
{
    public static class MenuBackground
    {
        public static IMenuBackground Instance { get; private set; }

        static MenuBackground()
        {
            Instance = new LowMemoryBackground();
        }
    }
}
