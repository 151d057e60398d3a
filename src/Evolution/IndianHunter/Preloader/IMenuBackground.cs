/*
 * Callers set UIParent, then iterate Load inside a coroutine and yield each item it returns.
 */
using System.Collections;
using Lanvovio.Mobile;

namespace Evolution.IndianHunter.Preloader
{
    public interface IMenuBackground
    {
        Lanvovio.Mobile.IContainer UIParent { get; set; }

        IEnumerable Load();
    }
}
