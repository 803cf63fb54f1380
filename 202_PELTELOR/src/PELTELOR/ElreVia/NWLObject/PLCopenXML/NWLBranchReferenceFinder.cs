/*
 * Walks a box tree and, for each demux node it reaches, files the demux id under the demux's
 * variable id in a dictionary owned by the caller, so all demuxes of one variable share a list.
 * Boxes, assignments, demuxes and parallel nodes hand the walk down to their inputs (a parallel
 * node only to its Input); operands, muxes and terminators end it. The dictionary is filled in
 * place and exposed again through BranchRefs.
 */
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    public class NWLBranchReferenceFinder : IBoxTreeVisitor4
    {
        LDictionary<int, LList<long>> _branchRefs;

        public LDictionary<int, LList<long>> BranchRefs
        {
            get
            {
                return _branchRefs;
            }
        }

        public NWLBranchReferenceFinder(LDictionary<int, LList<long>> branchRefs)
        {
            _branchRefs = branchRefs;
        }

        #region IBoxTreeVisitor Members

        public void VisitOperand(IBoxTreeOperand ibto)
        {
        }

        public void VisitBox(IBoxTreeBox ibtb)
        {
            foreach (IBoxTree it in ibtb.InputItemList)
            {
                if (it != null)
                    it.Visit(this);
            }
        }

        public void VisitAssign(IBoxTreeAssign ibta)
        {
            ibta.RValue.Visit(this);
        }

        public void VisitDemux(IBoxTreeDemux ibtdm)
        {
            // The first demux seen for a variable creates its one-element list; later ones append.
            // Nothing is de-duplicated, so reaching the same demux twice records its id twice.
            if (_branchRefs.ContainsKey(ibtdm.VarId))
                _branchRefs[ibtdm.VarId].Add(ibtdm.Id);
            else
            {
                LList<long> temp = new LList<long>();
                temp.Add(ibtdm.Id);
                _branchRefs.Add(ibtdm.VarId, temp);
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

        #endregion
    }
}
