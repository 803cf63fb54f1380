// Stand-in half of the host's device object plug-in (type DeviceObjectHelper): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>State and lookups the devices share while their language models are built.</summary>
    internal static class DeviceObjectHelper
    {
        static readonly LList<Guid> s_additionalModules = new LList<Guid>();
        static readonly LDictionary<Guid, bool> s_hasManualAddresses = new LDictionary<Guid, bool>();
        static readonly LDictionary<Guid, ISequenceStatement> s_ioConfigPou = new LDictionary<Guid, ISequenceStatement>();

        /// <summary>
        /// The text as an IEC identifier (the name of a new device): each run of characters other than ASCII letters and
        /// digits becomes one '_', a leading digit gets a '_' before it; empty for no text.
        /// </summary>
        internal static string BuildIecIdentifier(string stBase)
        {
            if (string.IsNullOrEmpty(stBase))
                return string.Empty;
            var builder = new System.Text.StringBuilder();
            if (char.IsDigit(stBase[0]) && stBase[0] < 128)
                builder.Append('_');
            bool bUnderscore = builder.Length > 0;
            foreach (char c in stBase)
            {
                if ((c >= '0' && c <= '9') || (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z'))
                {
                    builder.Append(c);
                    bUnderscore = false;
                }
                else if (!bUnderscore)
                {
                    builder.Append('_');
                    bUnderscore = true;
                }
            }
            return builder.ToString();
        }

        /// <summary>Objects that add modules to the I/O configuration (IAdditionalModules).</summary>
        public static LList<Guid> AdditionalModules
        {
            get { return s_additionalModules; }
        }

        /// <summary>Per device: whether its last compile reassigned addresses.</summary>
        public static LDictionary<Guid, bool> HasManualAddresses
        {
            get { return s_hasManualAddresses; }
        }

        /// <summary>Per application: the statements of its I/O config POU.</summary>
        public static LDictionary<Guid, ISequenceStatement> IoConfigPou
        {
            get { return s_ioConfigPou; }
        }

        /// <summary>The I/O providers below the provider (all levels when bRecursive).</summary>
        public static IEnumerable<IIoProvider> GetMappedIoProvider(IIoProvider ioProvider, bool bRecursive)
        {
            foreach (IIoProvider child in ioProvider.Children)
            {
                yield return child;
                if (bRecursive)
                {
                    foreach (IIoProvider grandChild in GetMappedIoProvider(child, true))
                        yield return grandChild;
                }
            }
        }

        /// <summary>The device that hosts the object's I/O (null: none; the stand-in has no hosts).</summary>
        public static IMetaObjectStub GetHostStub(int nProjectHandle, Guid objectGuid)
        {
            return null;
        }
    }
}
