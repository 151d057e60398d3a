/*
 * Builds the game's fixed tuning data once in the static constructor: one character sheet with
 * three slots, two movement profiles and four camera profiles. The NPC lookups check private
 * per-NPC tables and return the shared default profile or sheet when an NPC has no entry. A small
 * helper tests a character state.
 */
using System;
using Evolution;
using Evolution.Components.Character;
using Evolution.IndianHunter.Character;
using Evolution.IndianHunter.Components;
using Evolution.IndianHunter.Types;
using SystemException = System.SystemException;

namespace Evolution.IndianHunter
{
    public static class MiscLibrary
    {
        /// <summary>
        /// Shared instance that GetNPCSheet returns for any NPC without its own sheet.
        /// </summary>
        public static readonly CharacterSheetInfo DefaultCharacterSheet;
        /// <summary>
        /// Shared instance that GetNPCSettings returns for any NPC without its own profile.
        /// </summary>
        public static readonly CharacterInfo DefaultCharacterSettings;
        public static readonly CharacterInfo ChildCharacterSettings;

        public static readonly CameraInfo CameraNormalSettings;
        public static readonly CameraInfo CameraCombatSettings;
        public static readonly CameraInfo CameraRidingSettings;
        public static readonly CameraInfo CameraRidingCombatSettings;

        static MiscLibrary()
        {
            #region NPC Settings and Sheets

            // The constructor leaves both tables empty, so every lookup falls back to the defaults
            // until entries are added.
            _NPCSettings = new System.Collections.Generic.Dictionary<NPC, CharacterInfo>();
            _NPCSheets = new System.Collections.Generic.Dictionary<NPC, CharacterSheetInfo>();

            #endregion

            #region Character settings
            // Each object takes the next value. The sheet gets 0, its three slots get 1 to 3, the
            // two character profiles get 4 and 5, and the cameras get 6 to 9 in build order, so
            // reordering these statements changes the ids.
            uint id_counter = 0;
            DefaultCharacterSheet = new CharacterSheetInfo(id_counter++, new CharacterSheetSlotInfo[]
            {
                new CharacterSheetSlotInfo(id_counter++)
                {
                    // LEFT_HAND is the only Limb slot. ABILITIES is set up like RIGHT_HAND but has
                    // no TransformName.
                    Name = "LEFT_HAND",
                    TransformName = "Bone_Lf_Hand_Att",
                    SlotUsage = UsageType.Limb,
                }, 
                new CharacterSheetSlotInfo(id_counter++)
                {
                    Name = "RIGHT_HAND",
                    TransformName = "Bone_Rt_Hand_Att",
                    SlotUsage = UsageType.WeaponBoth, 
                }, 
                new CharacterSheetSlotInfo(id_counter++)
                {
                    Name = "ABILITIES",
                    SlotUsage = UsageType.WeaponBoth, 
                }, 
            });

            DefaultCharacterSettings = new CharacterInfo(id_counter++)
            {
                RunSpeed = 5.5f,
                SpeedSmoothing = 0.5f,
                RotationSpeed = 240.0f,
                InAirControlModifier = 3f,
                JumpHeight = 0.5f,
                Gravity = 1.0f,
                MidAirSpeedModifier = 0.5f,
                CombatRotationSpeed = 180,
                DetectionDistance = 20,
                RideSpeed = 10,
            };

            // Same as the default profile except for a run speed of 5 instead of 5.5, and
            // DetectionDistance is not assigned, so it keeps whatever value CharacterInfo starts
            // with.
            ChildCharacterSettings = new CharacterInfo(id_counter++)
            {
                RunSpeed = 5,
                SpeedSmoothing = 0.5f,
                RotationSpeed = 240.0f,
                InAirControlModifier = 3f,
                JumpHeight = 0.5f,
                Gravity = 1.0f,
                MidAirSpeedModifier = 0.5f,
                CombatRotationSpeed = 180,
                RideSpeed = 10
            };

            #endregion

            #region Camera settings

            // Compared with the normal camera, it sits closer (LookAtDistance 2 vs 3), is shifted
            // sideways by 0.2 and allows a wider pitch range of -30 to 45.
            CameraCombatSettings = new CameraInfo(id_counter++)
            {
                Name = "COMBAT_CAMERA",
                LookAtVerticalOffset = 2f,
                LookAtDistance = 2.0f,
                PlayerOffsetLimit = 1f,
                HorizontalOffset = 0.2f,
                PCYawModifier = 300,
                PCPitchModifier = 45,
                CameraVerticalShift = 1.5f,
                CameraPitchUpperLimit = 45,
                CameraPitchLowerLimit = -30
            };

            CameraNormalSettings = new CameraInfo(id_counter++)
            {
                Name = "COMBAT_CAMERA",
                LookAtVerticalOffset = 1.7f,
                LookAtDistance = 3.0f,
                PlayerOffsetLimit = 2f,
                HorizontalOffset = 0f,
                PCYawModifier = 300,
                PCPitchModifier = 20,
                CameraVerticalShift = 0.5f,
                CameraPitchUpperLimit = 30,
                CameraPitchLowerLimit = -15
            };

            // Has the longest LookAtDistance of the four, 10, with pitch limited to between -20
            // and 0.
            CameraRidingSettings = new CameraInfo(id_counter++)
            {
                Name = "RIDING_CAMERA",
                LookAtVerticalOffset = 3,
                LookAtDistance = 10f,
                PlayerOffsetLimit = 2f,
                HorizontalOffset = 0f,
                PCYawModifier = 300,
                PCPitchModifier = 20,
                CameraVerticalShift = 0.5f,
                CameraPitchUpperLimit = 0,
                CameraPitchLowerLimit = -20
            };

            // Like the combat camera but with the smallest PlayerOffsetLimit, 0.5, and the largest
            // HorizontalOffset, 0.4.
            CameraRidingCombatSettings = new CameraInfo(id_counter++)
            {
                Name = "RIDING_COMBAT_CAMERA",
                LookAtVerticalOffset = 2.2f,
                LookAtDistance = 2.0f,
                PlayerOffsetLimit = 0.5f,
                HorizontalOffset = 0.4f,
                PCYawModifier = 300,
                PCPitchModifier = 45,
                CameraVerticalShift = 1.5f,
                CameraPitchUpperLimit = 45,
                CameraPitchLowerLimit = -30
            };

            #endregion
        }

