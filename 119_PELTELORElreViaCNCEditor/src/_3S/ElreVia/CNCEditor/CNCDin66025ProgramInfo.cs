using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCEditor
{
    /// <summary>
    /// This class provides some information about DIN66025-code that
    /// can be gained while preprocessing the code.
    /// </summary>
    public class CNCDin66025ProgramInfo
    {
        public CNCDin66025ProgramInfo()
        {
            messages = new List<ICNCMessage>();
            usedIECVars = new List<GVarRef>();
            bContainsJumps = false;
            bContains2DElems = false;
            bUsesStepSuppression = false;
            bContainsG56 = false;
            bContainsG75 = false;
            bUsesAxesABC = false;
        }

        /// <summary>
        /// Walks all messages on every call; only ERROR severity counts, so warnings do not block.
        /// </summary>
        public bool ContainsErrors
        {
            get
            {
                foreach (ICNCMessage m in messages)
                {
                    if (m.Severity == CNCMessageSeverity.ERROR)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Messages produced during preprocessing
        /// </summary>
        public IEnumerable<ICNCMessage> messages;
        /// <summary>
        /// Set of all positions of the program that contain expandable
        /// IEC variables.
        /// </summary>
        public IList<GVarRef> usedIECVars;
        /// <summary>
        /// true iff preprocessed program contains a jump (but not in visible 
        /// positions since they have been translated).
        /// </summary>
        public bool bContainsJumps;
        /// <summary>
        /// true iff preprocessed program contains a 2D elem(pure function elements)
        /// </summary>
        public bool bContains2DElems;
        /// <summary>
        /// true iff "step size suppression" is used
        /// </summary>
        public bool bUsesStepSuppression;
        /// <summary>
        /// true iff "G56" is used
        /// </summary>
        public bool bContainsG56;
        /// <summary>
        /// true iff "G75" is used
        /// </summary>
        public bool bContainsG75;
        /// <summary>
        /// true iff "A","B" or "C" are used
        /// </summary>
        public bool bUsesAxesABC;
    }
}
