/*
 * A shop tile that shows a product's picture, headline, description and price, and switches to a
 * purchased look once the store reports the product as bought. The constructor lays out the child
 * controls and subscribes to the store's product list event and to two purchase events. Dispose
 * must run to detach them, because those events keep a reference to the button. Setting Identifier
 * refreshes both the price text and the purchased look; a received product list refreshes only the
 * price, and a purchase event refreshes only the look.
 */
using Evolution.IAP;
using Evolution.IndianHunter;
using Evolution.IndianHunter.GUI;
using Evolution.IndianHunter.GUI.Behaviours;
using Evolution.IndianHunter.Types;
using Lanvovio.Mobile.UI;
using Lanvovio.Mobile.UI.Converter;
using System;
using UnityEngine;
namespace Evolution.IndianHunter.GUI.Controls
{
  public partial class ShopButton : IHButton
  {
    private Texture _activeStateTexture;
    private ActiveStateTextureChangedHandler _activeStateTextureChanged;

    private Image blockedImage;
    private Image ItemPic;
    private IHTextBlock headline;
    private IHTextBlock description;
    private IHTextBlock price;
    [XmlTypeConverter(typeof(TextureConverter))]
    public Texture Texture
    {
      get
      {
        // Reads and writes the normal background of the button's style. The setter casts to
        // Texture2D, so any other Texture type throws InvalidCastException.
        return base.Style.normal.background;
      }
      set
      {
        base.Style.normal.background = (Texture2D)value;
      }
    }
    [XmlTypeConverter(typeof(TextureConverter))]
    public Texture ItemPicTexture
    {
      get
      {
        if (this.ItemPic != null)
        {
          return this.ItemPic.Texture;
        }
        return null;
      }
      set
      {
        if (this.ItemPic != null)
        {
          this.ItemPic.Texture = value;
        }
      }
    }

    // ----
    private IAPIdentifier _iapIdentifier;
    [XmlTypeConverter(typeof(IAPIdentifierConverter))]
    public IAPIdentifier Identifier
    {
      get
      {
        return this._iapIdentifier;
      }
      set
      {
        this._iapIdentifier = value;
        this.setTextsFromProduct();
        this.configurePurchasedMode();
      }
    }

    // ----
    // Asks the store's saved transactions each time, so a purchase shows at once.
    private bool IsAlreadyPurchased
    {
      get
      {
        return IAPManager.Instance.isProductAlreadyPurchased(this._iapIdentifier);
      }
    }
    // ----
    private string _TextKeyPrefix;
    public string TextKeyPrefix
    {
      get
      {
        return this._TextKeyPrefix;
      }
      set
      {
        // Keys are rebuilt only when the prefix changes: a prefix of IH_ITEM gives
        // IH_ITEM_HEADLINE and IH_ITEM_DESC.
        if (this._TextKeyPrefix != value)
        {
          this._TextKeyPrefix = value;
          this.headline.TextKey = this._TextKeyPrefix + "_HEADLINE";
          this.description.TextKey = this._TextKeyPrefix + "_DESC";
        }
      }
    }
    // ----
    private Image BorderPic;
    public ShopButton(string name = null) : base(name)
    {
      // Positions and sizes are fixed pixel values inside the 500 by 400 border image.
      this.ItemPic = new Image(null);
      this.ItemPic.Position = new Vector2(35f, 75f);
      this.ItemPic.Size = new Vector2(200f, 200f);
      this.BorderPic = new Image(null);
      this.BorderPic.Texture = (Resources.Load("UI/shop/NotBoughtBorder") as Texture2D);
      this.BorderPic.Position = new Vector2(0f, 0f);
      this.BorderPic.Size = new Vector2(500f, 400f);
      this.headline = new IHTextBlock(null);
      this.headline.Size = new Vector2(230f, 60f);
      this.headline.Position = new Vector2(200f, 60f);
      this.headline.Style = IHData.Instance.RegularText_18;
      this.description = new IHTextBlock(null);
      this.description.Size = new Vector2(200f, 90f);
      this.description.Position = new Vector2(230f, 160f);
      this.description.Style = IHData.Instance.RegularText_16;
      this.price = new IHTextBlock(null);
      this.price.Size = new Vector2(90f, 20f);
      this.price.Position = new Vector2(215f, 100f);
      this.price.VAlign = VerticalAlignment.Middle;
      this.price.Style = IHData.Instance.RegularText_18;
      base.AddChild(this.ItemPic);
      base.AddChild(this.headline);
      base.AddChild(this.description);
      base.AddChild(this.price);
      base.AddChild(this.BorderPic);
      // A fresh GUIStyle replaces the base one, so Texture and the purchased look write into a
      // style owned by this button. Zero fixed sizes with stretching let it fill its given area.
      base.Style = new GUIStyle();
      base.Style.stretchHeight = true;
      base.Style.stretchWidth = true;
      base.Style.fixedHeight = 0f;
      base.Style.fixedWidth = 0f;
      // ---- Event
      IAPManager.Instance.ProductListReceivedFromServer += new ProductListReceivedFromServerEventHandler(this.HandleProductsReceivedFromServer);
      REFACTOR_LEGACY_TODO.ShopItemPurchased += new Action(this.HandleProductPurchasedSuccessfully);
      ValidateCodeBehaviour.ShopItemPurchased += new Action(this.HandleProductPurchasedSuccessfully);
    }
    public event ActiveStateTextureChangedHandler ActiveStateTextureChanged
    {
      add
      {
        // Explicit add and remove keep the handlers in the private _activeStateTextureChanged
        // delegate.
        this._activeStateTextureChanged = (ActiveStateTextureChangedHandler)Delegate.Combine(this._activeStateTextureChanged, value);
      }
      remove
      {
        this._activeStateTextureChanged = (ActiveStateTextureChangedHandler)Delegate.Remove(this._activeStateTextureChanged, value);
      }
    }
    // ----
    public override void Dispose()
    {
      // Each -= must match a += in the constructor, or the events keep calling a disposed button.
      IAPManager.Instance.ProductListReceivedFromServer -= new ProductListReceivedFromServerEventHandler(this.HandleProductsReceivedFromServer);
      REFACTOR_LEGACY_TODO.ShopItemPurchased -= new Action(this.HandleProductPurchasedSuccessfully);
      ValidateCodeBehaviour.ShopItemPurchased -= new Action(this.HandleProductPurchasedSuccessfully);
      base.Dispose();
    }
    // ----
    public override void LoadAssets()
    {
    }
    public override void UnLoadAssets()
    {
    }
    // ---- Listener
    private void HandleProductsReceivedFromServer()
    {
      this.setTextsFromProduct();
    }
    private void HandleProductPurchasedSuccessfully()
    {
      this.configurePurchasedMode();
    }
    // ----
    private void setTextsFromProduct()
    {
      // A bought product shows the text key IH_MENU_SHOP_BOUGHT; otherwise the store's price
      // string for the identifier is shown.
      if (!this.IsAlreadyPurchased)
      {
        this.price.Text = IAPManager.Instance.GetProductPrize(this._iapIdentifier);
      }
      else
      {
        this.price.TextKey = "IH_MENU_SHOP_BOUGHT";
      }
    }
    private void configurePurchasedMode()
    {
      // Only switches to the purchased border and background; nothing here switches back, and the
      // price text is left to setTextsFromProduct.
      if (this.IsAlreadyPurchased)
      {
        this.BorderPic.Texture = (Resources.Load("UI/shop/NonActiveBorder") as Texture2D);
        base.Style.normal.background = (Resources.Load("UI/shop/ItemBackground") as Texture2D);
      }
    }
  }
}
