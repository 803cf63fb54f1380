/*
 * Walks a box tree and, for each demux node it meets, records the node's Id under its VarId in a
 * dictionary supplied by the caller. Each VarId therefore maps to the list of node ids that use
 * it. Boxes recurse into every non-null input, assignments into their right value, and demux and
 * parallel nodes into their input. Operands, muxes and terminators end the walk.
 */
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject
{
    public class NWLBranchReferenceFinder : IBoxTreeVisitor4, IBoxTreeVisitor3, IBoxTreeVisitor2, IBoxTreeVisitor
    {
         LDictionary<Int32, LList<long>> _branchRefs;

        public LDictionary<Int32, LList<long>> BranchRefs
        {
            get { return _branchRefs; }
        }

        /// <summary>
        /// Entries are added to the dictionary passed in here, which BranchRefs returns, so several
        /// walks can add to the same dictionary.
        /// </summary>
        public NWLBranchReferenceFinder(LDictionary<Int32, LList<long>> branchRefs)
        {
            _branchRefs = branchRefs;
        }

        public void VisitOperand(IBoxTreeOperand ibto)
        {

        }

        public void VisitBox(IBoxTreeBox ibtb)
        {
 
            foreach (IBoxTree item in ibtb.InputItemList)
            {
                if(item != null)
                    item.Visit(this);
            }

        }

        public void VisitAssign(IBoxTreeAssign ibta)
        {

            ibta.RValue.Visit(this);

        }

        public void VisitDemux(IBoxTreeDemux ibtdm)
        {
            // A VarId seen before gets this id appended. A new VarId starts a list holding just
            // this id. Ids are not checked for duplicates.
            if (_branchRefs.ContainsKey(ibtdm.VarId))
            {
                //We already know this branch/jump
                _branchRefs[ibtdm.VarId].Add(ibtdm.Id);
            }
            else
            {
                //First time we see this branch/jump
                LList<Int64> llRef = new LList<Int64>();
                llRef.Add(ibtdm.Id);
                _branchRefs.Add(ibtdm.VarId, llRef);
            }

            if (ibtdm.Input != null)
                ibtdm.Input.Visit(this);
        }

        public void VisitMux(IBoxTreeMux ibtm)
        {
            
            
        }

        public void Visit(IBoxTreeTerminator ibtt)
        {
        }

        public void Visit(IBoxTreeParallel ibtp)
        {
            if (ibtp.Input != null)
                ibtp.Input.Visit(this);
        }
    }
}
