/*
 * Builds one shop tile for a weapon upgrade: a picture, a name, a headline, a description, a price
 * state and three stat rows whose text keys are chosen from stat values. Setting Weapon registers
 * the tile in a shared list for its weapon type. Setting Identifier fills the texts and marks the
 * tile active when it matches the stored selection. IsActive shows the highlight border and stores
 * this tile's stats as the selection. The constructor subscribes to product-list and purchase
 * events that re-run the text and purchased-look updates, so Dispose must be called to
 * unsubscribe; LoadAssets and UnLoadAssets load and release textures separately from construction.
 */
using Lanvovio.Mobile.UI;
using Lanvovio.Mobile.UI.Converter;

using UnityEngine;
using Evolution.IndianHunter.Types;

using System.Collections.Generic;

namespace Evolution.IndianHunter.GUI.Controls {
    public class WeaponShopButton : IHButton {
        /// <summary>
        /// Setting true shows the highlight border, refreshes the texts so a purchased tile shows
        /// the selected key, and writes this weapon type's stats under the identifier's name, which
        /// the Identifier setter later compares against. Setting false only hides the border and
        /// refreshes the texts; it does not clear the stored selection.
        /// </summary>
        public bool IsActive {
            get { return isActive; }
            set {
                isActive = value;
				if ( isActive ) {
                    _border.Visible = true;
                    setTextsFromProduct();
                    REFACTOR_LEGACY_TODO.SetWeaponStats ( ItemLibrary.GetType ( Weapon ), Identifier.ToString () );
				}
				else {
					_border.Visible = false; 
                    setTextsFromProduct();
                }
            }
        }

        private bool IsAlreadyPurchased {
            get {
                bool purcheased = false;
               
                // The tile counts as purchased when IsUpgradeAvailable returns true for the
                // identifier, or when the identifier is one of the four listed here, which count
                // as owned whatever that check returns.
                if ( REFACTOR_LEGACY_TODO.IsUpgradeAvailable ( Identifier ) || Identifier == UpgradeIdentifier.IH_SPEAR_10 || Identifier == UpgradeIdentifier.IH_TOMAHAWK_20 || Identifier == UpgradeIdentifier.IH_BOW_20 || Identifier == UpgradeIdentifier.IH_BUILDINGSET_10)
                {
                    purcheased = true;
                }
                
                return purcheased;
            }
        }

        public UpgradeIdentifier Identifier {
			get { return _iapIdentifier; }
			set {
				_iapIdentifier = value;
                setTextsFromProduct();
                configurePurchasedMode();
                // Order matters here. The texts are first filled while IsActive is still false,
                // then the tile is activated if the stored stats' name equals this identifier's
                // name, which fills the texts a second time with the selected price key.
                if ( REFACTOR_LEGACY_TODO.GetWeaponStats(ItemLibrary.GetType(Weapon) ).name == Identifier.ToString()) {
                    IsActive = true;
                }
			}
		}

        [XmlTypeConverter ( typeof ( ItemInfoConverter ) )]
        public Evolution.Components.Character.ItemInfo Weapon       {
            get { return _Weapon; }
            // Each assignment appends this tile to the shared list for its weapon type and keeps
            // that list in ButtonList, so assigning twice puts the tile in the list twice. Types
            // other than the four checked leave ButtonList as it was.
            set {
                _Weapon = value;
                if ( ItemLibrary.GetType( value ) == IH_ItemType.WEAPON_Spear_0 && ItemLibrary.GetType ( value ).HasValue ) {
                    REFACTOR_LEGACY_TODO._SpearButtons.Add ( this );
                    ButtonList = REFACTOR_LEGACY_TODO._SpearButtons;
                }
                else if ( ItemLibrary.GetType ( value ) == IH_ItemType.WEAPON_Tomahawk && ItemLibrary.GetType ( value ).HasValue ) {
                    REFACTOR_LEGACY_TODO._TomahawkButtons.Add ( this );
                    ButtonList = REFACTOR_LEGACY_TODO._TomahawkButtons;
                }
                else if ( ItemLibrary.GetType ( value ) == IH_ItemType.WEAPON_Bow && ItemLibrary.GetType ( value ).HasValue ) {
                    REFACTOR_LEGACY_TODO._BowButtons.Add ( this );
                    ButtonList = REFACTOR_LEGACY_TODO._BowButtons;
                }
                else if ( ItemLibrary.GetType ( value ) == IH_ItemType.WEAPON_Arrow && ItemLibrary.GetType ( value ).HasValue ) {
                    REFACTOR_LEGACY_TODO._ArrowButtons.Add ( this );
                    ButtonList = REFACTOR_LEGACY_TODO._ArrowButtons;
                }
            }
        }
        public string WeaponPicTexture {
            get { return weaponPicTexName; }
            set { weaponPicTexName = value; }
        }
        
