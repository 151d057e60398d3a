/*
 * Stages the animated duel shown on a challenge result screen. After Initialize stores the screen
 * and equips both characters, the screen runs Greet, then ReadyWeaponsAndFire, then
 * PlayWinLoseAnimations. Greetings and win or defeat poses are each picked at random from three
 * triggers. Each side fires its highest-level weapon: the opponent's comes from the screen's
 * Result and the player's from crafted items. The opponent's weapon models are loaded from
 * Resources by type and level. Projectiles left in the scene are removed when this object is
 * destroyed.
 */
using System;
using System.Linq;
using Evolution.Components.Character;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Character;
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.GUI;
using Evolution.IndianHunter.Web;
using Evolution.IndianHunter.World;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Evolution.IndianHunter.World.Items;
using Evolution.IndianHunter.World.Weapons;
using Random = UnityEngine.Random;

public class ChallengeSceneViewController : MonoBehaviour
{
    public ChallengePlayerController playerController;
    public ChallengePlayerController opponentController;

    public Animator playerAnimator;
    public Animator opponentAnimator;

    public PlayerCharacterExtensions player;
    public PlayerCharacterExtensions opponent;

    public Transform playerTarget;
    public Transform opponentTarget;

    private ChallengeResultScreenViewController _resultScreenViewController;

    public void Initialize(ChallengeResultScreenViewController resultScreenViewController)
    {
        // Stored before the checks below, so ReadyWeaponsAndFire can read the result even when the
        // characters are not fully assigned.
        _resultScreenViewController = resultScreenViewController;

        //If player or opponent controller is null there is no point in playing anything
        if (playerController == null || opponentController == null)
            return;

        if(playerAnimator == null || opponentAnimator == null)
        {
            Debug.LogError("Unable to find player or opponent animator");
            return;
        }


        if(player == null || opponent == null)
        {
            Debug.LogError("Unable to find PlayerCharacterExtensions script for either player or opponent");
            return;
        }

        // Equipment is only set when both controllers, both animators and both character
        // extensions are assigned.
        opponentController.SetEquip(ChallengeHelper.Opponent.attachedEquipment.ToList());
        playerController.SetEquip(IHWebserviceManager.Instance.AttachedEquipmentItems);
    }

    public IEnumerator Greet(Action callback)
    {
        var greetings = new ArrayList();
        // The values are boxed ints; ArrayList.IndexOf compares with Equals, so Pop finds each
        // value despite the boxing.
        greetings.AddRange(new [] { 0, 1, 2 });
        
        // The first pick removes one of the three values and the second draws from the two left,
        // so player and opponent never share a greeting. For example, picking index 1 leaves {0,
        // 2}, and the second pick is 0 or 2. The int Random.Range excludes its upper bound, so the
        // index stays below Count.
        var clip1 = GetGreetingAnimation((int) Pop(greetings, greetings[Random.Range(0, greetings.Count)]));
        var clip2 = GetGreetingAnimation((int)Pop(greetings, greetings[Random.Range(0, greetings.Count)]));

        if (playerAnimator != null)
        {
            playerAnimator.SetTrigger(clip1);
        }

        if (opponentAnimator != null)
        {
            opponentAnimator.SetTrigger(clip2);
        }

        // The three-second wait lets the greetings play before the callback starts the next step.
        yield return new WaitForSeconds(3);

        if (callback != null)
            callback();
    }

    private int GetGreetingAnimation(int anim)
    {
        switch (anim)
        {
            case 0:
                return AnimationHashIDs.GreetingATrigger;
            case 1:
                return AnimationHashIDs.GreetingBTrigger;
            case 2:
                return AnimationHashIDs.GreetingCTrigger;
            default:
                return AnimationHashIDs.GreetingATrigger;
        }
    }

    /// <summary>
    /// Removes the first element equal to the given one and returns it, or returns null when none
    /// matches; Greet always passes an element taken from the list.
    /// </summary>
    private object Pop(ArrayList array, object element)
    {
        var index = array.IndexOf(element);

        if (index == -1)
            return null;

        var obj = array[index];
        array.RemoveAt(index);

        return obj;
    }

    public IEnumerator PlayWinLoseAnimations(int result)
    {
        var challengeResult = GetResult(result);

        Debug.Log("Result: "+challengeResult);

        int clipPlayer = -1, clipOpponent = -1;

        // A draw plays win animations for both sides, and each of the three results assigns both
        // triggers.
        switch (challengeResult)
        {
            case ChallengeResult.Draw:
                clipPlayer = GetRandomAnimation(true);
                clipOpponent = GetRandomAnimation(true);
                break;
            case ChallengeResult.Defeat:
                clipPlayer = GetRandomAnimation(false);
                clipOpponent = GetRandomAnimation(true);
                break;
            case ChallengeResult.Win:
                clipPlayer = GetRandomAnimation(true);
                clipOpponent = GetRandomAnimation(false);
                break;
        }

        playerAnimator.SetTrigger(clipPlayer);
        opponentAnimator.SetTrigger(clipOpponent);

        // A single yield lets the screen start this as a coroutine.
        yield return 1;
    }

