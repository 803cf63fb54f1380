// Stand-in half of the host's CFC editor plug-in (type Common): compiled into part 008 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>What the CFC editor's commands and views share.</summary>
    internal static class Common
    {
        /// <summary>The CFC editor that is the active view of the main window, or null.</summary>
        public static CFCEditor FocusedCFCEditor
        {
            get
            {
                IFrame frame = SystemInstances.EngineOrNull?.Frame;
                return frame == null ? null : frame.ActiveView as CFCEditor;
            }
        }

        /// <summary>Whether a CFC object is being edited (in the active view).</summary>
        public static bool IsEditingCFCObject
        {
            get { return FocusedCFCEditor != null; }
        }

        /// <summary>
        /// The signatures of that name visible from the object. The stand-in host has no compiler, so
        /// there are no signatures.
        /// </summary>
        public static IEnumerable<ISignature2> FindSignaturesByName(int nProjectHandle, Guid objectGuid, string stName, bool bIncludeLibraries)
        {
            return new ISignature2[0];
        }

        /// <summary>The signature of the object (null: none, as the stand-in host has no compiler).</summary>
        public static ISignature2 FindSignature(Guid objectGuid, out IPreCompileContext context, bool bIncludeLibraries)
        {
            context = null;
            return null;
        }

        /// <summary>The variables declared in the signature.</summary>
        public static IVariable2[] LMM4_GetAllVariables(ISignature2 signature, bool bIncludeInherited)
        {
            return new IVariable2[0];
        }
    }
}
