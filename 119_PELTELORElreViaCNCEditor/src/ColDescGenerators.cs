/*
 * Column descriptors for a tree-table of geometry elements, each pairing a header string with
 * read, change, editor and renderer logic for one machining parameter. Every DoChange works
 * copy-on-write: it clones the element, edits the clone's Params and returns the clone, so the
 * original element is never modified. Several of them return null instead when the input is
 * rejected or equals the current value. The tool-correction column and the three path-flag columns
 * all edit bits of the same PreProc flag word, so each clears or sets only its own bits and keeps
 * the rest. Editors and renderers are built from the same static string arrays, so a stored index
 * and its label stay aligned.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CNCEditor
{
    // Strings.Table_Col_SProfile
    internal class CDSProfile : ColDescGeoBase, IColDesc
    {
        public CDSProfile() : base(Strings.Table_Col_SProfile, true) { }
        /// <summary>
        /// Overridden to return true, so the column applies to every geometry element whatever its
        /// type.
        /// </summary>
        protected override bool DoIsApplicable(IGeoElem ge)
        { return true; }
        protected override bool DoIsWritable(IGeoElem te, IGeoInfo gi)
        { return true; }
        protected override object DoRead(IGeoElem ge, IGeoInfo gi)
        { return ge.Params.SProfile; }
        protected override IGeoElem DoChange(IGeoElem ge, IGeoInfo gi, object v)
        {
            // The unboxing cast needs v to be a boxed UInt16 exactly; a boxed int or a string
            // would throw InvalidCastException rather than produce null.
            UInt16 sProfile = (UInt16)v;
            // A clone is returned even when the new value equals the current one, unlike the flag
            // columns below.
            IGeoElem ge2 = (IGeoElem)ge.Clone();
            ge2.Params.SProfile = sProfile;
            return ge2;
        }
        public override ITreeTableViewEditor GetEditor()
        { return new SubSetTreeTableViewEditor(s_elems); }
        public override ITreeTableViewRenderer GetRenderer()
        { return new SubSetRenderer(s_elems); }
        /// <summary>
        /// Shared by the editor and the renderer created above, so both see the same entries in the
        /// same order.
        /// </summary>
        static string[] s_elems = new string[] {
			"",
			"", "Z",
			"", "", "", "P", "Q", "U", "V", "W",
		};
    }

    // Strings.Table_Col_HFuns
    internal class CDHFuns : ColDescGeoBase, IColDesc
    {
        public CDHFuns() : base(Strings.Table_Col_HFuns) { }
        /// <summary>
        /// The cell value is a PairH built from both the element and the geo info, not the raw
        /// HFuns list.
        /// </summary>
        protected override object DoRead(IGeoElem ge, IGeoInfo gi)
        { return PairH.Create(ge, gi); }
        protected override IGeoElem DoChange(IGeoElem ge, IGeoInfo gi, object v)
        {
            // Anything other than an IList<HFun> is rejected with null; the list object itself is
            // assigned to the clone's Params.
            if (v is System.Collections.Generic.IList<HFun>)
            {
                System.Collections.Generic.IList<HFun> list = v as System.Collections.Generic.IList<HFun>;
                IGeoElem ge2 = (IGeoElem)ge.Clone();
                ge2.Params.HFuns = list;
                return ge2;
            }
            else
                return null;
        }
        /// <summary>
        /// Returns shared static editor and renderer instances instead of creating new ones per
        /// call.
        /// </summary>
        public override ITreeTableViewEditor GetEditor()
        { return HFunTreeTableViewEditor.HFunEditor; }
        public override ITreeTableViewRenderer GetRenderer()
        { return HFunRenderer.Renderer; }
    }

    // Strings.Table_Col_ToolCorr
    internal class CDToolCorr : ColDescGeoBase, IColDesc
    {
        public CDToolCorr() : base(Strings.Table_Col_ToolCorr, true) { }
        /// <summary>
        /// Maps the flag pair to an index into s_items, with LEFT taking priority: LEFT|RIGHT reads
        /// as 1, RIGHT alone as 2, neither as 0.
        /// </summary>
        protected override object DoRead(IGeoElem ge, IGeoInfo gi)
        {
            if ((ge.Params.PreProc & PreProcState.TOOLCORR_LEFT) != 0)
            { return 1; }
            else if ((ge.Params.PreProc & PreProcState.TOOLCORR_RIGHT) != 0)
            { return 2; }
            else
            { return 0; }
        }
        protected override IGeoElem DoChange(IGeoElem ge, IGeoInfo gi, object v)
        {
            // Any index other than 1 or 2, including 0, leaves newB empty and so means correction
            // off.
            PreProcState newB = 0;
            int newI = (int)v;
            if (newI == 1)
                newB = PreProcState.TOOLCORR_LEFT;
            else if (newI == 2)
                newB = PreProcState.TOOLCORR_RIGHT;
            PreProcState mask = PreProcState.TOOLCORR_LEFT | PreProcState.TOOLCORR_RIGHT;
            // Only the two correction bits are compared, so other PreProc flags such as SMOOTHPATH
            // do not count as a change.
            PreProcState oldB = ge.Params.PreProc & mask;
            if (newB != oldB)
            {
                IGeoElem ge2 = (IGeoElem)ge.Clone();
                // Clears both correction bits first, then ORs in the new one; for example, PreProc
                // LEFT|SMOOTHPATH with v = 2 becomes RIGHT|SMOOTHPATH.
                ge2.Params.PreProc = ge2.Params.PreProc & ~mask;
                ge2.Params.PreProc |= newB;
                return ge2;
            }
            else
                return null;
        }
        public override ITreeTableViewEditor GetEditor()
        { return new FixedChoiceTreeTableViewEditor(s_items); }
        public override ITreeTableViewRenderer GetRenderer()
        { return new ElemFixedChoiceRenderer(s_items); }
        /// <summary>
        /// The order fixes the index mapping used by DoRead and DoChange: 0 off, 1 left, 2 right.
        /// </summary>
        static string[] s_items = new string[] {
			Strings.Table_Col_ToolCorr_Off,
			Strings.Table_Col_ToolCorr_Left,
			Strings.Table_Col_ToolCorr_Right
		};
    }

    // Strings.Table_Col_SmoothPath
    internal class CDSmoothPath : ColDescGeoBase, IColDesc
    {
        public CDSmoothPath() : base(Strings.Table_Col_SmoothPath, true) { }
        /// <summary>
        /// Returned as a bool so the checkbox renderer can show it directly.
        /// </summary>
        protected override object DoRead(IGeoElem ge, IGeoInfo gi)
        { return (ge.Params.PreProc & PreProcState.SMOOTHPATH) != 0; }
        protected override IGeoElem DoChange(IGeoElem ge, IGeoInfo gi, object v)
        {
            bool oldV = (ge.Params.PreProc & PreProcState.SMOOTHPATH) != 0;
            // Non-bool input, or a value equal to the current flag, yields null, so re-checking
            // the same state produces no new element.
            if (v is bool && (bool)v != oldV)
            {
                bool newV = (bool)v;
                IGeoElem ge2 = (IGeoElem)ge.Clone();
                // Sets or clears only SMOOTHPATH; all other PreProc bits keep their values.
                if (newV)
                    ge2.Params.PreProc |= PreProcState.SMOOTHPATH;
                else
                    ge2.Params.PreProc &= ~PreProcState.SMOOTHPATH;
                return ge2;
            }
            else return null;
        }
        public override ITreeTableViewEditor GetEditor()
        { return CheckBoxTreeTableViewEditor.CheckBox; }
        public override ITreeTableViewRenderer GetRenderer()
        { return CheckBoxTreeTableViewRenderer.CheckBox; }
    }

    // Strings.Table_Col_RoundPath
    internal class CDRoundPath : ColDescGeoBase, IColDesc
    {
        public CDRoundPath() : base(Strings.Table_Col_RoundPath, true) { }
        protected override object DoRead(IGeoElem ge, IGeoInfo gi)
        { return (ge.Params.PreProc & PreProcState.ROUNDPATH) != 0; }
        /// <summary>
        /// Same pattern as the smooth-path column, applied only to the ROUNDPATH bit; a non-bool or
        /// unchanged value returns null.
        /// </summary>
        protected override IGeoElem DoChange(IGeoElem ge, IGeoInfo gi, object v)
        {
            bool oldV = (ge.Params.PreProc & PreProcState.ROUNDPATH) != 0;
            if (v is bool && (bool)v != oldV)
            {
                bool newV = (bool)v;
                IGeoElem ge2 = (IGeoElem)ge.Clone();
                if (newV)
                    ge2.Params.PreProc |= PreProcState.ROUNDPATH;
                else
                    ge2.Params.PreProc &= ~PreProcState.ROUNDPATH;
                return ge2;
            }
            else
                return null;
        }
        public override ITreeTableViewEditor GetEditor()
        { return CheckBoxTreeTableViewEditor.CheckBox; }
        public override ITreeTableViewRenderer GetRenderer()
        { return CheckBoxTreeTableViewRenderer.CheckBox; }
    }

    // Strings.Table_Col_AvoidLoop
    internal class CDAvoidLoop : ColDescGeoBase, IColDesc
    {
        public CDAvoidLoop() : base(Strings.Table_Col_AvoidLoop, true) { }
        protected override object DoRead(IGeoElem ge, IGeoInfo gi)
        { return (ge.Params.PreProc & PreProcState.AVOIDLOOP) != 0; }
        /// <summary>
        /// Same pattern again for the AVOIDLOOP bit, leaving the other PreProc flags untouched.
        /// </summary>
        protected override IGeoElem DoChange(IGeoElem ge, IGeoInfo gi, object v)
        {
            bool oldV = (ge.Params.PreProc & PreProcState.AVOIDLOOP) != 0;
            if (v is bool && (bool)v != oldV)
            {
                bool newV = (bool)v;
                IGeoElem ge2 = (IGeoElem)ge.Clone();
                if (newV)
                    ge2.Params.PreProc |= PreProcState.AVOIDLOOP;
                else
                    ge2.Params.PreProc &= ~PreProcState.AVOIDLOOP;
                return ge2;
            }
            else return null;
        }
        public override ITreeTableViewEditor GetEditor()
        { return CheckBoxTreeTableViewEditor.CheckBox; }
        public override ITreeTableViewRenderer GetRenderer()
        { return CheckBoxTreeTableViewRenderer.CheckBox; }
    }
}
