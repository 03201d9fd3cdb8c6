namespace com.fenvito.blackbox.Framework.Data.Keepers
{
    using System.IO;
    using UnityEngine;

    /// <summary>
    /// Plain JSON sibling of SecureJsonDataKeeper: the file holds T as JsonUtility writes it.
    /// </summary>
    public class JsonDataKeeper<T> : IDataKeeper<T> where T : class, new()
    {
        private readonly string _path;
        private readonly bool _createIfMissing;

        /// <summary>
        /// With createIfMissing, Load gives a new T when there is no file (or it holds no data)
        /// instead of null, so a first run starts from T's defaults.
        /// </summary>
        public JsonDataKeeper(string path, bool createIfMissing)
        {
            _path = path;
            _createIfMissing = createIfMissing;
        }

        public T Load()
        {
            var data = File.Exists(_path) ? JsonUtility.FromJson<T>(File.ReadAllText(_path)) : null;
            if (data == null && _createIfMissing) return new T();
            return data;
        }

        public void Save(T properties)
        {
            // The folder is made on the first save, so a fresh data path needs no setup.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
            File.WriteAllText(_path, JsonUtility.ToJson(properties));
        }
    }
}
