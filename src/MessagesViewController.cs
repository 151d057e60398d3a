/*
 * Fills an NGUI grid with one entry per message from the scene's message manager, newest first,
 * and shows a selected message in a separate view. Start loads every message the manager already
 * holds, then subscribes so later messages are added the same way. OnDestroy removes that
 * subscription.
 */
using Evolution;
using Evolution.IndianHunter;
using Evolution.Messages;
using UnityEngine;

public class MessagesViewController : MonoBehaviour
{
    public Transform UIGridTransform;
    public UIGrid grid;
    public GameObject MessagePrefab;
    IHMessageManager _messageManager;
    /// <summary>
    /// Only refreshed when NewMessageCount is read, so HasNewMessages reflects the count as of the
    /// last such read.
    /// </summary>
    private int _newMessageCountCache;

    public bool HasNewMessages
    {
        get
        {
            return this._newMessageCountCache > 0;
        }
    }

    public string NewMessageCount
    {
        get
        {
            if (this._messageManager != null)
            {
                this._newMessageCountCache = this._messageManager.NewMessageCount;
                return "" + this._newMessageCountCache;
            }
            // Without a manager the text is 100 and the cache is unchanged.
            return "100";
        }
    }

    void Reset()
    {
    }
    public Transform MessageViewTransform;
    public GameObject CombatMessagePrefab;

    // Use this for initialization
    void Start()
    {
        this._messageManager = GameObject.FindGameObjectWithTag("MessageManager").GetComponent<IHMessageManager>();
        this.grid.sorting = UIGrid.Sorting.Custom;
        // Subtracting t1's timestamp from t2's sorts larger timestamps first: entries stamped 5
        // and 9 give 9 minus 5, a positive 4, so the entry stamped 9 comes first.
        this.grid.onCustomSort = (t1, t2) => t2.GetComponent<MessageViewController>().TimeStamp - t1.GetComponent<MessageViewController>().TimeStamp;
        foreach (var message in this._messageManager.AllMessages)
        {
            this.MessageManagerOnMessagesLoaded(message);

        }
        this._messageManager.MessagesLoaded += this.MessageManagerOnMessagesLoaded;
    }

    void MessageManagerOnMessagesLoaded(Evolution.Messages.Message message)
    {
        try
        {
            var MessageEntry = Instantiate(this.MessagePrefab) as GameObject;
            MessageEntry.transform.parent = this.UIGridTransform.transform;
            // Reparenting keeps world scale, so the local scale is reset to one to match the grid.
            MessageEntry.transform.localScale = Vector3.one;
            var mvc = MessageEntry.GetComponent<MessageViewController>();
            mvc.Message = message;
            mvc.OnSelect = OnSelect;
        }
        catch (System.Exception e)
        {

            Debug.LogWarning("Something is wrong with MEssage " + message + "  - " + e.StackTrace);
        }
        
        // Runs even after a failed entry, so the grid layout is redone for every loaded message.
        this.grid.Reposition();
    }

    void OnSelect(Message message)
    {
        Helper.Clear(this.MessageViewTransform);
        var combatmessage = NGUITools.AddChild(this.MessageViewTransform.gameObject, this.CombatMessagePrefab);
        combatmessage.GetComponent<MessageViewController>().Message = message;
    }

    public void OnDestroy()
    {
        try
        {
            this._messageManager.MessagesLoaded -= this.MessageManagerOnMessagesLoaded;
        }
        catch (System.Exception)
        {


        }
        
    }



    public void SortBy()
    {
        this.grid.Reposition();
    }

    // Update is called once per frame
    void Update()
    {

    }


}
