/*
 * A single shared controller that shows the current weapon images in the tipi screen and can load
 * the crafting prototype table. Awake throws if an instance already exists, registers this one,
 * keeps it across scene loads and sets fixed starting levels for the four weapons. SetWeaponLevel
 * maps a weapon type to one of four UITexture fields and a name prefix, then loads the image from
 * Resources. loadConfig reads CSV rows into the static CraftingItemProto table, grouped by item
 * type.
 */
using Evolution.Common;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.World.Items;
using System;
using System.Collections.Generic;
using UnityEngine;

public class TipiController : MonoBehaviour
{
    public static TipiController Instance;

    public UITexture Bow;
    public UITexture Arrow;
    public UITexture Tomahawk;
    public UITexture Spear;

    public static string CraftingItemProtoPath = "CraftingItemProto";

    /// <summary>
    /// Upper limit on the attribute triples that are read from each CSV row.
    /// </summary>
    public static int AttributeCount = 4;

    /// <summary>
    /// Static, so the table is shared and outlives any one instance, and each type's list keeps the
    /// rows in file order.
    /// </summary>
    public static Dictionary<CraftingItemType, List<CraftingItem>> CraftingItemProto = new Dictionary<CraftingItemType, List<CraftingItem>>();

    private void Awake()
    {
        if(TipiController.Instance != null)
        {
            throw new Exception("TipiController is a Singleton Class, can't create more than one");
        }
        TipiController.Instance = this;
        DontDestroyOnLoad(this.gameObject);

        // For example, Arrow at level 5 loads UI/Tipi/Arrow5.
        SetWeaponLevel(CraftingItemType.Bow, 10);
        SetWeaponLevel(CraftingItemType.Arrow, 5);
        SetWeaponLevel(CraftingItemType.Tomahawk, 10);
        SetWeaponLevel(CraftingItemType.Spear, 10);


    }

    private void loadConfig()
    {
        CSVReader rd     = new CSVReader(CraftingItemProtoPath) { SkipHeader = true, SkipComments = true };
        string[] cells;
        int cell = 0;
        while ((cells = rd.ReadLine()) != null)
        {
            // Reset for each row, so the column in an error message refers to the current row.
            cell             = 0;

            CraftingItem item = new CraftingItem();
            try
            {
                // Column layout: type (matched case-insensitively), level, the eleven resource
                // costs in the order listed, duration, and then attribute triples.
                item.Type     = (CraftingItemType)Enum.Parse(typeof(CraftingItemType), cells[cell++], true);
                item.Level    = int.Parse(cells[cell++]);

                item.SetResourcesCost(new Dictionary<ResourceType, int>()
                {
                    { ResourceType.Adelaer,   int.Parse(cells[cell++]) },
                    { ResourceType.Ameise,    int.Parse(cells[cell++]) },
                    { ResourceType.Biber,     int.Parse(cells[cell++]) },
                    { ResourceType.Bison,     int.Parse(cells[cell++]) },
                    { ResourceType.Fasan,     int.Parse(cells[cell++]) },
                    { ResourceType.Fischer,   int.Parse(cells[cell++]) },
                    { ResourceType.Hase,      int.Parse(cells[cell++]) },
                    { ResourceType.Highland,  int.Parse(cells[cell++]) },
                    { ResourceType.Hirsch,    int.Parse(cells[cell++]) },
                    { ResourceType.Lachs,     int.Parse(cells[cell++]) },
                    { ResourceType.Weissfisch,int.Parse(cells[cell++]) },

                });
                item.Duration = int.Parse(cells[cell++]);

                var list = new List<ItemAttribute>();

                // Needs three more cells per triple. A row of 20 cells reads two triples starting
                // at cells 14 and 17, and stops at 20 because 20 is less than 23; a partial
                // trailing triple is ignored.
                for (int i = 0; i < AttributeCount && cells.Length >= cell+3; i++)
                {
                    list.Add(new ItemAttribute(
                    (ItemAttributeType)Enum.Parse(typeof(ItemAttributeType), cells[cell++], true),
                    (ItemAttributeModifier)Enum.Parse(typeof(ItemAttributeModifier), cells[cell++], true),
                    double.Parse(cells[cell++], System.Globalization.CultureInfo.InvariantCulture))
                    );
                }

                item.SetAttributes(list);


                if (!CraftingItemProto.ContainsKey(item.Type))
                {
                    CraftingItemProto[item.Type] = new List<CraftingItem>();
                }
                CraftingItemProto[item.Type].Add(item);

            }
            catch (Exception ex)
            {
                // Any parse error or missing column skips just this row and loading goes on.
                // Because cell has already been incremented past the failing column, it reads as a
                // 1-based column number.
                Debug.LogError("CraftingItemProto error on line " + rd.LineNumber + ", column " + cell + ": " + ex);

            }
        }

        // Writes every loaded prototype to the log.
        foreach(var proto in CraftingItemProto)
        {
            foreach(var p in proto.Value)
            {
                Debug.Log(p);
            }
        }
    }

    private string getWeaponTexturePath(string prefix, int level)
    {
        return "UI/Tipi/"+prefix+level;
    }

    public void SetWeaponLevel(CraftingItemType type, int level)
    {
        UITexture tex;
        string prefix;



        switch (type)
        {
            case CraftingItemType.Bow:
                tex = Bow;
                prefix = "Bow";
                break;
            case CraftingItemType.Arrow:
                tex = Arrow;
                prefix = "Arrow";
                break;
            case CraftingItemType.Tomahawk:
                tex = Tomahawk;
                prefix = "Tomahawk";
                break;
            case CraftingItemType.Spear:
                tex = Spear;
                prefix = "Spear";
                break;
            default:
                // Other types only log a warning and change no image.
                Debug.LogWarning("Can't find Weapon for CrafingItemType: "+type);
                return;
        }

        var path = getWeaponTexturePath(prefix,level);
        var texture = UnityEngine.Resources.Load(path) as Texture;
        // When the image is missing, the error is logged and the previous image stays.
        if (texture == null)
        {
            Debug.LogError("Can't Load Texture for Weapon " + type + " Level " +level + " | Path: "+path);
            return;
        }

        tex.mainTexture = texture;

    }
}