        /// <summary>
        /// Derives three text keys from one prefix: for example, prefix P gives P_HEADLINE, P_DESC
        /// and P_NAME. Assigning the same prefix again changes nothing.
        /// </summary>
        public string TextKeyPrefix {
            get { return _TextKeyPrefix; }
            set {
                if ( _TextKeyPrefix != value ) {
                    _TextKeyPrefix = value;
                    headline.TextKey = _TextKeyPrefix + "_HEADLINE";
                    description.TextKey = _TextKeyPrefix + "_DESC";
                    nameBlock.TextKey = _TextKeyPrefix + "_NAME";
                }
            }
        }
        

        
        private Image _border;
        private Image blockedTexture;
        private Texture _activeStateTexture;
        private Image weaponPic;
        
        private IHTextBlock headline;
        private IHTextBlock description;
        private IHTextBlock price;
        private IHTextBlock damage;
        private IHTextBlock windeffecniss;
        private IHTextBlock distance;
        private IHTextBlock nameBlock;
        
        private Image nonActiveBorder;
        
        private ActiveStateTextureChangedHandler _activeStateTextureChanged;
        
        
        private string weaponPicTexName;
        
        private bool isActive;
        
        /// <summary>
        /// The shared list for this tile's weapon type, set in the Weapon setter and returned by
        /// GetWeaponList.
        /// </summary>
        public List<WeaponShopButton> ButtonList;
        
		private IHTextBlock damage_titel;
		private IHTextBlock windeffecniss_titel;
		private IHTextBlock distance_titel;
		
		private UpgradeIdentifier _iapIdentifier;
		private string _TextKeyPrefix;
		public Evolution.Components.Character.ItemInfo _Weapon;
        #region Constructor

