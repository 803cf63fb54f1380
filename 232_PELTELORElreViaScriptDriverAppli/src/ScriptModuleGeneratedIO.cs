/*
 * Adapts one generated IO declaration for scripts, with its ID and parent ID. When the declaration
 * is a demand, it also gives the demanded description and property list. Every other declaration
 * gives an empty string and an empty list.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ScriptDriverApplicationComposer
{
    public class ScriptModuleGeneratedIO : IScriptModuleGeneratedIO
    {
        #region implementation

        private IGenDevIODecl m_Decl;

        #endregion

        #region constructors

        public ScriptModuleGeneratedIO(IGenDevIODecl decl)
        {
            m_Decl = decl;
        }

        #endregion

        #region IScriptModuleGeneratedIO Members

        public string io_id
        {
            get 
            {
                return m_Decl.IOID;
            }
        }

        /// <summary>
        /// The declaration's null parent ID is turned into an empty string for scripts.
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
        /// Description exists only on demand declarations and is passed on as stored; other IOs
        /// give empty.
        /// </summary>
        public string demanded_description
        {
            get
            {
                if (m_Decl is IGenDevIODemandDecl)
                    return (m_Decl as IGenDevIODemandDecl).Desc;
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Always returns a script list: the demand's properties converted, or a newly built empty
        /// one for non-demand IOs, so scripts can iterate without a None check.
        /// </summary>
        public IList<string> demanded_properties
        {
            get
            {
                if (m_Decl is IGenDevIODemandDecl)
                    return SDH.CreatePythonListOfTpye<string>((m_Decl as IGenDevIODemandDecl).Properties);
                else
                    return SDH.CreatePythonListOfTpye<string>(new List<string>());
            }
        }

        #endregion

        #region IEquatable<IScriptModuleGeneratedIO> Members

        /// <summary>
        /// Equal only to another ScriptModuleGeneratedIO over an equal declaration.
        /// </summary>
        public bool Equals(IScriptModuleGeneratedIO other)
        {
            if (!(other is ScriptModuleGeneratedIO))
                return false;

            return (other as ScriptModuleGeneratedIO).m_Decl.Equals(m_Decl);
        }

        #endregion
    }
}
