/*
 * Adapts one generated instance reference declaration for scripts, with its ID and parent ID. When
 * the declaration is a demand, it also gives the demanded description and property list. Otherwise
 * those come back as an empty string and an empty list.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ScriptDriverApplicationComposer
{
    public class ScriptModuleGeneratedInstRef : IScriptModuleGeneratedInstRef
    {
        #region implementation

        private IGenDevInstRefDecl m_Decl;

        #endregion

        #region constructors

        public ScriptModuleGeneratedInstRef(IGenDevInstRefDecl decl)
        {
            m_Decl = decl;
        }

        #endregion

        #region IScriptModuleGeneratedInstRef Members

        public string inst_ref_id
        {
            get 
            {
                return m_Decl.InstRefID;
            }
        }

        /// <summary>
        /// The declaration's null parent ID is given to scripts as an empty string.
        /// </summary>
        public string parent_id
        {
            get 
            {
                if (m_Decl.ParentID == null)
                    return string.Empty;
                else
                    return m_Decl.ParentID;
            }
        }

        /// <summary>
        /// Description exists only on instance-reference demand declarations; other references give
        /// empty.
        /// </summary>
        public string demanded_description
        {
            get
            {
                if (m_Decl is IGenDevInstRefDemandDecl)
                    return (m_Decl as IGenDevInstRefDemandDecl).Desc;
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Always yields a script list, converting the demand's properties or building an empty
        /// list when the declaration is not a demand.
        /// </summary>
        public IList<string> demanded_properties
        {
            get
            {
                if (m_Decl is IGenDevInstRefDemandDecl)
                    return SDH.CreatePythonListOfTpye<string>((m_Decl as IGenDevInstRefDemandDecl).Properties);
                else
                    return SDH.CreatePythonListOfTpye<string>(new List<string>());
            }
        }

        #endregion

        #region IEquatable<IScriptModuleGeneratedInstRef> Members

        /// <summary>
        /// Equality goes by the wrapped declaration; other implementations of the interface are
        /// never equal.
        /// </summary>
        public bool Equals(IScriptModuleGeneratedInstRef other)
        {
            if (!(other is ScriptModuleGeneratedInstRef))
                return false;

            return (other as ScriptModuleGeneratedInstRef).m_Decl.Equals(m_Decl);
        }

        #endregion
    }
}
