/*
 * A container that shows its children only while StateManager's active UI equals State. It loads
 * their assets on entering that state and unloads them on any change that leaves another state
 * active. Drawing and updating are skipped while it is hidden. The subscription made in the
 * constructor is removed in Dispose.
 */
using Evolution.IndianHunter;
using Evolution.IndianHunter.GUI.Behaviours;
using Lanvovio;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using Lanvovio.Mobile.UI.Converter;
using UnityEngine;

namespace Evolution.IndianHunter.GUI.Controls
{
	public class UIStateContainer : Container
	{
		[XmlTypeConverter(typeof(UIStateConverter))]
		public virtual UIState State
		{
			get;
			set;
		}
		
		public UIStateContainer(string name = null) : base(name)
		{
		    
			StateManager.ActiveUIChanged += HandleActiveUIChanged;
			Visible = false;
		}

		private void HandleActiveUIChanged(UIState oldState, UIState newState)
		{
			// Cases: entering State loads assets, and any change to a different state unloads them
			// again, even if this container was already inactive. A change where old and new both
			// equal State does nothing. ToArray iterates over a copy of the children.
			if (State == newState && State != oldState)
			{
				foreach (Control child in _Children.ToArray())
				{
					child.LoadAssets();
				}
			}
			else if (State != newState)
			{
				foreach (Control child in _Children.ToArray())
				{
					child.UnLoadAssets();
				}
			}

			Visible = (State == newState);
		}

        public override void UnLoadAssets()
        {
            base.UnLoadAssets();
        }

        public override void LoadAssets()
        {
            base.LoadAssets();
        }

		protected override void DrawInternal()
		{
			if (Visible)
			{
				base.DrawInternal();
			}
		}

	    protected override void UpdateInternal()
	    {
            // Updates children and behaviours only while visible (base.Update() would return at
            // once: Component.Update's re-entry guard is already set here).
            if (Visible)
            {
                base.UpdateInternal();
            }
	    }

		public override void Dispose()
		{
            StateManager.ActiveUIChanged -= HandleActiveUIChanged;
		    base.Dispose();
		}
	}
}
