/*
 * Operand models one operand of a network item: its expression text, its type name, an operand
 * comment and the flags, l-value, boolean and instance markers. The attributes on each field give
 * its serialization name, storage version and how it is duplicated. Callers build an operand
 * through the constructor chain and then adjust it with the chainable extension methods in
 * OperandExtensions, which change the operand's shared flags object and its type in place.
 * Visitors reach the operand through Accept, which hands the concrete Operand to the visitor.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject
{
    #region --- DEFINITION ---
    /// <summary>
    /// The operand implements IOperand through IOperand5 at once, so code that holds any of these
    /// interfaces reaches the same fields. The debugger display shows the raw fields, not the
    /// mapped Type property.
    /// </summary>
    [TypeGuid("{C9B2F165-48A2-4a45-8326-3952D8A3D708}")]
    [StorageVersion("3.3.0.0")]
    [DebuggerDisplay("Operand. Expression = {_stOperand}, Type = {_stType}, Id = {_id}")]
    public class Operand : AbstractNWLItem, IOperand5, IOperand4, IOperand3, IOperand2, IOperand
    {
        #region Operand properties

        #region Operand expression (operand) stuff

        /// <summary>
        /// Stays "???" only for instances made with the parameterless constructor. The other
        /// constructors replace a null expression with an empty string, but the OperandExpr setter
        /// stores whatever it is given, null included.
        /// </summary>
        [DefaultSerialization("Operand")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.ReferenceCopy)]
		private string _stOperand = "???";
		
        public string OperandExpr
        {
            get
            {
                return _stOperand;
            }
			
            set
            {
                _stOperand = value;
            }
        }
        /// <summary>
        /// Type of Operand
        /// </summary>
        [DefaultSerialization("Type")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.ReferenceCopy)]
        private string _stType = "";
		
		/// <summary>
		/// BIT is mapped to BOOL and SAFEBIT to SAFEBOOL on both read and write. The field can
		/// still hold the old name because the two-argument constructor writes it directly: new
		/// Operand("x", "BIT") stores "BIT", yet Type returns "BOOL". Any other value passes
		/// through unchanged.
		/// </summary>
		public string Type
        {
            get
            {
				if (_stType == "BIT")
					return "BOOL";
				else if (_stType == "SAFEBIT")
					return "SAFEBOOL";
                return _stType;
            }
            set
            {
				if (value == "BIT")
					_stType = "BOOL";
				else if (value == "SAFEBIT")
					_stType = "SAFEBOOL";
				else
					_stType = value;
            }
        }
        #endregion

        #region Operand comment stuff

        [DefaultSerialization("Comment")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.ReferenceCopy)]
        private string _stComment = "";

        public string Comment
        {
            get
            {
                return _stComment;
            }
			
            set
            {
                _stComment = value;
            }
        }

        [DefaultSerialization("SymbolComment")]
        [StorageVersion("3.3.0.0")]
        [StorageDefaultValue("")]
        [DefaultDuplication(DuplicationMethod.ReferenceCopy)]
        private string _stSymbolComment = "";

        public string SymbolComment
        {
            get
            {
                _stSymbolComment = "Constant_SymbolComment_Serialization_Value";
                return _stSymbolComment;
            }
			
            set
            {
                _stSymbolComment = "Constant_SymbolComment_Serialization_Value";
            }
        }
        #endregion

        #region Operand address stuff
        [DefaultSerialization("Address")]
        [StorageVersion("3.3.0.0")]
        [StorageDefaultValue("")]
        [DefaultDuplication(DuplicationMethod.ReferenceCopy)]
        private string _stAddress = "";

        public string Address
        {
            get
            {
                _stAddress = "Constant_Address_Serialization_Value";
                return _stAddress;
            }
			
            set
            {
                _stAddress = "Constant_Address_Serialization_Value";
            }
        }
        #endregion

        #region Flags
        /// <summary>
        /// This is the only field that is duplicated copy-on-write. All the others are reference
        /// copies.
        /// </summary>
        [DefaultSerialization("Flags")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.CopyOnWrite)]
        private Flags _flags = new Flags();

        /// <summary>
        /// The property has no setter, so the flags object can only be replaced through the
        /// three-argument constructor. Callers and the extension methods change flags through the
        /// returned object, and those changes stay on this operand.
        /// </summary>
        public IFlags Flags
        {
            get
            {
                return _flags;
            }
        }

        [DefaultSerialization("LValue")]
        [StorageVersion("3.3.2.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.ReferenceCopy)]
        private bool _bIsLValue = false;
		
        public bool IsLValue
        {
            get
            {
                return _bIsLValue;
            }
			
            set
            {
                _bIsLValue = value;
            }
        }

        [DefaultSerialization("Boolean")]
        [StorageVersion("3.3.2.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.ReferenceCopy)]
        private bool _bBoolean = false;

        public bool Boolean
        {
            get
            {
                return _bBoolean;
            }
			
            set
            {
                _bBoolean = value;
            }
        }

        [DefaultSerialization("IsInstance")]
        [StorageVersion("3.5.5.0")]
        [StorageDefaultValue(false)]
		[StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.ReferenceCopy)]
        private bool _bIsInstance = false;

        public bool IsInstance
        {
            get
            {
                return _bIsInstance;
            }
			
            set
            {
                _bIsInstance = value;
            }
        }

        /// <summary>
        /// These are plain auto-properties. They have no serialization attribute and are not backed
        /// by the Address or SymbolComment fields.
        /// </summary>
        public string TheSymbolComment
        {
            get;
            set;
        }

        public string TheAddress
        {
            get;
            set;
        }
        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Ctor for Serialisation !!!
        /// </summary>
        public Operand()
        {

        }

        /// <summary>
        /// Chains to the serialization constructor first, so the field initializers run before the
        /// expression is set.
        /// </summary>
        public Operand(string operandExpression)
            : this()
        {
            _stOperand = operandExpression ?? string.Empty;
        }

        public Operand(string operandExpression, string type)
            : this(operandExpression)
        {
            // A null type becomes an empty string, which is also the field's default.
            _stType = type ?? string.Empty;
        }

        public Operand(string operandExpression, string type, Flags flags)
            : this(operandExpression, type)
        {
            // Passing null for the flags gives a fresh Flags object, so Flags never returns null
            // for operands built here.
            _flags = flags ?? new Flags();
        }

        #endregion

        #region INWLItem Implementation

        /// <summary>
        /// Double dispatch: the visitor picks its overload from the static type Operand.
        /// </summary>
        public void Accept(INWLItemVisitor visitor)
        {
            visitor.Visit(this);
        }

        #endregion

    }
    #endregion

    #region ---EXTENSION METHODS ---
    /// <summary>
    /// Each helper changes the operand in place and returns the same instance, so calls can be
    /// chained, for example op.Jump().Negation().
    /// </summary>
    public static class OperandExtensions
    {
        /// <summary>
        /// Makes an operand a jump operand.
        /// Sets <see cref="Type"/> to 'BOOL' and <see cref="IFlags.Jump"/> to true.
        /// </summary>
        /// <param name="operand"></param>
        /// <returns>The operand itself.</returns>
        public static Operand Jump(this Operand operand)
        {
            // Return is cleared so that Jump and Return are never both set by these helpers. The
            // type is forced to BOOL as well.
            operand.Flags.Jump = true;
            operand.Flags.Return = false;
            operand.Type = "BOOL";
            return operand;
        }

        /// <summary>
        /// Makes an operand return operand.
        /// Sets <see cref="Type"/> to 'BOOL' and <see cref="IFlags.Return"/> to true.
        /// </summary>
        /// <param name="operand"></param>
        /// <returns>The operand itself.</returns>
        public static Operand Return(this Operand operand)
        {
			// The mirror of Jump: Jump is cleared before Return is set, and the type becomes BOOL.
			operand.Flags.Jump = false;
            operand.Flags.Return = true;
            operand.Type = "BOOL";
            return operand;
        }

        /// <summary>
        /// Makes an operand negated.
        /// Sets <see cref="IFlags2.Negation2"/> to true.
        /// </summary>
        /// <param name="operand"></param>
        /// <returns>The operand itself.</returns>
        public static Operand Negation(this Operand operand)
        {
			// Only Negation2 is changed here. The jump, return and edge flags keep their current
			// values.
			var flags2 = operand.Flags as IFlags2;
            flags2.Negation2 = true;
            return operand;
        }

        /// <summary>
        /// Makes an operand rising.
        /// Sets <see cref="IFlags.Rtrig"/> to true and <see cref="IFlags.Ftrig"/> to false.
        /// </summary>
        /// <param name="operand"></param>
        /// <returns>The operand itself.</returns>
        public static Operand Rising(this Operand operand)
        {
			(operand.Flags as IFlags2).Rtrig = true;
			(operand.Flags as IFlags2).Ftrig = false;
			// Rtrig and Ftrig are written as a pair, so after Rising only the rising edge is set.
			return operand;
		}

        /// <summary>
        /// Makes an operand falling.
        /// Sets <see cref="IFlags.Ftrig"/> to true and <see cref="IFlags.Rtrig"/> to false.
        /// </summary>
        /// <param name="operand"></param>
        /// <returns>The operand itself.</returns>
        public static Operand Falling(this Operand operand)
        {
			(operand.Flags as IFlags2).Rtrig = false;
			(operand.Flags as IFlags2).Ftrig = true;
			// The mirror of Rising: after Falling only Ftrig is set.
			return operand;
		}
    }
    #endregion
}