    private int GetRandomAnimation(bool won)
    {
        var randomAnimation = Random.Range(0, 3);

        if (won)
        {
            switch (randomAnimation)
            {
                case 0:
                    return AnimationHashIDs.WinATrigger;
                case 1:
                    return AnimationHashIDs.WinBTrigger;
                case 2:
                    return AnimationHashIDs.WinCTrigger;
                default:
                    return AnimationHashIDs.WinATrigger;
            }
        }
        else
        {
            switch (randomAnimation)
            {
                case 0:
                    return AnimationHashIDs.DefeatATrigger;
                case 1:
                    return AnimationHashIDs.DefeatBTrigger;
                case 2:
                    return AnimationHashIDs.DefeatCTrigger;
                default:
                    return AnimationHashIDs.DefeatATrigger;
            }
        }
    }

    /// <summary>
    /// Only the sign counts: 3 is a win, -1 a defeat, 0 a draw.
    /// </summary>
    private ChallengeResult GetResult(int resultCounter)
    {
        if (resultCounter > 0)
            return ChallengeResult.Win;

        if (resultCounter < 0)
            return ChallengeResult.Defeat;

        return ChallengeResult.Draw;
    }

    /// <summary>
    /// Skips arrows and unknown types and keeps the first weapon whose level is strictly above the
    /// best so far, so a tie keeps the earlier weapon. For Tomahawk 2, Bow 3 and Spear 3, the bow
    /// is chosen. A list with no weapon above level 0 returns the spear.
    /// </summary>
    IH_ItemType GetBestWeapon(IEnumerable<IHWebserviceManager.UserWeapons> weapons)
    {
        int lHighestLevel = 0;
        IH_ItemType lWeaponType = IH_ItemType.WEAPON_Spear_0;
        foreach (var weapon in weapons)
        {
            if (weapon.Type == "Arrow" || !IsWeapon(weapon.Type))
                continue;

            int level = Mathf.Max(lHighestLevel, weapon.Level);
            if (lHighestLevel != level)
            {
                lHighestLevel = level;
                // The type maps as it stands: "Bow" gives IH_ItemType.WEAPON_Arrow, and unmatched strings
                // give the spear.
                lWeaponType = GetWeaponFromString(weapon.Type);
            }
        }

        return lWeaponType;
    }

    IH_ItemType GetWeaponFromString(string str)
    {
        switch (str)
        {
            case "Tomahawk":
                return IH_ItemType.WEAPON_Tomahawk;
            case "Bow":
                return IH_ItemType.WEAPON_Arrow;
            case "Spear":
                return IH_ItemType.WEAPON_Spear_0;
        }
        return IH_ItemType.WEAPON_Spear_0; ;
    }

    /// <summary>
    /// Unknown strings map to the tomahawk item; unlike GetWeaponFromString, "Bow" gives the bow
    /// item here.
    /// </summary>
    ItemInfo GetItemInfoFromString(string str)
    {
        switch (str)
        {
            case "Tomahawk":
                return ItemLibrary.GetItem(IH_ItemType.WEAPON_Tomahawk);
            case "Bow":
                return ItemLibrary.GetItem(IH_ItemType.WEAPON_Bow);
            case "Spear":
                return ItemLibrary.GetItem(IH_ItemType.WEAPON_Spear_0);
            case "Arrow":
                return ItemLibrary.GetItem(IH_ItemType.WEAPON_Arrow);
        }
        return ItemLibrary.GetItem(IH_ItemType.WEAPON_Tomahawk);
    }

