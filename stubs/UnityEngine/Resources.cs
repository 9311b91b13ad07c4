// Part of a plain stand-in for the Unity engine, not Unity's code: assets shipped with the program in the
// folder "Resources" beside it. A path names a file without its extension; a .wav file loads as an AudioClip.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        /// <summary>The asset at that path under Resources, of type T; null when there is none.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (string.IsNullOrEmpty(path)) return null;
            string full = Path.Combine(Root, path.Replace('/', Path.DirectorySeparatorChar));
            string dir = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir))
            {
                if (!string.Equals(Path.GetFileNameWithoutExtension(file), stem, StringComparison.OrdinalIgnoreCase)) continue;
                if (loaded.TryGetValue(file, out Object known) && known && known is T same) return same;
                Object asset = Read(file, typeof(T));
                if (asset is T found)
                {
                    loaded[file] = asset;
                    return found;
                }
            }
            return null;
        }

        static Object Read(string file, Type wanted)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            if (ext == ".wav" && wanted.IsAssignableFrom(typeof(AudioClip))) return ReadWav(file);
            return null;
        }

        /// <summary>An AudioClip named after the file, its length from the WAV header:
        /// data bytes / (sample rate * channels * bytes per sample).</summary>
        static AudioClip ReadWav(string file)
        {
            try
            {
                using var reader = new BinaryReader(File.OpenRead(file));
                if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "RIFF") return Bad(file);
                reader.ReadUInt32();
                if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "WAVE") return Bad(file);
                int channels = 0, rate = 0, bits = 0;
                long stream = reader.BaseStream.Length;
                while (reader.BaseStream.Position + 8 <= stream)
                {
                    string id = Encoding.ASCII.GetString(reader.ReadBytes(4));
                    uint size = reader.ReadUInt32();
                    long next = reader.BaseStream.Position + size + (size & 1);
                    if (id == "fmt ")
                    {
                        reader.ReadUInt16();
                        channels = reader.ReadUInt16();
                        rate = reader.ReadInt32();
                        reader.ReadInt32();
                        reader.ReadUInt16();
                        bits = reader.ReadUInt16();
                    }
                    else if (id == "data")
                    {
                        long bytesPerSecond = (long)rate * channels * (bits / 8);
                        if (bytesPerSecond <= 0) return Bad(file);
                        return new AudioClip(Path.GetFileNameWithoutExtension(file), (float)((double)size / bytesPerSecond));
                    }
                    reader.BaseStream.Position = next;
                }
                return Bad(file);
            }
            catch (IOException e)
            {
                Debug.LogError("Could not read " + file + ": " + e.Message);
                return null;
            }
        }

        static AudioClip Bad(string file)
        {
            Debug.LogError("Not a readable WAV file: " + file);
            return null;
        }
    }
}
