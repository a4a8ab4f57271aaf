using UnityEngine;

namespace StudioX.Utilities
{
    public class CompatibilityChecker
    {
        public static readonly CompatibilityChecker Instance = new CompatibilityChecker();

        /// <summary>
        /// The plugin version this hub is built for; plugins of the same major version are compatible.
        /// </summary>
        public const string PluginVersion = "1.0.0";

        public bool CheckIfPluginIsCompatiable(string version)
        {
            int major;
            if (int.TryParse(version.Split('.')[0], out major) && major == int.Parse(PluginVersion.Split('.')[0]))
            {
                return true;
            }

            Debug.LogWarning("Plugin version " + version + " is not compatible with version " + PluginVersion + " that this hub is built for");
            return false;
        }
    }
}
