/*
 * Stores a three-part version number as an asset and converts it to and from Base64 text through
 * the Utilities Encoding helpers.
 */
using UnityEngine;
using static Utilities;

namespace ZalveLor
{
    [CreateAssetMenu(fileName = "NewBuildInfos", menuName = "ZalveLor/Build/Build Infos")]
    public class BuildInfos : ScriptableObject
    {
        public int majorVersion;
        public int minorVersion;
        public int buildVersion;

        public string EncodeVersion()
        {
            // For example, major 1, minor 2 and build 3 encode the text "1.2.3".
            return Encoding.Base64Encode($"{majorVersion}.{minorVersion}.{buildVersion}");
        }

        /// <summary>
        /// Returns the dotted text only and does not set the version fields.
        /// </summary>
        public string DecodeVersion(string hash)
        {
            return Encoding.Base64Decode(hash);
        }
    }
}
