/*
 * Adapts a module proxy declaration for scripts. It gives the proxy's ID, and its function block
 * declaration as a ScriptModuleIECDecl. Equality and hashing are taken from the wrapped proxy.
 */
using System;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ScriptDriverApplicationComposer
{
    public class ScriptModuleProxy : IScriptModuleProxy
    {
        #region implementation

        private IModuleProxyDecl m_Proxy;

        #endregion

        #region constructors

        public ScriptModuleProxy(IModuleProxyDecl proxy)
        {
            m_Proxy = proxy;
        }

        #endregion

        #region IScriptModuleProxy Members

        public string id
        {
            get
            {
                return m_Proxy.Id;
            }
        }

        /// <summary>
        /// A new wrapper is made on each read; it compares equal to earlier ones because
        /// ScriptModuleIECDecl matches by declaration.
        /// </summary>
        public IScriptModuleIECDecl iec_declaration
        {
            get 
            {
                return new ScriptModuleIECDecl(m_Proxy.FBDecl);
            }
        }

        #endregion

        #region IEquatable<IScriptModuleProxy> Members

        /// <summary>
        /// Only another ScriptModuleProxy can be equal, and only when the wrapped proxies are
        /// equal.
        /// </summary>
        public bool Equals(IScriptModuleProxy other)
        {
            if (other is ScriptModuleProxy)
                return m_Proxy.Equals((other as ScriptModuleProxy).m_Proxy);
            else
                return false;
        }

        #endregion

        #region overrides

        public override bool Equals(object obj)
        {
            return obj is IScriptModuleProxy && Equals((IScriptModuleProxy)obj);
        }

        /// <summary>
        /// Hash of the wrapped proxy, so it agrees with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return m_Proxy.GetHashCode();
        }

        #endregion
    }
}
