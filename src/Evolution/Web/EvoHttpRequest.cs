/*
 * Mutable record of one queued web call: the URL, the callback receiving the response text, the
 * retry count and the State the connection moves it through. HaltOnError defaults to true.
 */
using System;

namespace Evolution.Web
{
    public class EvoHttpRequest
    {
        public enum RequestState
        {
            Undefined,
            InQueue,
            Processing,
            Returned,
            TimedOut
        }

        public int Attempts;
        public Action<string> CallBackAction;
        public bool HaltOnError = true;
        public RequestState State;
        public string Url;

        public override string ToString()
        {
            return string.Format("CallBackAction: {0}, Attempts: {1}, HaltOnError: {2}, Url: {3}", CallBackAction, Attempts, HaltOnError, Url);
        }
    }
}
