using System.Collections.Generic;
using Evolution.Common;
using Evolution.IndianHunter;
using Evolution.Messages;
using UnityEngine;
using Extensions = Evolution.Common.Extensions;

/// <summary>
/// Queues incoming messages and shows the next one each time a shown message reports it has been
/// seen.
/// </summary>
public class IHMessageDisplayManager : MonoBehaviour 
{
    #region public members

    public GameObject MessageAnchor;

    public IHMessageManager MessageManager;

    public Dictionary<MessageType, GameObject> MessageTypeToPrefabMapper;

    public GameObject NewMessagePopupPrefab; 

    #endregion

    #region private members

    Queue<Message> NewMessageQueue = new Queue<Message>();

    #endregion

    /// <summary>
    /// Init
    /// </summary>
    private void Start()
    {
        MessageManager.NewMessageRecieved += MessageManagerOnNewMessageRecieved;
    }

    private void OnDestroy()
    {
        MessageManager.NewMessageRecieved -= MessageManagerOnNewMessageRecieved;
    }

    /// <summary>
    /// Messansger contains sent messages, only need to show the popup
    /// </summary>
    /// <param name="message">Incoming Message</param>
    private void MessageManagerOnNewMessageRecieved(Message message)
    {
        NewMessageQueue.Enqueue(message);
        // With no popup shown, the first message starts the queue.
        if (MessageAnchor.transform.childCount == 0)
            OnMessageShown();
    }

    /// <summary>
    /// Show message
    /// </summary>
    /// <param name="message">Incoming Message</param>
    private void ShowMessage(Message message)
    {
        GameObject messagePrefab;
        // Message types with no mapped prefab are dropped without display, and the next queued
        // message is shown in their place.
        MessageTypeToPrefabMapper.TryGetValue(message.Type, out messagePrefab);
        if (messagePrefab != null)
        {
            var gobject = NGUITools.AddChild(MessageAnchor, messagePrefab);
            var messageB = gobject.GetComponent<MessageBehaviour>();
            messageB.message = message;
            // Each shown message calls back here, which is how the queue advances one message at a
            // time.
            messageB.MessageShown += OnMessageShown;
        }
        else
        {
            OnMessageShown();
        }
    }

    /// <summary>
    /// Remove on queue for processing, after "I have seen it!" message is processed
    /// </summary>
    private void OnMessageShown()
    {
        // An empty queue stops the chain until the next message arrives.
        if (NewMessageQueue.Count > 0)
        {
            ShowMessage(NewMessageQueue.Dequeue());
        }
    }

    private void Update() 
    {
    }
}
