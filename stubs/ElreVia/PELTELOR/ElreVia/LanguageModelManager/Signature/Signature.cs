// Stand-in of the host (IDE core) type Signature: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.LanguageModelManager.Signature
{
    /// <summary>A compiled POU or variable list: its variables; each change of them is told through Changed.</summary>
    public class Signature : _ISignature
    {
        readonly List<_IVariable> m_alVariables = new List<_IVariable>();

        /// <summary>Raised after each change of the variables.</summary>
        public event EventHandler Changed;

        /// <summary>The variables; setting removes the old ones one by one and adds the new ones one by one.</summary>
        public IList<_IVariable> AllVariables
        {
            get { return m_alVariables.AsReadOnly(); }
            set
            {
                while (m_alVariables.Count > 0)
                    RemoveVariableAt(m_alVariables.Count - 1);
                foreach (_IVariable variable in value)
                    InsertVariable(variable, m_alVariables.Count);
            }
        }

        public void InsertVariable(_IVariable variable, int nIndex)
        {
            m_alVariables.Insert(nIndex, variable);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The name of the signature as written.</summary>
        public string OrgName { get; set; } = string.Empty;

        /// <summary>The stand-in's signature carries no flags.</summary>
        public bool GetFlag(PELTELOR.ElreVia.Core.LanguageModel.SignatureFlag flag)
        {
            return false;
        }

        /// <summary>The stand-in's signature carries no attributes.</summary>
        public bool HasAttribute(string stAttribute)
        {
            return false;
        }

        /// <summary>The variable of that id (as a variable of the language model); null when the signature has none.</summary>
        public PELTELOR.ElreVia.Core.LanguageModel.IVariable this[int nId]
        {
            get { return m_alVariables.Find(v => v.Id == nId); }
        }

        /// <summary>A signature of the project itself: no library (empty).</summary>
        public string LibraryPath
        {
            get { return string.Empty; }
        }

        // The members of the language model's signature (the internal interface extends it; added for this build).
        public Guid ObjectGuid { get; set; }

        public Guid ParentObjectGuid { get; set; }

        public Guid MessageGuid { get; set; }

        public PELTELOR.ElreVia.Core.LanguageModel.Operator POUType { get; set; }

        public string Name
        {
            get { return OrgName; }
        }

        public int Id { get; set; }

        public int PrecompileId { get; set; }

        public int ParentSignatureId { get; set; } = -1;

        /// <summary>The stand-in's signature carries no attributes.</summary>
        public string GetAttributeValue(string stAttribute)
        {
            return null;
        }

        public PELTELOR.ElreVia.Core.LanguageModel.IVariable[] All
        {
            get { return m_alVariables.ToArray(); }
        }

        public PELTELOR.ElreVia.Core.LanguageModel.IVariable[] AllInputs
        {
            get { return m_alVariables.FindAll(v => v.GetFlag(PELTELOR.ElreVia.Core.LanguageModel.VarFlag.Input)).ToArray(); }
        }

        public PELTELOR.ElreVia.Core.LanguageModel.IVariable[] Outputs
        {
            get { return m_alVariables.FindAll(v => v.GetFlag(PELTELOR.ElreVia.Core.LanguageModel.VarFlag.Output)).ToArray(); }
        }

        /// <summary>The variable of that name (case-insensitive); null when the signature has none.</summary>
        public PELTELOR.ElreVia.Core.LanguageModel.IVariable this[string stName]
        {
            get { return m_alVariables.Find(v => string.Equals(v.Name, stName, StringComparison.OrdinalIgnoreCase)); }
        }

        /// <summary>A signature of its own: no sub-signatures.</summary>
        public PELTELOR.ElreVia.Core.LanguageModel.ISignature[] SubSignatures
        {
            get { return new PELTELOR.ElreVia.Core.LanguageModel.ISignature[0]; }
        }

        /// <summary>Not laid out in memory by the stand-in: no size, no data location.</summary>
        public int Size
        {
            get { return 0; }
        }

        public int CalleeSize
        {
            get { return 0; }
        }

        public PELTELOR.ElreVia.Core.LanguageModel.IDataLocation FPDataLocation
        {
            get { return null; }
        }

        void RemoveVariableAt(int nIndex)
        {
            m_alVariables.RemoveAt(nIndex);
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
