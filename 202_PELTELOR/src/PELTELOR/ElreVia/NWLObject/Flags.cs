using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// This class describes a flags.
    /// </summary>
    [TypeGuid("{668066F2-6069-46b3-8962-8DB8D13D7DB2}")]
    [StorageVersion("3.3.0.0")]
    [DebuggerDisplay("{ToString(),nq}")]
    public class Flags : GenericObject2, IFlags2, IEquatable<Flags>, IFlags3
    {
        [DefaultSerialization("Flags")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private int _iFlags;
        /// <summary>
        /// Negation and Set share bits 1 and 2; Reset is the value 3, meaning both bits are set,
        /// and it is not a bit of its own.
        /// </summary>
        const int _ciNegation = 1;
        const int _ciSet = 2;
        const int _ciReset = 3;
        const int _ciJump= 4;
        const int _ciReturn = 8;
        const int _ciRtrig = 16;
        const int _ciFtrig = 32;

        /// <summary>
        /// Set by modifier or edge setters only when Common.NewSemantics is on; Jump and Return
        /// never set it.
        /// </summary>
        [DefaultSerialization("Fixed")]
        [StorageVersion("3.4.5.40-3.4.999.999;3.5.2.30-3.5.2.999;3.5.3.10")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private bool _bFixed = false;
        [DefaultSerialization("Extensible")]
        [StorageVersion("3.5.8.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private bool _bExtensible = false;
        #region Public Members
        #region properties
        /// <summary>
        /// Returns a empty flags
        /// </summary>
        public static Flags None
        {
            // Each access returns a new instance, so callers can change the result without
            // touching shared state.
            get { return new Flags(FlagsModifier.None,Edge.None); }
        }

        /// <summary>
        /// Returns a negated flags
        /// </summary>
        public static Flags Negated
        {
            get { return new Flags(FlagsModifier.Negation, Edge.None); }
        }
        /// <summary>
        /// Flag for negation.
        /// </summary>
        public bool Negation
        {
            get
            {
                return (_iFlags & _ciNegation) != 0;
            }
            set
            {
                if (value)
                    _iFlags |= _ciNegation;
                else
                    _iFlags &= ~_ciNegation;
                if (Common.NewSemantics)
                    _bFixed = true;
            }
        }

        /// <summary>
        /// Flag for set.
        /// </summary>
        public bool Set
        {
            get
            {
                return (_iFlags & _ciSet) != 0;
            }
            set
            {
                if (value)
                    _iFlags |= _ciSet;
                else
                    _iFlags &= ~_ciSet;
                if (Common.NewSemantics)
                    _bFixed = true;
            }
        }

        /// <summary>
        /// Flag for jump
        /// </summary>
        public bool Jump
        {
            get
            {
                return (_iFlags & _ciJump) != 0 ;
            }
            set
            {
                if (value)
                    _iFlags |= _ciJump;
                else
                    _iFlags &= ~_ciJump;
            }
        }

        /// <summary>
        /// Flag for RETURN
        /// </summary>
        public bool Return
        {
            get
            {
                return (_iFlags & _ciReturn) != 0;
            }
            set
            {
                if (value)
                    _iFlags |= _ciReturn;
                else
                    _iFlags &= ~_ciReturn;
            }
        }
        /// <summary>
        /// Flag for Rising Edge Trigger.
        /// </summary>
        public bool Rtrig
        {
            get
            {
                return (_iFlags & _ciRtrig) != 0;
            }
            set
            {
                if (value)
                    _iFlags |= _ciRtrig;
                else
                    _iFlags &= ~_ciRtrig;
                if (Common.NewSemantics)
                    _bFixed = true;
            }
        }

        /// <summary>
        /// Flag for Falling Edge Trigger.
        /// </summary>
        public bool Ftrig
        {
            get
            {
                return (_iFlags & _ciFtrig) != 0;
            }
            set
            {
                if (value)
                    _iFlags |= _ciFtrig;
                else
                    _iFlags &= ~_ciFtrig;
                if (Common.NewSemantics)
                    _bFixed = true;
            }
        }

        /// <summary>
        /// Flag for negation.
        /// </summary>
        public bool Negation2
        {
            get
            {
                // True only when the negation bit is set and the set bit is clear; with both bits
                // set (value 3) it reads as Reset.
                return (_iFlags & (_ciNegation | _ciSet)) == _ciNegation;
            }
            set
            {
                // The set bit is cleared first so that the negation written here is never read
                // back as Reset.
                _iFlags = _iFlags & ~_ciSet;
                if (value)
                    _iFlags |= _ciNegation;
                else
                    _iFlags &= ~_ciNegation;
                if (Common.NewSemantics)
                    _bFixed = true;
            }
        }

        /// <summary>
        /// Flag for set.
        /// </summary>
        public bool Set2
        {
            get
            {
                return (_iFlags & (_ciNegation | _ciSet)) == _ciSet;
            }
            set
            {
                _iFlags = _iFlags & ~_ciNegation;
                if (value)
                    _iFlags |= _ciSet;
                else
                    _iFlags &= ~_ciSet;
                if (Common.NewSemantics)
                    _bFixed = true;
            }
        }

        /// <summary>
        /// Flag for set.
        /// </summary>
        public bool Reset
        {
            get
            {
                // Both bits must be set; for example, flags 3 or 19 (3 plus the rising edge bit
                // 16) give true, and 1 or 2 give false.
                return (_iFlags & (_ciNegation | _ciSet)) == _ciReset;
            }
            set
            {
                // Writing true sets both bits 1 and 2, and writing false clears both, so false
                // also removes Negation and Set.
                if (value)
                    _iFlags |= _ciReset;
                else
                    _iFlags &= ~_ciReset;
                if (Common.NewSemantics)
                    _bFixed = true;
            }
        }

        /// <summary>
        /// Reads or writes the flags modifier
        /// </summary>
        /// <remarks>If neither <see cref="Set2"/>, <see cref="Reset"/> or <see cref="Negation2"/> is true, 
        /// this method returns <see cref="FlagsModifier.None"/>.</remarks>
        public FlagsModifier Modifier
        {
            get
            {
                // Negation2 and Set2 are mutually exclusive with Reset, so the order of these
                // checks does not change the result.
                if (Negation2)
                    return FlagsModifier.Negation;
                if (Set2)
                    return FlagsModifier.Set;
                if (Reset)
                    return FlagsModifier.Reset;
                return FlagsModifier.None;
            }
            set
            {
                switch (value)
                {
                    case FlagsModifier.None:
                        // Clearing Reset clears both modifier bits and leaves the edge, Jump and
                        // Return bits unchanged.
                        Reset = false;
                        break;
                    case FlagsModifier.Negation:
                        Negation2 = true;
                        break;
                    case FlagsModifier.Set:
                        Set2 = true;
                        break;
                    case FlagsModifier.Reset:
                        Reset = true;
                        break;
                }
                if (Common.NewSemantics)
                    Fixed = true;
            }
        }

        /// <summary>
        /// Returns whether the flags were fixed
        /// through an explicit user action.
        /// </summary>
        public bool Fixed
        {
            get
            {
                return _bFixed;
            }
            set
            {
                _bFixed = value;
            }
        }
        /// <summary>
        /// Gets or sets whether the outputs of the box this flags belong to can be extended.
        /// </summary>
        public bool Extensible
        {
            get
            {
                return _bExtensible;
            }
            set
            {
                _bExtensible = value;
            }
        }
        #endregion properties

        /// <summary>
        /// Constructor
        /// </summary>
        public Flags()
        {
        }

        /// <summary>
        /// Constructor - initializes the flags to a modifier and a edge.
        /// </summary>
        /// <param name="modifier">Modifier of the flags.</param>
        /// <param name="edge">Edge.</param>
        public Flags(FlagsModifier modifier, Edge edge)
        {
            // The modifier is applied before the edge. If the edge is None, no trigger bit is set;
            // Rising and Falling each set one.
            Modifier = modifier;
            if (edge == Edge.Rising)
                Rtrig = true;
            if (edge == Edge.Falling)
                Ftrig = true;
        }

        /// <summary>
        /// Returns whether the objects <see cref="IFlags2.Negation2"/>, <see cref="IFlags2.Set2"/>, <see cref="IFlags.Rtrig"/>, <see cref="IFlags.Ftrig"/>, <see cref="IFlags.Jump"/> and <see cref="IFlags.Return"/> flags 
        /// are equal whether as the values of <paramref name="obj"/>.
        /// </summary>
        /// <param name="obj">Object to compare.</param>
        /// <returns>True if equal, otherwise false.</returns>
        public override bool Equals(object obj)
        {
            // For null this falls back to reference equality in the base class. For a non-Flags
            // argument it throws, which differs from the usual Equals contract.
            if (obj == null)
                return base.Equals(obj);
            if (!(obj is Flags))
                throw new System.InvalidCastException("obj is not a flag");
            return Equals(obj as Flags);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Returns the hash code.</returns>
        public override int GetHashCode()
        {
            // Uses only the bit field; Fixed and Extensible are left out, which matches Equals.
            return _iFlags.GetHashCode();
        }

        /// <summary>
        /// Returns whether the objects <see cref="IFlags2.Negation2"/>, <see cref="IFlags2.Set2"/>, <see cref="IFlags.Rtrig"/>, <see cref="IFlags.Ftrig"/>, <see cref="IFlags.Jump"/> and <see cref="IFlags.Return"/> flags 
        /// are equal whether as the values of <paramref name="other"/>.
        /// </summary>
        /// <param name="other">Object to compare.</param>
        /// <returns>True if equal, otherwise false.</returns>
        public bool Equals(Flags other)
        {
            // Compares bit by bit and ignores Fixed and Extensible. A null other throws a
            // NullReferenceException.
            if (other.Ftrig == Ftrig && other.Rtrig == Rtrig && other.Jump == Jump && other.Negation == Negation && other.Return == Return && other.Set == Set)
                return true;
            return false;
        }

        /// <summary>
        /// Copies all data of the source object to this instance.
        /// </summary>
        /// <param name="flagsSource">Source object.</param>
        public void CopyFrom(IFlags flagsSource)
        {
            if (flagsSource == null)
                throw new ArgumentNullException("flagsSource");
            Flags f = flagsSource as Flags;
            if (f != null)
            {
                // The raw bit field is copied as a whole, so every bit is carried over, including
                // any not exposed through a property.
                _iFlags = f._iFlags;
            }
            else
            {
                Negation = flagsSource.Negation;
                Rtrig = flagsSource.Rtrig;
                Ftrig = flagsSource.Ftrig;
                Set = flagsSource.Set;
                Jump = flagsSource.Jump;
                Return = flagsSource.Return;
            }
            if (Common.NewSemantics)
                Fixed = true;
            // f is null when the source is not a Flags instance; the result then depends on how
            // GetFlagsExtensible handles null.
            if (AdVanguardFlags.GetFlagsExtensible(f))
                AdVanguardFlags.SetFlagsExtensible(this, true);
        }

        /// <summary>
        /// Generates a string representation of the flags.
        /// </summary>
        /// <returns>String representation.</returns>
        public override string ToString()
        {
            string s = string.Empty;
            switch (Modifier)
            {
                case FlagsModifier.Negation:
                    s = "!";
                    break;
                case FlagsModifier.Set:
                    s = "+";
                    break;
                case FlagsModifier.Reset:
                    s = "-";
                    break;
            }
            // Rising takes priority, so flags with both trigger bits set show only ">". For
            // example, Reset with rising edge gives "->".
            string edge = Rtrig ? ">" : Ftrig ? "<" : String.Empty;
            return s + edge;
        }
        #endregion
    }
}
