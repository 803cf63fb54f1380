using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.ApplicationComposerDeviceDiagnosis
{
    /// <summary>A variable declaration</summary>
    public class VarDecl : IVarDeclaration2
    {
        private string m_stName;
        private string m_stType;
        private VarDeclarationScope m_Scope;

        /// <summary>Instantiate a new vardeclaration</summary>
        /// <param name="stName">name of the variable</param>
        /// <param name="stType">type of the variable (i.e. 'INT')</param>
        /// <param name="scope">scope of the varible (i.e. input, output, static...)</param>
        public VarDecl(string stName, string stType, VarDeclarationScope scope)
        {
            m_stName = stName;
            m_stType = stType;
            m_Scope = scope;
        }

        /// <summary>We don't have pragmas</summary>
        public string[] Pragmas => new List<string>().ToArray();

        /// <summary>Readonly access to the variable scope</summary>
        public VarDeclarationScope Scope => m_Scope;

        /// <summary>Readonly access to the name of the variable</summary>
        public string Name => m_stName;

        /// <summary>Readonly access to the type of the variable</summary>
        public string Type=> m_stType;

        /// <summary>We don't have default values</summary>
        public string InitValue => null;

        /// <summary>We don't have overridden addresses</summary>
        public string Address => null;

        /// <summary>We don't have comments</summary>
        public string Comment => null;

        /// <summary>We don't have flags</summary>
        public VarDeclarationFlags Flags => VarDeclarationFlags.None;
    }
}
