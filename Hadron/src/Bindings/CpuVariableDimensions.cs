// The part's own missing code (Hadron.Bindings), written for this build for the CPU alarm and engineering bindings that
// 166's program update loads; not the vendor's own file. Compiled into 166_Hadron.
using System;
using System.Collections.Generic;
using CodeObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace Hadron.Bindings
{
    /// <summary>The array dimensions of a variable of the application that holds a device, as the language model knows it.</summary>
    internal static class CpuVariableDimensions
    {
        private static readonly IArrayDimension[] None = new IArrayDimension[0];

        /// <summary>The dimensions of the variable (none for a scalar, an empty name or a variable the model does not know).</summary>
        public static IList<IArrayDimension> Of(IMetaObject device, string variableName)
        {
            if (device == null || string.IsNullOrEmpty(variableName))
            {
                return None;
            }
            IMetaObjectStub application = Stubber.ToStub(device.ProjectHandle, device.ObjectGuid).GetApplicationFrom();
            if (application == null)
            {
                return None;
            }
            var languageModel = ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
            IPreCompileContext context = languageModel.GetPrecompileContext(application.ObjectGuid);
            IIdentifierInfo[] infos = context?.GetIdentifierInfo(application.ObjectGuid, variableName);
            if (infos == null || infos.Length == 0 || !(infos[0]?.Type is IArrayType arrayType))
            {
                return None;
            }
            return arrayType.Dimensions;
        }
    }
}
