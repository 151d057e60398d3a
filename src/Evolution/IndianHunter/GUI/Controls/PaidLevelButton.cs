/*
 * Makes a level-selection button whose scene change depends on whether an upgrade has been
 * purchased. The Level property passes the target scene to the PaidSceneChangeBehaviour that is
 * attached to the button. ConfigurePurchasedMode runs from the constructor and again whenever
 * Identifier is set. It updates the behaviour's bought flag, the disabled state and the overlay
 * image from the purchase check. DrawInternal fades the button while it is disabled.
 */
using Evolution.IndianHunter.GUI.Behaviours;
using Evolution.IndianHunter.Types;
using Lanvovio.Mobile.UI;
using Lanvovio.Mobile.UI.Converter;
using UnityEngine;
namespace Evolution.IndianHunter.GUI.Controls
{
    public class PaidLevelButton : IHButton
    {
        protected PaidSceneChangeBehaviour _Behaviour;
        protected string _Level;

        /// <summary>
        /// The setter writes the scene into _Behaviour, the behaviour that was added in the
        /// constructor, so a level set from markup reaches the click handling.
        /// </summary>
        public string Level
        {
            get { return _Level; }
            set
            {
                _Behaviour.Scene = value;
                _Level = value;
            }
        }

        private string _Prefix;
        private Evolution.IndianHunter.Types.IAPIdentifier _iapIdentifier;
        private Image blockedImage;
        private PaidSceneChangeBehaviour _PaidBehaviour;
        /// <summary>
        /// Checks the IH_UPGRADEACC upgrade, whatever Identifier is set to.
        /// </summary>
        private bool IsAlreadyPurchased
        {
            get
            {
                bool isPurchased = REFACTOR_LEGACY_TODO.IsUpgradeAvailable(UpgradeIdentifier.IH_UPGRADEACC);
                return isPurchased;
            }
        }

        public string TextKeyPrefix
        {
            get { return _Prefix; }
            set { _Prefix = value; }
        }
        
        [XmlTypeConverter(typeof(TextureConverter))]
        public Texture BlockedTexture
        {
            get { return blockedImage != null ? blockedImage.Texture : null; }
            set { if (blockedImage != null) blockedImage.Texture = value; }
        }

        [XmlTypeConverter(typeof(IAPIdentifierConverter))]
        public IAPIdentifier Identifier
        {
            get { return _iapIdentifier; }
            set
            {

                _iapIdentifier = value;
                ConfigurePurchasedMode();
            }
        }


        /// <summary>
        /// The 115 by 115 centred overlay starts visible and stays visible until
        /// ConfigurePurchasedMode sees the purchase.
        /// </summary>
        public PaidLevelButton(string name = null)
            : base(name)
        {

            blockedImage = new Image(null);
            blockedImage.Size = new Vector2(115f, 115f);
            blockedImage.Position = new Vector2(0, 0);
            blockedImage.HAlign = HorizontalAlignment.CENTER;
            blockedImage.Visible = true; 

            _PaidBehaviour = new PaidSceneChangeBehaviour();
            _PaidBehaviour.Scene = _Level;
           
            AddChild(blockedImage);
           
            _Behaviour = new PaidSceneChangeBehaviour();
            _Behaviour.IsAlreadyBought = true;

            AddBehaviour(_Behaviour);
            ConfigurePurchasedMode();
        }
     
        /// <summary>
        /// Alpha is assigned after the base drawing: 0.25 while disabled, fully opaque otherwise.
        /// </summary>
        protected override void DrawInternal()
        {
            base.DrawInternal();

            Alpha  = IsDisabled ? 0.25f : 1f;
        }

        /// <summary>
        /// The flag is reset to false first, so the constructor's true value holds only when the
        /// upgrade is found. When the purchase is found, the button is enabled and the overlay is
        /// hidden. Nothing here disables the button or shows the overlay again.
        /// </summary>
        public void ConfigurePurchasedMode()
        {
            _Behaviour.IsAlreadyBought = false;

            if (this.IsAlreadyPurchased)
            {
                IsDisabled = false;

                _Behaviour.IsAlreadyBought = true;

                blockedImage.Visible = false;
              
            }


        }
    }
}
