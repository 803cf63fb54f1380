using System.Globalization;
using PELTELOR.ElreVia.VarDeclObject;

namespace CodeBase.Gvl
{
    /// <summary>
    /// Variable declaration to be inserted on GVL objects.
    /// </summary>
    public class GvlVarDeclaration : IVarDeclaration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GvlVarDeclaration"/> class.
        /// </summary>
        /// <param name="name">Variable name.</param>
        /// <param name="type">Variable type.</param>
        public GvlVarDeclaration(string name, string type)
        {
            // Starts with no flags; Scope is fixed to VarGlobal, so this type can only describe
            // global variables.
            Flags = VarDeclarationFlags.None;
            Name = name;
            Type = type;
        }

        /// <inheritdoc />
        public string Address { get; set; }

        /// <inheritdoc />
        public string Comment { get; set; }

        /// <inheritdoc />
        public VarDeclarationFlags Flags { get; set; }

        /// <inheritdoc />
        public string InitValue { get; set; }

        /// <inheritdoc />
        public string Name { get; set; }

        /// <inheritdoc />
        public VarDeclarationScope Scope => VarDeclarationScope.Global;

        /// <inheritdoc />
        public string Type { get; set; }
    }

    /// <summary>
    /// Helper class to append range [firstIndex..secondInedx] to text.
    /// </summary>
    public class ArrayDimensionPair
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ArrayDimensionPair"/> class.
        /// </summary>
        /// <param name="firstIndex">The first index to create range.</param>
        /// <param name="secondIndex">The second index to create range.</param>
        public ArrayDimensionPair(int firstIndex, int secondIndex)
        {
            FirstIndex = firstIndex;
            SecondIndex = secondIndex;
        }

        /// <summary>
        /// Gets or sets first index of array dimensions.
        /// </summary>
        public int FirstIndex { get; set; }

        /// <summary>
        /// Gets or sets second index of array dimensions.
        /// </summary>
        public int SecondIndex { get; set; }

        /// <summary>
        /// Convert the array indexes to a text format like "FirstIndex..SecondIndex".
        /// </summary>
        /// <returns>Array statement.</returns>
        public override string ToString()
        {
            // Produces IEC array range text, e.g. (0, 9) gives "0..9"; no check that FirstIndex is
            // not greater than SecondIndex.
            return string.Format(CultureInfo.InvariantCulture, "{0}..{1}", FirstIndex, SecondIndex);
        }
    }
}
