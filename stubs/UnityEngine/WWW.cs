// Stand-in for Unity's engine: WWW and WWWForm, real HTTP (GET, multipart form POST) to this
// machine only; any host other than a loopback address fails at once, as with no network.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        private static readonly HttpClient s_client = new HttpClient(new HttpClientHandler { UseProxy = false, AllowAutoRedirect = false });
        private static readonly object s_gate = new object();
        private static int s_inFlight;

        private readonly string m_url;
        private volatile bool m_done;
        private byte[] m_bytes;
        private string m_error;
        private Texture2D m_texture;

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            m_url = url;
            Uri uri;
            if (!Uri.TryCreate(url.Contains("://") ? url : "http://" + url, UriKind.Absolute, out uri))
            {
                m_error = "Malformed URL: " + url;
                m_done = true;
            }
            else if (!IsLoopback(uri))
            {
                m_error = "Cannot resolve destination host: " + uri.Host;
                m_done = true;
            }
            else
            {
                lock (s_gate)
                {
                    s_inFlight++;
                }
                Task.Run(() => Send(uri, form));
            }
        }

        public bool isDone => m_done;
        public string error => m_done ? m_error : null;
        public string text => m_done && m_bytes != null ? Encoding.UTF8.GetString(m_bytes).TrimStart('\uFEFF') : "";

        // No image decoding: a finished download gives a blank texture.
        public Texture2D texture
        {
            get
            {
                if (m_done && m_texture == null)
                {
                    m_texture = new Texture2D(8, 8);
                }
                return m_texture;
            }
        }

        private static bool IsLoopback(Uri uri)
        {
            string host = uri.Host.Trim('[', ']');
            IPAddress address;
            return (uri.Scheme == "http" || uri.Scheme == "https")
                && (string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase) || (IPAddress.TryParse(host, out address) && IPAddress.IsLoopback(address)));
        }

        private async Task Send(Uri uri, WWWForm form)
        {
            try
            {
                using (HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, uri))
                {
                    if (form != null)
                    {
                        request.Content = form.ToContent();
                    }
                    using (HttpResponseMessage response = await s_client.SendAsync(request))
                    {
                        m_bytes = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode)
                        {
                            m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_error = e.Message;
            }
            lock (s_gate)
            {
                s_inFlight--;
                m_done = true;
                Monitor.PulseAll(s_gate);
            }
        }

        // For Host.RunUntil: while a request is in flight, waits up to that long for one to end.
        internal static void WaitForAny(int milliseconds)
        {
            lock (s_gate)
            {
                if (s_inFlight > 0)
                {
                    Monitor.Wait(s_gate, milliseconds);
                }
            }
        }
    }

    public class WWWForm
    {
        private readonly List<KeyValuePair<string, object>> m_fields = new List<KeyValuePair<string, object>>();

        public void AddField(string fieldName, string value) => m_fields.Add(new KeyValuePair<string, object>(fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
        public void AddBinaryData(string fieldName, byte[] contents) => m_fields.Add(new KeyValuePair<string, object>(fieldName, contents));

        internal HttpContent ToContent()
        {
            // Every form is sent as multipart/form-data here, even with only text fields, whereas
            // Unity's WWWForm sends application/x-www-form-urlencoded unless binary data was
            // added.
            MultipartFormDataContent content = new MultipartFormDataContent();
            foreach (KeyValuePair<string, object> field in m_fields)
            {
                byte[] data = field.Value as byte[];
                if (data != null)
                {
                    ByteArrayContent part = new ByteArrayContent(data);
                    part.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                    content.Add(part, field.Key, "file.dat");
                }
                else
                {
                    content.Add(new StringContent((string)field.Value, Encoding.UTF8), field.Key);
                }
            }
            return content;
        }
    }
}
