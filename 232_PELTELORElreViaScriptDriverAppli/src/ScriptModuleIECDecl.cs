/*
 * Adapts an IEC declaration for scripts by its name and a set of kind flags. The flags are read
 * from the bits of its DeclType value. Equality and the hash code both come from the wrapped
 * declaration.
 */
using System;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ScriptDriverApplicationComposer
{    
    public class ScriptModuleIECDecl : IScriptModuleIECDecl
    {
        #region implementation

        private IDecl m_Decl;

        #endregion

        #region constructors

        public ScriptModuleIECDecl(IDecl decl)
        {
            m_Decl = decl;
        }

        #endregion

        #region IScriptModuleIECDecl Members

        public string name
        {
            get 
            {
                return m_Decl.Name;
            }
        }

        /// <summary>
        /// True only when DeclType is exactly zero, meaning no bits are set; any flag below makes
        /// this false.
        /// </summary>
        public bool is_fb
        {
            get 
            {
                return (int)m_Decl.DeclType == 0x00;
            }
        }

        /// <summary>
        /// Each of these getters tests one bit on its own, so several can be true at once; for
        /// DeclType 0x12 is_struct and is_method are true and is_fb is false.
        /// </summary>
        public bool is_interface
        {
            get 
            {
                return ((int)m_Decl.DeclType & 0x01) != 0;
            }
        }

        public bool is_struct
        {
            get 
            {
                return ((int)m_Decl.DeclType & 0x02) != 0;
            }
        }

        public bool is_method
        {
            get 
            {
                return ((int)m_Decl.DeclType & 0x10) != 0;
            }
        }

        public bool is_union
        {
            get
            {
                return ((int)m_Decl.DeclType & 0x04) != 0;
            }
        }

        public bool is_other
        {
            get
            {
                return ((int)m_Decl.DeclType & 0x08) != 0;
            }
        }

        #endregion

        #region IEquatable<IScriptModuleIECDecl> Members

        /// <summary>
        /// Equal only to another ScriptModuleIECDecl whose wrapped declaration is equal.
        /// </summary>
        public bool Equals(IScriptModuleIECDecl other)
        {
            if (other is ScriptModuleIECDecl)
                return m_Decl.Equals((other as ScriptModuleIECDecl).m_Decl);
            else
                return false;
        }

        #endregion

        #region overrides

        public override bool Equals(object obj)
        {
            return obj is IScriptModuleIECDecl && Equals((IScriptModuleIECDecl)obj);
        }

        /// <summary>
        /// Uses the declaration's own hash, which matches Equals comparing the declarations.
        /// </summary>
        public override int GetHashCode()
        {
            return m_Decl.GetHashCode();
        }

        #endregion
    }
}
