/*
 * Keeps a list of messages fetched through IHWebserviceManager and raises events for them. Start
 * makes the first instance the shared Instance, keeps it across scene loads and subscribes it to
 * the web service's message results. Full results are merged into the list by Id, and each newly
 * added message raises MessagesLoaded. New-message results are only forwarded through
 * NewMessageRecieved. StartPolling runs a coroutine that requests the full list at a fixed
 * interval.
 */
using Evolution.IndianHunter.GUI;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evolution.Messages;
using Evolution.IndianHunter.Web;

namespace Evolution.IndianHunter
{
    public class IHMessageManager : MonoBehaviour
    {
        public static IHMessageManager Instance;

        public float messagePollTime = 15f;

        public event Action<Message> NewMessageRecieved {
            add { _newMessageRecieved += value; }
            remove { _newMessageRecieved -= value; }
        }

        public event Action<Message> MessagesLoaded {
            add { _messagesLoaded += value; }
            remove { _messagesLoaded -= value; }
        }

        public int NewMessageCount {
            get { return NewMessages != null ? NewMessages.Count : 0; }
        }

        public List<Message> NewMessages {
            get {
                // Unread messages are found by filtering the stored list on each call. If the list
                // cannot be searched, for example before Start has created it, an empty list is
                // returned instead.
                try
                {
                    return _MList.FindAll(x => x.Read == false);
                }
                catch ( Exception )
                {
                    
                  return new List<Message>();
                }
            }
        }

        public List<Message> AllMessages {
            // Returns the stored list itself, so changes a caller makes to it change the manager's
            // list.
            get { return _MList; }
        }


        Action<Message> _newMessageRecieved, _messagesLoaded;
        List<Message> _MList;

        public void Clear ()
        {
            // After the list is emptied, the next full fetch adds every message again and raises
            // MessagesLoaded for each one.
            _MList.Clear();
        }


        void Start () {
            // A second instance logs an error and stays alive without creating a list or
            // subscribing.
            if ( Instance != null ) {
                Debug.LogError("IHMessageManager is a Singleton and cant be Instantiated twice");
                return;
            }

            Instance = this;
            _MList = new List<Message>();
            DontDestroyOnLoad(this.gameObject);
            
            DontDestroyOnLoad(this);

            IHWebserviceManager.Instance.MessagesRecieved += MessagesRecievedHandle;
            IHWebserviceManager.Instance.NewMessagesRecieved += NewMessagesRecievedHandle;
        }
        
        public void StartPolling() {
            // Started by name so that StopPolling can stop it by the same string. Each login
            // starts polling, so a poll still running is stopped first.
            StopCoroutine("PollMessages");
            StartCoroutine("PollMessages");
            GetNewMessages();
        }
        
        public void StopPolling() {
            StopCoroutine("PollMessages");
        }


        private void MessagesRecievedHandle ( Message[] obj ) {
            // All is used here only to visit every element; the lambda always returns true, so the
            // walk never stops early.
            obj.All ( x => {
                
                // get message from _MList. if its null the message is new and should be added to _MList and triggered as messagesLoaded event.
                if ( _MList.Find(y => y.Id == x.Id ) == null ) {
                    _MList.Add ( x );
                    var handler = _messagesLoaded;
                    if ( handler != null )
                        handler ( x );
                }
                return true;
            } );
        }

        public bool FIRE = false;

        void NewMessagesRecievedHandle ( Message[] obj ) {
            // These messages are passed on to listeners but are not added to the stored list.
            foreach ( var message in obj )
                if ( _newMessageRecieved != null ) _newMessageRecieved ( message );
        }

        public void GetMessages () {
            IHWebserviceManager.Instance.TryGetMessages();
        }
        
        public void GetNewMessages () {
            IHWebserviceManager.Instance.TryGetNewMessages();
        }
        
        public void Update() {
            // Setting FIRE to true triggers one full fetch on the next frame, and FIRE is reset so
            // the fetch runs once.
            if ( FIRE ) {
                FIRE = false;
                GetMessages ();
            }
        }
        
        /// <summary>
        /// The first fetch happens as soon as polling starts, then repeats every messagePollTime
        /// seconds (15 by default). Fetches are skipped when offline or while the in-game HUD is
        /// the active UI.
        /// </summary>
        IEnumerator PollMessages() {
            while ( true ) {
                
                if ( StateManager.IsOnlineMode && StateManager.ActiveUI != UIState.IngameHUD )
                    GetMessages();
                
                yield return new WaitForSeconds(messagePollTime);
            }
        }
    }
}
