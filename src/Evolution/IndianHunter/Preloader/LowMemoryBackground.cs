/*
 * Menu background that builds its images from a text resource instead of loading a whole scene.
 * The first Load parses that resource with a UIXmlParser that knows the PreloadedImage type, so
 * the images it declares are created, and yields nothing. Each later Load yields an asynchronous
 * load of the IN_Empty level. Setting UIParent attaches every PreloadedImage found in UIContext to
 * the container it names.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Xml.XPath;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using UnityEngine;

namespace Evolution.IndianHunter.Preloader
{
    public class LowMemoryBackground : IMenuBackground
    {
        private bool _HasBeenLoaded;
        private Lanvovio.Mobile.IContainer _UIParent;

        private static string XML = "Preload";

        public Lanvovio.Mobile.IContainer UIParent
        {
            get
            {
                return _UIParent;
            }
            set
            {
                _UIParent = value;
                foreach (var iph in UIContext.Instance.OfType<PreloadedImage>())
                {
                    iph.Attach();
                }
            }
        }

        public IEnumerable Load()
        {
            XML = "Preload";

            if (!_HasBeenLoaded)
            {
                var prs = new UIXmlParser();
                prs.RegisterType<PreloadedImage>("PreloadedImage");
                prs.ParseXml(new XPathDocument(new MemoryStream((Resources.Load(XML) as TextAsset).bytes)), null);
                _HasBeenLoaded = true;
            }
            else 
                yield return Application.LoadLevelAsync("IN_Empty");
        } 
    }
}
