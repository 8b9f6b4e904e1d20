// Stand-in for UnityEngine (engine): Resources.Load from host-registered assets or files in Resources folders.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            _bytes = bytes;
        }

        public string text => new UTF8Encoding(false).GetString(_bytes).TrimStart('\uFEFF');
    }

    public static class Resources
    {
        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (EngineHost._assets.TryGetValue(path, out Object asset))
            {
                return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
            }
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) || !Directory.Exists(Application.dataPath))
            {
                return null;
            }
            // Any file with the matching name and an extension other than .meta loads as a
            // TextAsset, unlike Unity, which does so only for its text-asset extensions.
            string file = Directory.EnumerateDirectories(Application.dataPath, "Resources", SearchOption.AllDirectories)
                .OrderBy(d => d, StringComparer.Ordinal)
                .Select(d => Path.Combine(d, path.Replace('/', Path.DirectorySeparatorChar)))
                .Where(p => Directory.Exists(Path.GetDirectoryName(p)))
                .SelectMany(p => Directory.GetFiles(Path.GetDirectoryName(p), Path.GetFileName(p) + ".*").OrderBy(f => f, StringComparer.Ordinal))
                .FirstOrDefault(f => Path.GetExtension(f) != ".meta" && Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
            return file == null ? null : new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
        }
    }
}
