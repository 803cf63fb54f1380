/*&remove*/using System;
/*&remove*/using System.Collections.Generic;
/*&remove*/using System.Text;
/*&remove*/using PELTELOR.ElreVia.Core;
/*&remove*/using PELTELOR.ElreVia.Core.LanguageModel;
/*&remove*/using PELTELOR.ElreVia.Utilities;
/*&remove*/using System.Diagnostics;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// Walks a box tree as a visitor and records whether any operand expression looks like an
    /// intermediate-result name. Boxes pass the visitor to each non-null input, assigns to their
    /// right side, and demuxes to their input. Muxes, terminators and parallel nodes end the walk
    /// there. The flag starts false and only ever turns true, so one instance run over several
    /// trees reports whether any of them matched.
    /// </summary>
    public class BoxTreeDependencyChecker : IBoxTreeVisitor4
    {
        private bool _bUseIntermediateResults;
        public bool UseIntermediateResults
        {
            get { return _bUseIntermediateResults; }
        }

        public BoxTreeDependencyChecker()
        {
            _bUseIntermediateResults = false;
        }

        /// <summary>
        /// Visit Operand method.
        /// </summary>
        public void VisitOperand(IBoxTreeOperand ibto)
        {
            if (ibto.Operand.OperandExpr != null)
            {
                string str = ibto.Operand.OperandExpr;

                // An expression matches when it is longer than three characters and starts with an
                // underscore, an ASCII letter and a digit. For example "_x12a" matches, "_x1" is
                // too short, and "_xy1" has no digit in third place.
                if (str != null && str.Length > 3 && str[0] == '_')
                {
                    if ((str[1] >= 'A' && str[1] <= 'Z') || (str[1] >= 'a' && str[1] <= 'z'))
                    {
                        if (str[2] >= '0' && str[2] <= '9')
                        {
                            this._bUseIntermediateResults = true;
                        }
                    }
                }
            }
        }

        public void VisitBox(IBoxTreeBox ibtb)
        {
            IBoxTree[] inputs = ibtb.InputItemList;

            for (int i = 0; i < inputs.Length; i++)
            {
                if (inputs[i] != null)
                {
                    inputs[i].Visit(this);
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

        public void VisitDemux(IBoxTreeDemux ibtdm)
        {
            if (ibtdm.Input != null)
            {
                ibtdm.Input.Visit(this);
            }
        }

        public void VisitMux(IBoxTreeMux ibtm)
        {
           
        }

        public void Visit(IBoxTreeTerminator ibtt)
        {
           
        }

        public void Visit(IBoxTreeParallel ibtp)
        {
            
        }
    }
}
