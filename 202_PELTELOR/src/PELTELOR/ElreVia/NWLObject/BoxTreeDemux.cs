/*&remove*/using System;
/*&remove*/using System.Collections.Generic;
/*&remove*/using System.Text;
/*&remove*/using System.Diagnostics;
/*&remove*/using System.Runtime.Serialization;
/*&remove*/using PELTELOR.ElreVia.Core;
/*&remove*/using PELTELOR.ElreVia.Core.Objects;
/*&remove*/using PELTELOR.ElreVia.Core.Components;
/*&remove*/using PELTELOR.ElreVia.Core.LanguageModel;
/*&remove*/using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// Represents a demultiplexer node in a box tree. It carries an integer variable id and at most
    /// one input subtree, and passes visitors to their demux handler, so the visitor must implement
    /// IBoxTreeVisitor2. The input can only be replaced through SetInputTree. The debugger display
    /// shows a demux whose input is null as a source.
    /// </summary>
    [DebuggerDisplay("BoxTreeDemux. IsSource = {_ibtInput == null}, VarId = {_varId}, Id = {_id}")]
    [TypeGuid("{B1D55618-017C-4bC5-990A-55C2F27D9D3A}")]
    [StorageVersion("3.4.1.0")]
    internal class BoxTreeDemux : AbstractNWLItem, IBoxTreeDemux
    {
        [DefaultSerialization("VarId")]
        [StorageVersion("3.4.1.0")]
        [DefaultDuplication(DuplicationMethod.No)]
        private int _varId;

        public int VarId
        {
            get { return _varId; }
            set { _varId = value; }
        }

        [DefaultSerialization("Input")]
        [StorageVersion("3.4.1.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private IBoxTree _ibtInput;

        public IBoxTree Input
        {
            get { return _ibtInput; }
        }


        /// <summary>
        /// Flags. Not defined for IBoxTreeDemux, returns a default object.
        /// </summary>
        public IFlags Flags
        {
            // A new default Flags object is built on every read, so changes made to the returned
            // flags are not kept.
            get { return new Flags(); }
        }

        /// <summary>
        /// Visitor Concept
        /// </summary>
        /// <param name="ibtv">Visitor</param>
        public void Visit(IBoxTreeVisitor ibtv)
        {
            (ibtv as IBoxTreeVisitor2).VisitDemux(this);
        }

        public bool IsOperand()
        {
            return false;
        }

        /// <summary>
        /// Clear the id of this NWLItem
        /// </summary>
        public void ClearID()
        {
            this.Visit(new NWLItemVisitor(new NWLItemIdClearer()));
        }

        /// <summary>
        /// The index is ignored because a demux has one input, so any index overwrites it.
        /// </summary>
        public void SetInputTree(int iIndex, IBoxTree ibtTree)
        {
            _ibtInput = ibtTree;
        }    
    }
}
