/*
 * Decides whether the jump tutorial step is done from a stored seen flag, the cached Jumping
 * attribute and crafting progress of the Jumping item. Start queries the webservice first; only
 * when the flag is not set does it read the attribute and listen for crafting changes, and the
 * handler detaches itself once crafting has finished.
 */
namespace Evolution.IndianHunter.Tutorials.Conditions {
	using Evolution.IndianHunter.Web;
	using Evolution.IndianHunter.World;
	using Evolution.IndianHunter.World.Items;
	using Evolution.Quests;
	
	class JumpTutorialCondition : TutorialConditionBase {
		public JumpTutorialCondition(QuestContext context) : base(context) { }
		
		protected override void Start() {
			// The check is asynchronous: Completed is not touched until the webservice reply
			// arrives.
			IHWebserviceManager.Instance.GetValue("IH_HAS_SEEN_JUMP_TUTORIAL", "MISC", (pair) => { 
				if (pair.Value != null) {
					bool hasSeen = false;
					// Stored as "1" by the step's StoreValueToWebserviceTriggerInfo; "true" counts too.
					hasSeen = pair.Value == "1" || (bool.TryParse(pair.Value, out hasSeen) && hasSeen);
					if (hasSeen)
						return;
				}
				
				// Reached when the flag is missing or not set; the cached attribute value,
				// converted to a bool, decides right away.
				bool hasJump = System.Convert.ToBoolean(AttributeManager.Instance.GetCachedAttributeValue(ItemAttributeType.Jumping));
				
				Completed = hasJump;
				CraftingManager.Instance.OnCraftingItemChanged += OnCraftingItemChanged;
			});
		}
		
		private void OnCraftingItemChanged(CraftingItem craftingItem) {
			if (craftingItem.Type != CraftingItemType.Jumping)
				return;
			
			CraftingStatus status = CraftingManager.Instance.GetCraftingStatus(craftingItem.Type);
			Completed = CraftingManager.Instance.CraftingFinished(craftingItem.Type, status);
			
			// The handler stays attached until crafting reports finished, then removes itself.
			if (Completed)
				CraftingManager.Instance.OnCraftingItemChanged -= OnCraftingItemChanged;
		}
	}
}
