/*
 * Adapts one generated device parameter declaration for scripts, together with the target ID under
 * which it was grouped. The connection getters read the declaration as an IGenDevParameter. The
 * add and set getters check for their own subtype and return empty when it does not match.
 */
using System;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ScriptDriverApplicationComposer
{
    public class ScriptModuleGeneratedDeviceParameter : IScriptModuleGeneratedDeviceParameter
    {
        #region implementation

        private IGenDevParameterDecl m_Decl;
        /// <summary>
        /// Key of the generator's parameter dictionary this entry was taken from; it is not part of
        /// the declaration itself.
        /// </summary>
        private string m_TargetID;

        #endregion

        #region constructors

        public ScriptModuleGeneratedDeviceParameter(IGenDevParameterDecl decl, string targetId)
        {
            m_Decl = decl;
            m_TargetID = targetId;
        }

        #endregion

        #region IScriptModuleGeneratedDeviceParameter Members

        public string target_id
        {
            get 
            {
                return m_TargetID;
            }
        }

        public string internal_id
        {
            get 
            {
                return m_Decl.ID;
            }
        }

        public string connected_parameter_id
        {
            get 
            {
                // This and the next two getters cast the declaration to IGenDevParameter, so they
                // throw InvalidCastException for a declaration that does not implement it.
                return ((IGenDevParameter)m_Decl).ParameterID.ToString();
            }
        }

        public string connected_connector_id
        {
            get 
            {                
                // A connector ID without a value gives an empty string; otherwise the text of the
                // contained value is returned.
                if (!((IGenDevParameter)m_Decl).ConnectorID.HasValue)
                    return string.Empty;
                else
                    return ((IGenDevParameter)m_Decl).ConnectorID.ToString();
            }
        }

        public string connected_element_path
        {
            get 
            {
                return ((IGenDevParameter)m_Decl).ElemPath;
            }
        }

        /// <summary>
        /// Name and type exist only on add-parameter declarations; any other kind of parameter
        /// gives empty for both.
        /// </summary>
        public string add_parameter_name
        {
            get
            {
                if (m_Decl is IGenDevAddParameterDecl)
                    return (m_Decl as IGenDevAddParameterDecl).ParameterName;
                else
                    return string.Empty;
            }
        }

        public string add_parameter_type
        {
            get
            {
                if (m_Decl is IGenDevAddParameterDecl)
                    return (m_Decl as IGenDevAddParameterDecl).ParameterType;
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Only set-parameter declarations carry a value; the string is passed on as stored.
        /// </summary>
        public string set_parameter_value
        {
            get
            {
                if (m_Decl is IGenDevSetParameterDecl)
                    return (m_Decl as IGenDevSetParameterDecl).Value;
                else
                    return string.Empty;
            }
        }

        #endregion

        #region IEquatable<IScriptModuleGeneratedDeviceParameter> Members

        /// <summary>
        /// Only the declaration is compared, so two wrappers of the same declaration under
        /// different target IDs count as equal.
        /// </summary>
        public bool Equals(IScriptModuleGeneratedDeviceParameter other)
        {
            if (!(other is ScriptModuleGeneratedDeviceParameter))
                return false;

            return (other as ScriptModuleGeneratedDeviceParameter).m_Decl.Equals(m_Decl);
        }

        #endregion
    }
}
