/*
 * Exposes SFC flag definitions as rows of a tree table. Each FlagNode is a childless, parentless
 * row that reads and writes the FlagDefinition at its index in the model's Provider, and reports
 * edits through the model's RaiseChanged. FlagDefinition maps a Flags value to a variable name and
 * a localized description through parallel static arrays, and leaves Use and Declare to
 * subclasses. FlagsProvider is the abstract source that supplies a count and indexed definitions.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.SFCObject
{
    /// <summary>
    /// Leaf row for one flag. The index points into the model's Provider and is not checked here.
    /// </summary>
    class FlagNode : ITreeTableNode
    {
        protected FlagsTreeModel _model;
        private int _idx = -1;
        public FlagNode(FlagsTreeModel model, int idx)
        {
            _model = model;
            _idx = idx;
        }
        #region ITreeTableNode Members

        public bool HasChildren
        {
            get { return false; }
        }

        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new InvalidOperationException("No children are defined for this kind of node");
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new InvalidOperationException("No children are defined for this kind of node");
        }

        /// <summary>
        /// Only the two boolean columns, Use (0) and Declare (2), can be edited. The variable name
        /// and description come from static tables and stay read-only.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            if (nColumnIndex == 0 || nColumnIndex == 2)
                return true;                
            return false;
        }

        /// <summary>
        /// Column layout is 0 Use, 1 Variable, 2 Declare and 3 Description. Any other index yields
        /// an empty string rather than an error.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    return _model.Provider[_idx].Use;
                case 1:
                    return _model.Provider[_idx].Variable;
                case 2:
                    return _model.Provider[_idx].Declare;
                case 3:
                    return _model.Provider[_idx].Description;
            }
            return string.Empty;
        }

        /// <summary>
        /// For columns 0 and 2 the value must be a boxed bool, or the cast throws
        /// InvalidCastException. Writes to other columns are silently ignored, and only an actual
        /// write raises the change event.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            bool bFired = false;

            switch (nColumnIndex)
            {
                case 0:
                    _model.Provider[_idx].Use = (bool)value;
                    bFired = true;
                    break;
                case 2:
                    _model.Provider[_idx].Declare = (bool)value;
                    bFired = true;
                    break;
            }
            if (bFired)
                _model.RaiseChanged(this);
        }
        #endregion
    }
    public abstract class FlagDefinition
    {
        protected Flags _flag;

        /// <summary>
        /// Indexed by the integer value of a Flags member, as are FLAGS_VARIABLE_TYPE and
        /// FLAGS_DESCRIPTION_ID. All three arrays must keep the same order and the same 17 entries,
        /// because inserting a name into only one of them shifts every later flag.
        /// </summary>
        public static readonly string[] FLAGS_VARIABLE =
        {
            "SFCEnableLimit",
            "SFCInit",
            "SFCReset",
            "SFCQuitError",
            "SFCPause",
            "SFCError",
            "SFCTrans",
            "SFCErrorStep",
            "SFCErrorPOU",
            "SFCCurrentStep",
            "SFCTip",
            "SFCTipMode",
            "MAX",
            "SFCErrorAnalyzation",
            "SFCErrorAnalyzationTable",
            "SFCCurrentSteps",
            "SFCMetaSteps"
        };

        public static readonly string[] FLAGS_VARIABLE_TYPE =
        {
            "BOOL",
            "BOOL",
            "BOOL",
            "BOOL",
            "BOOL",
            "BOOL",
            "BOOL",
            "STRING",
            "STRING",
            "STRING",
            "BOOL",
            "BOOL",
            "FFFFFF",
            "STRING",
            "ARRAY [0..TABLE_UPPER_BOUND] OF ExpressionResult",
            "ARRAY [0..###] OF STRING",
            "BOOL"
        };

        protected static readonly string[] FLAGS_DESCRIPTION_ID =
        {
            "Flag_Description_EnableLimit",
            "Flag_Description_Init",
            "Flag_Description_Reset",
            "Flag_Description_QuitError",
            "Flag_Description_Pause",
            "Flag_Description_Error",
            "Flag_Description_Trans",
            "Flag_Description_ErrorStep",
            "Flag_Description_ErrorPOU",
            "Flag_Description_CurrentStep",
            "Flag_Description_Tip",
            "Flag_Description_TipMode",
            "Flag_Description_MaxFlags",
            "Flag_Description_SFCErrorAnalyzation",
            "Flag_Description_SFCErrorAnalyzationTable",
            "Flag_Description_CurrentSteps",
            "Flag_Description_MetaSteps"
        };

        public FlagDefinition(Flags flag)
        {
            _flag = flag;
        }

        public string Variable
        {
            // For example, a flag whose integer value is 1 reads FLAGS_VARIABLE[1], which is
            // SFCInit.
            get { return FLAGS_VARIABLE[(int)_flag]; }
        }

        public string Description
        {
            // Looks up the localized text through Common.GetString, using the id at the same
            // index, on every read.
            get { return Common.GetString(FLAGS_DESCRIPTION_ID[(int)_flag]); }
        }

        public abstract bool Use
        { get;set;}

        public abstract bool Declare
        { get;set;}
    }

    /// <summary>
    /// Abstract source of flag definitions, which FlagNode reads through the model. Valid indices
    /// run from 0 to Count - 1.
    /// </summary>
    public abstract class FlagsProvider
    {
        public abstract int Count
        {
            get;
        }

        public abstract FlagDefinition this[int idx]
        {
            get;
        }

        public abstract bool GetWriteCopy();
    }
}
