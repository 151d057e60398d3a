/*
 * Shared constants: a default page size of 20 and an inventory category key.
 */
using UnityEngine;

namespace Evolution
{
    public static class Constants
    {
        public const int DEFAULT_PAGE_SIZE = 20;
        public const string CATEGORY_IDENTIFIER = "GlobalInventory";
    }
}
