/*
 * Class-only attribute that carries a path string. A null or empty path logs an error but is still
 * stored in Filepath.
 */
using System;

namespace com.fenvito.blackbox.Utils.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    class ResourcePathAttribute : Attribute
    {
        public ResourcePathAttribute(string path)
        {
            if (string.IsNullOrEmpty(path)) {
                UnityEngine.Debug.LogError("Invalid path! (its null or empty)");
			}
			Filepath = path;
        }

        public string Filepath { get; private set; }
    }
}
