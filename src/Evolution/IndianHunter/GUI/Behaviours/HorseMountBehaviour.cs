/*
 * Runs a mount/unmount button. The button is shown only while the MountAvailable event reports a
 * horse, and the player's state changes are followed only during that time. The button texture
 * swaps between the mount and unmount images depending on whether the player is riding, and clicks
 * are passed to the player character. Initialize must run before any handler fires, because the
 * handlers use _Target without a null check; Deinitialize removes each subscription and clears
 * _Target.
 */
using Evolution.IndianHunter.Character;
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.GUI.Controls;
using Evolution.IndianHunter.World;
using Lanvovio.Mobile.UI;
using Lanvovio.Mobile.UI.Converter;
using System.Xml.Serialization;
using UnityEngine;

namespace Evolution.IndianHunter.GUI.Behaviours
{
    public class HorseMountBehaviour : Lanvovio.Mobile.BehaviourGenericBase<IHButton>
    {
        /// <summary>
        /// Set in Initialize and cleared in Deinitialize; the texture setters check it for null,
        /// but the handlers and resetButton rely on it being set.
        /// </summary>
        private IHButton _Target;

        /// <summary>
        /// Setting either texture repaints the button immediately, even if the other state is
        /// current.
        /// </summary>
        private Texture _UnmountTexture;
        [XmlTypeConverter(typeof(TextureConverter))]
        public Texture UnmountTexture
        {
            get { return _UnmountTexture; }
            set
            {
                _UnmountTexture = value;
                // Before Initialize the value is only stored, and Initialize then applies
                // MountTexture.
                if(_Target != null)
                {
                    _Target.Texture = _UnmountTexture;
                }
            }
        }

        private Texture _MountTexture;
        [XmlTypeConverter(typeof(TextureConverter))]
        public Texture MountTexture
        {
            get { return _MountTexture; }
            set
            {
                _MountTexture = value;
                if(_Target != null)
                {
                    _Target.Texture = _MountTexture;
                }
            }
        }

        protected override void Deinitialize(IHButton target)
        {
            target.Click -= HandleTargetClicked;
            REFACTOR_LEGACY_TODO.MountAvailable -= HandleMountHorseChanged;
            // The as cast yields null when there is no player or it is another type, and the
            // unsubscribe is then skipped; removing a handler that was never added does nothing.
            PlayerCharacter player = EvoApplication.PlayerCharacter as PlayerCharacter;
            if (player != null)
            {
                player.StateChanged -= HandleStateChanged;
            }
            _Target = null;
        }

        /// <summary>
        /// Starts hidden with the mount texture until MountAvailable reports true.
        /// </summary>
        protected override void Initialize(IHButton target)
        {
            REFACTOR_LEGACY_TODO.MountAvailable += HandleMountHorseChanged;
            target.Click += HandleTargetClicked;
            _Target = target;
            _Target.Texture = MountTexture;
            // Stays hidden until the first MountAvailable event carrying true.
            _Target.Visible = false;
        }

        /// <summary>
        /// Subscribes to player state changes while a horse is available and unsubscribes when not;
        /// two true events in a row subscribe twice.
        /// </summary>
        private void HandleMountHorseChanged(bool available)
        {
            if (_IsAvailable())
            {
                Debug.Log("HandleMountHorseChanged: " + available);
                // Visibility follows the event flag, but the texture resets to mount even if the
                // player is riding, until the next StateChanged.
                _Target.Visible = available;
                _Target.Texture = MountTexture;

                // The direct cast throws InvalidCastException if the current player is not a
                // PlayerCharacter.
                if (available)
                {
                    ((PlayerCharacter)EvoApplication.PlayerCharacter).StateChanged += HandleStateChanged;
                }
                else
                {
                    ((PlayerCharacter)EvoApplication.PlayerCharacter).StateChanged -= HandleStateChanged;
                }
            }
            else
            {
                _Target.Visible = false;
            }
        }

        /// <summary>
        /// Swaps the texture to unmount while riding and back to mount otherwise.
        /// </summary>
        private void HandleStateChanged(CharacterBase character, CharacterState state)
        {
            Debug.Log("Trying to refresh riding Button");
            if (_IsAvailable())
            {
                // The character and state arguments are ignored; IsRiding on the current player
                // alone decides the texture.
                if (((PlayerCharacter)EvoApplication.PlayerCharacter).IsRiding)
                {
                    Debug.Log("Seeting unmount Texture");
                    _Target.Texture = UnmountTexture;
                }
                else
                {
                    Debug.Log("Seeting mount Texture");
                    _Target.Texture = MountTexture;
                }
            }
            else
            {
                _Target.Visible = false;
            }
        }

        /// <summary>
        /// Currently always true, so the else branches never run.
        /// </summary>
        private bool _IsAvailable()
        {
            return true;
        }

        /// <summary>
        /// A click changes neither texture nor visibility here.
        /// </summary>
        private void HandleTargetClicked()
        {
            if (_IsAvailable())
            {
                ((PlayerCharacter_LEGACY)EvoApplication.PlayerCharacter).HorseMountButtonPressed();
            }
            else
            {
                _Target.Visible = false;
            }
        }

        internal void resetButton()
        {
            Debug.Log("Setting Horse Button Invis");
            // Only hides the button; subscriptions stay, so a later MountAvailable true shows it
            // again.
            _Target.Visible = false;
        }
    }
}
