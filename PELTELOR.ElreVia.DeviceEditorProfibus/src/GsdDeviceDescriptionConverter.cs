// Written for this build: part of the PROFIBUS device editor's code that was not shipped with 092 (the pieces of a PROFIBUS device description that the description factories build with).
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using HostDiagType = PELTELOR.ElreVia.DeviceObject.DiagType;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>
    /// The names, ids and builder steps a PROFIBUS device description is made of: the description's namespace, the
    /// device's id and version from its GSD file, the interfaces of DP slaves and modules, the parameters of a connector
    /// (by their definitions) with their attributes, the components and enumeration values of the description's types,
    /// the user parameter type and the default values of the structured parameters, the icon files of modules.
    /// </summary>
    internal static class GsdDeviceDescriptionConverter
    {
        /// <summary>The prefix of the description's own strings, types and files.</summary>
        public const string PREFIX_LOCAL = "local";

        /// <summary>The file id (and key) of the GSD file a description refers to.</summary>
        public const string FILEID_NATIVEDESCRIPTION = "NativeDescription";
        public const string FILEKEY_COMMON_DP = "Profibus.GSD";

        /// <summary>The interface of a DP slave's connector to its master, and its name.</summary>
        public const string INTERFACE_COMMON_DP = "Common.PROFIBUS.DP";
        public const string INTERFACEID_DP = "Interface.ProfibusDP";
        public const string INTERFACENAME_DP = "PROFIBUS DP";

        /// <summary>The name of the interface between a modular slave and its modules.</summary>
        public const string INTERFACEID_DP_MODULE = "Interface.ProfibusDPModule";
        public const string INTERFACENAME_DP_MODULE = "PROFIBUS DP Module";

        const string FILEID_MODULEICON = "ModuleIcon";
        const string FILEID_MODULEICON_FAILSAFE = "ModuleIconFailSafe";

        /// <summary>The device id of a slave: its ident number (four hex digits) and the GSD file's name without its extension, e.g. 0x1234_ABC0815.</summary>
        public static string BuildDeviceId(uint uiIdentNumber, string stFileName, string stModelName)
        {
            string stName = Path.GetFileNameWithoutExtension(stFileName ?? string.Empty);
            if (stName.Length == 0)
                stName = stModelName ?? string.Empty;
            return "0x" + uiIdentNumber.ToString("X4", CultureInfo.InvariantCulture) + "_" + stName;
        }

        /// <summary>The version of a slave's description: its software release, else its revision, else 1.0.</summary>
        public static string BuildVersionString(GsdFile gsdFile)
        {
            if (!string.IsNullOrEmpty(gsdFile.SoftwareRelease))
                return gsdFile.SoftwareRelease;
            if (!string.IsNullOrEmpty(gsdFile.Revision))
                return gsdFile.Revision;
            return "1.0";
        }

        /// <summary>The interface between a slave of the id and version and its modules (only its own modules fit).</summary>
        public static string BuildModuleInterfaceId(string stDeviceId, string stVersion)
        {
            return "Profibus.Module." + stDeviceId + "." + stVersion;
        }

        /// <summary>The name of the user parameter type of the lengths, e.g. TUserPrmData_5_2.</summary>
        public static string BuildUsrPrmDataType(string stBaseName, int nUsrDataLen, int nFDataLen)
        {
            return stBaseName + "_" + nUsrDataLen.ToString(CultureInfo.InvariantCulture) + "_" + nFDataLen.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>A parameter of the connector by its definition, with the default value.</summary>
        public static IBuilderParameter AddParameter(IBuilder builder, IBuilderConnector connector, ParameterDefinition definition, IBuilderValueType defaultValue)
        {
            return AddModuleParameter(builder, connector, definition, definition.Type, defaultValue);
        }

        /// <summary>A parameter of the module's connector by its definition, with the default value.</summary>
        public static IBuilderParameter AddModuleParameter(IBuilder builder, IBuilderConnector connector, ParameterDefinition definition, IBuilderValueType defaultValue)
        {
            return AddModuleParameter(builder, connector, definition, definition.Type, defaultValue);
        }

        /// <summary>A parameter of the connector by its definition, of the type given (e.g. an array of a length known only now).</summary>
        public static IBuilderParameter AddModuleParameter(IBuilder builder, IBuilderConnector connector, ParameterDefinition definition, string stType, IBuilderValueType defaultValue)
        {
            IBuilderStringRef name = builder.AddStringRef(string.Empty, definition.Name, definition.Name);
            return connector.AddHostParameter(definition.Id, stType, name, defaultValue);
        }

        /// <summary>A parameter written to the device on download; read online, the access given offline (read-write when none is given).</summary>
        public static void SetDownloadParameter(IBuilderParameter parameter)
        {
            SetDownloadParameter(parameter, AccessRight.ReadWrite);
        }

        public static void SetDownloadParameter(IBuilderParameter parameter, AccessRight offlineAccess)
        {
            parameter.SetAttributeDownload(true);
            parameter.SetAttributeOnlineAccess(AccessRight.Read);
            parameter.SetAttributeOfflineAccess(offlineAccess);
        }

        /// <summary>A parameter of the configuration only (not written to the device); the access given offline (read-only when none is given), none online.</summary>
        public static void SetNoDownloadParameter(IBuilderParameter parameter)
        {
            SetNoDownloadParameter(parameter, AccessRight.Read);
        }

        public static void SetNoDownloadParameter(IBuilderParameter parameter, AccessRight offlineAccess)
        {
            parameter.SetAttributeDownload(false);
            parameter.SetAttributeOnlineAccess(AccessRight.NoAccess);
            parameter.SetAttributeOfflineAccess(offlineAccess);
        }

        /// <summary>A diagnosis parameter (the diagnosis itself, or the command that acknowledges it), not written on download.</summary>
        public static void SetDiagParameter(IBuilderParameter parameter, DiagType diagType, AccessRight offlineAccess, AccessRight onlineAccess)
        {
            parameter.SetAttributeDownload(false);
            parameter.SetAttributeDiag(diagType == DiagType.Command ? HostDiagType.IsDiagAck : HostDiagType.IsDiag);
            parameter.SetAttributeOfflineAccess(offlineAccess);
            parameter.SetAttributeOnlineAccess(onlineAccess);
        }

        /// <summary>A component of the structure type, of its defined type.</summary>
        public static IBuilderComponent AddComponent(IBuilder builder, IBuilderStructType structType, ComponentDefinition component)
        {
            return AddComponent(builder, structType, component, component.Type);
        }

        /// <summary>A component of the structure type, of the type given.</summary>
        public static IBuilderComponent AddComponent(IBuilder builder, IBuilderStructType structType, ComponentDefinition component, string stType)
        {
            return structType.AddComponent(component.Name, stType, null, VisibleName(builder, component.Name));
        }

        /// <summary>A component (a bit) of the bit-field type with its default value.</summary>
        public static IBuilderComponent AddComponent(IBuilder builder, IBuilderBitfieldType bitfieldType, IBuilderValueType defaultValue, ComponentDefinition component)
        {
            return bitfieldType.AddComponent(component.Name, component.Type, defaultValue, VisibleName(builder, component.Name));
        }

        /// <summary>A value of the enumeration type: its identifier, its value (by its definition) and the text the user sees.</summary>
        public static IBuilderEnum AddEnum(IBuilder builder, IBuilderEnumType enumType, string stIdentifier, EnumValueDefinition value, string stVisibleName)
        {
            IBuilderValueType valueType = builder.CreateValueType(value.Type);
            valueType.SetDefaultValue(value.Value);
            return enumType.AddEnum(stIdentifier, valueType, builder.AddStringRef(string.Empty, stIdentifier, stVisibleName));
        }

        /// <summary>
        /// The default value of the user parameter type of the data's lengths (the user bytes and the F bytes as its two
        /// elements); null when there are no user parameters.
        /// </summary>
        public static IBuilderValueType BuildUsrPrmDataDefault(IBuilder builder, byte[] data, byte[] dataF)
        {
            int nUsrDataLen = data == null ? 0 : data.Length;
            int nFDataLen = dataF == null ? 0 : dataF.Length;
            if (nUsrDataLen == 0 && nFDataLen == 0)
                return null;
            IBuilderValueType value = builder.CreateValueType(BuildUsrPrmDataType(SlavePrmDataComponents.userPrmData.Type, nUsrDataLen, nFDataLen));
            if (nUsrDataLen > 0)
                value.AddElementValue(UsrPrmDataComponents.userParameter.Name, ParameterUtil.ByteArrayToByteString(data));
            if (nFDataLen > 0)
                value.AddElementValue(UsrPrmDataComponents.FParameter.Name, ParameterUtil.ByteArrayToByteString(dataF));
            return value;
        }

        /// <summary>
        /// The default value of the slave's diagnosis: no master yet (master address 255), no status bits, no extended
        /// diagnosis (its length 0 when the diagnosis has one).
        /// </summary>
        public static IBuilderValueType BuildeSlaveDiagDefault(IBuilder builder, int nExtDiagLen)
        {
            IBuilderValueType value = builder.CreateValueType(SlaveParams.SlaveDiag.Type);
            value.AddElementValue(SlaveDiagComponents.Status3.Name, "0");
            value.AddElementValue(SlaveDiagComponents.MasterAddress.Name, "255");
            value.AddElementValue(SlaveDiagComponents.IdentNumberHigh.Name, "0");
            value.AddElementValue(SlaveDiagComponents.IdentNumberLow.Name, "0");
            if (nExtDiagLen > 0)
                value.AddElementValue(SlaveDiagComponents.ExtDiagLen.Name, "0");
            return value;
        }

        /// <summary>Writes the icon to a file of the name in the folder of the plug-in's temporary files; returns its path.</summary>
        public static string CreateDeviceIconFile(Icon icon, string stFileName)
        {
            string stFolder = Path.Combine(Path.GetTempPath(), APEnvironment.Engine.OEMCustomization.ProductPathComponent, "FdtTemporaryFiles");
            Directory.CreateDirectory(stFolder);
            string stPath = Path.Combine(stFolder, stFileName);
            using (FileStream stream = new FileStream(stPath, FileMode.Create, FileAccess.Write))
            {
                if (icon != null)
                    icon.Save(stream);
            }
            return stPath;
        }

        /// <summary>A reference to the icon file (of a fail-safe or a plain module) for the description's files.</summary>
        public static IBuilderFileRef BuildDeviceIcon(IBuilder builder, string stIconPath, bool bSmall, bool bFailSafe)
        {
            return builder.AddFileRef(string.Empty, "local", bFailSafe ? FILEID_MODULEICON_FAILSAFE : FILEID_MODULEICON, Path.GetFileName(stIconPath));
        }

        static IBuilderStringRef VisibleName(IBuilder builder, string stName)
        {
            return builder.AddStringRef(string.Empty, stName, stName);
        }
    }
}
