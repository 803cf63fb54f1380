/*
 * Adapts one generated device declaration for scripts. It returns its ID and parent ID, with a
 * missing parent as an empty string. When the declaration is a wildcard, it also gives the
 * wildcard type and description, and for a flexible wildcard the maximum device count.
 */
using System;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ScriptDriverApplicationComposer
{
    public class ScriptModuleGeneratedDevice : IScriptModuleGeneratedDevice
    {
        #region implementation

        private IGenDevDeviceDecl m_Decl;

        #endregion

        #region constructors

        public ScriptModuleGeneratedDevice(IGenDevDeviceDecl decl)
        {
            m_Decl = decl;
        }

        #endregion

        #region IScriptModuleGeneratedDevice Members

        public string device_id
        {
            get 
            {
                return m_Decl.DeviceID;
            }
        }

        /// <summary>
        /// A null parent, which is what the declaration stores when there is none, is given to
        /// scripts as an empty string.
        /// </summary>
        public string parent_device_id
        {
            get
            {
                if (m_Decl.ParentDeviceID == null)
                    return string.Empty;
                else
                    return m_Decl.ParentDeviceID;
            }
        }

        /// <summary>
        /// Only wildcard declarations have a type; it is returned as the text of its value, and
        /// plain devices give empty.
        /// </summary>
        public string wildcard_type
        {
            get
            {
                if (m_Decl is IGenDevWildcardDecl)
                    return (m_Decl as IGenDevWildcardDecl).WildcardType.ToString();
                else
                    return string.Empty;
            }
        }

        public string wildcard_description
        {
            get
            {
                // Description is turned into text with ToString, so a null Description on a
                // wildcard declaration would throw here rather than giving empty.
                if (m_Decl is IGenDevWildcardDecl)
                    return (m_Decl as IGenDevWildcardDecl).Description.ToString();
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Only flexible wildcards carry a maximum; every other declaration, wildcard or not,
        /// reports 0.
        /// </summary>
        public int flexible_wildcard_maximum
        {
            get
            {
                if (m_Decl is IGenDevFlexiWildcardDecl)
                    return (m_Decl as IGenDevFlexiWildcardDecl).MaxDevices;
                else
                    return 0;
            }
        }

        #endregion

        #region IEquatable<IScriptModuleGeneratedDevice> Members

        /// <summary>
        /// Compares the wrapped declarations; a different implementation of the interface is never
        /// equal.
        /// </summary>
        public bool Equals(IScriptModuleGeneratedDevice other)
        {
            if (!(other is ScriptModuleGeneratedDevice))
                return false;

            return (other as ScriptModuleGeneratedDevice).m_Decl.Equals(m_Decl);
        }

        #endregion
    }
}
