// Stand-in of the host (IDE core) signature of a global variable list: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The signature of a global variable list of a compiled application (see <see cref="CompiledApplication.AddVariableList"/>).</summary>
    internal class VariableListSignature : ISignature
    {
        public VariableListSignature(string stName)
        {
            OrgName = stName;
        }

        public Guid ObjectGuid
        {
            get { return Guid.Empty; }
        }

        public string OrgName { get; }

        public Operator POUType
        {
            get { return Operator.GVL; }
        }

        public bool GetFlag(SignatureFlag flag)
        {
            return false;
        }

        public string Name
        {
            get { return OrgName.ToUpperInvariant(); }
        }

        public bool HasAttribute(string stAttribute)
        {
            return false;
        }

        public string GetAttributeValue(string stAttribute)
        {
            return null;
        }

        public string LibraryPath
        {
            get { return null; }
        }

        public Guid ParentObjectGuid
        {
            get { return Guid.Empty; }
        }

        /// <summary>The stand-in numbers no signatures.</summary>
        public int Id
        {
            get { return -1; }
        }

        public int ParentSignatureId
        {
            get { return -1; }
        }

        public ISignature[] SubSignatures
        {
            get { return new ISignature[0]; }
        }

        public Guid MessageGuid
        {
            get { return Guid.Empty; }
        }

        /// <summary>The stand-in keeps the list's variables in the application, by path.</summary>
        public IVariable[] All
        {
            get { return new IVariable[0]; }
        }

        /// <summary>The stand-in keeps the list's variables in the application (see All): no data of its own.</summary>
        public int Size
        {
            get { return 0; }
        }

        public int CalleeSize
        {
            get { return 0; }
        }

        /// <summary>A variable list has no outputs.</summary>
        public IVariable[] Outputs
        {
            get { return new IVariable[0]; }
        }

        /// <summary>The stand-in keeps the list's variables in the application (see All): null.</summary>
        public IVariable this[string stName]
        {
            get { return null; }
        }

        /// <summary>A variable list has no inputs.</summary>
        public IVariable[] AllInputs
        {
            get { return new IVariable[0]; }
        }

        /// <summary>A variable list has no code.</summary>
        public IDataLocation FPDataLocation
        {
            get { return null; }
        }
    }
}