        /// <summary>
        /// Creates the child controls at fixed pixel positions inside a 500 by 400 tile; their
        /// textures stay empty until LoadAssets runs.
        /// </summary>
        public WeaponShopButton ( string name = null) : base ( name ) {

            weaponPic = new Image( (string)null );
            weaponPic.Position = new Vector2(25, 0);
            weaponPic.Size = new Vector2(200, 200);
            weaponPic.VAlign = VerticalAlignment.Center;

            nonActiveBorder = new Image((string)null);
            nonActiveBorder.Position = new Vector2(0, 0);
            nonActiveBorder.Size = new Vector2(500, 400);
            
            isActive = true;
            
            nonActiveBorder.Visible = true;
            
            _border = new Image ( (string)null );
            _border.Position = new Vector2(0, 0);
            _border.Size = new Vector2(500, 400);
            isActive = false;
            _border.Visible = false;

            headline = new IHTextBlock ( null );
            headline.Size = new Vector2(250,60);
            headline.Position = new Vector2(220, 60);
            headline.Style = IHData.Instance.RegularText_18;

            nameBlock = new IHTextBlock ( null );
            nameBlock.Size = new Vector2(150,60);
            nameBlock.Position = new Vector2(55, 60);
            nameBlock.Style = IHData.Instance.RegularText_18;
            
            damage_titel = new IHTextBlock ( null );
            damage_titel.Size = new Vector2(100,30);
            damage_titel.Position = new Vector2(230, 90);
            damage_titel.Style = IHData.Instance.RegularText_16;
			damage_titel.TextKey = "IH_SHOP_UPGRADE_DAMAGE";
            
            damage = new IHTextBlock (null);
            damage.Size = new Vector2(110,60);
            damage.Position = new Vector2(350, 90);
            damage.Style = IHData.Instance.RegularText_16; 
			
			windeffecniss_titel = new IHTextBlock ( null );
            windeffecniss_titel.Size = new Vector2(150,30);
            windeffecniss_titel.Position = new Vector2(230, 120);
            windeffecniss_titel.Style = IHData.Instance.RegularText_16;
			windeffecniss_titel.TextKey = "IH_SHOP_UPGRADE_WIND";
            
            windeffecniss = new IHTextBlock ( null );
            windeffecniss.Size = new Vector2(110,30);
            windeffecniss.Position = new Vector2(360, 120);
            windeffecniss.Style = IHData.Instance.RegularText_16; 
			
			distance_titel = new IHTextBlock ( null );
            distance_titel.Size = new Vector2(100,30);
            distance_titel.Position = new Vector2(230, 150);
            distance_titel.Style = IHData.Instance.RegularText_16;
			distance_titel.TextKey = "IH_SHOP_UPGRADE_RANGE";
            
            distance = new IHTextBlock ( null );
            distance.Size = new Vector2(110,30);
            distance.Position = new Vector2(360, 150);
            distance.Style = IHData.Instance.RegularText_16;
            
            description = new IHTextBlock ( null );
            description.Size = new Vector2(200,60);
            description.Position = new Vector2(230, 195);
            description.Style = IHData.Instance.RegularText_16;

            price = new IHTextBlock ( null );
            price.Size = new Vector2(90,20);
            price.Position = new Vector2(220, 100);
            price.VAlign = VerticalAlignment.Bottom;
            price.Style = IHData.Instance.RegularText_18;
            

            AddChild( weaponPic );
            AddChild( blockedTexture );
            AddChild( _border );
            AddChild( nonActiveBorder );
            AddChild( headline );
            AddChild( description );
            AddChild ( price );
            AddChild ( windeffecniss );
            AddChild ( damage );
            AddChild( distance );
            AddChild ( nameBlock );
            AddChild ( windeffecniss_titel );
            AddChild ( damage_titel );
            AddChild ( distance_titel );

            Style = new GUIStyle ();
            Style.stretchHeight = true;
            Style.stretchWidth = true;
            Style.fixedHeight = 0;
            Style.fixedWidth = 0;
            
            // These subscriptions tie this tile to static or singleton event sources until Dispose
            // removes them.
            Evolution.IAP.IAPManager.Instance.ProductListReceivedFromServer += HandleProductsReceivedFromServer;
            REFACTOR_LEGACY_TODO.ShopItemPurchased += HandleProductPurchasedSuccessfully;
            GUI.Behaviours.ValidateCodeBehaviour.ShopItemPurchased += HandleProductPurchasedSuccessfully;
        }

        #endregion
        
        public event ActiveStateTextureChangedHandler ActiveStateTextureChanged {
            add { _activeStateTextureChanged += value; }
            remove { _activeStateTextureChanged -= value; }
        }

        #region Public Members
        /// <summary>
        /// Loads the unpurchased look first, then configurePurchasedMode swaps in the purchased
        /// border and background when the upgrade is owned. Doing these two steps in the other
        /// order would overwrite the purchased textures.
        /// </summary>
        public override void LoadAssets () {
            Debug.Log("Loading Assets in ShopButton");
            weaponPic.Texture = Resources.Load ( weaponPicTexName ) as Texture;
            Debug.Log(weaponPic.Texture != null);
            _border.Texture = Resources.Load ( "UI/shop/ActiveBorder" ) as Texture;
            nonActiveBorder.Texture = Resources.Load ( "UI/shop/NotBoughtBorder") as Texture;
            Texture = Resources.Load ( "UI/shop/ItemBackgroundNichtGekauft" ) as Texture;
            configurePurchasedMode();
        }

