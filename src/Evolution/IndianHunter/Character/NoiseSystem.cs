/*
 * Works out a character's noise level once per frame. Each frame's modifiers are added through
 * AddModifier and are dropped again at the end of LateUpdate. Movement noise and each modifier's
 * absolute noise are summed as sound levels, the sum is scaled by the averaged damping, and the
 * shown Noise value moves smoothly toward the result. The new level is sent as a NOISE action and
 * passed to NoiseChanged subscribers. NoiseLevelFilter builds a quest tag filter that matches
 * noise values at or above a threshold.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Evolution.Components.Character.Quests.Conditions;
using Evolution.Quests;

namespace Evolution.IndianHunter.Character
{
    public sealed class NoiseSystem : MonoBehaviour
    {
        public float MovementNoise = 20.0f;
        /// <summary>
        /// A set, so a modifier added twice in one frame is counted once; it is emptied every
        /// LateUpdate, so callers must add their modifiers again each frame before it runs.
        /// </summary>
        private HashSet<INoiseModifier> _Modifiers = new HashSet<INoiseModifier>();

        public event System.Action<NoiseSystem, float> NoiseChanged
        {
            add { _NoiseChanged += value; }
            remove { _NoiseChanged -= value;  }
        }

        public float Noise
        { get; private set; }

        private CharacterBase _Character;
        private float _CurrentNoiseSpeed;
        private System.Action<NoiseSystem, float> _NoiseChanged;
        private bool _HasIAPSneakAbility;
        private bool _HasIAPSteppingOnItemReduction;

        private void Awake()
        {
            _Character = base.GetComponent<CharacterBase>();
            _HasIAPSneakAbility = _IsPlayerCharacterAndSneakAbilityAvailable();
            _HasIAPSteppingOnItemReduction = _IsPlayerCharacterAndStepOnItemAbilityAvailable();
        }

        private void LateUpdate()
        {
            // Starts at 1 and adds each damping value before dividing by the count, so the base of
            // 1 is averaged in as well. For example, one modifier with damping 0.5 gives (1 + 0.5)
            // / 2 = 0.75. With no damping modifiers the factor stays 1.
            float factor = 1.0f;
            int modifiercount = 1;

            foreach (INoiseModifier modifier in _Modifiers)
            {
                if (modifier.Damping.HasValue)
                {
                    factor += modifier.Damping.Value;
                    modifiercount++;
                }
            }

            if (modifiercount > 0)
            {
                factor /= modifiercount;
            }

            double sum;
            // Default noise calculation formula:
            //   10 * log10( N1 + N2 + .. Nn )
            // Ni is in to 10^(DB/10)
            sum   = Math.Pow(10, (_Character.MovementSpeed * _GetEffectiveMovementNoise()) / 10);

            foreach (INoiseModifier modifier in _Modifiers)
            {
                if (modifier.AbsoluteValue.HasValue) {
                    // Continuing the example, one 12 dB modifier adds another 15.85, for a total
                    // of about 31.7.
                    sum  += Math.Pow(10, modifier.AbsoluteValue.Value / 10);
                }
            }

            // Back to decibels: 10 * log10(31.7) ≈ 15.0, so two equal sources come out about 3 dB
            // louder than one, and the result is then scaled by the damping factor.
            sum = 10 * Math.Log10(sum) * factor;

            // The modifiers hold only for this frame; anything not added again before the next
            // LateUpdate no longer counts.
            _Modifiers.Clear();

            // We don't use the SmoothStep here, because it doesn't increase as fast as we need it to be

            if (Noise > sum)
            {
                // SmoothDamp with a one-second smoothing time lets Noise trail the computed level
                // instead of jumping to it, and _CurrentNoiseSpeed carries the velocity from frame
                // to frame.
                Noise = Mathf.SmoothDamp(Noise, (float) sum, ref _CurrentNoiseSpeed, 1.0f);
            }
            else
            {
                Noise = Mathf.SmoothDamp(Noise, (float) sum, ref _CurrentNoiseSpeed, 1.0f);
            }

            // Send action, that noise is changed
            new ActionData((ICharacter) _Character, "CURRENT", ActionState.Stop, Noise).Send("NOISE");

            // Notify any callbacks that are subscribed to noise system
            var subscribers = _NoiseChanged;
            if (subscribers != null)
            {
                subscribers(this, Noise);
            }
        }

        public void AddModifier(INoiseModifier modifier)
        {
            _Modifiers.Add(modifier);
        }

        private float _GetEffectiveMovementNoise()
        {
            float effectiveNoise = MovementNoise;
 
            float reduction = 1.0f;

            // Both steps leave the reduction at 0.6, so the default MovementNoise of 20 becomes 12
            // before the difficulty multiplier.
            reduction -= 0.2f;
            reduction -= 0.2f;
            
            effectiveNoise *= reduction;

            // effectiveNoise = noise at max run speed of player without any pickups (i.e. 20 db)
            effectiveNoise *= Difficulty.Chosen.MovementNoise;

            return effectiveNoise;
        }
 
        private bool _IsPlayerCharacterAndSneakAbilityAvailable()
        {
            bool isPlayerCharacterAndSneakAbilityAvailable = false;
        
            // Only a character that also has a PlayerCharacter component can have the upgrade;
            // every other character gets false.
            if (this.GetComponent<Evolution.IndianHunter.Character.Player.PlayerCharacter>())
            {
                isPlayerCharacterAndSneakAbilityAvailable = REFACTOR_LEGACY_TODO.IsUpgradeAvailable(Evolution.IndianHunter.Types.UpgradeIdentifier.UpgradeIndianSneakAbility);
            }
            
            return isPlayerCharacterAndSneakAbilityAvailable;
        }

        private bool _IsPlayerCharacterAndStepOnItemAbilityAvailable()
        {
            bool isPlayerCharacterAndSneakAbilityAvailable = false;
        
            if (this.GetComponent<Evolution.IndianHunter.Character.Player.PlayerCharacter>())
            {
                isPlayerCharacterAndSneakAbilityAvailable = REFACTOR_LEGACY_TODO.IsUpgradeAvailable(Evolution.IndianHunter.Types.UpgradeIdentifier.UpgradeToNoiseReductionWhenSteppingOnItems);
            }
            
            return isPlayerCharacterAndSneakAbilityAvailable;
        }

        /// <summary>
        /// Reads both upgrade flags again so that a purchase made while the character exists takes
        /// effect.
        /// </summary>
        private void HandleIAPManagerInstanceProductSuccessfullyPurchased(Evolution.IndianHunter.Types.UpgradeIdentifier productIdentifier, int quantity)
        {
            _HasIAPSneakAbility = _IsPlayerCharacterAndSneakAbilityAvailable();
            _HasIAPSteppingOnItemReduction = _IsPlayerCharacterAndStepOnItemAbilityAvailable();
        }

        
        public static ITagFilter NoiseLevelFilter(float noiseLevel)
        {
            return new NoiseLevelFilterImp(noiseLevel);
        }

        private class NoiseLevelFilterImp : ITagFilter
        {
            private float _NoiseLevel;

            public NoiseLevelFilterImp(float noiseLevel)
            {
                _NoiseLevel = noiseLevel;
            }
            
            bool ITagFilter.IsMatching(object tag, QuestContext context)
            {
                // Only a boxed float counts, so a tag stored as an int or double never matches,
                // even when its value is high enough.
                return tag is float && ((float) tag >= _NoiseLevel);
            }
        }
    }
}
