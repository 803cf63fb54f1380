/*
 * Generates x86-64 code for SSE2 real arithmetic and comparisons, type conversions, `This`
 * substitution, CASE statements with jump tables and case tests, and breakpoint statements. Every
 * sub-expression is generated between PushAttributes and PopAttributes, and its result register is
 * read from TopOfStack before the pop and then stored into the caller's frame, so TopOfStack is
 * the channel through which registers, labels and the jump-optimization flag pass between
 * generators. For CASE, Generate(ICaseStatement) builds the jump tables first, and these attach
 * labels to the values they cover. The case-label generator then emits compare-and-jump tests only
 * for values still without a label, and the CASE generator defines every label in front of its
 * body.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Codex86_64
{
  public partial class Codex86_64 : ICodegenerator10, 
    ICodegenerator9, ICodegenerator8, ICodegenerator7, ICodegenerator6,
    ICodegenerator5, ICodegenerator4, ICodegenerator3, ICodegenerator2, ICodegenerator, 
    IDisassembler2, IDisassembler
  {
    /// <summary>
    /// Evaluates a real-typed operator with SSE2 and leaves the result register in
    /// TopOfStack.Register. It tries the register-memory form first and otherwise builds both
    /// operands in registers. tcRes is the class of the first operand's dereferenced type, so for
    /// comparisons it is the operand class and not the boolean result. It returns false only for an
    /// operator it does not handle, after asserting.
    /// </summary>
    private bool GenerateSSE2Op(IOperatorExpression op, int[] anNestingDepths, TypeClass tcOperator)
    {
      Assert(m_bSSE2, "Unsupported real operation");

      TypeClass tcRes = op.Operands[0].Type.DeRefType.Class;
      Assert(Adapter.IsReal(tcRes), "Invalid real operation");
      // When the second operand has a non-relative data location, GenerateSSE2RegMemOp emits the
      // whole operator and nothing more is generated here.
      if (GenerateSSE2RegMemOp(op, tcOperator))
        return true;
      int nOperands = op.Operands.Length;
      switch (op.Code)
      {
        // Relational
        case Operator.eq:
        case Operator.ne:
        case Operator.lt:
        case Operator.gt:
        case Operator.le:
        case Operator.ge:
        case Operator.ltU:
        case Operator.gtU:
        case Operator.leU:
        case Operator.geU:
        case Operator.eqU:
        case Operator.neU:
          {
            Assert(nOperands == 2, "2 operands expected");

            // Captured from the current frame before any operand is generated, because operand
            // generation pushes and pops frames of its own.
            bool bJumpOptimPending = TopOfStack.OptimizeJump;

            Register regLeft = null;
            Register regRight = null;
            // With nesting depths [3,1], Operands[0] is generated first; with [1,1] or [1,3],
            // Operands[1] is generated first. Either way both registers stay live until the
            // operator is emitted.
            if (anNestingDepths[0] > anNestingDepths[1])
            {
              // deeper operand is executed first
              PushAttributes();
              Adapter.Generate(op.Operands[0]);
              regLeft = TopOfStack.Register;
              PopAttributes();
              PushAttributes();
              Adapter.Generate(op.Operands[1]);
              regRight = TopOfStack.Register;
              PopAttributes();
            }
            else
            {
              // operands are executed left to right
              PushAttributes();
              Adapter.Generate(op.Operands[1]);
              regRight = TopOfStack.Register;
              PopAttributes();
              PushAttributes();
              Adapter.Generate(op.Operands[0]);
              regLeft = TopOfStack.Register;
              PopAttributes();
            }
            // In the jump-optimized form no boolean is produced: the compare branches straight to
            // TopOfStack.Label. Register and Label are then cleared so the caller sees that the
            // jump has been emitted. When bVersionGreaterEqualV35700 is set, this form is never
            // used and a setcc result is always built.
            if (bJumpOptimPending && !bVersionGreaterEqualV35700)
            {
              // generate conditional jump
              Assert(TopOfStack.Label != null, "Label not known");

              Operator opCondition = op.Code;
              if (TopOfStack.JumpIfFalse)
              // conditional jump on false
              {
                // For a jump on false the condition is inverted, so the branch is taken exactly
                // when the original comparison fails.
                opCondition = Adapter.NegateCondition(op.Code);
              }

              m_cpu.CodeJump(opCondition, tcRes, regLeft, regRight, TopOfStack.Label);

              TopOfStack.Register = null;
              TopOfStack.Label = null;

              m_cpu.FreeRegister(regLeft);
              m_cpu.FreeRegister(regRight);
            }
            else
            {
              Operator opCondition = op.Code;

              // simulate condition top of stack
              if (bVersionGreaterEqualV35700)
              {
                // Under bVersionGreaterEqualV35700, less-than forms become greater-than forms with
                // the operands swapped: a < b is emitted as b > a and a <= b as b >= a. Every
                // other comparison keeps its order.
                switch(op.Code)
                {
                  case Operator.lt:
                  case Operator.ltU:
                  {
                    opCondition = Operator.gt;
                    Register temp = regLeft;
                    regLeft = regRight;
                    regRight = temp;
                    break;
                  }

                  case Operator.le:
                  case Operator.leU:
                  {
                    opCondition = Operator.ge;
                    Register temp = regLeft;
                    regLeft = regRight;
                    regRight = temp;
                    break;
                  }

                  default:
                  {
                    break;
                  }
                }
              }

              m_cpu.CodeSSE2RROp(opCondition, tcRes, regLeft, regRight);

              // The result register is allocated after the compare has set the flags, and setcc
              // writes the outcome into it. Both operand registers are released afterwards,
              // leaving only regResult live.
              Register regResult = m_cpu.AllocateRegister(false);
              Condition cc = m_cpu.TranslateCondition(opCondition, false);
              m_cpu.CodeSetcc(cc, regResult, bVersionGreaterEqualV35700);

              m_cpu.FreeRegister(regLeft);
              m_cpu.FreeRegister(regRight);

              TopOfStack.Register = regResult;
            }
            break;
          }

        // Unary operations
        case Operator.neg:
        {
          Assert(nOperands == 1, "Only 1 operand expected");

          // load operand
          PushAttributes();
          Adapter.Generate(op.Operands[0]);
          Register opdreg = TopOfStack.Register;
          PopAttributes();
          
          // Negation passes the same register as source and destination, so the value is replaced
          // in place and that register becomes the result.
          m_cpu.CodeSSE2RROp(op.Code, tcRes, opdreg, opdreg);
          TopOfStack.Register = opdreg;
          
          break;
        }

        // Binary arithmetical operators are treated identically
        case Operator.add:
        case Operator.divide:
        case Operator.mul:
        case Operator.mod:
        case Operator.subtract:
        case Operator.assign:
        case Operator.addAssign:
        case Operator.subAssign:
        case Operator.mulAssign:
        case Operator.divAssign:
        {
          Assert(nOperands == 2, "2 operands expected");

          Register regLeft = null;
          Register regRight = null;
          if (anNestingDepths[0] > anNestingDepths[1])
          {
            // deeper operand is executed first
            PushAttributes();
            Adapter.Generate(op.Operands[0]);
            regLeft = TopOfStack.Register;
            PopAttributes();
            PushAttributes();
            Adapter.Generate(op.Operands[1]);
            regRight = TopOfStack.Register;
            PopAttributes();
          }
          else
          {
            // operands are executed left to right
            PushAttributes();
            Adapter.Generate(op.Operands[1]);
            regRight = TopOfStack.Register;
            PopAttributes();
            PushAttributes();
            Adapter.Generate(op.Operands[0]);
            regLeft = TopOfStack.Register;
            PopAttributes();
          }

          // left remains result
          m_cpu.CodeSSE2RROp(op.Code, tcRes, regLeft, regRight);
          // The operation writes into regLeft, so only regRight is released. The
          // compound-assignment operators go through this same register-register path.
          m_cpu.FreeRegister(regRight);

          TopOfStack.Register = regLeft;

          break;
        }

        // Special operators
        case Operator.muladd:
        {
          // Computes Operands[0] * Operands[1] + Operands[2] as two SSE2 operations that
          // accumulate in opdreg0. It indexes three operands without checking the count. opdreg1
          // is freed before the third operand is generated, so that register can be reused for it.
          PushAttributes();
          Adapter.Generate(op.Operands[0]);
          Register opdreg0 = TopOfStack.Register;
          PopAttributes();

          PushAttributes();
          Adapter.Generate(op.Operands[1]);
          Register opdreg1 = TopOfStack.Register;
          PopAttributes();

          m_cpu.CodeSSE2RROp(Operator.mul, tcRes, opdreg0, opdreg1);
          
          m_cpu.FreeRegister(opdreg1);

          PushAttributes();
          Adapter.Generate(op.Operands[2]);
          Register opdreg2 = TopOfStack.Register;
          PopAttributes();

          m_cpu.CodeSSE2RROp(Operator.add, tcRes, opdreg0, opdreg2);
          m_cpu.FreeRegister(opdreg2);
          TopOfStack.Register = opdreg0;
          
          break;
        }

        // Built-in function calls
        case Operator.absolute:
        case Operator.sqrt:
        case Operator.trunc:
          {
            Assert(nOperands == 1, "Only 1 operand expected");

            PushAttributes();
            Adapter.Generate(op.Operands[0]);
            Register opdreg = TopOfStack.Register;
            PopAttributes();

            // These built-ins take one operand, so no second register is passed.
            m_cpu.CodeSSE2RROp(op.Code, tcRes, opdreg, null);
            TopOfStack.Register = opdreg;
            
            break;
          }

        // Unsupported operators
        default:
         {
           // Falls through to a false return after the assertion, so callers can detect the
           // unhandled operator.
           Assert(false, "Unsupported real operation");
           return false;
         }
      }

      return true;
    }

    /// <summary>
    /// Emits a two-operand real operator with its second operand read straight from memory. It
    /// returns false whenever the caller must use the register-register path instead: when the
    /// operand count is not two, when the second operand has no data location or a relative one, or
    /// when the operator is not listed.
    /// </summary>
    private bool GenerateSSE2RegMemOp(IOperatorExpression op, TypeClass tcOperator)
    {
      Assert(m_bSSE2, "Unsupported real operation");

      TypeClass tcOp = op.Operands[0].Type.DeRefType.Class;
      Assert(Adapter.IsReal(tcOp), "Invalid real operation");
      if (op.Operands.Length != 2)
        return false;

      IExpression opreg = null;
      // Only a non-relative location qualifies, because the instruction addresses memory as Area
      // plus Offset.
      IDataLocation opmem = op.Operands[1].DataLocation(Scope);
      if (opmem != null && !opmem.IsRelativ)
        opreg = op.Operands[0];
      else
        return false;

      // generate operator (MEM operand is always second operand)
      switch (op.Code)
      {
        // Relational
        case Operator.eq:
        case Operator.ne:
        case Operator.lt:
        case Operator.gt:
        case Operator.le:
        case Operator.ge:
        case Operator.ltU:
        case Operator.gtU:
        case Operator.leU:
        case Operator.geU:
        case Operator.eqU:
        case Operator.neU:
          {
            // Under bVersionGreaterEqualV35700 the register path handles the less-than forms by
            // swapping operands. The memory operand here is fixed in second place, so those forms
            // are refused.
            if (bVersionGreaterEqualV35700)
            {
              // RM elements are not supported with the new model
              switch(op.Code)
              {
                case Operator.le:
                case Operator.lt:
                case Operator.ltU:
                case Operator.leU:
                {
                  return false;
                }

                default:
                {
                  break;
                }
              }
            }

            // check for top_of_stack jump optimization capability
            bool bJumpOptimPending = TopOfStack.OptimizeJump;

            // load register operand
            PushAttributes();
            Adapter.Generate(opreg);
            Register regOperator = TopOfStack.Register;
            PopAttributes();

            Operator opCode = op.Code;
            if (bJumpOptimPending && !bVersionGreaterEqualV35700)
            {
              // generate conditional jump
              Assert(TopOfStack.Label != null, "Label not known");

              if (TopOfStack.JumpIfFalse)
              // conditional jump on false
              {
                opCode = Adapter.NegateCondition(op.Code);
              }

              // The compare and the conditional branch use the same (possibly negated) operator,
              // so the jump tests exactly the condition the compare evaluated.
              m_cpu.CodeSSE2RMemOp(opCode, tcOp, regOperator, opmem.Area, opmem.Offset);
              m_cpu.CodeJump(opCode, false, TopOfStack.Label);

              TopOfStack.Register = null;
              TopOfStack.Label = null;

              m_cpu.FreeRegister(regOperator);
            }
            else
            {
              // Without jump optimization, the compare result is turned into a value in a freshly
              // allocated register with setcc, and the operand register is released.
              m_cpu.CodeSSE2RMemOp(op.Code, tcOp, regOperator, opmem.Area, opmem.Offset);
              Condition cc = m_cpu.TranslateCondition(opCode, false);

              Register regResult = m_cpu.AllocateRegister(false);
              m_cpu.CodeSetcc(cc, regResult, bVersionGreaterEqualV35700);
              TopOfStack.Register = regResult;

              m_cpu.FreeRegister(regOperator);
            }

            return true;
          }

        // Unary operations
        case Operator.neg:
        {
          Assert(op.Operands.Length == 1, "Only 1 operand expected");

          Register opdreg = m_cpu.AllocateRegister(true);
          m_cpu.CodeSSE2RMemOp(op.Code, tcOp, opdreg, opmem.Area, opmem.Offset);

          TopOfStack.Register = opdreg;
          return true;
        }

        // Binary arithmetical operators are treated identically
        case Operator.add:
        case Operator.divide:
        case Operator.mul:
        case Operator.mod:
        case Operator.subtract:
        case Operator.assign:
        case Operator.addAssign:
        case Operator.subAssign:
        case Operator.mulAssign:
        case Operator.divAssign:
          {
            Assert(op.Operands.Length == 2, "2 operands expected");

            // load register operand
            PushAttributes();
            Adapter.Generate(opreg);
            Register opdreg = TopOfStack.Register;
            PopAttributes();

            // The register operand is both source and destination, and the memory operand is read
            // at opmem.Area with opmem.Offset. The register left in TopOfStack carries the result.
            m_cpu.CodeSSE2RMemOp(op.Code, tcOp, opdreg, opmem.Area, opmem.Offset);
            TopOfStack.Register = opdreg;
            return true;
          }

        // Unsupported operators
        default:
          break;
      }
      // Unlisted operators reach here, and the register-register path in GenerateSSE2Op takes
      // over.
      return false;
    }
    #region ICodegenerator2 members
    /// <summary>
    /// Generates a conversion that needs no external call, which is asserted. funcName and tcRes
    /// exist only to satisfy the ref parameters of that check. The conversion's attributes are
    /// copied to the inner expression before it is generated, and the inner expression's attributes
    /// are copied back afterwards. The register returned by CodeConvert can differ from the operand
    /// register, and it is what the caller receives.
    /// </summary>
    public bool Generate(IConversionExpression conv)
    {
      // check if the conversion expression is one that needs an implicit function call
      // e.g replaced array item, address taking etc.
      string funcName = "";
      TypeClass tcRes = TypeClass.T_NONE;


      Assert(!NeedsExternalFunctionCall(conv, ref funcName, ref tcRes),
        "Conversion needs external function call");

      // determine how to convert the result
      // generate arg expression
      SetCGAttributes(conv.Exp, GetCGAttributes(conv));

      PushAttributes();
      Adapter.Generate(conv.Exp);
      Register opdreg = TopOfStack.Register;
      PopAttributes();
      
      Register resreg = m_cpu.CodeConvert(opdreg, conv.From, conv.To, conv.Implicit);
      TopOfStack.Register = resreg;
      SetCGAttributes(conv, GetCGAttributes(conv.Exp));

      return true;
    }

    /// <summary>
    /// Generates expInstead in place of `This`. The register read before the pop is rewritten into
    /// the caller's frame so the result survives PopAttributes.
    /// </summary>
    public bool Generate(IThisExpression thisexp, IExpression expInstead)
    {
      // use expInstead instead of This
      PushAttributes();
      Adapter.Generate(expInstead);
      Register resreg = TopOfStack.Register;
      PopAttributes();
      TopOfStack.Register = resreg;
      return true;
    }

    /// <summary>
    /// Tests a case range against the switch register that the case-label generator stored with
    /// SetRegSwitch. If the value is below Low or above High, control jumps to endlabel, which is
    /// defined directly after the tests. Otherwise it jumps to the shared case label. Example: for
    /// range 3..7, value 5 passes both tests and reaches startlabel, while 9 jumps to endlabel and
    /// falls through to the next test.
    /// </summary>
    public bool Generate(ICaseRangeExpression caserange)
    {
      // end label of case range to test
      string endlabel = Adapter.MakeUniqueLabel("__CaseRangeEnd__");

      // generate LOW compare
      TypeClass tcLow = caserange.Low.Type.Class;
      Register numreg = GetRegSwitch(caserange);
      string startlabel = GetLabel(caserange);
      Assert(numreg != null, "Case range switch register == null");
      Assert(startlabel != null, "Case range switch label == null");

      uint uLit = 0;
      // A literal bound that GetLiteral can convert is compared as an immediate. Any other bound
      // is evaluated into a register that is freed right after its compare.
      if (caserange.Low.IsLiteral && GetLiteral(caserange.Low.Literal(m_scope), tcLow, out uLit))
      {
        m_cpu.CodeJump(Operator.lt, tcLow, numreg, uLit, endlabel);
      }
      else
      {
        PushAttributes();
        Adapter.Generate(caserange.Low);
        Register lowreg = TopOfStack.Register;
        PopAttributes();
        m_cpu.CodeJump(Operator.lt, tcLow, numreg, lowreg, endlabel);
        m_cpu.FreeRegister(lowreg);
      }

      // generate HIGH compare
      TypeClass tcHigh = caserange.High.Type.Class;
      if (caserange.High.IsLiteral && GetLiteral(caserange.High.Literal(m_scope), tcHigh, out uLit))
      {
        m_cpu.CodeJump(Operator.gt, tcHigh, numreg, uLit, endlabel);
      }      
      else
      {
        PushAttributes();
        Adapter.Generate(caserange.High);
        Register highreg = TopOfStack.Register;
        PopAttributes();
        m_cpu.CodeJump(Operator.gt, tcHigh, numreg, highreg, endlabel);
        m_cpu.FreeRegister(highreg);
      }
      m_cpu.CodeJump(startlabel);
      m_cpu.DefineLabel(endlabel);
      return true;
    }

    /// <summary>
    /// Emits tests for the values of one case label that no jump table covers, meaning GetLabel
    /// returns null for them. Every matching test jumps to a single fresh label. The statement
    /// receives that label only when at least one test was emitted, and the CASE generator defines
    /// it in front of the body.
    /// </summary>
    public bool Generate(ICaseLabelStatement caselabel)
    {
      Register numreg = GetRegSwitch(caselabel);
      Assert(numreg != null, "Case label switch register == null");
      bool bUsed = false;

      string endlabel = Adapter.MakeUniqueLabel("CASE");
      for (int i = 0; i < caselabel.cases.Length; i++)
      {
        // test unused case labels
        TypeClass tc = caselabel.cases[i].Type.Class;
        if (GetLabel(caselabel.cases[i]) == null)
        {
          if (m_bDisassemble)
          {
            string strCommentLine = caselabel.cases[i].ToString();
            AppendComment(strCommentLine);
          }

          uint uLit = 0;
          if (caselabel.cases[i].IsLiteral && GetLiteral(caselabel.cases[i].Literal(m_scope), tc, out uLit))
          {
            m_cpu.CodeJump(Operator.eq, tc, numreg, uLit, endlabel);
          }
          else
          {
            // A non-literal value, such as a case range, receives the switch register and the
            // target label before it is generated. A range emits its own jumps and leaves no
            // register, so the equality test below is skipped when labelreg is null.
            SetRegSwitch(caselabel.cases[i], numreg);
            SetLabel(caselabel.cases[i], endlabel);
            PushAttributes();
            Adapter.Generate(caselabel.cases[i]);
            Register labelreg = TopOfStack.Register;
            PopAttributes();
            if (labelreg != null)
            {
              m_cpu.CodeJump(Operator.eq, tc, labelreg, numreg, endlabel);
              m_cpu.FreeRegister(labelreg);
            }
          }
          bUsed = true;
        }
      }

      if (bUsed)
        SetLabel(caselabel, endlabel);

      return true;
    }

    /// <summary>
    /// Lays out a CASE statement in this order: load the switch value, emit the jump tables, emit
    /// the tests for the remaining values, run the ELSE part, then emit each body behind its
    /// labels. A value that no table or test matches falls into the ELSE code, which jumps to the
    /// end label.
    /// </summary>
    public bool Generate(ICaseStatement casest)
    {
      string buf;

      // Number (CASE x OF)
      if (m_bDisassemble)
      {
        buf = string.Format("{0} ({1}) {2}",
          Adapter.GetOperatorText(Operator.kwCASE),  // "CASE"
          casest.Switch.ToString(),       // "x"
          Adapter.GetOperatorText(Operator.kwOF));   // "OF"
        AppendComment(buf);
      }

      // generate unique end label
      string endlabel = Adapter.MakeUniqueLabel(
        Adapter.GetOperatorText(Operator.kwEND_CASE));  // END_CASE

      // load switch expression
      PushAttributes();
      Adapter.Generate(casest.Switch);
      Register RegSwitch = TopOfStack.Register;
      PopAttributes();

      // generate jump table
      GenerateJumpTable(casest, RegSwitch);

      // generate implicit labels as jump targets
      ICase[] cases = casest.Cases;
      // The jump tables have already been emitted, so values they cover dispatch there. Here only
      // the tests for uncovered values are produced, in case order.
      foreach (ICase curcase in cases)
      {
        SetRegSwitch(curcase.Label, RegSwitch);
        PushAttributes();
        Adapter.Generate(curcase.Label);
        PopAttributes();
      }

      // The switch register is needed only by the tables and tests, so it is released before the
      // ELSE part and the bodies.
      m_cpu.FreeRegister(RegSwitch);

      // ELSE clause
      if (casest.Else != null)
      {
        if (m_bDisassemble)
        {
          AppendComment(Adapter.GetOperatorText(Operator.kwELSE));  // "ELSE"
        }

        m_cpu.DefineBreakpoint(casest.Else);
        PushAttributes();
        Adapter.Generate(casest.Else);
        PopAttributes();
        m_cpu.CodeJump(endlabel);
      }
      else
      {
        m_cpu.CodeJump(endlabel);
      }

      for (int i = 0; i < cases.Length; i++)
      {
        ICase curcase = cases[i];
        // case labels
        string label = GetLabel(curcase.Label);
        // A body can be reached through several labels: the shared test label of its case label,
        // plus a label for each value set by a jump table or a range. Each label found is defined
        // at this point.
        if (label != null)
          m_cpu.DefineLabel(label);
        for (int u = 0; u < curcase.Label.cases.Length; u++)
        {
          label = GetLabel(curcase.Label.cases[u]);
          if (label != null)
            m_cpu.DefineLabel(label);
        }

        m_cpu.DefineBreakpoint(curcase.Controlled);
        PushAttributes();
        Adapter.Generate(curcase.Controlled);
        PopAttributes();

        // Every body except the last jumps to the end label; the last one falls through to it.
        if (i != (cases.Length - 1))
          m_cpu.CodeJump(endlabel);
      }

      if (m_bDisassemble)
      {
        AppendComment(Adapter.GetOperatorText(Operator.kwEND_CASE));
      }

      m_cpu.DefineLabel(endlabel);

      return true;
    }

    /// <summary>
    /// Asks the Adapter to split the case values into jump tables, passing 5 as the minimum entry
    /// count. Each table spans Start to End. Each entry gets a unique label, suffixed with the
    /// table index, which is set on the case value and added to the table. Because the value now
    /// has a label, the case-label generator skips it and the CASE generator defines the label
    /// before the matching body.
    /// </summary>
    private void GenerateJumpTable(ICaseStatement casest, Register RegSwitch)
    {
      // assemble jump table
      TypeClass tc = casest.Switch.Type.Class;

      IJumpTable[] jts = Adapter.MakeJumpTables(casest, /*MinJumpTableEntryCount*/ 5);

      for (int i = 0; i < jts.Length; ++i)
      {
        JumpTable jt = new JumpTable(tc, jts[i].Start, jts[i].End);

        for (int u = 0; u < jts[i].Count; u++)
        {
          string label = Adapter.MakeUniqueLabel("JT") + "_" + i.ToString();
          ulong uCase = GetLiteral(jts[i][u].Literal(m_scope));
          // The literal is cast to long so the bounds check against the table's signed Start and
          // End works the same way the entry is stored.
          Assert((long)uCase >= jts[i].Start && (long)uCase <= jts[i].End, "Unknown jumptable entry");

          SetLabel(jts[i][u], label);
          jt.AddLabel(label, (long)uCase);
        }

        m_cpu.CodeJumpTable(RegSwitch, jt);
      }
    }
    #endregion

    /// <summary>
    /// A breakpoint statement only registers a breakpoint position with the CPU layer and emits no
    /// instructions here.
    /// </summary>
    public bool Generate(IBreakPointStatement bpstate)
    {
      m_cpu.DefineBreakpoint(bpstate);
      return true;
    }
  }
}
