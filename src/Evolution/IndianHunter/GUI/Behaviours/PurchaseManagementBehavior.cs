/*
 * Turns clicks on a button into a request to restore all completed store transactions. The handler
 * is attached in Initialize and detached in Deinitialize. Identifier is set from XML text through
 * PurchaseManagementConverter and only stored; the click path never reads it.
 */
using Evolution.IAP;
using Evolution.IndianHunter.GUI.Controls;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI.Converter;
using System;
using UnityEngine;

namespace Evolution.IndianHunter.GUI.Behaviours
{
  public class PurchaseManagementBehavior : BehaviourGenericBase<IHButton>
  {
    private PurchaseManagementIdentifier _identifier;
    [XmlTypeConverter(typeof(PurchaseManagementConverter))]
    public PurchaseManagementIdentifier Identifier
    {
      get
      {
        return this._identifier;
      }
      set
      {
        this._identifier = value;
      }
    }

    protected override void Deinitialize(IHButton target)
    {
      target.Click -= new Action(this.HandleTargetClicked);
    }
    protected override void Initialize(IHButton target)
    {
      target.Click += new Action(this.HandleTargetClicked);
    }

    private void HandleTargetClicked()
    {
      IAPManager iAPManager = IAPManager.Instance;
      // Nothing happens when no IAPManager instance exists.
      if (iAPManager != null)
      {
        iAPManager.restoreAllCompletedTransactions();
      }
    }
  }
}
