/*
 * Adds a text block to a panel that shows the last throw distance in metres. Both stay hidden
 * until a non-zero ThrowDistance event arrives and are shown for about 4 seconds after it;
 * InternalUpdate hides them once that time has passed.
 */
namespace Evolution.IndianHunter.GUI.Behaviours
{
	using UnityEngine;

	using Lanvovio.Mobile;
	using Lanvovio.Mobile.UI;

	using Evolution.IndianHunter.GUI.Controls;

	public class ThrowDistanceBehaviour  : BehaviourGenericBase<Panel>
	{
		private Panel _Target;
		private IHTextBlock _Block;
		private int _LastDistance;
		private float _Time;

		protected override void Deinitialize (Panel target)
		{		
			this._Target = null;
			this._Block = null;
			REFACTOR_LEGACY_TODO.ThrowDistance -= this.HandleWeaponReachedTarget;
		}

		protected override void Initialize (Panel target)
		{
			this._Target = target;
			// The block is 150 by 30 and sits at offset (85, 12) inside the panel.
			this._Block = new IHTextBlock (null);
			this._Block.Size = new Vector2 (150f, 30f);
			this._Block.Position = new Vector2 (85f, 12f);
			this._Block.Text = "";

			this._Block.HAlign = HorizontalAlignment.Left;
			
			this._Block.Style = IHData.Instance.RegularText_14;
			this._Target.AddChild (this._Block);
			this._Target.Visible = false;
			this._Block.Visible = false;
			REFACTOR_LEGACY_TODO.ThrowDistance += this.HandleWeaponReachedTarget;
		}

		private void HandleWeaponReachedTarget(int distance)
		{
			// A distance of zero is ignored, so the previous text and timer stay in place.
			if (distance == 0) {
				return;
			}
			this._LastDistance = distance;
			this._Block.Text = distance + " M";
			this._Time = Time.time;
			this._Target.Visible = true;
			this._Block.Visible = true;
		}

		protected override void InternalUpdate ()
		{
			// With an event at Time.time 10, the panel is hidden once the time passes 14; before
			// any event _Time is 0, and hiding repeats on every frame after that.
			if (Time.time - this._Time > 4) {
				this._Target.Visible = false;
				this._Block.Visible = false;
			}

		}
	}
}
