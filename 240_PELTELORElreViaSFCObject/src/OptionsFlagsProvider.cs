/*
 * Keeps edits to compiler option flags and library build options in memory until Flush writes them
 * through OptionsHelper. Each property returns its own pending value once one has been assigned,
 * and otherwise reads the current OptionsHelper value on every get. Flush writes only the modified
 * values and then clears the modified markers, so the getters fall back to OptionsHelper again.
 * OptionsFlagsProvider.Flush does this for every flag in its list.
 */
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SFCObject
{
    public class OptionFlagDefinition : FlagDefinition
    {
        public OptionFlagDefinition(Flags flag)
            : base(flag)
        { 
        }

        //=== bUse ===================================================================

        private bool _bUse;
        /// <summary>
        /// Set by any assignment, even one that repeats the current value, and cleared only by
        /// Flush.
        /// </summary>
        private bool _bUseModified;

        //=== bDeclare ===============================================================

        private bool _bDeclare;
        private bool _bDeclareModified;

        //=== bUse ===================================================================

        public override bool Use
        {
            get 
            {
                if (_bUseModified)
                    return _bUse;
                // Read anew on each get while no value is pending, so changes made elsewhere
                // through OptionsHelper show up here.
                return OptionsHelper.GetFlagUse(_flag); 
            }
            set 
            {
                _bUse = value;
                _bUseModified = true; 
            }
        }

        //=== bDeclare ===============================================================

        public override bool Declare
        {
            get 
            {
                if (_bDeclareModified)
                    return _bDeclare;
                return OptionsHelper.GetFlagDeclare(_flag); 
            }
            set 
            {
                _bDeclare = value;
                _bDeclareModified = true; 
            }
        }
        
        //============================================================================

        public void Flush()
        {
            // Only touched settings are written, so an untouched Declare keeps whatever
            // OptionsHelper holds.
            if (_bUseModified)
                OptionsHelper.SetFlagUse(_flag, _bUse);
            if (_bDeclareModified)
                OptionsHelper.SetFlagDeclare(_flag, _bDeclare);

            // Cleared after writing so that later gets read the stored value.
            _bUseModified = false;
            _bDeclareModified = false;
        }
    }

    internal class OptionsFlagsProvider : FlagsProvider
    {
        /// <summary>
        /// Position in this list is the index exposed by the indexer, so the order of the Add calls
        /// below defines each flag's index.
        /// </summary>
        private LList<OptionFlagDefinition> _flags; 
        
        public OptionsFlagsProvider()
        {
            _flags = new LList<OptionFlagDefinition>();
            _flags.Add(new OptionFlagDefinition(Flags.bAssignCalls));
            _flags.Add(new OptionFlagDefinition(Flags.bAssignOutputs));
            _flags.Add(new OptionFlagDefinition(Flags.bCalcActionTableAlways));
            _flags.Add(new OptionFlagDefinition(Flags.bCheckActionQualifierStored));
            _flags.Add(new OptionFlagDefinition(Flags.bCheckRetainStepFlag));
            _flags.Add(new OptionFlagDefinition(Flags.bCheckSFCInclude));
            _flags.Add(new OptionFlagDefinition(Flags.bFormalParaList));
            _flags.Add(new OptionFlagDefinition(Flags.bLibraryAttributes));
            _flags.Add(new OptionFlagDefinition(Flags.bManualUpdate));
            _flags.Add(new OptionFlagDefinition(Flags.bOptimize));
            _flags.Add(new OptionFlagDefinition(Flags.bPragmaAttributes));
            _flags.Add(new OptionFlagDefinition(Flags.bUseFlags));

            // The conditional flags sit before bUseSignalCoverage and shift its index: 12 when the
            // analyzation feature is off, 14 when it is on. The total count ranges from 13 to 16.
            if (Common.UseAnalyzationFeature)
            {
                _flags.Add(new OptionFlagDefinition(Flags.bUsePreviousAssociation));
                _flags.Add(new OptionFlagDefinition(Flags.bUseActionAssociation));
            }
            _flags.Add(new OptionFlagDefinition(Flags.bUseSignalCoverage));

            // bUseMetaSteps comes last and exists only when the meta steps feature is enabled, at
            // index 13 or 15 depending on the analyzation feature.
            if (Common.MetaStepsFeatureEnabled())
            {
                _flags.Add(new OptionFlagDefinition(Flags.bUseMetaSteps));
            }
        }

        public override int Count
        {
            get { return _flags.Count; }
        }

        public override FlagDefinition this[int idx]
        {
            get { return _flags[idx]; }
        }

        public override bool GetWriteCopy()
        {
            return true;
        }

        /// <summary>
        /// Each definition writes only its own pending changes.
        /// </summary>
        public void Flush()
        {
            foreach (OptionFlagDefinition flag in _flags)
            {
                flag.Flush();
            }
        }
    }

    /// <summary>
    /// Uses the same pending-value pattern as OptionFlagDefinition for five library and calculation
    /// settings.
    /// </summary>
    public class OptionsBuildOptionsProvider : BuildOptionsProvider
    {
        //=== library title ==========================================================

        private string _stLibTitle;

        public override string LibTitle
        {
            get 
            {
                // Falls back to OptionsHelper until a value is assigned; assigning null still
                // counts as a pending change, so null is then returned and later written.
                if (_bLibTitleModified)
                    return _stLibTitle;
                return OptionsHelper.LibraryTitle; 
            }
            set 
            {
                _bLibTitleModified = true;
                _stLibTitle = value; 
            }
        }

        private bool _bLibTitleModified;

        //=== library company ========================================================

        private string _stLibCompany;

        public override string LibCompany
        {
            get 
            {
                if (_bLibCompanyModified)
                    return _stLibCompany;
                return OptionsHelper.LibraryCompany; 
            }
            set 
            {
                _bLibCompanyModified = true;
                _stLibCompany = value; 
            }
        }

        private bool _bLibCompanyModified;

        //=== library version ========================================================

        private string _stLibVersion;

        public override string LibVersion
        {
            get 
            {
                if (_bLibVersionModified)
                    return _stLibVersion;
                return OptionsHelper.LibraryVersion; 
            }
            set 
            {
                _bLibVersionModified = true;
                _stLibVersion = value; 
            }
        }

        private bool _bLibVersionModified;

        //=== library namespace ======================================================

        private string _stLibNamespace;

        public override string LibNamespace
        {
            get 
            {
                if (_bLibNamespaceModified)
                    return _stLibNamespace;
                return OptionsHelper.LibraryNamespace; 
            }
            set 
            {
                _bLibNamespaceModified = true;
                _stLibNamespace = value; 
            }
        }

        private bool _bLibNamespaceModified;

        //=== calc active trans only =================================================

        private bool _bCalcActiveTransOnly;

        public override bool CalcActiveTransOnly
        {
            get 
            {
                if (_bCalcActiveTransOnlyModified)
                    return _bCalcActiveTransOnly;
                return OptionsHelper.CalcActiveTransOnly; 
            }
            set 
            {
                _bCalcActiveTransOnlyModified = true;
                _bCalcActiveTransOnly = value; 
            }
        }

        private bool _bCalcActiveTransOnlyModified;

        //============================================================================

        public void Flush()
        {
            // Writes only the settings assigned since the last Flush, so untouched ones keep the
            // values set elsewhere.
            if (_bLibTitleModified)
                OptionsHelper.LibraryTitle = _stLibTitle;
            if (_bLibCompanyModified)
                OptionsHelper.LibraryCompany = _stLibCompany;
            if (_bLibVersionModified)
                OptionsHelper.LibraryVersion = _stLibVersion;
            if (_bLibNamespaceModified)
                OptionsHelper.LibraryNamespace = _stLibNamespace;
            if (_bCalcActiveTransOnlyModified)
                OptionsHelper.CalcActiveTransOnly = _bCalcActiveTransOnly;

            // Reset only after all writes; if an OptionsHelper setter throws, the markers stay set
            // and the pending values remain.
            _bLibTitleModified = false;
            _bLibCompanyModified = false;
            _bLibVersionModified = false;
            _bLibNamespaceModified = false;
            _bCalcActiveTransOnlyModified = false;
        }
    }  
}
