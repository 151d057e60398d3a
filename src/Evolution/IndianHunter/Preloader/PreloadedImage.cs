/*
 * Image declared in the preload XML that later inserts itself into a container named by
 * BackgroundParent. Both constructors pass null to the base and set ScaleAndCrop scaling.
 */
using Lanvovio.Mobile.UI;
using UnityEngine;

namespace Evolution.IndianHunter.Preloader
{
    public class PreloadedImage : Image
    {
        public string BackgroundParent
        {
            get;
            set;
        }

        public PreloadedImage(string name = null) : base(null)
        {
            TextureScaleMode = ScaleMode.ScaleAndCrop;
        }

        public PreloadedImage() : base(null)
        {
            TextureScaleMode = ScaleMode.ScaleAndCrop;
        }

        public void Attach()
        {
            // If the named entry is missing or is not a container, nothing happens. Otherwise the
            // image goes in at index 0, ahead of the container's other children.
            var background = Lanvovio.Mobile.UIContext.Instance[BackgroundParent] as Lanvovio.Mobile.IContainer;
            if (background != null)
            {
                background.AddChild(this, 0);
            }
        }
    }
}
