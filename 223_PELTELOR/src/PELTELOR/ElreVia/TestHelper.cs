/*
 * Guards test hooks by holding one shared DataManipulationMgr and a list of lowercased solution
 * IDs. VerifyCallingPlugin walks the call stack and ends the process unless the code above the
 * hook comes from the hook's own assembly, or from a code base path that names one of those IDs.
 * The static constructor fills the list before any member is used. DataManipulationMgr both
 * registers itself here and calls the check before it passes data to handlers.
 */
namespace PELTELOR.ElreVia
{
  namespace Safety
  {
    namespace GSDConverter
    {
      namespace Test
      {
        using System;
        using System.Collections.Generic;
        using System.Diagnostics;
        using System.Reflection;
        using PELTELOR.ElreVia.Core.Components;

        [ConditionalActivateMessages("AP.Safety")]
        [TypeGuidAttribute("05525F70-4744-4C3B-8D40-DC41A6792829")]
        internal static class TestHelper
        {
          #region Test Solution ID's

          private const string ID_TEST_DRIVER_SAFETY = "3156DF7F-DFE2-431c-922C-A0BC31AFC74E";
          private const string ID_TEST_DRIVER_SCRIPTING = "1D246F4F-8C1C-4a0c-8659-A27927C79BCF";

          /// <summary>
          /// Lowercases the IDs so that the match against a lowercased code base path ignores case.
          /// </summary>
          static TestHelper()
          {
            _kosherCallingAssemblies = new List<string>();
            _kosherCallingAssemblies.Add(ID_TEST_DRIVER_SAFETY.ToLowerInvariant());
            _kosherCallingAssemblies.Add(ID_TEST_DRIVER_SCRIPTING.ToLowerInvariant());
          }

          #endregion Test Solution ID's
          #region PROPERTIES

          internal static List<string> KosherCallingAssemblies
          {
            get
            {
              return _kosherCallingAssemblies;
            }
          }

          internal static DataManipulationMgr DataManipulationManager
          {
            get
            {
              return _dataManipulationManager;
            }
            set
            {
              // Accepts a value only while the field is empty, or null to clear it; a second
              // non-null value is ignored. With A stored, setting B keeps A until null is set
              // first.
              if (_dataManipulationManager == null)
              {
                _dataManipulationManager = value;
              }
              else if (value == null)
              {
                _dataManipulationManager = null;
              }
              else
              {
                DoNothingButRespectCodingRules();
              }
            }
          }

          #endregion PROPERTIES

          #region METHODS

          #region private

          private static List<string> _kosherCallingAssemblies = null;
          private static DataManipulationMgr _dataManipulationManager = null;

          #endregion private
          #region internal

          /// <summary>
          /// This is a method that does nothing, but helps keep the code-cleanliness checks happy.
          /// </summary>
          internal static void DoNothingButRespectCodingRules()
          {
          }

          /// <summary>
          /// Returns normally only when the caller is allowed. Every other outcome ends the process
          /// through Environment.Exit, so the call does not return in those cases.
          /// </summary>
          internal static void VerifyCallingPlugin()
          {
            StackTrace trace = new StackTrace(false);
            StackFrame[] frames = trace.GetFrames();
            // Frame 0 is this method and frame 1 is its caller. With fewer than two frames the
            // process exits with code 1, which also keeps frames[1] below in range.
            if ((frames == null) || (frames.Length < 2))
            {
              System.Environment.Exit(1);
            }
            else
            {
              DoNothingButRespectCodingRules();
            }

            // This is the assembly of the method that asked for the check, such as
            // DataManipulationMgr.
            Assembly currentAssembly = frames[1].GetMethod().DeclaringType.Assembly;
            Assembly callingAssembly = null;
            // Searches from frame 2 upward for the first method outside mscorlib. callingAssembly
            // is reset on each pass, so it stays null when every frame is in mscorlib.
            for (int assyStackLocivator = 2; assyStackLocivator < frames.Length; assyStackLocivator++)
            {
              callingAssembly = frames[assyStackLocivator].GetMethod().DeclaringType.Assembly;
              if (string.Equals(callingAssembly.GetName().Name, "mscorlib", StringComparison.OrdinalIgnoreCase) == false)
              {
                break;
              }
              callingAssembly = null;
            }
            // No caller outside mscorlib was found, so the process exits with code 0.
            if (callingAssembly == null)
            {
              System.Environment.Exit(0);
            }
            else
            {
              DoNothingButRespectCodingRules();
            }

            // A caller from the same assembly as the hook passes without checking the list.
            if (currentAssembly == callingAssembly)
            {
            }
            else
            {
              DoNothingButRespectCodingRules();
              if (KosherCallingAssemblies == null)
              {
              }
              else
              {
                DoNothingButRespectCodingRules();
                foreach (string kosherCallingAssembly in KosherCallingAssemblies)
                {
                  // Passes when the caller's lowercased code base path contains any listed ID as a
                  // substring anywhere in the path.
                  if (callingAssembly.ManifestModule.Assembly.CodeBase.ToLowerInvariant().Contains(kosherCallingAssembly))
                  {
                    return;
                  }
                  else
                  {
                    DoNothingButRespectCodingRules();
                  }
                }
                // No listed ID matched the caller's path, so the process exits with code 0.
                System.Environment.Exit(0);
              }
            }
          }

          #endregion internal
          #endregion METHODS
        }
      }
    }
  }
}
