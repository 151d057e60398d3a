using Evolution.IndianHunter.Character;

namespace Evolution.IndianHunter.Character.Player
{
    using UnityEngine;

    [AddComponentMenu("")]
    public class HorseAnimationController : MonoBehaviour
    {
        #region Private Field

        /// <summary>
        /// Walk Animation Speed.
        /// </summary>
        private float _walkSpeed = 0.5f;

        /// <summary>
        /// Trot Animation Speed.
        /// </summary>
        private float _trotSpeed = 0.75f;

        /// <summary>
        /// Run Animation Speed.
        /// </summary>
        private float _runSpeed = 1.0f;
        
        /// <summary>
        /// The character base.
        /// </summary>
        private CharacterBase _Character;

        #endregion

        // Use this for initialization
        void Awake()
        {
            // EvoApplication.PlayerCharacter must be set before this Awake runs, or the
            // subscription throws.
            this._Character = EvoApplication.PlayerCharacter as CharacterBase;
            this._Character.MovementStateChanged += this.HandleMovementStateChanged;
        }

        // Use this for initialization
        private void Start()
        {
        }

        /// <summary>
        /// OnDestroy is called when the MonoBehaviour will be destroyed
        /// </summary>
        private void OnDestroy()
        {
            // The character is read again rather than taken from the field, so this only
            // unsubscribes the handler if the same player character is still current.
            this._Character = EvoApplication.PlayerCharacter as CharacterBase;
            this._Character.MovementStateChanged -= this.HandleMovementStateChanged;
        }
        
        /// <summary>
        /// Handles movement state changed.
        /// </summary>
        /// <param name="character">
        /// The character.
        /// </param>
        /// <param name="state">
        /// The state.
        /// </param>
        private void HandleMovementStateChanged(CharacterBase character, MovementState state)
        {
            // Start the special idle animation when the new state is idle.
            if (state == MovementState.Idle)
            {
                this.StartSpecialIdleAnimation(state);
            }
            else
            {
                // The Animation component needs a clip named after each movement state, such as
                // Walk, since the state name is the clip name.
                this.animation.CrossFade(state.ToString(), 0.2f);
            }
        }

        /// <summary>
        /// Starts the special idle animation.
        /// </summary>
        /// <param name="state">
        /// The state.
        /// </param>
        public void StartSpecialIdleAnimation(MovementState state = MovementState.Idle)
        {
            // The special idle clip is the state name plus B, so Idle plays the clip IdleB.
            this.animation.CrossFade(state.ToString() + "B", 0.4f);
        }
    }
}
