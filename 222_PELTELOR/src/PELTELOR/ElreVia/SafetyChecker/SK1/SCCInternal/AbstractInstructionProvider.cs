/*
 * Resolves the output position that diagnostics report for one instruction of a code object.
 * Subclasses supply the instruction and three instruction numbers. The shared context is the
 * containing object provider, whose position tables are consulted, plus a flag saying whether the
 * instruction belongs to call code.
 */
using System;

using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal
{
  using SCC = PELTELOR.ElreVia.SafetyChecker;

  [ConditionalActivateMessages ("AP.Safety")]
  internal abstract class AbstractInstructionProvider : Diagnosis.IPositionProvider
  {
    internal const int NO_CONTEXT_INSTR = -1;

    // Kontext:
    private AbstractObjectProvider _oproContainingObject;
    /// <summary>
    /// Only when this is true does PPosition search the call code position table; otherwise the
    /// whole object is reported.
    /// </summary>
    private bool _bIsCallcode;

    internal abstract Instruction         PInstruction                { get; }

    internal abstract int            PInstructionNr              { get; }
    internal abstract int            PInstrNrNetworkBegin        { get; }
    internal abstract int            PInstrNrBeginSurroundingCall { get; } // Rahmeninstruktion des Funktionsblocks

    [SuppressMessage ("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "XxxProvider class internal")]
    internal AbstractInstructionProvider (AbstractObjectProvider oproContainingObject, bool bIsCallcode)
    {
      if (oproContainingObject == null) {
        throw new ArgumentNullException ("opro");
      }

      this._oproContainingObject = oproContainingObject;

      this._bIsCallcode = bIsCallcode;
    }

    [SuppressMessage ("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "XxxProvider class internal")]
    protected AbstractInstructionProvider (AbstractInstructionProvider ipro)
    {
      if (ipro == null) {
        throw new ArgumentNullException ("opro");
      }

      this._oproContainingObject = ipro._oproContainingObject;
      this._bIsCallcode = ipro._bIsCallcode;
    }

    /// <summary>
    /// Tries three element ids in order: the instruction's own, the line of the surrounding call,
    /// then the network start. bInCode stays true only when the instruction's own lookup succeeds.
    /// If all three lookups return -1, the position of the object's implementation part is reported
    /// instead.
    /// </summary>
    public SCC.CodeChecker.SCCOutputPosition PPosition {
      get {
        bool bInCode = true;
        if (!_bIsCallcode) {
          return _oproContainingObject.PPosObjectNoPosition.PPosition;
        }
        // Each lookup goes through PTryCallcodePrimaryElementId, which turns the instruction
        // number into a byte offset in the call code position table.
        long lPrimaryElid = this._oproContainingObject.PTryCallcodePrimaryElementId (this.PInstructionNr);
        if (lPrimaryElid == -1) {
          lPrimaryElid = this._oproContainingObject.PTryCallcodePrimaryElementId (this.PInstrNrBeginSurroundingCall); // Aufrufende Zeile
          bInCode = false;
        }
        if (lPrimaryElid == -1) {
          lPrimaryElid = this._oproContainingObject.PTryCallcodePrimaryElementId (this.PInstrNrNetworkBegin);
          bInCode = false;
        }
        if (lPrimaryElid == -1) {
          return _oproContainingObject.PPosImplpart.PPosition;
        } else {
          var callpos = new SCC.CodeChecker.SCCOutputPosition (
            _oproContainingObject.PPositions.ContainingProject,
            _oproContainingObject.PPositions.ContainingObject,
            lPrimaryElid,
            bInCode
            );
          return callpos;
        }
      }
    }
  }
}
