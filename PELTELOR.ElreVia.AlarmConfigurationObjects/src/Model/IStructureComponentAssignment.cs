// Written for this build: part of 101's own code that was not shipped.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>The value given to one component of the additional parameter structure.</summary>
    public interface IStructureComponentAssignment : ICloneable
    {
        string LValue { get; }

        TypeClass Type { get; }

        bool Mandatory { get; }

        string RValue { get; set; }
    }
}