        public static CharacterInfo GetNPCSettings(NPC npc)
        {
            // The key is checked first so a missing NPC yields the default profile instead of the
            // KeyNotFoundException the dictionary indexer would throw.
            if (!_NPCSettings.ContainsKey(npc))
            {
                return DefaultCharacterSettings;
            }

            return _NPCSettings[npc];
        }

        /// <summary>
        /// Follows the same fallback as GetNPCSettings, returning the one shared
        /// DefaultCharacterSheet object rather than a copy built here.
        /// </summary>
        public static CharacterSheetInfo GetNPCSheet(NPC npc)
        {
            if (!_NPCSheets.ContainsKey(npc))
            {
                return DefaultCharacterSheet;
            }

            return _NPCSheets[npc];
        }

        /// <summary>
        /// Per-NPC overrides keyed by NPC. Both tables are only read by the two lookup methods
        /// above.
        /// </summary>
        private static System.Collections.Generic.Dictionary<NPC, CharacterInfo> _NPCSettings;

        private static System.Collections.Generic.Dictionary<NPC, CharacterSheetInfo> _NPCSheets;

        /// <summary>
        /// Returns true only when the state equals CharacterState.Normal. Every other state value
        /// yields false.
        /// </summary>
        public static bool PlayerIsNormalOrIsRiding(CharacterState state)
        {
            return state == CharacterState.Normal;
        }
    }
}
