/*
 * Holds byte arrays in memory under path keys, shared through one lazily created instance, with no
 * file access.
 */
using System.Collections.Generic;
using System.IO.IsolatedStorage;

namespace Helper.Utilities
{
    public class TemporaryStorage
    {
        static TemporaryStorage s_instance;

        readonly Dictionary<string, byte[]> m_storage;

        TemporaryStorage()
        {
            m_storage = new Dictionary<string, byte[]> ();
        }

        public static TemporaryStorage instance
        {
            get
            {
                if (s_instance == null)
                    s_instance = new TemporaryStorage();

                return s_instance;
            }
        }

        public bool Exists(string path)
        {
            return m_storage.ContainsKey(path);
        }

        public void Write(string path, byte[] data)
        {
            // Writing to an existing path replaces its data. The array reference itself is stored,
            // so later changes to the caller's array show up in reads.
            m_storage[path] = data;
        }

        public byte[] Read(string path)
        {
            // Reading a path that was never written makes the indexer throw KeyNotFoundException,
            // so check Exists first. Erase on a missing path does nothing.
            return m_storage[path];
        }

        public void Erase(string path)
        {
            m_storage.Remove(path);
        }
    }
}
