namespace com.fenvito.blackbox.Framework.Core
{
    using com.fenvito.blackbox.Utils.Attributes;
    using UnityEngine;

    public abstract class ScriptableSingleton<T> : ScriptableObject where T : ScriptableObject
    {
        private static T _instance;

        protected ScriptableSingleton()
        {

        }

        private static string GetFilePath()
        {
            var attributes = typeof(T).GetCustomAttributes(true);
            foreach (var attribute in attributes)
            {
                if (attribute is ResourcePathAttribute a)
                    return a.Filepath;
            }

            return null;
        }
    }
}
