/*
 * Queues web requests and downloads them with WWW, limiting how many run at once and retrying
 * failures. Get only enqueues. The InternalUpdate coroutine started in Awake dequeues at most one
 * request every 0.2 seconds, and each Consume it starts is paired with a TimeoutRequest coroutine
 * that may abandon the download and requeue it. Both coroutines compare the request's Attempts
 * count to decide which of them acts for a given try, and that one decrements the shared
 * openConnections counter. Outcomes reach callers through the ConnectionLost, WrongUserData,
 * TryingToReconnect and Resumed events and the request's callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Evolution.Serialization;
using UnityEngine;

namespace Evolution.Web
{
    public class EvoHttpConnection : MonoBehaviour
    {
        /// <summary>
        /// Counts downloads started and not yet finished or timed out. InternalUpdate compares it
        /// with MaxOpenConnections before starting another.
        /// </summary>
        public int openConnections;
        private Queue<EvoHttpRequest> requestQueue;
        private readonly string _serviceUrl;

        private Action _connectionLost;
        private Action _wrongUserData;
        private Action _resume;
        private Action _tryingToReconnect;

        public int PendingRequestCount
        {
            get
            {
                if (requestQueue == null)
                {
                    return 0;
                }
                return requestQueue.Count;
            }
        }

        /// <summary>
        /// Each event wraps a private delegate so the On helpers can null-check it before raising.
        /// Handlers run on Unity's main thread inside the coroutines.
        /// </summary>
        public event Action ConnectionLost
        {
            add { _connectionLost += value; }
            remove { _connectionLost -= value; }
        }

        public event Action WrongUserData
        {
            add { _wrongUserData += value; }
            remove { _wrongUserData -= value; }
        }

        public event Action TryingToReconnect
        {
            add { _tryingToReconnect += value; }
            remove { _tryingToReconnect -= value; }
        }

        public event Action Resumed
        {
            add { _resume += value; }
            remove { _resume -= value; }
        }

        public bool VerboseOutput = true;

        /// <summary>
        /// Awake replaces these two initial values with 5 connections and 30 attempts, so the
        /// initializer and inspector values do not last.
        /// </summary>
        public int MaxAttempts = 1115;
        public int MaxOpenConnections = 10;
        /// <summary>
        /// TimeOutUpdateTime is the polling step of TimeoutRequest, and Timeout is the total time
        /// allowed per try, both in seconds.
        /// </summary>
        public float TimeOutUpdateTime = 0.1f;
        public float Timeout = 3f;

        public EvoHttpConnection(string serviceUrl)
        {
            _serviceUrl = serviceUrl;
        }

        /// <summary>
        /// Get enqueues without creating the queue, so this must have run before Get is called.
        /// InternalUpdate then loops for as long as the component's coroutines run.
        /// </summary>
        private void Awake()
        {
            MaxOpenConnections = 5;
            MaxAttempts = 30;

            requestQueue = new Queue<EvoHttpRequest>();
            StartCoroutine(InternalUpdate());
        }

        public void Get(EvoHttpRequest request)
        {
            requestQueue.Enqueue(request);
        }

        /// <summary>
        /// Polls every TimeOutUpdateTime seconds, so with 0.1 and a Timeout of 3 a request is given
        /// up after about 30 polls. The attempt counted here makes Consume skip its own decrement and
        /// callback when the disposed download resumes; a timer of an earlier attempt stops.
        /// </summary>
        public IEnumerator TimeoutRequest(EvoHttpRequest request, WWW www)
        {
            float t0 = 0f;
            int attempt = request.Attempts;
            while (t0 < Timeout && request.State == EvoHttpRequest.RequestState.Processing && request.Attempts == attempt)
            {
                t0 += TimeOutUpdateTime;
                yield return new WaitForSeconds(TimeOutUpdateTime);
            }

            if (request.State == EvoHttpRequest.RequestState.Processing && request.Attempts == attempt)
            {
                request.State = EvoHttpRequest.RequestState.TimedOut;
                www.Dispose();
                openConnections--;
                // With HaltOnError set, each timed-out try raises TryingToReconnect before the
                // request goes back into the queue.
                if (request.HaltOnError)
                {
                    OnTryReconnect();
                }
                request.Attempts++;
                request.State = EvoHttpRequest.RequestState.InQueue;
                requestQueue.Enqueue(request);
            }
            yield break;
        }

        private IEnumerator Consume(EvoHttpRequest request)
        {
            WWW www = new WWW(request.Url);
            openConnections++;
            request.State = EvoHttpRequest.RequestState.Processing;
            StartCoroutine(TimeoutRequest(request, www));
            if (VerboseOutput) IHDebug.Instance.Log("Consuming Webservice: " + request, DebugClass.MISC);
            // TimeoutRequest may dispose this download while it is waiting; it then counts the
            // attempt, closes the connection and queues the request again, and this attempt ends.
            int attempt = request.Attempts;
            yield return www;
            if (request.Attempts != attempt) yield break;
            openConnections--;
            if (request.State != EvoHttpRequest.RequestState.TimedOut)
            {
                request.State = EvoHttpRequest.RequestState.Returned;

                bool emptyString;
                try
                {
                    // A failing text read counts as empty, and so does whitespace-only text, so
                    // the request is retried instead of being passed to the callback.
                    emptyString = "".Equals(www.text.Trim());
                }
                catch (Exception)
                {
                    emptyString = true;
                }

                // Empty string means timeout.
                if (emptyString)
                {
                    request.Attempts++;
                    if (request.HaltOnError)
                    {
                        Debug.Log("Firing tryingtoreconnect for request: " + request);
                        OnTryReconnect();
                    }
                    request.State = EvoHttpRequest.RequestState.InQueue;
                    requestQueue.Enqueue(request);
                }
                else
                {
                    if (VerboseOutput) IHDebug.Instance.Log("Finished Consume Webservice: " + request + www.text, DebugClass.MISC);
                    StatusCode error = GetErrorCode(www.text);
                    // In both error branches the event fires before the callback, and the callback
                    // still receives the raw text.
                    if (error == StatusCode.PlayerNotLoggedInOrTimeout)
                    {
                        Debug.LogWarning("Hallo Max. Deine Session ist abgelaufen... ");
                        OnConnectionLost();
                        if (request.CallBackAction != null) request.CallBackAction.Invoke(www.text);
                    }
                    else if (error == StatusCode.PlayerNotFound)
                    {
                        if (_wrongUserData != null) _wrongUserData();
                        if (request.CallBackAction != null) request.CallBackAction.Invoke(www.text);
                    }
                    else if (request.CallBackAction != null)
                    {
                        request.CallBackAction.Invoke(www.text);
                    }
                }
            }
            yield break;
        }

        private void OnTryReconnect()
        {
            if (_tryingToReconnect != null) _tryingToReconnect();
        }

        private void OnResume()
        {
            if (_resume != null) _resume();
        }

        private void OnConnectionLost()
        {
            if (_connectionLost != null) _connectionLost();
        }

        private StatusCode GetErrorCode(string json)
        {
            // A null result or an object that is not a WSResponse maps to
            // PlayerNotLoggedInOrTimeout, so any such reply takes the session-lost branch in
            // Consume.
            WSResponse response = EvoJsonSerializer.Deserialize(json, typeof (WSResponse)) as WSResponse;

            if (response != null)
            {
                return response.code;
            }
            return StatusCode.PlayerNotLoggedInOrTimeout;
        }


        private IEnumerator InternalUpdate()
        {
            while (true)
            {
                if (requestQueue == null)
                {
                    requestQueue = new Queue<EvoHttpRequest>();
                }
                if (requestQueue.Count > 0 && openConnections < MaxOpenConnections)
                {
                    EvoHttpRequest request = requestQueue.Dequeue();
                    // Starting from 0, a request with MaxAttempts 30 gets tries 0 through 30, 31
                    // in all. On the next dequeue it is dropped without a callback, raising
                    // ConnectionLost only if HaltOnError is set.
                    if (request.Attempts <= MaxAttempts)
                    {
                        // Consume is started by name, which lets it stay private. The string must
                        // match the method name.
                        StartCoroutine("Consume", request);
                    }
                    else if (request.HaltOnError)
                    {
                        Debug.LogWarning("Maximum number of attempts was exceeded... shutting DOWN MAX");
                        OnConnectionLost();
                    }
                    else
                    {
                        Debug.LogError("Failed to fullfill request: " + request);
                    }
                }          
                else if (requestQueue.Count <= 0 && openConnections <= 0)
                {
                    OnResume();
                }
                yield return new WaitForSeconds(.2f);
            }
        }
    }
}
