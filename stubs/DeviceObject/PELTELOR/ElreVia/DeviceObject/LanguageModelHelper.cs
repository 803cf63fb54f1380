// Stand-in half of the host's device object plug-in (type LanguageModelHelper): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Pieces of the I/O language model of the devices.</summary>
    internal static class LanguageModelHelper
    {
        /// <summary>Forgets the diagnosis instances of an earlier build (the stand-in creates none).</summary>
        public static void ClearDiagnosisInstance()
        {
        }

        /// <summary>Adds the module of the provider (and of the providers below it) to moduleList.</summary>
        public static void AddModuleIoLanguageModel(IIoProvider ioProvider, IIoProvider parent, string stFatherInstance, LanguageModelContainer container, IMetaObject application, ref int moduleCounter, bool bCreateAdditionalParams, bool bLogicalDevice, LDictionary<IRequiredLib, IIoProvider> requiredLibs, bool bSkipAdditionalParamsForZeroParams)
        {
            AddModuleIoLanguageModel(ioProvider, stFatherInstance, container, application, ref moduleCounter, bCreateAdditionalParams, requiredLibs, bSkipAdditionalParamsForZeroParams);
        }

        /// <summary>
        /// Adds one moduleList entry (type, flags, parameter count, parameter list, father) for the
        /// provider, then for each provider below it with this entry as father. Text entries are
        /// separated by commas.
        /// </summary>
        public static void AddModuleIoLanguageModel(IIoProvider ioProvider, string stFatherInstance, LanguageModelContainer container, IMetaObject application, ref int moduleCounter, bool bCreateAdditionalParams, LDictionary<IRequiredLib, IIoProvider> requiredLibs, bool bSkipAdditionalParamsForZeroParams)
        {
            int nIndex = moduleCounter;
            int nParameters = ioProvider.ParameterSet.Count;
            string stFather = stFatherInstance ?? "0";
            if (container.lmBuilder != null && container.struinitModules != null)
            {
                ILanguageModelBuilder lmBuilder = container.lmBuilder;
                var assignments = new List<IAssignmentExpression>
                {
                    lmBuilder.CreateAssignmentExpression(null, lmBuilder.CreateVariableExpression(null, "wType"), lmBuilder.CreateLiteralExpression(null, (ulong)ioProvider.TypeId, TypeClass.Word)),
                    lmBuilder.CreateAssignmentExpression(null, lmBuilder.CreateVariableExpression(null, "dwFlags"), lmBuilder.CreateLiteralExpression(null, 0, TypeClass.DWord)),
                    lmBuilder.CreateAssignmentExpression(null, lmBuilder.CreateVariableExpression(null, "dwNumOfParameters"), lmBuilder.CreateLiteralExpression(null, (ulong)nParameters, TypeClass.DWord)),
                    lmBuilder.CreateAssignmentExpression(null, lmBuilder.CreateVariableExpression(null, "pParameterList"), lmBuilder.ParseExpression("0")),
                    lmBuilder.CreateAssignmentExpression(null, lmBuilder.CreateVariableExpression(null, "pFather"), lmBuilder.ParseExpression(stFather))
                };
                container.struinitModules.Add(lmBuilder.CreateStructureInitialisation(null, assignments));
            }
            else
            {
                container.sbModuleList.Append(string.Format("{0}(wType := {1}, dwFlags := 0, dwNumOfParameters := {2}, pParameterList := 0, pFather := {3})\n",
                    nIndex > 0 ? "," : "", ioProvider.TypeId, nParameters, stFather));
            }
            moduleCounter++;
            foreach (IIoProvider child in ioProvider.Children)
                AddModuleIoLanguageModel(child, string.Format("ADR(moduleList[{0}])", nIndex), container, application, ref moduleCounter, bCreateAdditionalParams, requiredLibs, bSkipAdditionalParamsForZeroParams);
        }

        /// <summary>
        /// Adds the libraries the drivers need to the application. The stand-in host has no library
        /// manager, so none is added.
        /// </summary>
        public static void AddLibraries(Guid deviceGuid, LDictionary<IRequiredLib, IIoProvider> requiredLibs, IMetaObject application, LanguageModelContainer container, bool bLogicalDevice, out bool hasConfigLibsAdded, DriverInfo driverInfo, DeviceObject device, bool bIoFbIsInserted, bool bLoadFinished)
        {
            hasConfigLibsAdded = false;
        }

        /// <summary>
        /// Inserts the library into the application. The stand-in host has no library manager, so it
        /// fails and names the library and the version that could not be inserted.
        /// </summary>
        public static bool TryInsertLib(IMetaObject application, string stLibrary, string stVersion, string stVendor, out string prefixErrorString, out string versionErrorString)
        {
            prefixErrorString = stLibrary;
            versionErrorString = stVersion;
            return false;
        }

        /// <summary>A guid derived from the guid and the name: the same for the same input.</summary>
        public static Guid CreateDeterministicGuid(Guid guid, string stName)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] input = new byte[16 + Encoding.UTF8.GetByteCount(stName)];
                guid.ToByteArray().CopyTo(input, 0);
                Encoding.UTF8.GetBytes(stName, 0, stName.Length, input, 16);
                return new Guid(md5.ComputeHash(input));
            }
        }

        /// <summary>
        /// Writes a global variable list: the attribute text, then the declarations in VAR_GLOBAL and
        /// the retain declarations (if any) in VAR_GLOBAL RETAIN.
        /// </summary>
        public static void AddGlobalVarListWithRetains(List<string> declarations, string stRetains, Guid listGuid, string stName, XmlWriter xmlWriter, Guid objectGuid, bool bHidden, string stAttributes, List<List<string>> codeTables)
        {
            var code = new StringBuilder();
            if (bHidden)
                code.Append("{attribute 'hide'}\n");
            code.Append(stAttributes);
            code.Append("\nVAR_GLOBAL\n");
            foreach (string declaration in declarations)
                code.Append(declaration);
            code.Append("\nEND_VAR\n");
            if (!string.IsNullOrEmpty(stRetains))
                code.Append("VAR_GLOBAL RETAIN\n").Append(stRetains).Append("\nEND_VAR\n");
            xmlWriter.WriteStartElement("global-varlist");
            xmlWriter.WriteAttributeString("name", stName);
            xmlWriter.WriteAttributeString("id", listGuid.ToString());
            xmlWriter.WriteAttributeString("object-id", objectGuid.ToString());
            xmlWriter.WriteElementString("declaration", code.ToString());
            xmlWriter.WriteEndElement();
        }
    }
}
