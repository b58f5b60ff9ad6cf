/*
 * Builds the version label by prefixing Application.version with v, so 1.4 becomes v1.4.
 */
using UnityEngine;

namespace TORVEVIK.UnityToolkit
{
    public static class VersionUtils
    {
        public static VersionData GetVersionData()
        {
            return new VersionData();
        }
    }

    public class VersionData
    {
        public string GetVersionLongName()
        {
            return "v" + Application.version;
        }
    }
}
