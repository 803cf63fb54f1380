/*
 * Verifies that every item reached by the checker's traversal has a distinct Id and clears
 * IsCorrect whenever an Id repeats. Items with Id -1 are skipped when IgnoreFreeIDs is set. The
 * implementation object itself is not checked. Initialize must run first, because it creates the
 * list of seen Ids.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// Checks some general aspects of an NWL implementation object.
    /// </summary>
    [TypeGuid("{EEF6A9E6-AC19-4CD9-A857-3AA854BBA421}")]
    internal class GeneralNWLChecker: AbstractNWLChecker
    {
        /// <summary>
        /// The Ids seen so far in the current check; Initialize replaces it with a new list.
        /// </summary>
        private LList<long> _ids;

        public override void Initialize(CheckingOptions options)
        {
            base.Initialize(options);
            _ids = new LList<long>();
        }

        /// <summary>
        /// Example: two items with Id 5 mean the second clears IsCorrect and is not added again;
        /// without IgnoreFreeIDs, two items with Id -1 also count as duplicates.
        /// </summary>
        private void CheckId(INWLItem item)
        {
            if (item.Id == -1 && Options.HasFlag(CheckingOptions.IgnoreFreeIDs))
            {
                return;
            }
            if (_ids.Contains(item.Id))
            {
                this.IsCorrect = false;
                return;
            }
            _ids.Add(item.Id);
        }

        #region IAbstractNWLChecker Members

        protected override void Process(INWLImplementationObject impl)
        {
            //nothing to do;
        }

        protected override void Process(INetwork inw)
        {
            this.CheckId(inw);
        }

        protected override void Process(IBoxTreeTerminator ibtt)
        {
            this.CheckId(ibtt);
        }

        protected override void Process(IBoxTreeDemux ibtdm)
        {
            this.CheckId(ibtdm);
        }

        protected override void Process(IBoxTreeMux ibtm)
        {
            this.CheckId(ibtm);
        }

        protected override void Process(IBoxTreeOperand ibto)
        {
            this.CheckId(ibto);
        }

        protected override void Process(IBoxTreeBox ibtb)
        {
            this.CheckId(ibtb);
        }

        protected override void Process(IBoxTreeAssign ibta)
        {
            this.CheckId(ibta);
        }

        protected override void Process(IILStatement iILStatement)
        {
            this.CheckId(iILStatement);
        }

        protected override void Process(IOperand iop)
        {
            this.CheckId(iop);
        }

        protected override void Process(IBoxTreeParallel ibtp)
        {
            this.CheckId(ibtp);
        }
        #endregion
    }
}
