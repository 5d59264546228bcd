// Stand-in for UnifiedIO (the cross-platform file library): File, Directory and Path over System.IO.
// A relative path stands under Application.persistentDataPath, as the library keeps its files there
// (so a file Easy Save wrote at "ARLicense/License.json" is the same one here). Not the real library.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace UnifiedIO
{
    public static class File
    {
        public static bool Exists(string path) => System.IO.File.Exists(Path.Full(path));

        public static void Delete(string path)
        {
            string full = Path.Full(path);
            if (System.IO.File.Exists(full))
            {
                System.IO.File.Delete(full);
            }
        }

        /// <summary>Renames the file within its folder (newName is a file name, not a path).</summary>
        public static void Rename(string path, string newName)
        {
            string full = Path.Full(path);
            string target = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(full) ?? "", newName);
            if (System.IO.File.Exists(target))
            {
                System.IO.File.Delete(target);
            }
            System.IO.File.Move(full, target);
        }

        public static string ReadText(string path) => System.IO.File.ReadAllText(Path.Full(path), Encoding.UTF8);

        public static string ReadAllText(string path) => ReadText(path);

        public static void WriteText(string path, string text)
        {
            System.IO.File.WriteAllText(Path.Prepare(path), text ?? "", new UTF8Encoding(false));
        }

        public static void WriteAllText(string path, string text) => WriteText(path, text);

        /// <summary>nBytes bytes from position (all the rest when nBytes is 0).</summary>
        public static byte[] ReadBytes(string path, int position = 0, int nBytes = 0)
        {
            byte[] bytes = System.IO.File.ReadAllBytes(Path.Full(path));
            if (position == 0 && nBytes == 0)
            {
                return bytes;
            }
            int count = nBytes == 0 ? bytes.Length - position : nBytes;
            return bytes.Skip(position).Take(count).ToArray();
        }

        public static byte[] ReadAllBytes(string path) => ReadBytes(path);

        /// <summary>The same read from position; the callers' fourth argument changes nothing here.</summary>
        public static byte[] ReadAllBytes(string path, int position, int nBytes, bool unused) => ReadBytes(path, position, nBytes);

        public static void WriteBytes(string path, byte[] bytes)
        {
            System.IO.File.WriteAllBytes(Path.Prepare(path), bytes ?? new byte[0]);
        }

        public static IList<string> ReadLines(string path) => System.IO.File.ReadAllLines(Path.Full(path), Encoding.UTF8).ToList();

        public static void WriteLines(string path, IEnumerable<string> lines)
        {
            System.IO.File.WriteAllLines(Path.Prepare(path), lines, new UTF8Encoding(false));
        }
    }

    public static class Directory
    {
        public static bool Exists(string path) => System.IO.Directory.Exists(Path.Full(path));

        public static void Create(string path) => System.IO.Directory.CreateDirectory(Path.Full(path));
    }

    public static class Path
    {
        /// <summary>The full path: an absolute path as it is, else under the persistent data path.</summary>
        internal static string Full(string path) => System.IO.Path.IsPathRooted(path) ? path : System.IO.Path.Combine(Application.persistentDataPath, path);

        /// <summary>The full path, its folder made.</summary>
        internal static string Prepare(string path)
        {
            string full = Full(path);
            string folder = System.IO.Path.GetDirectoryName(full);
            if (!string.IsNullOrEmpty(folder))
            {
                System.IO.Directory.CreateDirectory(folder);
            }
            return full;
        }
    }
}
