/*
 * Drives the screen where the player picks one of several random stats before challenging an
 * opponent. Initialize, run from Awake, spawns the two-character scene, fills a UITable with one
 * StatItemBehaviour per stat and listens for item clicks; Start reads the reroll potion count and
 * subscribes to the challenge reply and MISC view events. Confirming sends the chosen stat to
 * IHWebserviceManager, and the reply kept in _result goes to ChallengeResultScreenViewController
 * once that screen reports it has appeared, after which this view and its scene are destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Evolution;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Character;
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.GUI;
using Evolution.IndianHunter.Web;
using static Evolution.IndianHunter.Web.ChallengeHelper;

namespace Evolution.IndianHunter.GUI
{
    public class StatSelectionViewController : MonoBehaviour
    {
        public GameObject ItemPrefab;

        public UIButton ConfirmButton;

        public UILabel PlayerLabel;
        public UILabel OpponentLabel;

        public GameObject scenePrefab;


        /// <summary>
        /// Reroll potion count as text; it is "0" when the global inventory has no reroll potion
        /// slot.
        /// </summary>
        public string AmountCount = "0";
        public int Amount = 5;

        private UITable _table;
        private List<StatItemBehaviour> _items = new List<StatItemBehaviour>();
        private IHStat[] _stats;
        private GameObject _scene;
        private ChallengePlayerController _playerController;
        private ChallengePlayerController _opponentController;

        /// <summary>
        /// Index into _items and _stats of the selected stat, or -1 when nothing is selected; the
        /// confirm button is enabled only while it is not -1.
        /// </summary>
        private int _selectedIndex = -1;

        /// <summary>
        /// Challenge reply held between OnChallengeDone and OnViewDidAppear, which passes it to the
        /// result screen.
        /// </summary>
        private IHWebserviceManager.ChallengeData _result;

        private void Awake()
        {
            Initialize();
        }

        private void Start()
        {
            //Get Amount of Reroll Potions from Global Inventory
            try
            {
                // First throws when no slot matches, so a missing potion slot lands in the catch
                // and the count stays at zero.
                InventorySlot invSlotItem = CharacterBase.GlobalInventory.First(slot => slot.Item.Name == "IH_REROLL_POTION");
                AmountCount = invSlotItem.Count.ToString();
            }
            catch (System.Exception e)
            {
                AmountCount = "0";
            }

            Debug.Log("STATSELECTIONVIEWCONTROLLER: Adding event handlers");
            IHWebserviceManager.Instance.ChallengeDone += OnChallengeDone;

            EvoApplication.ActionChannels["MISC"].Add(OnViewDidAppear);
        }

        IEnumerator RepositionTable()
        {
            // Waits one fixed update before laying out the table, so items removed with Destroy,
            // which Unity carries out after the current update loop, are gone and only the new
            // items are positioned.
            yield return new WaitForFixedUpdate();
            _table.Reposition();
        }

        public void Initialize()
        {
            _scene = (GameObject)Instantiate(scenePrefab);

            //Setup scene.
            ChallengePlayerController[] pcs = _scene.GetComponentsInChildren<ChallengePlayerController>();
            if (pcs != null)
            {
                // The controller whose parent is named LeftChar becomes the player and the other
                // the opponent; only the first two found are used.
                if (pcs[0].transform.parent.name == "LeftChar")
                {
                    _playerController = pcs[0];
                    _opponentController = pcs[1];
                }
                else
                {
                    _opponentController = pcs[0];
                    _playerController = pcs[1];
                }
                SetPlayerAndOpponentEquipment();
            }

            _table = GetComponent<UITable>();
            _stats = ChallengeHelper.GetRandomStats(Amount);
            InstantiateAllStatItems();
            StatItemBehaviour.ItemSelected += OnItemSelection;

            PlayerLabel.text = IHWebserviceManager.Instance.UserName;
            OpponentLabel.text = ChallengeHelper.Opponent.name;
        }

        private void SetPlayerAndOpponentEquipment()
        {
            _opponentController.SetEquip(ChallengeHelper.Opponent.attachedEquipment.ToList());
            _playerController.SetEquip(IHWebserviceManager.Instance.AttachedEquipmentItems);
        }

        private void InstantiateStatItem(IHStat stat, int index)
        {
            GameObject newObj = NGUITools.AddChild(_table.gameObject, ItemPrefab);
            StatItemBehaviour stBehaviour = newObj.GetComponent<StatItemBehaviour>();
            _items.Add(stBehaviour);

            stBehaviour.Index = index;
            // A stat whose name is Abc gives the key IH_STAT_ABC and the icon path
            // UI/skill_icons/Abc_icon.
            stBehaviour.StatKey = GetNameKey(stat);
            stBehaviour.Points = ChallengeHelper.GetStatValue(stat).ToString();
            stBehaviour.IconTexturePath = "UI/skill_icons/" + stat + "_icon";

            // requires a collider for OnClick to work correctly
            NGUITools.AddWidgetCollider(newObj);
        }

        private void InstantiateAllStatItems()
        {
            // Every rebuild clears the selection and disables confirm, so a stat picked before a
            // reroll can't be confirmed.
            _selectedIndex = -1;
            for (int i = 0; i < _stats.Length; i++)
                InstantiateStatItem(_stats[i], i);

            StartCoroutine(RepositionTable());

            ConfirmButton.collider.enabled = false;
            ConfirmButton.SetState(UIButtonColor.State.Disabled, true);
        }

        private void RemoveAllStatItems()
        {
            foreach (StatItemBehaviour item in _items)
            {
                Destroy(item.gameObject);
            }
            _items.Clear();
        }

        private void CloseThis()
        {
            Destroy(_scene);
            Destroy(transform.parent.gameObject);
        }

        private void HideThis()
        {
        }

        private string GetNameKey(IHStat stat)
        {
            return "IH_STAT_" + stat.ToString().ToUpper();
        }

        private void ShowChallengeUI()
        {
            StateManager.ActiveUI = UIState.ChallengeResultScreen;
        }

        /// <summary>
        /// Clicking the selected item deselects it and disables confirm. Otherwise the clicked item
        /// becomes the selection and confirm is enabled. With item 2 selected, a click on 4
        /// deactivates 2, sets the index to 4 and activates 4; the -1 check that follows is then
        /// skipped.
        /// </summary>
        private void OnItemSelection(int senderID)
        {
            if (_selectedIndex == senderID)
            {
                Debug.Log("STATSELECTIONVIEWCONTROLLER: ID was the same");
                _items[_selectedIndex].OnDisable();
                _selectedIndex = -1; //No Item is selected anymore.
                ConfirmButton.collider.enabled = false;
                ConfirmButton.SetState(UIButtonColor.State.Disabled, false);
                return;
            }

            if (_selectedIndex != -1)
            {
                Debug.Log("STATSELECTIONVIEWCONTROLLER: Something already selected");

                // Deselect the currently selected item
                _items[_selectedIndex].OnDisable();

                // Select the new item
                _selectedIndex = senderID;
                _items[senderID].OnActivate();
            }

            if (_selectedIndex == -1)
            {
                Debug.Log("STATSELECTIONVIEWCONTROLLER: Nothing currently selected");
                // Set selected button gui color to pressed
                _items[senderID].OnActivate();
                _selectedIndex = senderID;
            }

            ConfirmButton.collider.enabled = true;
            ConfirmButton.SetState(UIButtonColor.State.Normal, false);
        }

        /// <summary>
        /// Relies on _selectedIndex being a valid index, which holds while the confirm button is
        /// enabled.
        /// </summary>
        public void OnConfirmSelection()
        {
            //Tell web service manager to challenge the user
            Debug.Log("Challenging user: " + ChallengeHelper.Opponent.name + " with chosen stat: " + _stats[_selectedIndex] + " on " + ChallengeHelper.LevelChallengedOn);
            // A stored flag of 1 makes ChallengeUser use a dummy opponent; the stat is passed as
            // its name, built by joining it to an empty string.
            if (PlayerPrefs.GetInt("IH_TUTORIALS_USE_DUMMY_OPP", 0) == 1)
            {
                IHWebserviceManager.Instance.ChallengeUser(ChallengeHelper.LevelChallengedOn, ChallengeHelper.Opponent, "" + _stats[_selectedIndex], true);
            }
            else
            {
                IHWebserviceManager.Instance.ChallengeUser(ChallengeHelper.LevelChallengedOn, ChallengeHelper.Opponent, "" + _stats[_selectedIndex], false);
            }
        }

        /// <summary>
        /// Spends one reroll potion and draws new stats; a count of zero does nothing, and a
        /// missing potion slot makes First throw and shows an alert. A count of 3 becomes 2 in both
        /// the slot and AmountCount before the items are rebuilt.
        /// </summary>
        public void OnReroll()
        {
            try
            {
                int invSlotAmount = 0;
                //Get the reroll potion slot from the Global Inventory
                InventorySlot invSlotItem = CharacterBase.GlobalInventory.First(slot => slot.Item.Name == "IH_REROLL_POTION");

                invSlotAmount = invSlotItem.Count;

                if (invSlotAmount > 0)
                {
                    invSlotAmount--;
                    AmountCount = invSlotAmount.ToString();
                    invSlotItem.Count = invSlotAmount;

                    _stats = ChallengeHelper.GetRandomStats(Amount);
                    RemoveAllStatItems();
                    InstantiateAllStatItems();
                }
            }
            catch (System.Exception e)
            {
                PopupManager.Instance.Alert("IH_NOT_ENOUGH_WORKER", "IH_ERROR_KEY");
            }
           
        }

        //Event Handler Functions
        private void OnChallengeDone(IHWebserviceManager.ChallengeData data)
        {
            Debug.Log("STATSELECTIONVIEWCONTROLLER: Receiving result...");
            IHWebserviceManager.Instance.ChallengeDone -= OnChallengeDone;
            HideThis();
            StateManager.ActiveUI = UIState.ChallengeLoadingPopup;
            if (data != null)
            {
                // _result must be set before switching to the result screen, because
                // OnViewDidAppear reads it when that screen reports it has appeared.
                _result = data;
                ShowChallengeUI();
            }
            else
            {
                Debug.LogError("STATSELECTIONVIEWCONTROLLER: OnChallengeDataDone did not receive any data from IHWebserviceManager");
                StateManager.ActiveUI = UIState.ConnectionError;
            }
        }

        private void OnDestroy()
        {
            IHWebserviceManager.Instance.ChallengeDone -= OnChallengeDone;
            EvoApplication.ActionChannels["MISC"].Remove(OnViewDidAppear);
            StatItemBehaviour.ItemSelected -= OnItemSelection;
        }

        private void OnConnectionError(string message)
        {
            CloseThis();
            Debug.LogError("STATSELECTIONVIEWCONTROLLER: " + message);
        }

        public void OnViewDidAppear(ActionData actionData)
        {

            // Reacts only to the action named after ChallengeResultScreen; other MISC actions are
            // ignored.
            if(actionData.Name == UIState.ChallengeResultScreen.ToString())
            {
                GameObject challengeResultScreen = GameObject.FindGameObjectWithTag("ChallengeResultScreen");
                // When the tagged object is missing, the handler stays subscribed and this view
                // stays open, so a later announcement of the same screen can try again.
                if (challengeResultScreen == null)
                {
                    Debug.Log("Could not find ChallengeResultScreen. Missing Prefab?");
                    return;
                }
                // Unsubscribed before CloseThis destroys this view, so the result is handed over
                // once.
                EvoApplication.ActionChannels["MISC"].Remove(OnViewDidAppear);
                ChallengeResultScreenViewController challengeResultScreenViewController = challengeResultScreen.GetComponent<ChallengeResultScreenViewController>();
                
                
                challengeResultScreenViewController.Initialize(_result);
                CloseThis();
            }
        }
    }
}
