using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ObjectsAddIn;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    /// <summary>
    /// Immutable declaration of one sequence-editor step kind; every value is fixed by the
    /// constructor and only read back through the interface members.
    /// </summary>
    internal class ModuleStepDecl : IModuleStepDecl, IExtensionDecl
    {
        bool m_bIsBranch;
        bool m_bIsParallel;
        bool m_bIsStep;
        bool m_bIsRoot;
        IList<string> m_VisibleParam;
        IList<string> m_VisibleRefs;
        IList<string> m_VisibleIOs;
        IList<string> m_VisibleJumpRefs;
        IList<string> m_AColorCon;
        IList<string> m_BColorCon;
        string m_sOnlineActExpr = string.Empty;
        string m_sOnlineBrkExpr = string.Empty;
        string m_sOnlineBrkActExpr = string.Empty;
        IList<string> m_OnlineWatchVars;

        /// <summary>
        /// The four flags are stored independently, so nothing here stops several of them, or none,
        /// from being true at once. The lists are kept by reference, not copied, so later changes
        /// to a caller's list show through the properties.
        /// </summary>
        public ModuleStepDecl(bool bB, bool bP, bool bS, bool bR, 
            IList<string> ParList, IList<string> RefList, IList<string> IOList, IList<string> JumpRefList,
            IList<string> AColorConList, IList<string> BColorConList,
            string OnlActExpr, string OnlBrkExpr, string OnlBrkActExpr,
            IList<string> onlineWatchVars)
        {
            m_bIsBranch = bB;
            m_bIsParallel = bP;
            m_bIsStep = bS;
            m_bIsRoot = bR;
            m_VisibleParam = ParList;
            m_VisibleRefs = RefList;
            m_VisibleIOs = IOList;
            m_VisibleJumpRefs = JumpRefList;
            m_AColorCon = AColorConList;
            m_BColorCon = BColorConList;

            // A null argument replaces the string.Empty initializers on the fields, so these
            // properties can return null.
            m_sOnlineActExpr = OnlActExpr;
            m_sOnlineBrkExpr = OnlBrkExpr;
            m_sOnlineBrkActExpr = OnlBrkActExpr;
            m_OnlineWatchVars = onlineWatchVars;
        }

        #region IModuleStepDecl members

        /// <summary>
        /// Returns the ID of the ModuleStepDecl
        /// </summary>
        public string Id
        {
            // Every instance reports the same creator-wide ID, so Id does not tell two
            // declarations apart.
            get { return ModuleStepDeclCreator.ID; }
        }

        /// <summary>
        /// True: if module (instance of ModuleStepDecl) represents a branch
        /// </summary>
        public bool IsBranch
        {
            get { return m_bIsBranch; }
        }

        /// <summary>
        /// True: if module (instance of ModuleStepDecl) represents a parallel step
        /// </summary>
        public bool IsParallel
        {
            get { return m_bIsParallel; }
        }

        /// <summary>
        /// True: if module (instance of ModuleStepDecl) represents a step
        /// </summary>
        public bool IsStep
        {
            get { return m_bIsStep; }
        }

        /// <summary>
        /// True: if module (instance of ModuleStepDecl) represents the root step
        /// </summary>
        public bool IsRoot
        {
            get { return m_bIsRoot; }
        }

        /// <summary>
        /// The visible parameters on the module
        /// </summary>
        public IList<string> VisibleParams
        { get { return m_VisibleParam; } }

        /// <summary>
        /// The visible references on the module
        /// </summary>
        public IList<string> VisibleRefs
        { get { return m_VisibleRefs; } }

        /// <summary>
        /// The visible IO-Mappings on the module
        /// </summary>
        public IList<string> VisibleIOs
        { get { return m_VisibleIOs; } }

        public IList<string> VisibleJumpRefs
        { get { return m_VisibleJumpRefs; } }

        /// <summary>
        /// AConnectionColor and BConnectionColor are the lists passed as AColorConList and
        /// BColorConList, returned unchanged.
        /// </summary>
        public IList<string> AConnectionColor
        { get { return m_AColorCon; } }

        public IList<string> BConnectionColor
        { get { return m_BColorCon; } }

        public string OnlineActiveExpr
        {
            get { return m_sOnlineActExpr; }
        }

        public string OnlineBreakpointExpr
        {
            get { return m_sOnlineBrkExpr; }
        }

        /// <summary>
        /// Kept separate from OnlineBreakpointExpr; the two values come from different constructor
        /// arguments.
        /// </summary>
        public string OnlineBreakpointActiveExpr
        {
            get { return m_sOnlineBrkActExpr; }
        }

        /// <summary>
        /// Returns the same list instance that was passed to the constructor; null if null was
        /// passed.
        /// </summary>
        public IList<string> OnlineWatchVariables
        {
            get { return m_OnlineWatchVars; }
        }
        #endregion
    }
}
