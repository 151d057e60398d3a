using Evolution.IndianHunter.GUI.Controls;
using Lanvovio.Mobile;
using System;

namespace Evolution.IndianHunter.GUI.Behaviours
{
  /// <summary>
  /// Subscribes to ShopButton clicks and releases the target in Deinitialize; the click handler has
  /// no effect.
  /// </summary>
  public class PurchaseGameUpgradeBehavior : BehaviourGenericBase<ShopButton>
  {
    private ShopButton _Target;

    protected override void Deinitialize(ShopButton target)
    {
      target.Click -= new Action(this.HandleTargetClicked);
      this._Target = null;
    }
    protected override void Initialize(ShopButton target)
    {
      target.Click += new Action(this.HandleTargetClicked);
      this._Target = target;
    }
    private void HandleTargetClicked()
    {
    }
  }
}
