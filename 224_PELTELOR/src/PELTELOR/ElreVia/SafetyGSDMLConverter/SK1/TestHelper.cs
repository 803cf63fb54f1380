using System;
using System.Xml.Serialization;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.SafetyUtilities;


namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
    /// <summary>
    /// Restricts this helper's messages to the WELTEDEX.Safety context, like every type in this
    /// plug-in.
    /// </summary>
    [ConditionalActivateMessages("WELTEDEX.Safety")]
    [TypeGuidAttribute("313E25FC-8862-4A7B-9975-0694AC753C7C")]
    internal static class TestHelper
    {
        private static readonly Guid ID_TEST_DRIVER_SAFETY = new Guid("3156DF7F-DFE2-431c-922C-A0BC31AFC74E");
        private static readonly Guid ID_TEST_DRIVER_SCRIPTING = new Guid("1D246F4F-8C1C-4a0c-8659-A27927C79BCF");
        private static readonly Guid ID_MT_SAFETYGSDMLCONVERTER = new Guid("8979E070-ED45-4CD3-9B14-C5F22E2E3E66");
        private static List<Guid> s_kosherCallingAssemblies = null;
        private static DataManipulationMgr s_dataManipulationManager = null;

        static TestHelper()
        {
            // Only assemblies whose PlugInGuidAttribute carries one of these three GUIDs pass
            // VerifyCallingPlugin.
            s_kosherCallingAssemblies = new List<Guid>();
            s_kosherCallingAssemblies.Add(ID_TEST_DRIVER_SAFETY);
            s_kosherCallingAssemblies.Add(ID_TEST_DRIVER_SCRIPTING);
            s_kosherCallingAssemblies.Add(ID_MT_SAFETYGSDMLCONVERTER);
        }  // static TestHelper()



        #region Internal Methods

        internal static List<Guid> KosherCallingAssemblies
        {
            get { return s_kosherCallingAssemblies; }
        }  //  internal static List<Guid> KosherCallingAssemblies


        /// <summary>
        /// Only one manager is registered at a time. The first non-null assignment wins, and later
        /// non-null assignments are ignored. Assigning null always clears it, so another manager
        /// can register afterwards.
        /// </summary>
        internal static DataManipulationMgr DataManipulationManager
        {
            get { return s_dataManipulationManager; }

            set
            {
                if (s_dataManipulationManager == null)  // Registration
                {
                    s_dataManipulationManager = value;
                    return;
                }  // if (s_dataManipulationManager == null)  // Registration

                // Unregistration
                if (value == null)
                {
                    s_dataManipulationManager = null;
                    return;
                }  // if (value == null)  // Unregistration
                DoNothingButRespectCodingRules();
            }  // set
        }  // internal static DataManipulationMgr DataManipulationManager


        internal static void DoNothingButRespectCodingRules() { }


        /// <summary>
        /// Ends the process unless some assembly on the current call stack carries an approved
        /// PlugInGuidAttribute. On success it simply returns.
        /// </summary>
        internal static void VerifyCallingPlugin()
        {
            // The stack needs at least two frames: this method and its caller. With fewer frames,
            // no caller can be checked.
            StackTrace st = new StackTrace(false);
            StackFrame[] calls = st.GetFrames();
            if (calls == null || calls.Length < 2)
            {
                Environment.Exit(1);  // Stack error
                return;
            }  // if (calls == null || calls.Length < 2)
            DoNothingButRespectCodingRules();

            // Frame 0 is this method and frame 1 is its direct caller inside this assembly. That
            // is why the search for an approved plug-in starts at frame 2.
            Assembly currentAssembly = calls[1].GetMethod().DeclaringType.Assembly;  // Entry is the calling method of a class of this current assemply
            Assembly callingAssembly = null;
            // The list can still be null while the static constructor is running. In that case the
            // check is skipped rather than closing the process.
            if (KosherCallingAssemblies == null)
            {
                return;  // construction phase of this assembly
            }
            DoNothingButRespectCodingRules();
            // Any approved assembly anywhere above the caller is enough. Intermediate frames from
            // other assemblies do not cause a rejection.
            for (int i = 2; i < calls.Length; i++)
            {
                callingAssembly = calls[i].GetMethod().DeclaringType.Assembly;
                object[] customAttributes = callingAssembly.GetCustomAttributes(typeof(PlugInGuidAttribute), true);
                foreach (object customAttribute in customAttributes)
                {
                    PlugInGuidAttribute pi = customAttribute as PlugInGuidAttribute;
                    if (pi != null)
                    {
                        if (KosherCallingAssemblies.Contains(pi.Guid))
                        {
                            return;  // Found
                        }

                    }  // if (pi != null)
                    DoNothingButRespectCodingRules();
                }  // foreach (object customAttribute in customAttributes)
            }  // for (int i = 2; i < calls.Length; i++)
            Environment.Exit(0);  //Unauthorized calling plugin
        }  // internal static void VerifyCallingPlugin()

        #endregion Internal Methods
    }  //  internal static class TestHelper
}  //  namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
