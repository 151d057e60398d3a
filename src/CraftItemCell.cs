/*
 * Display data for one craftable item. Setting Content copies the item's name and description
 * keys, level, duration, resource cost and attributes, and sets IsCrafting from CraftingManager.
 * IsCrafting raises CraftingStateChanged only when its value actually changes. The crafting button
 * asks CraftingManager to start crafting the item's type.
 */
using System;
using System.Collections.Generic;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.World;
using Evolution.IndianHunter.World.Items;

public class CraftItemCell
{
    #region members

    public ItemAttribute[] Attributes;

    public string DescriptionKey;

    public int Duration;

    public int Level;

    public Dictionary<ResourceType, int> Resources;
    public string TitleKey;

    private CraftingItem _content;

  
    public CraftingItem Content
    {
        get { return _content; }
        set
        {
            _content = value;
            // Sets IsCrafting from the item's current crafting status.
            SetCraftingStatus(_content);
            // The status is set before these fields are copied, so a CraftingStateChanged handler
            // still sees the previous item's keys and values.
            TitleKey = _content.GetNameKey();
            DescriptionKey = _content.GetDescKey();
            Level = _content.Level;
            Duration = _content.Duration;
            // Resources and Attributes refer to the item's own dictionary and array, not copies.
            Resources = _content.ResourcesCost;
            Attributes = _content.Attributes;
        }
    }

    public event Action<bool> CraftingStateChanged
    {
        add { _craftingStateChanged += value; }

        remove { _craftingStateChanged -= value; }
    }

    private Action<bool> _craftingStateChanged;

    private bool _isCrafting;

    public bool IsCrafting
    {
        get { return _isCrafting; }
        set
        {
            // Setting the same value again raises nothing.
            if (_isCrafting != value)
            {
                _isCrafting = value;
                if (_craftingStateChanged != null) _craftingStateChanged(_isCrafting);
            }
        }
    }

    #endregion

    #region methods

    private void SetCraftingStatus(CraftingItem item)
    {
        // Crafting counts as running while the manager reports this type's status as not finished.
        IsCrafting = !CraftingManager.Instance.CraftingFinished(
            item.Type,
            CraftingManager.Instance.GetCraftingStatus(item.Type));
    }

    public void OnCraftingButtonClicked()
    {
        CraftingManager.Instance.StartCrafting(_content.Type);
    }

    private void OnCraftingStarted(CraftingItem item)
    {
        // Start notices for other item types are ignored.
        if (item.Type == Content.Type)
        {
            SetCraftingStatus(_content);
        }
    }

    public void UpdateCell(CraftItemCell content)
    {
    }

    private void Start()
    {
        // Fills the cell with the level 3 bow.
        Content = CraftingManager.Instance.GetItem(CraftingItemType.Bow, 3);
    }

    private void Update()
    {
    }

    #endregion
}
