using System.Diagnostics.CodeAnalysis;

using CodeBase.Guids;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.VarDeclObject;

namespace CodeBase.Helper
{
    /// <summary>A POU content structure.</summary>
    [SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1201:ElementsMustAppearInTheCorrectOrder", Justification = "TODO: Fix and remove this when possible.")]
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "TODO: Fix and remove this when possible.")]
    public class PouContentStructure
    {
        private string _pouName;
        private string _pouDeclaration;
        private string _pouImplementation;

        /// <summary>Parts of the POU.</summary>
        public enum PouPart
        {
            /// <summary>The POU implementation part.</summary>
            Implementation,

            /// <summary>The POU declaration part.</summary>
            Declaration,

            /// <summary>Both POU parts (implementation and declaration).</summary>
            ImplemDeclar,
        }

        /// <summary>Constructor of class.</summary>
        /// <param name="pouName">Name of POU.</param>
        /// <param name="pouDeclaration">POU declaration.</param>
        /// <param name="pouImplementation">POU implementation.</param>
        public PouContentStructure(
            string pouName,
            string pouDeclaration,
            string pouImplementation)
        {
            // Values are stored as given; null is not rejected, and the POU editors use them as
            // they are.
            PouName = pouName;
            PouDeclaration = pouDeclaration;
            PouImplementation = pouImplementation;
        }

        /// <summary>Gets or sets the POU name.</summary>
        /// <value>The name of the pou.</value>
        public string PouName
        {
            get => _pouName;
            set => _pouName = value;
        }

        /// <summary>Gets or sets the POU implementation.</summary>
        /// <value>The POU implementation.</value>
        public string PouImplementation
        {
            get => _pouImplementation;
            set => _pouImplementation = value;
        }

        /// <summary>Gets or sets the POU declaration.</summary>
        /// <value>The POU declaration.</value>
        public string PouDeclaration
        {
            get => _pouDeclaration;
            set => _pouDeclaration = value;
        }
    }
}