    public IEnumerator ReadyWeaponsAndFire(Action callback)
    {
        IHWebserviceManager.UserWeapons[] lOpponentWeapons = _resultScreenViewController.Result.Items;
        IH_ItemType lOpponentWeapon = GetBestWeapon(lOpponentWeapons); 

        // Filters crafted items to the four weapon types and turns each into a web-service weapon
        // record, with the enum name as its type string so GetBestWeapon and IsWeapon can compare
        // it with their literal names.
        List<CraftingItem> lPlayerWeapons = CraftingManager.Instance.GetAllExistingItems().FindAll(x => x != null && (x.Type == CraftingItemType.Spear || x.Type == CraftingItemType.Arrow || x.Type == CraftingItemType.Tomahawk || x.Type == CraftingItemType.Bow));
        List<IHWebserviceManager.UserWeapons> lPlayerWeaponList = new List<IHWebserviceManager.UserWeapons>();

        foreach (CraftingItem weapon in lPlayerWeapons)
            lPlayerWeaponList.Add(new IHWebserviceManager.UserWeapons {Level = weapon.Level, Type = weapon.Type.ToString()});

        IH_ItemType lPlayerWeapon = GetBestWeapon(lPlayerWeaponList);

        Dictionary<ItemInfo, GameObject> lOpponentWeaponPrefabs = GetOpponentWeaponPrefabs(lOpponentWeapons);

        opponent.IgnoreLookAtTarget = true;
        player.IgnoreLookAtTarget = true;

        opponent.ReadyWeapon(lOpponentWeapon, lOpponentWeaponPrefabs);
        player.ReadyWeapon(lPlayerWeapon, null);

        // Timeline: ready, wait 2 s, opponent fires, wait 0.25 s, player fires, wait 1.5 s, clear
        // targets, wait 0.5 s, then the callback, about 4.25 s in all.
        yield return new WaitForSeconds(2f);

        opponent.FireWithWeaponAt(opponentTarget);

        yield return new WaitForSeconds(.25f);

        player.FireWithWeaponAt(playerTarget);

        yield return new WaitForSeconds(1.5f);

        player.SetTarget(null);
        opponent.SetTarget(null);

        yield return new WaitForSeconds(.5f);

        if (callback != null)
            callback();
    }

    /// <summary>
    /// Starts from the level-0 model of every Weapon value, then replaces the entry for each
    /// opponent weapon with the model for its level. For example, a level-3 Bow loads
    /// "WeaponPrefabs/wpn_Bow3_prefab". When a type appears more than once, the last one listed
    /// wins.
    /// </summary>
    Dictionary<ItemInfo, GameObject> GetOpponentWeaponPrefabs(IEnumerable<IHWebserviceManager.UserWeapons> weapons)
    {
        var weaponPrefabs = new Dictionary<ItemInfo, GameObject>();
        AddDefaultWeapons(weaponPrefabs);

        foreach (var weapon in weapons)
        {
            if (!IsWeapon(weapon.Type))
                continue;

            var itemInfo = GetItemInfoFromString(weapon.Type);
            var prefabName = "wpn_"+weapon.Type + weapon.Level+"_prefab";
            var prefab = (GameObject)Resources.Load("WeaponPrefabs/" + prefabName);

            // A missing model is logged, but its null entry is still stored below.
            if (prefab == null)
            {
                Debug.LogError("Could not find prefab at path: " + prefabName);
            }

            if (weaponPrefabs.ContainsKey(itemInfo))
            {
                weaponPrefabs.Remove(itemInfo);
            }

            weaponPrefabs.Add(itemInfo, prefab);
        }

        return weaponPrefabs;
    }

    /// <summary>
    /// Adds one entry per Weapon value, taking both the item lookup and the path
    /// "WeaponPrefabs/wpn_&lt;name&gt;0_prefab" from the value's name.
    /// </summary>
    void AddDefaultWeapons(Dictionary<ItemInfo, GameObject> weapons)
    {
        foreach (var value in Enum.GetValues(typeof (Weapon)))
        {
            var itemInfo = GetItemInfoFromString(value.ToString());
            var prefabName = "wpn_"+value+"0_prefab";
            var prefab = (GameObject)Resources.Load("WeaponPrefabs/" + prefabName);

            if (prefab == null)
            {
                Debug.LogError("Could not find prefab at path: "+prefabName);
            }

            weapons.Add(itemInfo, prefab);
        }
    }

    /// <summary>
    /// An exact, case-sensitive match against the four weapon names.
    /// </summary>
    private bool IsWeapon(string str)
    {
        return str == "Bow" || str == "Spear" || str == "Tomahawk" || str == "Arrow";
    }

    private enum ChallengeResult { Draw, Defeat, Win }
    /// <summary>
    /// The value names are used as strings to build prefab paths and item lookups, so renaming one
    /// changes which prefab loads.
    /// </summary>
    private enum Weapon { Bow, Arrow, Tomahawk, Spear }

    /// <summary>
    /// Destroys the parent object of every Projectile in the scene, so shots fired during the duel
    /// do not stay behind once the scene closes.
    /// </summary>
    void OnDestroy()
    {
        var projectiles = FindObjectsOfType<Projectile>();

        foreach (var projectile in projectiles)
        {
            Destroy(projectile.transform.parent.gameObject);
        }
    }
}
