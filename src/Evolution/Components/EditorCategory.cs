/*
 * Editor categories: Nature is zero and Misc is one, by declaration order.
 */
namespace Evolution.Components
{
    public enum EditorCategory
    {
        Nature,
        Misc
    }
}
