// Stand-in of the host (IDE core) type IBuilder: a plain replacement so the parts compile and run; not the real host.
using System.IO;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>
    /// The device description builder (the host's plug-in under its type guid; part 176 holds it): makes a device
    /// description of the repository's format from the strings, files, types, identification, info and modules given to it.
    /// </summary>
    public interface IBuilder
    {
        /// <summary>The prefix of the description's string references (e.g. "local").</summary>
        void SetStringsNamespace(string stNamespace);

        /// <summary>The prefix of the description's own types (a bare type name gets it).</summary>
        void SetTypesNamespace(string stNamespace);

        void SetFilesNamespace(string stNamespace);

        IBuilderDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion);

        /// <summary>A string of the language (its identifier and text), to refer to.</summary>
        IBuilderStringRef AddStringRef(string stLanguage, string stIdentifier, string stValue);

        /// <summary>A file of the language (its kind, e.g. "local", identifier and path), to refer to.</summary>
        IBuilderFileRef AddFileRef(string stLanguage, string stFileRefType, string stIdentifier, string stFileName);

        IBuilderDeviceInfo CreateDeviceInfo(IBuilderStringRef name, IBuilderStringRef description, IBuilderStringRef vendor, string stOrderNumber, IBuilderFileRef image, IBuilderFileRef icon);

        /// <summary>A value of the type (a standard type "std:..." or one of the description's types), to give a default with.</summary>
        IBuilderValueType CreateValueType(string stType);

        /// <summary>A structure type of the description (its name is unique among the description's types).</summary>
        IBuilderStructType AddStructType(string stName);

        /// <summary>An enumeration type of the description on the base type.</summary>
        IBuilderEnumType AddEnumType(string stName, string stBaseType);

        /// <summary>A bit-field type of the description on the base type.</summary>
        IBuilderBitfieldType AddBitfieldType(string stName, string stBaseType);

        /// <summary>A module of the description (listed after the device) under its module id.</summary>
        IBuilderModuleDevice AddModuleDevice(string stModuleId, IBuilderDeviceInfo deviceInfo);

        /// <summary>Writes the description (XML) to the stream.</summary>
        void BuildDeviceDescription(Stream stream);
    }
}
