using System.Collections.Generic;
using System.IO;

using Newtonsoft.Json;

namespace Common.Cache
{
    /// <summary>
    /// Entries kept in memory and written to a JSON file on every change; the file is read back when
    /// the cache is created, so the entries survive a restart.
    /// </summary>
    public class SerializableCache<TKey, TValue>
    {
        private readonly string filePath;
        private readonly Dictionary<TKey, TValue> entries;

        public SerializableCache(string filePath)
        {
            this.filePath = filePath;
            entries = File.Exists(filePath)
                ? JsonConvert.DeserializeObject<Dictionary<TKey, TValue>>(File.ReadAllText(filePath))
                : new Dictionary<TKey, TValue>();
        }

        public bool Contains(TKey key) => entries.ContainsKey(key);

        public void AddOrUpdate(TKey key, TValue value)
        {
            entries[key] = value;
            Save();
        }

        public void Delete(TKey key)
        {
            if (entries.Remove(key))
            {
                Save();
            }
        }

        private void Save() => File.WriteAllText(filePath, JsonConvert.SerializeObject(entries));
    }
}
