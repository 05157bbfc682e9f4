// Stand-in for UnityEngine.WWW (engine downloads): file:// URLs are read at once; there is no network, so others fail.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly string requestUrl;
        private readonly byte[] data;
        private readonly string errorText;
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();

        public WWW(string url)
        {
            requestUrl = url;
            Uri uri;
            // Only absolute file URLs are read from disk; any other URL fails at once with a fixed
            // error, unlike Unity, which downloads it over the network.
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || !uri.IsFile)
            {
                errorText = "Cannot connect to destination host";
                return;
            }
            string path = uri.LocalPath;
            if (!File.Exists(path))
            {
                errorText = "Cannot find file " + path;
                return;
            }
            data = File.ReadAllBytes(path);
            string extension = Path.GetExtension(path).ToLowerInvariant();
            if (extension == ".png")
            {
                headers["Content-Type"] = "image/png";
            }
            else if (extension == ".jpg" || extension == ".jpeg")
            {
                headers["Content-Type"] = "image/jpeg";
            }
        }

        public string url
        {
            get { return requestUrl; }
        }

        // Every request finishes in its constructor.
        public bool isDone
        {
            get { return true; }
        }

        public override bool keepWaiting
        {
            get { return false; }
        }

        public string error
        {
            get { return errorText; }
        }

        public byte[] bytes
        {
            get { return data ?? new byte[0]; }
        }

        public Dictionary<string, string> responseHeaders
        {
            get { return headers; }
        }

        public Texture2D texture
        {
            get
            {
                Texture2D result = new Texture2D(2, 2);
                LoadImageIntoTexture(result);
                return result;
            }
        }

        public AudioClip GetAudioClip()
        {
            // Gives a new AudioClip that is not built from the downloaded bytes, unlike Unity,
            // which makes the clip from the data.
            return new AudioClip();
        }

        public void LoadImageIntoTexture(Texture2D texture)
        {
            texture.LoadImage(bytes);
        }

        public void Dispose()
        {
        }
    }
}
