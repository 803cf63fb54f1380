using System.Collections.ObjectModel;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

using CodeBase.DeviceBinding;

namespace CodeBase.Mappings
{
    /// <summary>
    /// Information of a <see cref="IVariable"/> given by an <see cref="IIdentifierInfo"/>.
    /// </summary>
    internal class VariableInfo
    {
        /// <summary>
        /// Backing store for <see cref="Variable"/>.
        /// </summary>
        private IIdentifierInfo _identifierInfo;

        /// <summary>
        /// Initializes a new instance of the <see cref="VariableInfo"/> class.
        /// </summary>
        /// <param name="variableName">Name of the variable input by the user. May contain POU name or one array dimension or both.</param>
        /// <param name="accessName">Name of the variable output by the IEC checker. Should be the same as <paramref name="variableName"/> WITHOUT a POU name and WITHOUT any array dimension.</param>
        /// <param name="identifierInfo">Information of the checked variable. May be null if a variable was <see langword="null"/> or had an error message.</param>
        /// <param name="directVariable">The direct variable.</param>
        /// <param name="bitIndex">Index of the bit if var is located to a bit otherwise null.</param>
        /// <param name="constant">Value was parsed from a constant.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1612:ElementParameterDocumentationMustMatchElementParameters", Justification = "TODO: Fix and remove this when possible.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1825:AvoidZeroLengthArrayAllocations", Justification = "Existent code will not be changed, only avoid this implementation in future code.")]
        public VariableInfo(string variableName, string accessName, IIdentifierInfo identifierInfo, IDirectVariable directVariable, int? bitIndex, VarConstant constant = VarConstant.NoConstant)
        {
            // Everything below is assigned in this constructor only; the error constructor leaves
            // all of them unset, so Type, Variable and BitIndex stay null and ArrayDimensions
            // stays null there.
            VariableName = variableName;
            AccessName = accessName;
            BitIndex = bitIndex;
            DirectVariable = directVariable;
            Constant = constant;
            _identifierInfo = identifierInfo;
            // A null identifierInfo leaves Type and Variable null, which sends the array check
            // below to the empty branch.
            if (_identifierInfo != null)
            {
                Type = _identifierInfo.Type;
                Variable = _identifierInfo.Variable;
            }

            // The "is" test is false for a null Type, so an unresolved variable still gets an
            // empty dimension list instead of a null.
            if (Type is IArrayType)
            {
                IArrayType arrayType = Type as IArrayType;
                // Wraps the type's own dimension list without copying it, so the collection
                // reflects whatever the array type holds.
                ArrayDimensions = new ReadOnlyCollection<IArrayDimension>(arrayType.Dimensions);
            }
            else
            {
                // An empty list makes Dimension report 0 for scalars and unresolved variables
                // alike.
                ArrayDimensions = new ReadOnlyCollection<IArrayDimension>(new IArrayDimension[0]);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VariableInfo"/> class.
        /// </summary>
        /// <param name="errorMessage">The error message that got from ElreVia system.</param>
        public VariableInfo(string errorMessage)
        {
            // Only the message is set; ArrayDimensions is left null, so reading Dimension on an
            // instance built this way throws.
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Gets the name of the variable input by the user.May contain POU name or one array dimension or both.
        /// </summary>
        /// <value>
        /// The name of the variable input by the user.May contain POU name or one array dimension or both.
        /// </value>
        public string VariableName { get; private set; }

        /// <summary>
        /// Gets the name of the variable output by the IEC checker. Should be the same as <see cref="VariableName"/> WITHOUT a POU name and WITHOUT any array dimension.
        /// </summary>
        /// <value>
        /// The name of the variable output by the IEC checker. Should be the same as <see cref="VariableName"/> WITHOUT a POU name and WITHOUT any array dimension.
        /// </value>
        public string AccessName { get; private set; }

        /// <summary>
        /// Gets the dimension of the variable if it is an array. Otherwise 0.
        /// </summary>
        /// <value>
        /// The dimension of the variable.
        /// </value>
        public int Dimension
        {
            get
            {
                // Counts the array dimensions, so ARRAY[0..3, 1..2] gives 2 and a scalar gives 0.
                return ArrayDimensions.Count;
            }
        }

        /// <summary>
        /// Gets the dimensions of the variable.
        /// </summary>
        public ReadOnlyCollection<IArrayDimension> ArrayDimensions { get; private set; }

        /// <summary>
        /// Gets an error message. Empty or <see langword="null"/> if no error exists.
        /// </summary>
        /// <value>
        /// The error message.
        /// </value>
        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance has <see cref="ErrorMessage"/>.
        /// </summary>
        public bool HasErrorMessage
        {
            get
            {
                // Whitespace-only messages count as no error, matching the documented "empty or
                // null" meaning.
                return !string.IsNullOrWhiteSpace(ErrorMessage);
            }
        }

        /// <summary>
        /// Gets the variable that was checked if no error occured. Otherwise <see langword="null"/>.
        /// </summary>
        /// <value>
        /// The variable or <see langword="null"/>.
        /// </value>
        public IVariable Variable { get; private set; }

        /// <summary>
        /// Gets the type of the variable that was checked if no error occured. Otherwise <see langword="null"/>.
        /// </summary>
        /// <value>
        /// The type of the variable / constant or <see langword="null"/>.
        /// </value>
        public IType Type { get; private set; }

        /// <summary>
        /// Gets the bit index of the variable that was checked if no error occured. Otherwise <see langword="null"/>.
        /// </summary>
        /// <value>
        /// The bit index of the variable / constant or <see langword="null"/>.
        /// </value>
        public int? BitIndex { get; private set; }

        /// <summary>
        /// Gets the direct variable.
        /// </summary>
        /// <value>
        /// The direct variable.
        /// </value>
        public IDirectVariable DirectVariable { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the variable was parsed from a constant.
        /// </summary>
        public VarConstant Constant { get; private set; }

    }
}
