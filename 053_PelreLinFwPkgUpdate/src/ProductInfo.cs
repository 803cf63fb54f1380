/*
 * The JSON shape of one catalog product: its type and id, which are matched against device
 * identifiers, and its downloadable versions.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace PelreLin.FwPkg.Update
{
    internal class ProductInfo
    {
        [JsonProperty("type")]
        public int Type { get; private set; }

        [JsonProperty("id")]
        public string Id { get; private set; }

        [JsonProperty("versions")]
        public List<VersionInfo> Versions { get; private set; }
    }
}
