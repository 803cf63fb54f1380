/*
 * Describes the kinds of CNC program source the editor offers and hands them out through a
 * factory. The shared base class stores each kind's capability flags, allowed compile modes and
 * two icons; two sealed-in-practice kinds (Din66025 and table) each expose one static instance and
 * create their own source objects. The factory returns both kinds, or only the Din66025 kind when
 * the environment reports a table editor suppressor, and offers static helpers for naming compile
 * modes and testing whether a kind supports one.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Utilities;
using System.Drawing;

namespace PELTELOR.ElreVia.CNCEditor
{
    /// <summary>
    /// Immutable description of a program source kind; concrete kinds pass all values once through
    /// the constructor and expose them through read-only properties.
    /// </summary>
    internal abstract class CNCProgramSourceTypeBase
    {
        private String m_stName;
        private CNCCompileMode[] m_compileModes;
        private bool m_bSupportsVars;
        private bool m_bStepSuppression;
        private bool m_bRenumber;
        private bool m_bASCII;
        private Icon m_iconLrg;
        private Icon m_iconSml;

        /// <summary>
        /// Asserts that at least one compile mode is given, then loads both icons immediately, so
        /// icon files are resolved when each singleton is first created.
        /// </summary>
        public CNCProgramSourceTypeBase(String stName, CNCCompileMode[] compileModes, bool bSupportsVars, bool bStepSuppression, bool bRenumber, bool bASCII, String stIconLrg, String stIconSml)
        {
            Trace.Assert(compileModes.Length > 0);
            m_stName = stName;
            m_compileModes = compileModes;
            m_bSupportsVars = bSupportsVars;
            m_bStepSuppression = bStepSuppression;
            m_bRenumber = bRenumber;
            m_bASCII = bASCII;
            m_iconLrg = MiscHelpers.LoadIcon(stIconLrg);
            m_iconSml = MiscHelpers.LoadIcon(stIconSml);
        }

        public String Name { get { return m_stName; } }
        public CNCCompileMode[] CompileModes { get { return m_compileModes; } }
        public bool SupportsIECVariables { get { return m_bSupportsVars; } }
        public bool SupportsStepSuppression { get { return m_bStepSuppression; } }
        public bool SupportsRenumber { get { return m_bRenumber; } }
        public bool SupportsASCIIRepresentation { get { return m_bASCII; } }
        public Icon LargeIcon { get { return m_iconLrg; } }
        public Icon SmallIcon { get { return m_iconSml; } }

        public override string ToString() { return Name; }
    }

    internal class CNCDin66025Type : CNCProgramSourceTypeBase, ICNCProgramSourceType
    {
        /// <summary>
        /// Flag order follows the base constructor: variables, step suppression, renumbering and
        /// ASCII representation are all enabled for this kind.
        /// </summary>
        public CNCDin66025Type()
            : base("Din66025",
                   new CNCCompileMode[] { CNCCompileMode.SMC_OUT_QUEUE, CNCCompileMode.SMC_CNC_REF, CNCCompileMode.FILE },
                   true, true, true, true, 
                   "CNCDin66025ObjectLarge.ico", "CNCDin66025ObjectSmall.ico")
        { }

        public ICNCProgramSource Create() { return new CNCDin66025Object(); }
        public static CNCDin66025Type Singleton { get { return s_singleton; } }
        /// <summary>
        /// Built by the static initializer before the first access to Singleton, so every caller
        /// shares this one instance.
        /// </summary>
        private static CNCDin66025Type s_singleton = new CNCDin66025Type();
    }

    internal class CNCTableType : CNCProgramSourceTypeBase, ICNCProgramSourceType
    {
        /// <summary>
        /// Same three compile modes as Din66025, but every capability flag is off, and the display
        /// name comes from localized strings.
        /// </summary>
        public CNCTableType()
            : base(Strings.Table_SourceTypeName,
                   new CNCCompileMode[] { CNCCompileMode.SMC_OUT_QUEUE, CNCCompileMode.SMC_CNC_REF, CNCCompileMode.FILE },
                   false, false, false, false,
                   "CNCTableObjectLarge.ico", "CNCTableObjectSmall.ico")
        { }

        public ICNCProgramSource Create() { return new CNCTableObject(); }
        public static CNCTableType Singleton { get { return s_singleton; } }
        private static CNCTableType s_singleton = new CNCTableType();
    }

    internal class CNCProgramSourceFactory : ICNCProgramSourceFactory
    {
        public CNCProgramSourceFactory()
        { }

        public ICNCProgramSourceType[] ProgramSourceTypes 
        {
            // When a suppressor exists, a fresh one-element array without the table kind is
            // returned; otherwise the shared static array is returned.
            get 
            {
                if (APEnvironment.ExistsAnyTableEditorSupressor)
                {
                    ICNCProgramSourceType[] res = new ICNCProgramSourceType[]
                        {
                            CNCDin66025Type.Singleton
                        };
                    return res;
                }
                return s_types;
            }
        }

        /// <summary>
        /// Maps a compile mode to its display text; an unlisted value fails a trace check and
        /// yields an empty string.
        /// </summary>
        public static String ToString(CNCCompileMode m)
        {
            switch (m)
            {
                case CNCCompileMode.SMC_OUT_QUEUE: return "SMC_OutQueue";
                case CNCCompileMode.SMC_CNC_REF: return  "SMC_CNC_REF";
                case CNCCompileMode.FILE: return  "File";
            }
            Trace.Fail("Invalid compile mode");
            return "";
        }

        /// <summary>
        /// Linear search of the kind's mode array; for example the table kind with FILE returns
        /// true on the third entry.
        /// </summary>
        public static bool SupportsCompileMode(ICNCProgramSourceType t, CNCCompileMode m)
        {
            foreach (CNCCompileMode mctmp in t.CompileModes)
            {
                if (mctmp == m)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Evaluating this array touches both singletons, so it is initialized only after they
        /// exist.
        /// </summary>
        private static ICNCProgramSourceType[] s_types = new ICNCProgramSourceType[]
            {
                CNCDin66025Type.Singleton,
                CNCTableType.Singleton
            };
    }
}
