// Stand-in for Unity's WWW and WWWForm: real HTTP through HttpClient in the background. A frame
// waits a little for requests in flight, so a local server's reply arrives on the next frame and
// runs repeat. EngineHost.UrlMap points the game's service URLs at local servers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> _Fields = new List<KeyValuePair<string, string>>();
        internal readonly List<Tuple<string, byte[], string, string>> _Files = new List<Tuple<string, byte[], string, string>>();

        public void AddField(string fieldName, string value)
        {
            _Fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            _Files.Add(Tuple.Create(fieldName, contents, fileName, mimeType));
        }

        internal HttpContent Content()
        {
            if (_Files.Count == 0) return new FormUrlEncodedContent(_Fields);
            var multipart = new MultipartFormDataContent();
            foreach (var f in _Fields) multipart.Add(new StringContent(f.Value), f.Key);
            foreach (var f in _Files)
            {
                var file = new ByteArrayContent(f.Item2);
                file.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(f.Item4);
                multipart.Add(file, f.Item1, f.Item3);
            }
            return multipart;
        }
    }

    public sealed class WWW : IDisposable
    {
        static readonly HttpClient _Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        static readonly List<WWW> _InFlight = new List<WWW>();

        readonly Task _Task;
        volatile bool _Done;
        // Seen by the game only from the frame after the reply came, so runs repeat.
        bool _Seen;
        byte[] _ReplyBytes = new byte[0];
        string _ReplyError;
        byte[] _Bytes = new byte[0];
        string _Error;

        public WWW(string url) : this(url, (WWWForm)null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            string target = EngineHost.MapUrl(url);
            lock (_InFlight) _InFlight.Add(this);
            _Task = Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage reply = form == null ? await _Client.GetAsync(target) : await _Client.PostAsync(target, form.Content());
                    _ReplyBytes = await reply.Content.ReadAsByteArrayAsync();
                    if (!reply.IsSuccessStatusCode) _ReplyError = (int)reply.StatusCode + " " + reply.ReasonPhrase;
                }
                catch (Exception e)
                {
                    _ReplyError = e.Message;
                }
                _Done = true;
            });
        }

        public string url { get; private set; }

        public bool isDone { get { return _Seen; } }

        public float uploadProgress { get { return _Seen ? 1f : 0f; } }

        public string error { get { return _Seen ? _Error : null; } }

        public byte[] bytes { get { return _Bytes; } }

        public string text { get { return System.Text.Encoding.UTF8.GetString(_Bytes); } }

        /// <summary>Stops waiting for the reply: the download ends without one.</summary>
        public void Dispose()
        {
            if (_Seen) return;
            _Error = "disposed";
            _Seen = true;
        }

        /// <summary>Waits up to the given time for the requests in flight; the replies come are seen from now on.</summary>
        internal static void Settle(int milliseconds)
        {
            WWW[] pending;
            lock (_InFlight) pending = _InFlight.ToArray();
            if (pending.Length > 0) Task.WaitAll(pending.Select(w => w._Task).ToArray(), milliseconds);
            lock (_InFlight)
            {
                foreach (WWW w in _InFlight.Where(x => x._Done && !x._Seen))
                {
                    w._Bytes = w._ReplyBytes;
                    w._Error = w._ReplyError;
                    w._Seen = true;
                }
                _InFlight.RemoveAll(w => w._Seen);
            }
        }
    }
}
