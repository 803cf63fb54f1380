/*
 * The JSON shape of one catalog version: the expected MD5, the file name and the displayed version
 * string.
 */
using Newtonsoft.Json;
using System;

namespace PelreLin.FwPkg.Update
{
    internal class VersionInfo
    {
        [JsonProperty("md5")]
        public string Md5 { get; private set; }


        [JsonProperty("name")]
        public string Name { get; private set; }

        [JsonProperty("version")]
        public string Version { get; private set; }
    }
}
