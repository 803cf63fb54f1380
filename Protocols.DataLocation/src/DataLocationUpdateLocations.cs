// Missing code of part 213 (Protocols.DataLocation: the half of DataLocationUpdate that its first half calls), written for
// this build from its caller; not the vendor's own file. Compiled into 213_Protocols.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CodeBase.Mappings;
using CodeBase.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using static Protocols.SystemInstances;

namespace Protocols.DataLocation
{
    public partial class DataLocationUpdate
    {
        private static readonly Regex BitOfAddress = new Regex(@"^%[IQM]X?\d+\.(\d+)$", RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);

        /// <summary>
        /// After code generation of an application: each parameter holding a mapping variable (of the registered binding
        /// types) gets the data location of its variable (size in bits, total size in bits, base type, bit offset), as
        /// the variable resolves (<see cref="MappingVariable"/>); a variable that does not resolve keeps its location.
        /// Every device written is saved once.
        /// </summary>
        private void UpdateDataLocations(Guid applicationGuid)
        {
            IProject project = Engine.Projects.PrimaryProject;
            if (project == null || !ObjectMgr.ExistsObject(project.Handle, applicationGuid))
            {
                return;
            }

            var deviceEditors = new Dictionary<IMetaObjectStub, DeviceEditor>();
            foreach (ReferenceHelper reference in GetReferences(project.Handle, deviceEditors).ToList())
            {
                if (TryGetDataLocation(reference.VariableName, out int sizeInBits, out int totalSizeInBits, out TypeClass baseType, out int bitOffset))
                {
                    reference.SetDataLocation(sizeInBits, totalSizeInBits, baseType, bitOffset);
                }
            }

            foreach (DeviceEditor deviceEditor in deviceEditors.Values)
            {
                deviceEditor.Save(true);
            }
        }

        /// <summary>The location of a variable: a BOOL is one bit (at its bit offset) of its byte; any other type is its size.</summary>
        private static bool TryGetDataLocation(string variableName, out int sizeInBits, out int totalSizeInBits, out TypeClass baseType, out int bitOffset)
        {
            var variable = new MappingVariable { VariableName = variableName };
            sizeInBits = totalSizeInBits = bitOffset = 0;
            baseType = TypeClass.UNKNOWN;
            if (variable.Size <= 0 || !Enum.TryParse(variable.VariableType, true, out baseType))
            {
                return false;
            }

            totalSizeInBits = variable.Size * 8;
            sizeInBits = baseType == TypeClass.BOOL ? 1 : totalSizeInBits;
            Match bit = BitOfAddress.Match(variable.AccessName ?? string.Empty);
            bitOffset = bit.Success ? int.Parse(bit.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture) : 0;
            return true;
        }
    }
}
