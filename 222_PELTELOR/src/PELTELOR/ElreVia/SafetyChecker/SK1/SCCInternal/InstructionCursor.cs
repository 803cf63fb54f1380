using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal
{
    /// <summary>
    /// Der <c>InstructionCursor</c> zeigt in die CodeSection des Objektes und iteriert dort Instruction für
    /// Instruction, also zeilenweise. Auskommentierte Zeilen werden nur auf Wunsch mit aufgezählt. <br></br>
    /// Im Callcode wird dabei nachgeführt, in welchem Netzwerk und in welchen umgebenden Calls die aktuelle
    /// Instruction steht. <br></br>
    /// Für Lookahead- und Lookback-Tests können Kopien des Cursors erzeugt werden, ohne den Zustand
    /// des Originals zu verändern.
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal class InstructionCursor : AbstractInstructionProvider
    {
        bool _bIsCallcode;
        /// <summary>
        /// Die Liste kann unabhängig von Constructurvorgaben auf das entsprechende Objekt zeigen. 
        /// Es ist dies die Liste, über die sich der Enumerator läuft.
        /// </summary>
        List<Instruction> _code;
        /// <summary>
        /// Enumeratorzustand, nicht valide für die Zeit vor dem MoveNext-Aufruf
        /// </summary>
        bool _bValid;
        /// <summary>
        /// die aktuelle Enumeratorstelle, im gültigen Bereich von [0;end[
        /// </summary>
        int _nEnum;
        /// <summary>
        /// Die Laufgrenze für den internen Enumerator
        /// </summary>
        int _nEnd;
        /// <summary>
        /// die Unterstrukturinformation, die im Enum gefunden wird
        /// </summary>
        Stack<int> _stackOfInstrNrOfSourroundingCalls;
        /// <summary>
        /// Die Netzwerk-Info, die im Enum gefunden wird
        /// </summary>
        int _instrNrSurroundingNetwork;

        internal InstructionCursor(AbstractObjectProvider opro, List<Instruction> code, bool bIsCallcode) :
            base(opro, bIsCallcode)
        {
            _bIsCallcode = bIsCallcode;
            _code = code;
            // A cursor over an empty list is invalid from the start; with elements it only becomes
            // Valid after the first MoveNext moves _nEnum from -1 to 0.
            _bValid = _code.Count > 0;
            _nEnum = -1;
            _nEnd = _code.Count;
            _stackOfInstrNrOfSourroundingCalls = new Stack<int>();
            _instrNrSurroundingNetwork = -1;
        }

        /// <summary>
        /// Copies only the shared list and the callcode flag; GetLookahead and GetNewAll set the
        /// enumerator state themselves, and the list is shared, not copied.
        /// </summary>
        private InstructionCursor(InstructionCursor icur) : base(icur)
        {
            _bIsCallcode = icur._bIsCallcode;
            _code = icur._code;
        }
        /// <summary>
        /// Lookahead übernimmt den aktuellen Enum-Zustand in eine unabhängige Kopie
        /// </summary>
        internal InstructionCursor GetLookahead()
        {
            InstructionCursor icurrav = new InstructionCursor(this)
            {
                _bValid = _bValid,
                _nEnum = _nEnum,
                _nEnd = _nEnd,
                _stackOfInstrNrOfSourroundingCalls = new Stack<int>(_stackOfInstrNrOfSourroundingCalls.Reverse()),
                _instrNrSurroundingNetwork = _instrNrSurroundingNetwork
            };
            return icurrav;
        }
        /// <summary>
        /// Neuer Cursor über den gesamten Code, der wieder von vorn beginnt.
        /// </summary>
        internal InstructionCursor GetNewAll()
        {
            InstructionCursor icurrav = new InstructionCursor(this)
            {
                // das ganze Objekt ist Valide!
                _bValid = _code.Count > 0,
                _nEnum = -1,
                _nEnd = _code.Count,
                _stackOfInstrNrOfSourroundingCalls = new Stack<int>(),
                _instrNrSurroundingNetwork = -1
            };
            return icurrav;
        }

        /// <summary>
        /// Lookback läuft von vorn über die bisher gelaufenen Enum-Stellen bis vor die aktuelle
        /// </summary>
        internal InstructionCursor GetLookback()
        {
            InstructionCursor icurrav = GetNewAll();
            // The end is the current position, so a lookback over position 5 visits 0 to 4 and
            // stops before the current instruction; at position -1 or 0 it yields nothing.
            icurrav._nEnd = _nEnum;
            return icurrav;
        }
        /// <summary>
        /// Vorbedingung für PInstruction
        /// </summary>
        internal bool Valid
        {
            get
            {
                // Both the flag and the range are needed: _nEnum is -1 before the first MoveNext
                // and equals _nEnd after the last one.
                bool bRes = _bValid && (_nEnum >= 0 && _nEnum < _nEnd);
                return bRes;
            }
        }
        void MyAssertValid()
        {
            if (!Valid)
                throw new Diagnosis.InternalLogicErrorException();
        }
        /// <summary>
        /// das ist die Liste Enumerator-Position
        /// </summary>
        internal override int PInstructionNr
        {
            get
            {
                return _nEnum;
            }
        }
        /// <summary>
        /// das ist die Enum-Netzwerk-Position, bzw -1 wenn es noch kein gab
        /// </summary>
        internal override int PInstrNrNetworkBegin
        {
            get
            {
                return _instrNrSurroundingNetwork;
            }
        }
        /// <summary>
        /// die erste Stelle im Stack oder -1
        /// </summary>
        internal override int PInstrNrBeginSurroundingCall
        {
            get
            {
                // Peek gives the innermost call begun and not yet ended; -1 means no surrounding
                // call in the current network.
                return _stackOfInstrNrOfSourroundingCalls.Count == 0 ? -1 : _stackOfInstrNrOfSourroundingCalls.Peek();
            }
        }
        /// <summary>
        /// Die Instruction an der aktuellen Enumeratorstelle
        /// </summary>
        internal override Instruction PInstruction
        {
            get
            {
                MyAssertValid();
                return _code[_nEnum];
            }
        }
        /// <summary>
        /// Laufvariable wird hochgedreht und im Callcode die Netzwerk- und Call-Information nachgeführt.
        /// </summary>
        void MyRawMoveNext()
        {
            _nEnum++;
            // Network and call tracking happens only in callcode, and only while the new position
            // is inside the range, so PInstruction cannot throw here.
            if (_bIsCallcode && Valid)
            {
                // principaly this is too heavy but the only good variant nevertheless
                if (PInstruction.UncommentedOpcode == SafetyOpCodes.NetworkHead)
                {
                    _instrNrSurroundingNetwork = _nEnum;
                    _stackOfInstrNrOfSourroundingCalls.Clear();
                }
                else if (PInstruction.Opcode == SafetyOpCodes.CallBegin)
                {
                    _stackOfInstrNrOfSourroundingCalls.Push(_nEnum);
                }
                else if (PInstruction.Opcode == SafetyOpCodes.CallEnd)
                {
                    if (_stackOfInstrNrOfSourroundingCalls.Count > 0)
                    {
                        // A CallEnd without a matching CallBegin is ignored instead of popping an
                        // empty stack, which would throw.
                        _stackOfInstrNrOfSourroundingCalls.Pop();
                    }
                    else
                    {
                        // not valid anymore, thus it remains empty
                    }
                }
                else
                {
                    // normal instruction, the stack remains unchanged
                }
            }
        }
        /// <summary>
        /// Laufvariable wird hochgedreht und ein interner Zustandsautomat nachgeführt. Danach werden je nach
        /// bAlsoOutcommented die auskommentierten Instructions übersprungen. 
        /// </summary>
        /// <returns>Die Valid-Property, bzw ob eine weitere Stelle bereit steht</returns>
        internal bool MoveNext(bool bAlsoOutcommented)
        {
            // bAlsoOutcommented und Valid müssen beide geprüft werden, daher erste Zeile raw:
            MyRawMoveNext();
            while (Valid)
            {
                if ((bAlsoOutcommented || !PInstruction.OutCommented))
                {
                    return true;
                }
                MyRawMoveNext();
            }
            // Returns false once the end is passed; further calls keep incrementing _nEnum and
            // stay invalid.
            return false;
        }
    }
}
