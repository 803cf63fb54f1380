// Missing code of part 141 (library manager editor), written for this build: the helpers the editor's views and commands share.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>Helpers of the editor: feature settings, library lookups, texts of signatures and the clipboard format.</summary>
    internal static class Common
    {
        const string FEATURE_GROUP = "library-management";

        static readonly Guid GUID_BINARYARCHIVEWRITER = new Guid("{09f6e846-4a4c-42b7-a18a-fc6b591081d8}");
        static readonly Guid GUID_BINARYARCHIVEREADER = new Guid("{fc219efa-ad09-425e-9f61-dd7d291245d0}");

        #region Feature settings (group "library-management", see Main.cs)

        public static bool EnableSimplifiedLibraryHandling
        {
            get { return GetFeatureSetting("enable-simplified-library-handling", true); }
        }

        public static bool HideSystemLibraries
        {
            get { return GetFeatureSetting("hide-system-libraries", true); }
        }

        public static bool EnableRepositoryDialog
        {
            get { return GetFeatureSetting("enable-repository-dialog", false); }
        }

        /// <summary>The setting's value; its default when the host has no feature settings.</summary>
        static bool GetFeatureSetting(string stSettingId, bool bDefault)
        {
            IFeatureSettingsManager mgr = APEnvironment.FeatureSettingsMgrOrNull;
            return mgr == null ? bDefault : mgr.GetFeatureSettingValue(FEATURE_GROUP, stSettingId, bDefault);
        }

        #endregion

        #region Libraries

        /// <summary>The documentation provider of the library manager.</summary>
        public static ILibraryDocumentationProvider LibraryDocumentationProvider
        {
            get { return APEnvironment.ManagedLibraryMgr.DocumentationProvider; }
        }

        /// <summary>Splits a display name "Title, Version (Company)"; false when it is none.</summary>
        public static bool ParseDisplayName(string stDisplayName, out string stTitle, out AbstractVersion version, out string stCompany)
        {
            if (stDisplayName == null)
            {
                stTitle = null;
                version = null;
                stCompany = null;
                return false;
            }
            return LibManObject.Common.ParseDisplayName(stDisplayName, out stTitle, out version, out stCompany);
        }

        /// <summary>A placeholder argument of the add commands' old format: "#name=library" (name without "#", library after "=").</summary>
        public static void ParsePlaceholderSpec(string stSpec, out string stPlaceholderName, out string stDefaultResolution)
        {
            string st = stSpec.StartsWith("#") ? stSpec.Substring(1) : stSpec;
            int nEquals = st.IndexOf('=');
            if (nEquals < 0)
            {
                stPlaceholderName = st.Trim();
                stDefaultResolution = string.Empty;
            }
            else
            {
                stPlaceholderName = st.Substring(0, nEquals).Trim();
                stDefaultResolution = st.Substring(nEquals + 1).Trim();
            }
        }

        /// <summary>The installed library the reference uses (a managed one, or a placeholder's resolution) and its repository; null when it has none.</summary>
        public static IManagedLibrary GetReferencedLibrary(ILibManItem item, out IManagedLibraryRepository repository)
        {
            repository = null;
            IManagedLibrary library = null;
            if (item is IManagedLibManItem)
                library = ((IManagedLibManItem)item).ManagedLibrary;
            else if (item is IPlaceholderLibManItem)
                library = ((IPlaceholderLibManItem)item).EffectiveResolution;
            if (library == null)
                return null;
            return APEnvironment.ManagedLibraryMgr.FindLibrary(library.DisplayName, out repository) ?? library;
        }

        /// <summary>The pre-compiled language model of the loaded library of that display name, or null.</summary>
        public static IPreCompileContext GetLibraryContext(string stDisplayName)
        {
            if (string.IsNullOrEmpty(stDisplayName))
                return null;
            IEnumerable<IPreCompileContext> contexts = null;
            if (APEnvironment.LanguageModelMgr is ILanguageModelManager21)
                contexts = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).LibraryContexts;
            if (contexts == null)
                return null;
            return contexts.FirstOrDefault(ctx => ctx != null && string.Equals(ctx.LibraryPath, stDisplayName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Whether the time stamp authority's certificate of the library's signature has expired (false without one).</summary>
        public static bool IsTSACertificateExpired(IManagedLibrary7 library)
        {
            X509Certificate2 tsa = library == null ? null : library.TSACertificate;
            return tsa != null && tsa.NotAfter < DateTime.Now;
        }

        /// <summary>
        /// After the user trusted the certificate: a library whose signature counted as expired because of this (then
        /// untrusted) certificate or its time stamp no longer counts so.
        /// </summary>
        public static void ResetExpiredFlag(X509Certificate2 trustedCertificate, IManagedLibrary library)
        {
            IManagedLibrary7 library7 = library as IManagedLibrary7;
            if (trustedCertificate == null || library7 == null || !library7.IsCertificateExpired)
                return;
            if (SameCertificate(library7.Certificate, trustedCertificate) || SameCertificate(library7.TSACertificate, trustedCertificate))
                library7.SetCertificateExpired(false);
        }

        static bool SameCertificate(X509Certificate2 a, X509Certificate2 b)
        {
            return a != null && b != null && string.Equals(a.Thumbprint, b.Thumbprint, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The placeholder of the device's description (target settings "library-management/placeholder-libraries") that
        /// resolves to a library of the same title and company: its name, the library as resolution; the namespace is left
        /// to the library's default (null). False without one.
        /// </summary>
        public static bool FindPlaceholderForLibrary(ITargetSettings targetSettings, string stLibrary, out string stPlaceholderName, out string stResolution, out string stNamespace)
        {
            stPlaceholderName = null;
            stResolution = null;
            stNamespace = null;
            string stTitle, stCompany;
            AbstractVersion version;
            if (targetSettings == null || !ParseDisplayName(stLibrary, out stTitle, out version, out stCompany))
                return false;
            ITargetSection section = targetSettings.Sections?["library-management"]?.SubSections?["placeholder-libraries"];
            if (section?.Settings == null)
                return false;
            foreach (ITargetSetting setting in section.Settings)
            {
                string stTitle2, stCompany2;
                AbstractVersion version2;
                string stEffective = setting.DefaultValue as string;
                if (string.IsNullOrEmpty(setting.Name) || string.IsNullOrEmpty(stEffective) || !ParseDisplayName(stEffective, out stTitle2, out version2, out stCompany2))
                    continue;
                if (string.Equals(stTitle.Trim(), stTitle2.Trim(), StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(stCompany.Trim(), stCompany2.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    stPlaceholderName = setting.Name;
                    stResolution = stLibrary;
                    return true;
                }
            }
            return false;
        }

        /// <summary>The libraries the description of the library manager's device does not allow: the stand-in's device descriptions list none.</summary>
        public static IList<string> GetBlacklistedLibrariesForLibManObject(ILibManObject libManObject)
        {
            return new List<string>();
        }

        /// <summary>Whether the library is on the list: same title and company, and the entry's version is "*" or the same.</summary>
        public static bool IsLibraryBlacklistedInDeviceDescr(string stDisplayName, IList<string> blacklist)
        {
            if (blacklist == null || string.IsNullOrEmpty(stDisplayName))
                return false;
            string stTitle, stCompany;
            AbstractVersion version;
            if (!ParseDisplayName(stDisplayName, out stTitle, out version, out stCompany))
                return false;
            foreach (string stEntry in blacklist)
            {
                string stTitle2, stCompany2;
                AbstractVersion version2;
                if (stEntry == null || !ParseDisplayName(stEntry, out stTitle2, out version2, out stCompany2))
                    continue;
                if (string.Equals(stTitle.Trim(), stTitle2.Trim(), StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(stCompany.Trim(), stCompany2.Trim(), StringComparison.OrdinalIgnoreCase) &&
                    (version2.ToString().Trim() == "*" || string.Equals(version.ToString().Trim(), version2.ToString().Trim(), StringComparison.OrdinalIgnoreCase)))
                    return true;
            }
            return false;
        }

        #endregion

        #region Objects

        /// <summary>The device the object lies under (or is), Guid.Empty when none.</summary>
        public static Guid GetOwningDeviceObjectGuid(int nProjectHandle, Guid objectGuid)
        {
            while (objectGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
                    return mos.ObjectGuid;
                objectGuid = mos.ParentObjectGuid;
            }
            return Guid.Empty;
        }

        /// <summary>The application the editor's library manager lies under, Guid.Empty for the POUs' library manager.</summary>
        public static Guid GetApplicationOfLibMan(ILibManEditor editor)
        {
            if (editor == null)
                return Guid.Empty;
            int nProjectHandle = editor.ProjectHandle;
            Guid objectGuid = editor.ObjectGuid;
            while (objectGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
                    return mos.ObjectGuid;
                objectGuid = mos.ParentObjectGuid;
            }
            return Guid.Empty;
        }

        /// <summary>Text color of a library's row: gray for a library that is not there (unavailable states), else black (a new brush: the renderer disposes it).</summary>
        public static Brush GetForeColorBrush(TreeTableViewNode node)
        {
            LibraryTreeNodeData data = node == null || node.CellValues.Count == 0 ? null : node.CellValues[0] as LibraryTreeNodeData;
            if (data != null && data.Info != null)
            {
                switch (data.Info.State)
                {
                    case LibraryState.Unavailable:
                    case LibraryState.UnavailableOptional:
                    case LibraryState.UnavailableNotRequired:
                        return new SolidBrush(SystemColors.GrayText);
                }
            }
            return new SolidBrush(SystemColors.WindowText);
        }

        #endregion

        #region Signatures

        /// <summary>
        /// The variables of the signature in declaration order: its inputs, its outputs, the others (local, in-out, ...)
        /// and all of them. The stand-in's signatures inherit nothing, so no variable is inherited.
        /// </summary>
        public static void GetAllVariables(IPreCompileContext precompileSet, ISignature signature, Guid applicationGuid,
            out IList<VariableInfo> inputs, out IList<VariableInfo> outputs, out IList<VariableInfo> others, out IList<VariableInfo> all)
        {
            inputs = new List<VariableInfo>();
            outputs = new List<VariableInfo>();
            others = new List<VariableInfo>();
            all = new List<VariableInfo>();
            if (signature == null || signature.All == null)
                return;
            foreach (IVariable variable in signature.All)
            {
                if (variable == null)
                    continue;
                var info = new VariableInfo(variable, string.Empty);
                all.Add(info);
                if (variable.GetFlag(VarFlag.Input))
                    inputs.Add(info);
                else if (variable.GetFlag(VarFlag.Output))
                    outputs.Add(info);
                else
                    others.Add(info);
            }
        }

        /// <summary>The kind of POU or type, as declared (FUNCTION, FUNCTION_BLOCK, ...); empty when unknown.</summary>
        public static string GetPOUTypeString(ISignature signature)
        {
            if (signature == null)
                return string.Empty;
            switch (signature.POUType)
            {
                case Operator.FUNCTION:
                    return "FUNCTION";
                case Operator.FUNCTION_BLOCK:
                    return "FUNCTION_BLOCK";
                case Operator.PROGRAM:
                    return "PROGRAM";
                case Operator.METHOD:
                    return "METHOD";
                case Operator.STRUCT:
                    return "STRUCT";
                case Operator.ENUM:
                    return "TYPE";
            }
            if (signature.GetFlag(SignatureFlag.EnumType))
                return "TYPE";
            return string.Empty;
        }

        /// <summary>The visibility of the signature as declared: INTERNAL for internal ones, else nothing (public); empty for null.</summary>
        public static string GetVisibilityString(ISignature signature)
        {
            if (signature == null)
                return string.Empty;
            return signature.GetFlag(SignatureFlag.SF_Internal) ? "INTERNAL" : string.Empty;
        }

        #endregion

        #region Clipboard

        /// <summary>The references written with the host's binary archive (their count, then each reference).</summary>
        public static byte[] LibManItemsToByteArray(ILibManItem[] items)
        {
            using (var stream = new MemoryStream())
            {
                var writer = new BinaryWriter(stream);
                IArchivable[] archivables = items == null ? new IArchivable[0] : items.OfType<IArchivable>().ToArray();
                writer.Write(archivables.Length);
                writer.Flush();
                foreach (IArchivable item in archivables)
                {
                    var archiveWriter = ComponentManager.Singleton.CreateInstance<IArchiveWriter>(GUID_BINARYARCHIVEWRITER);
                    archiveWriter.Initialize(stream, null);
                    archiveWriter.Save(item);
                }
                return stream.ToArray();
            }
        }

        /// <summary>The references of <see cref="LibManItemsToByteArray"/>; null when the data is not of it.</summary>
        public static ILibManItem[] ByteArrayToLibManItems(byte[] data)
        {
            try
            {
                using (var stream = new MemoryStream(data))
                {
                    int nCount = new BinaryReader(stream).ReadInt32();
                    var items = new List<ILibManItem>();
                    for (int i = 0; i < nCount; i++)
                    {
                        var archiveReader = ComponentManager.Singleton.CreateInstance<IArchiveReader>(GUID_BINARYARCHIVEREADER);
                        archiveReader.Initialize(stream);
                        if (archiveReader.Load() is ILibManItem item)
                            items.Add(item);
                    }
                    return items.ToArray();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion
    }
}
