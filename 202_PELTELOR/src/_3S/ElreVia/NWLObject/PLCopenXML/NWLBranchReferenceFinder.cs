/*
 * Groups demux ids by VarId in the dictionary passed in, which UpdateBranchVarIds then renumbers.
 * Visit acts only on boxes, handing Do to the box's own Visit through a CalledVisitor. Do records
 * each demux it receives and returns false each time.
 */
using PELTELOR.ElreVia.NWLObject;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    #region NWLBranchReferenceFinder
    internal class NWLBranchReferenceFinder : IBoxTreeVisitor, PELTELOR.ElreVia.Utilities.IDoableVisitor<IDiagramItem>
    {
        #region Attributes

        private LDictionary<int, LList<long>> _dictionary;
        #endregion

        #region Constructor

        public NWLBranchReferenceFinder(LDictionary<int, LList<long>> dictionary)
        {
            
            this._dictionary = dictionary;
        }
        #endregion

        #region Methods

        public bool Do(IDiagramItem i, object obj)
        {
            IBoxTreeDemux ibtd = i as IBoxTreeDemux;
            if (ibtd != null)
            {
                // Demuxes on the same variable are collected in one list.
                if (_dictionary.ContainsKey(ibtd.VarId))
                    _dictionary[ibtd.VarId].Add(ibtd.Id);
                else
                    _dictionary.Add(ibtd.VarId, new LList<long>() { ibtd.Id });
            }
            return false;
        }

        public void Visit(IDiagramItem i)
        {
            IBoxTreeBox ibtb = i as IBoxTreeBox;
            if (ibtb != null)
            {
                ibtb.Visit(new CalledVisitor<IDiagramItem>(Do, null));
            }
        }
        #endregion
    }
    #endregion
}
