/*
 * Walks a box tree and strips the parameter names from calls to boxes whose type scans as an
 * identifier, keeping only the EN or ENO entry where the box shows it. Each box is edited in place
 * before its inputs are visited. The walk goes through box inputs, assignment right-hand sides,
 * demux and terminator inputs, and both the input and every subtree of a parallel node; operands
 * and muxes end it.
 */
using System;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    internal class NWLUnnecessaryParameterNamesRemover : IBoxTreeVisitor4
    {
        #region IBoxTreeVisitor Members

        public void VisitDemux(IBoxTreeDemux ibtdm)
        {
            if (ibtdm.Input != null)
                ibtdm.Input.Visit(this);
        }

        public void VisitMux(IBoxTreeMux ibtm)
        {
        }

        public void VisitOperand(IBoxTreeOperand ibto)
        {
        }

        public void VisitBox(IBoxTreeBox ibtb)
        {
            // These flags decide how many leading entries survive: index 0 holds EN or ENO and is
            // kept only when shown.
            bool enVisible = FBD.GetEnByPropertyOrParam(ibtb);
            bool eno = FBD.GetEnoByPropertyOrParam(ibtb);

            IToken token = null;
            // Array access and types whose text does not start with an identifier token keep their
            // parameters untouched.
            if (ibtb.BoxType != null && ibtb.CallType != Operator.Array &&
                    APEnvironment.LanguageModelMgr.CreateScanner(ibtb.BoxType, false, false, false, false).Match(TokenType.Identifier, false, out token) > 0)
            {
                if (ibtb.InputParams != null)
                {
                    // Removes the entry just after the kept prefix until only that prefix is left.
                    // Example: with EN shown and names [EN, IN1, IN2], index 1 is removed twice,
                    // leaving [EN]; with EN hidden all names go.
                    while (ibtb.InputParams.Names.Length > (enVisible ? 1 : 0))
                    {
                        ibtb.InputParams.RemoveParam(enVisible ? 1 : 0);
                    }
                }
                if (ibtb.OutputParams != null)
                {
                    // The unnecessary param names are removed here; the EN/ENO output params need to
                    // be kept (if required) thus index starts at 1, not at 0.
                    while (ibtb.OutputParams.Names.Length > (eno ? 1 : 0))
                    {
                        ibtb.OutputParams.RemoveParam(eno ? 1 : 0);
                    }
                    // Append an empty parameter with an empty name --> should be default path
                    ibtb.OutputParams.AppendParam(string.Empty, string.Empty);
                }
            }

            // A box without an input list ends the walk here, after its own parameters were
            // trimmed.
            if(ibtb.InputItemList == null)
            {
                return;
            }

            foreach (IBoxTree it in ibtb.InputItemList)
            {
                if (it != null)
                {
                    it.Visit(this);
                }
            }
        }

        public void VisitAssign(IBoxTreeAssign ibta)
        {
            if (ibta.RValue != null)
            {
                ibta.RValue.Visit(this);
            }
        }

        #endregion

        #region IBoxTreeVisitor2 Members

        public void Visit(IBoxTreeParallel ibtp)
        {
            if (ibtp == null)
            {
                throw new ArgumentNullException("ibtp");
            }
            if (ibtp.Input != null)
            {
                ibtp.Input.Visit(this);
            }

            // Every branch is walked, so boxes on all parallel paths are trimmed too.
            foreach(IBoxTree tree in ibtp.Trees)
            {
                tree.Visit(this);
            }
        }

        public void Visit(IBoxTreeTerminator ibtt)
        {
            if (ibtt.Input != null)
                ibtt.Input.Visit(this);
        }
        #endregion
    }
}
