/*
 * Provides scope helpers used by online reads. Two IDisposable guards change a control's cursor or
 * enabled state and set it back on Dispose. ExpWatcher creates one monitored online reference per
 * expression through OH.CreateWatch, polls their states, converts the received values to double,
 * and releases every reference on Dispose. OVarRefWrapper does the same for a single reference. OH
 * resolves an expression to a watch, checks login state and converts boxed numbers.
 */
namespace PELTELOR.ElreVia.CNCEditor
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.CNCFBInstance;
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Utilities;

    internal class ControlCursorChanger
        : IDisposable
    {
        private Control m_ctrl;
        private Cursor m_curOrig;

        public ControlCursorChanger(Control ctrl, Cursor cur)
        {
            m_ctrl = ctrl;
            // The original cursor is captured before it is replaced, so Dispose can put it back.
            m_curOrig = m_ctrl.Cursor;
            m_ctrl.Cursor = cur;
        }

        #region IDisposable Members

        public void Dispose()
        {
            m_ctrl.Cursor = m_curOrig;
        }
        #endregion
    }

    internal class ControlDisabler
        : IDisposable
    {
        private Control m_c;

        public ControlDisabler(Control c)
        {
            m_c = c;
            m_c.Enabled = false;
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Sets Enabled to true even if the control was disabled before.
            m_c.Enabled = true;
        }
        #endregion
    }

    internal class ExpWatcher
        : IDisposable
    {
        private Dictionary<string, IOnlineVarRef> m_refs;
        private Guid m_gdApp;

        public ExpWatcher(Guid gdApp)
        {
            m_refs = new Dictionary<string, IOnlineVarRef>();
            m_gdApp = gdApp;
        }

        public void Add(string stExp)
        {
            // Rejecting duplicates keeps exactly one reference per expression, so GetValue and
            // Dispose each see it once.
            if (m_refs.ContainsKey(stExp))
            {
                throw new ArgumentException("Duplicate expression");
            }

            IOnlineVarRef ovr = OH.CreateWatch(m_gdApp, stExp);
            m_refs.Add(stExp, ovr);
            ovr.ResumeMonitoring();
        }

        public bool AllReceived()
        {
            bool bAll = true;
            foreach (IOnlineVarRef ovr in m_refs.Values)
            {
                if (ovr.State == VarRefState.Pending)
                {
                    bAll = false;
                    break;
                }
                if (ovr.State != VarRefState.Valid)
                {
                    string stErr = string.Format(Strings.ErrorExpCannotBeMonitored_1, ovr.Expression);
                    throw new Exception(stErr);
                }
                OH.ToDouble(ovr.Value);
            }
            return bAll;
        }

        public double GetValue(string stExp)
        {
            // An expression that was never added makes the dictionary indexer throw
            // KeyNotFoundException.
            IOnlineVarRef ovr = m_refs[stExp];
            return OH.ToDouble(ovr.Value);
        }

        public void Dispose()
        {
            foreach (IOnlineVarRef ovr in m_refs.Values)
            {
                ovr.Release();
            }
        }
    }

    internal class OVarRefWrapper
        : IDisposable
    {
        private IOnlineVarRef m_ovr;

        public OVarRefWrapper(IOnlineVarRef ovr)
        {
            if (ovr == null)
            {
                throw new ArgumentNullException("OVarRefWrapper");
            }
            m_ovr = ovr;
            m_ovr.ResumeMonitoring();
        }

        public void Dispose()
        {
            m_ovr.Release();
        }

        public VarRefState State
        {
            get
            {
                return m_ovr.State;
            }
        }

        public object Value
        {
            get
            {
                return m_ovr.Value;
            }
        }

        public string Expression
        {
            get
            {
                return m_ovr.Expression.ToString();
            }
        }

        public static OVarRefWrapper Create(Guid gdApp, string stExp)
        {
            return new OVarRefWrapper(OH.CreateWatch(gdApp, stExp));
        }

    }

    internal static class OH
    {
        public static IOnlineVarRef CreateWatch(Guid gdApp, string stExp)
        {
            IVarRef w = APEnvironment.LanguageModelMgr.GetVarReference(gdApp, stExp);
            return APEnvironment.OnlineMgr.CreateWatch(w);
        }

        public static bool IsAppLoggedIn(Guid gdApp)
        {
            // An empty id is treated as having no application.
            if (gdApp == Guid.Empty)
            {
                return false;
            }
            IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(gdApp);
            return app != null && app.IsLoggedIn;
        }

        /// <summary>
        /// Boxed integer and floating types are widened to double; Int64 and UInt64 values above
        /// 2^53 can lose precision. Any type not listed, such as decimal, sbyte, string or null,
        /// throws.
        /// </summary>
        internal static double ToDouble(object v)
        {
            if (v is Byte) return (Byte)v;
            if (v is Int16) return (Int16)v;
            if (v is UInt16) return (UInt16)v;
            if (v is Int32) return (Int32)v;
            if (v is UInt32) return (UInt32)v;
            if (v is Int64) return (Int64)v;
            if (v is UInt64) return (UInt64)v;
            if (v is float) return (float)v;
            if (v is double) return (double)v;
            throw new ArgumentException(Strings.ErrorCannotConvertToDouble);
        }
    }
}
