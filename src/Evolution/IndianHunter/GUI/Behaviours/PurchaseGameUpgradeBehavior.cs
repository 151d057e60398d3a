using Evolution.IAP;
using Evolution.IndianHunter.GUI.Controls;
using Lanvovio.Mobile;
using System;

namespace Evolution.IndianHunter.GUI.Behaviours
{
  /// <summary>
  /// Subscribes to ShopButton clicks and releases the target in Deinitialize; a click requests the
  /// tile's product from the store.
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
      IAPManager.Instance.purchaseProduct(this._Target.Identifier, 1);
    }
  }
}
