// Part of a plain stand-in for the Unity engine, not Unity's code: downloads. A WWW fetches its URL in the
// background (HttpClient on a task; file:// reads the file) and reports progress, the bytes or the error.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        // Bundles fetched by LoadFromCacheOrDownload: url -> (version, bytes). Kept for the program's life.
        static readonly Dictionary<string, (int version, byte[] bytes)> cache = new Dictionary<string, (int, byte[])>();

        readonly string url;
        readonly object gate = new object();
        long received, total = -1;
        byte[] data;
        string failure;
        volatile bool done;
        AssetBundle bundle;

        /// <summary>Starts downloading url in the background.</summary>
        public WWW(string url) : this(url, (int?)null) { }

        WWW(string url, int? cacheVersion)
        {
            this.url = url;
            Task.Run(() => Fetch(cacheVersion));
        }

        WWW(string url, byte[] cached)
        {
            this.url = url;
            data = cached;
            received = total = cached.Length;
            done = true;
        }

        /// <summary>The bundle at url, from the cache when this version was fetched before, else downloaded and
        /// then cached under that version.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            lock (cache)
                if (url != null && cache.TryGetValue(url, out var entry) && entry.version == version)
                    return new WWW(url, entry.bytes);
            return new WWW(url, (int?)version);
        }

        async Task Fetch(int? cacheVersion)
        {
            try
            {
                var uri = new Uri(url);
                Stream body;
                if (uri.IsFile)
                {
                    body = File.OpenRead(uri.LocalPath);
                    lock (gate) total = body.Length;
                }
                else
                {
                    HttpResponseMessage response = await client.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead);
                    if (!response.IsSuccessStatusCode)
                    {
                        Finish(null, (int)response.StatusCode + " " + response.ReasonPhrase);
                        response.Dispose();
                        return;
                    }
                    lock (gate) total = response.Content.Headers.ContentLength ?? -1;
                    body = await response.Content.ReadAsStreamAsync();
                }
                using (body)
                {
                    var buffer = new MemoryStream();
                    var chunk = new byte[81920];
                    int n;
                    while ((n = await body.ReadAsync(chunk, 0, chunk.Length)) > 0)
                    {
                        buffer.Write(chunk, 0, n);
                        lock (gate) received += n;
                    }
                    byte[] bytes = buffer.ToArray();
                    if (cacheVersion.HasValue) lock (cache) cache[url] = (cacheVersion.Value, bytes);
                    Finish(bytes, null);
                }
            }
            catch (Exception e)
            {
                Finish(null, e.Message);
            }
        }

        void Finish(byte[] bytes, string error)
        {
            lock (gate)
            {
                data = bytes;
                failure = error;
                if (bytes != null) received = total = bytes.Length;
            }
            done = true;
        }

        /// <summary>True once the download has ended, well or not.</summary>
        public bool isDone { get { return done; } }

        /// <summary>0 to 1: the bytes read over the content length (0 while the length is unknown, 1 when done).</summary>
        public float progress
        {
            get
            {
                if (done) return 1f;
                lock (gate) return total > 0 ? Mathf.Clamp01((float)received / total) : 0f;
            }
        }

        /// <summary>Null while downloading and on success; on failure the error text (an HTTP status such as
        /// "404 Not Found", or the reason the request failed).</summary>
        public string error { get { lock (gate) return failure; } }

        /// <summary>The downloaded bytes; null until done, or on failure.</summary>
        public byte[] bytes { get { lock (gate) return done ? data : null; } }

        /// <summary>The asset bundle made from the downloaded bytes; null until done, or on failure.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                byte[] b = bytes;
                if (b == null) return null;
                lock (gate) return bundle ??= new AssetBundle(BundleName(url), b);
            }
        }

        /// <summary>Releases the download's bytes; a bundle already made from them keeps its own.</summary>
        public void Dispose() { lock (gate) data = null; }

        static string BundleName(string url)
        {
            try { return Path.GetFileNameWithoutExtension(new Uri(url).AbsolutePath); }
            catch (UriFormatException) { return url; }
        }
    }

    public sealed class AssetBundle : Object
    {
        internal readonly byte[] data;

        internal AssetBundle(string name, byte[] data)
        {
            this.name = name;
            this.data = data;
        }
    }
}
