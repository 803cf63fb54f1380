/*
 * A string-to-Guid dictionary that hands out one stable Guid per key, creating a random one the
 * first time a key is requested. The class carries storage attributes like the element types.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestTableObject
{
    [TypeGuid("{1f486089-d6f3-4661-a4a5-4710a503b648}")]
    [StorageVersion("0.0.9.1")]
    internal class LanguageModelGuidCache : Dictionary<string, Guid>
    {
        public Guid GetOrCreate(string stKey)
        {
            Guid result;
            // For example, GetOrCreate("a") creates and stores a new Guid, a second
            // GetOrCreate("a") returns that same Guid, and "b" gets a different new one.
            if (TryGetValue(stKey, out result) == false)
            {
                result = Guid.NewGuid();
                base.Add(stKey, result);
            }
            return result;
        }
    }
}
