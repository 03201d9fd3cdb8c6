/*
 * Lazily loads the single ScriptableObject asset of type T from Resources. The path comes from the
 * ResourcePathAttribute placed on T, and the loaded asset is cached in a static field for each
 * closed type.
 */
namespace com.fenvito.blackbox.Framework.Core
{
    using com.fenvito.blackbox.Utils.Attributes;
    using UnityEngine;

    public abstract class ScriptableSingleton<T> : ScriptableObject where T : ScriptableObject
    {
        private static T _instance;

        /// <summary>
        /// Loaded once from Resources, at the path named by T's [ResourcePath].
        /// </summary>
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    // If the load fails, an error is logged and null returned; _instance stays
                    // null, so the next access tries the load again.
                    _instance = Resources.Load<T>(GetFilePath());
                    if (_instance == null)
                        Debug.LogError("No " + typeof(T).Name + " found in Resources at " + GetFilePath());
                }

                return _instance;
            }
        }

        protected ScriptableSingleton()
        {

        }

        private static string GetFilePath()
        {
            // Inherited attributes are included, and the first ResourcePathAttribute found wins. A
            // type with no such attribute yields a null path.
            var attributes = typeof(T).GetCustomAttributes(true);
            foreach (var attribute in attributes)
            {
                if (attribute is ResourcePathAttribute pathAttribute)
                    return pathAttribute.Filepath;
            }

            return null;
        }
    }
}
