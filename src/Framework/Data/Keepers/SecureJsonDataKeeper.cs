/*
 * Stores one object of type T as JSON in a file encrypted with DES. Save serializes with
 * JsonUtility and writes through an encrypting CryptoStream, replacing the file. Load reads it
 * back through a decryptor, and returns null when the file does not exist. The key and IV are set
 * once in the constructor from the keeper's runtime type name, so a file can only be read by a
 * keeper of the same concrete type.
 */
namespace com.fenvito.blackbox.Framework.Data.Keepers
{
    using System.Text;
    using System.IO;
    using System.Security.Cryptography;
    using UnityEngine;

    public class SecureJsonDataKeeper<T> : IDataKeeper<T> where T : class
    {
        private readonly string _path;
        private readonly DESCryptoServiceProvider _des;

        public SecureJsonDataKeeper(string path)
        {
            _path = path;
            _des = new DESCryptoServiceProvider();
            var key = ProvideKey();
            // DES takes an 8-byte key and IV. ASCII gives one byte per character, so the
            // 8-character string becomes 8 bytes, and the same bytes are used for both.
            _des.Key = Encoding.ASCII.GetBytes(key);
            _des.IV = Encoding.ASCII.GetBytes(key);
        }

        public T Load()
        {
            if (!File.Exists(_path)) return null;
            using (var fileStream = new FileStream(_path, FileMode.Open))
            {
                using (var cryptoStream = new CryptoStream(fileStream, _des.CreateDecryptor(), CryptoStreamMode.Read))
                {
                    using (var stream = new StreamReader(cryptoStream))
                    {
                        var json = stream.ReadToEnd();
                        return JsonUtility.FromJson<T>(json);
                    }
                }
            }
        }

        public void Save(T properties)
        {
            // FileMode.Create truncates any existing file, so each Save replaces the whole
            // contents.
            using (var fileStream = new FileStream(_path, FileMode.Create))
            {
                using (var cryptoStream = new CryptoStream(fileStream, _des.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    // Disposal runs innermost first: the writer flushes its text into the
                    // CryptoStream, which writes the final padded block, and then the file is
                    // closed. Closing the file first would lose that last block.
                    using (var stream = new StreamWriter(cryptoStream))
                    {
                        var json = JsonUtility.ToJson(properties);
                        stream.Write(json);
                    }
                }
            }
        }

        private string ProvideKey()
        {
            // GetType returns the runtime type, so a subclass gives a different key. Substring
            // throws ArgumentOutOfRangeException if the type's name is shorter than 20 characters.
            return GetType().ToString().Replace("e", "a").Substring(12, 8);
        }
    }
}
