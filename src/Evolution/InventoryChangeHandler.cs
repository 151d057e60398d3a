/*
 * Callback signature that receives an inventory slot and an integer count.
 */
using UnityEngine;

namespace Evolution
{
    public delegate void InventoryChangeHandler(InventorySlot slot, int count);
}
