// Missing vendor code (ALDARIO.Combivis.Utilities), written for part 107: the contract of the IEC code generator.
using System;
using ALDARIO.ParameterModel.ViewModel.Parameter;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUObject;

namespace ALDARIO.Combivis.Utilities
{
    /// <summary>
    /// Generates IEC (ST) code into the primary project: POUs with a given declaration and
    /// implementation text, and functions that turn a parameter's raw value into its plain text or
    /// its normalized value. Created by type guid (ALDARIOCommonConstants.GUID_KEBIECCodeGenerator).
    /// </summary>
    public interface IKEBIECCodeGenerator
    {
        /// <summary>A new POU (not yet in a project) with the declaration and ST implementation text.</summary>
        IPOUObject CreateSTCodePOUObject(string varDeclPart, string implementationPart);

        /// <summary>Adds a function named <paramref name="functionName"/> that gives the plain text of a value of the parameter.</summary>
        IPOUObject AddPlaintextFunctionToProject(IXML_ParameterBaseViewModel para, string functionName);

        /// <summary>Adds a function named <paramref name="functionName"/> that gives the normalized value (with unit) of the parameter.</summary>
        IPOUObject AddNormFunctionToProject(IXML_ParameterBaseViewModel para, string functionName);

        /// <summary>Adds the object under the parent (Guid.Empty: top level) of the primary project and opens its editor.</summary>
        IMetaObjectStub AddObjectToProject(IObject obj, string objectName, Guid parentObjectGuid);
    }
}
