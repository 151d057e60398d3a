public class UnlockViewController : UnityEngine.MonoBehaviour
{
	// 1. What are the values that are bound to the UI?
	// reason why they are public is because they are bound from outside in Editor
        public string ImagePath = string.Empty;
        public string TitleKey = string.Empty;
        public string DescriptionKey = string.Empty;

	// 2. What is the value that's set from the outside to drive the binding?
	// Notice how this value itself is not bound to anything in the editor and is used as a driver
        private string _itemName = string.Empty;
        public string ItemName
        {
            set
            {
                // Setting ItemName to null makes these getters throw, since the key getters call
                // ToUpper on it.
                _itemName = value;

				// populate the bindings when you set the item name
                ImagePath = GetImagePath();
                TitleKey = GetNameTextKey();
                DescriptionKey = GetDescTextKey();
            }
        }

        private void Start()
        {
        }

        private void Update()
        {
        }

	// 3. How to populate the UI binding from ItemName using a method
        public string GetNameTextKey()
        {
            // For an item named "Bow" this gives "IH_EQUIP_BOW", and "IH_EQUIP_BOW_DESC" for the
            // description.
            return "IH_EQUIP_" + _itemName.ToUpper();
        }

        public string GetDescTextKey()
        {
            return "IH_EQUIP_" + _itemName.ToUpper() + "_DESC";
        }

        public string GetImagePath()
        {
            // The path keeps the name's casing, e.g. "EquipmentItems/Bow", unlike the upper-cased
            // text keys.
            return "EquipmentItems/" + _itemName;
        }
}