        /// <summary>
        /// Releases texture references only; the event subscriptions stay until Dispose.
        /// </summary>
        public override void UnLoadAssets () {
            weaponPic.Texture = null;
            _border.Texture = null;
            nonActiveBorder.Texture = null;
            Texture = null;
        }

        /// <summary>
        /// Removes the three handlers added in the constructor before the base cleanup runs.
        /// </summary>
        public override void Dispose () {
			Evolution.IAP.IAPManager.Instance.ProductListReceivedFromServer -= HandleProductsReceivedFromServer;
            REFACTOR_LEGACY_TODO.ShopItemPurchased -= HandleProductPurchasedSuccessfully;
            GUI.Behaviours.ValidateCodeBehaviour.ShopItemPurchased -= HandleProductPurchasedSuccessfully;
            base.Dispose ();
        }
        
        #endregion

        #region Private Helper Functions


        /// <summary>
        /// New product data from the server re-runs the label update.
        /// </summary>
        void HandleProductsReceivedFromServer() {
            setTextsFromProduct();
        }

        void HandleProductPurchasedSuccessfully() {
            configurePurchasedMode();
        }
        
        /// <summary>
        /// Recomputes the labels from the current state. The price key is set only for purchased
        /// tiles, to the selected or the bought key depending on IsActive; an unpurchased tile
        /// keeps whatever price key it had.
        /// </summary>
        void setTextsFromProduct () {
            if (IsAlreadyPurchased)
            {
                
                if (IsActive)
                {
                    price.TextKey = "IH_SHOP_SELECTED";
                }
                else
                {
                    price.TextKey = "IH_MENU_SHOP_BOUGHT";
                }
            }
            
            // Stats are read from the XML data for this weapon type and identifier name, not from
            // the stored selection.
            WeaponStats ws = REFACTOR_LEGACY_TODO.GetWeaponStatsFromXML(ItemLibrary.GetType(Weapon), Identifier.ToString());
            float ws_damage_low = 1.0F;
            float ws_damage_normal = 1.5F;
            float ws_damage_high = 2.0F;
            float ws_damage_veryhigh = 3.0F;
            float ws_damage_extrem = 5.0F;
            
            // Damage maps to five bands whose lower bounds, 1.0, 1.5, 2.0, 3.0 and 5.0, are
            // inclusive. For example, 2.5 falls between 2.0 and 3.0 and gives the very-high key. A
            // value below 1.0 matches no band and leaves the previous key.
            if (ws.damage >= ws_damage_low && ws.damage < ws_damage_normal) {
                    damage.TextKey = "IH_SHOP_DAMAGE_NORMAL";
				}
                else if (ws.damage >= ws_damage_normal && ws.damage < ws_damage_high) {
                    damage.TextKey = "IH_SHOP_DAMAGE_HIGH";
				}
                else if (ws.damage >= ws_damage_high && ws.damage < ws_damage_veryhigh) {
                    damage.TextKey = "IH_SHOP_DAMAGE_VERYHIGH";
				}
                else if (ws.damage >= ws_damage_veryhigh && ws.damage < ws_damage_extrem) {
                    damage.TextKey = "IH_SHOP_DAMAGE_EXTREM";
				}
                else if (ws.damage >= ws_damage_extrem) {
				    	damage.TextKey = "IH_SHOP_DAMAGE_LEGENDARY";
				}
				
			float ws_wind_verylow = 0.25F;
            float ws_wind_low = 0.5F;
            float ws_wind_normal = 1.0F;
            float ws_wind_strong = 1.5F;
            float ws_wind_verystrong = 2.0F;
            
            // Wind uses the same kind of banding with bounds 0.25, 0.5, 1.0, 1.5 and 2.0, so 0.75
            // gives the low key. Values below 0.25 keep the old key, except exactly 0, which the
            // next check sets to the no-wind key.
            if (ws.wind >= ws_wind_verylow && ws.wind < ws_wind_low) {
                    windeffecniss.TextKey = "IH_SHOP_WIND_VERYLOW";
				}
                else if (ws.wind >= ws_wind_low && ws.wind < ws_wind_normal) {
                    windeffecniss.TextKey = "IH_SHOP_WIND_LOW";
				}
                else if (ws.wind >= ws_wind_normal && ws.wind < ws_wind_strong) {
                    windeffecniss.TextKey = "IH_SHOP_WIND_NORMAL";
				}
                else if (ws.wind >= ws_wind_strong && ws.wind < ws_wind_verystrong) {
                    windeffecniss.TextKey = "IH_SHOP_WIND_STRONG";
				}
                else if (ws.wind >= ws_wind_verystrong) {
                    windeffecniss.TextKey = "IH_SHOP_WIND_VERYSTRONG";
				}
				
				// This check runs after the banding so that zero wind always ends with the no-wind
				// key.
				if (ws.wind == 0 ) {
						windeffecniss.TextKey = "IH_SHOP_WIND_NO";
				}
			
			// Arrow tiles never show the distance or wind value rows. When a stat is non-zero, its
			// title takes an arrow-specific text instead, and a non-zero distance also moves the
			// distance title and the description down by 20 pixels.
			if (ItemLibrary.GetType(Weapon) == IH_ItemType.WEAPON_Arrow && ItemLibrary.GetType(Weapon).HasValue) {
				if (ws.distance == 0) {
						distance.Visible = false;
						distance_titel.Visible = false;
					}
					else {
						distance_titel.TextKey = "IH_MENU_SHOP_UPGRADE_ARROW_RANGE";
                        distance.Visible = false;
                        distance_titel.Size = new Vector2(230,90);
                        distance_titel.Position = new Vector2(230, 170);
                        description.Position = new Vector2(230, 215);
					}
				 if (ws.wind == 0){
						windeffecniss.Visible = false;
						windeffecniss_titel.Visible = false;
					}
					else {
						windeffecniss_titel.TextKey = "IH_MENU_SHOP_UPGRADE_ARROW_WIND";
                        windeffecniss.Visible = false;
                        windeffecniss_titel.Size = new Vector2(230,90);
					}
			}
			
			if (ItemLibrary.GetType(Weapon) == IH_ItemType.WEAPON_Bow && ItemLibrary.GetType(Weapon).HasValue) {
				// The distance text is a quadratic in the stat, truncated toward zero by the int
				// cast. For a bow with distance 10, this gives 7.913 + 3.986 - 1.888 = 10.01,
				// shown as 10. Tomahawk and spear use their own coefficients and give 10 and 11
				// for the same input. Arrows and other types keep the previous distance text.
				distance.Text = ((int)(((0.079131655F *  ws.distance) * ws.distance) + (0.398599450f *  ws.distance)-1.888445354f)).ToString();
				}
				if (ItemLibrary.GetType(Weapon) == IH_ItemType.WEAPON_Tomahawk && ItemLibrary.GetType(Weapon).HasValue) {
				distance.Text = ((int)(((0.082417585f *  ws.distance) * ws.distance) + (0.214285720f *  ws.distance)+0.483516484f)).ToString();
				}
				if (ItemLibrary.GetType(Weapon) == IH_ItemType.WEAPON_Spear_0 && ItemLibrary.GetType(Weapon).HasValue) {
				distance.Text = ((int)(((0.1083916084 *  ws.distance) * ws.distance) - (0.161338660f *  ws.distance)+1.958041906356811f)).ToString();
				}
            
        }
		
		/// <summary>
		/// This only ever switches a tile to the purchased look. A tile returns to the unpurchased
		/// textures only when LoadAssets reloads them and the upgrade is not owned.
		/// </summary>
		private void configurePurchasedMode() {
		    if (IsAlreadyPurchased) {
				nonActiveBorder.Texture = Resources.Load ( "UI/shop/NonActiveBorder") as Texture2D;
                Texture = Resources.Load ( "UI/shop/ItemBackground" ) as Texture2D;
			}			
		}

        #endregion

        /// <summary>
        /// Returns ButtonList, which is null unless the Weapon setter matched one of the four
        /// weapon types or the field was assigned directly.
        /// </summary>
        internal System.Collections.Generic.IEnumerable<WeaponShopButton> GetWeaponList()
        {
            return ButtonList;
        }
    }
}
