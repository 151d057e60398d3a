/*
 * Binds a button to shooting. The button stays hidden until a CombatModeChanged event reports
 * combat mode, and each click calls REFACTOR_LEGACY_TODO.Shoot. Initialize and Deinitialize add
 * and remove the same two handlers, so each Initialize needs a matching Deinitialize, or the
 * handlers fire twice.
 */
using Evolution.IndianHunter.GUI.Controls;
using Evolution.IndianHunter.World;
using Lanvovio.Mobile.UI;
using System.Xml.Serialization;
using UnityEngine;

namespace Evolution.IndianHunter.GUI.Behaviours
{
    public class ShootBehaviour : Lanvovio.Mobile.BehaviourGenericBase<IHButton>
    {
        private IHButton _Target;

        protected override void Deinitialize(IHButton target)
        {
            target.Click -= HandleTargetClicked;
            REFACTOR_LEGACY_TODO.CombatModeChanged -= HandleCombatModeChanged;
            // The handlers are removed before _Target is cleared, so no handler runs after it
            // becomes null.
            _Target = null;
        }

        protected override void Initialize(IHButton target)
        {
            REFACTOR_LEGACY_TODO.CombatModeChanged += HandleCombatModeChanged;

            target.Click += HandleTargetClicked;
            _Target = target;
            // Starts hidden because only a later CombatModeChanged event shows it; the current
            // combat mode is not read here.
            _Target.Visible = false;
        }


        private void HandleCombatModeChanged(bool combatMode)
        {
            _Target.Visible = combatMode;
        }

        private void HandleTargetClicked()
        {
            REFACTOR_LEGACY_TODO.Shoot();
        }
    }
}
