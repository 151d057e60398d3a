/*
 * Defines three enumerations for equipment: an item's state, which of three groups may wear it,
 * and the body slots it takes. Only EquipmentSlot carries the Flags attribute, so slot values
 * combined with bitwise OR print as a list of names.
 */
using System;
using UnityEngine;
using Evolution.IndianHunter;
using System.Xml.Serialization;

namespace Evolution.Equipment
{
    #region Enums

    /// <summary>
    /// The values are distinct bits (1, 2, 4), but without a Flags attribute a combination such as
    /// 3 prints as the number 3 rather than as names.
    /// </summary>
    public enum ItemState
    {
        UnDefined = 0x0,
        Available = 0x1,
        Unlocked = 0x2,
        Equipped = 0x4
    }

    public enum EquipmentWearable
    {
        None = 0,
        Lakota = 1,
        Pawnee = 2,
        Comanche = 4,
        /// <summary>
        /// All is 1 | 2 | 4 = 7, the union of the three single-bit values.
        /// </summary>
        All = 7
    }

    [Serializable, Flags]
    public enum EquipmentSlot
    {
        None = 0,
        Hair = 1 << 0,
        Headdress = 1 << 1,
        Head = 1 << 2,
        Face = 1 << 3,
        Warshirt = 1 << 4,
        Shield = 1 << 5,
        Quiver = 1 << 6,
        Shoulder = 1 << 7,
        Amulet = 1 << 8,
        Body = 1 << 9,
        Pinny = 1 << 10,
        Pants = 1 << 11,
        Shoes = 1 << 12,
        /// <summary>
        /// Each slot owns one bit, so a mask such as Head | Face is 4 | 8 = 12 and can be tested
        /// with HasFlag or a bitwise AND.
        /// </summary>
        Torch = 1 << 13,
        // Categories of the NGUI equipment screens that no catalogue item uses yet.
        Gloves = 1 << 14,
        UpperShoes = 1 << 15,
        LowerShoes = 1 << 16,
        Accessore = 1 << 17,
    }

    #endregion
}
