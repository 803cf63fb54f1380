// Stand-in half of the host's device object plug-in (type ConnectorMapList): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// The I/O mappings collected from the devices (declarations of the mapped variables and of
    /// their force variables).
    /// </summary>
    internal class ConnectorMapList
    {
        readonly List<string> _mappedDeclarations = new List<string>();
        readonly List<string> _forceDeclarations = new List<string>();

        /// <summary>Adds the mapped declarations to the sequence (structured model).</summary>
        public void GetMappedVariableDeclarations(ISequenceStatement sequence, ILanguageModelBuilder3 lmBuilder, LDictionary<Guid, string> globalNamespaceMapping, IApplicationObject application, ISequenceStatement projectModuleListSequence, IDriverInfo4 driverInfo)
        {
            foreach (string declaration in _mappedDeclarations)
                sequence.AddStatement(lmBuilder.ParseSTSnippet(declaration));
        }

        /// <summary>The mapped declarations as code, with the attribute text and the definition code they need.</summary>
        public List<string> GetMappedVariableDeclarations(IApplicationObject application, out string stAttributes, out string stDefinitionCode, bool bHidden)
        {
            stAttributes = string.Empty;
            stDefinitionCode = string.Empty;
            return new List<string>(_mappedDeclarations);
        }

        public List<string> GetForceVariableDeclarations(ref int nForcedVariables)
        {
            nForcedVariables = _forceDeclarations.Count;
            return new List<string>(_forceDeclarations);
        }
    }
}
