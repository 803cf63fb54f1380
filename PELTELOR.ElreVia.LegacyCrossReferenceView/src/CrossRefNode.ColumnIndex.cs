// Written for this build: the column indexes of the legacy cross-reference list as its model names them (the model's version names what the node's COLIDX_ constants number).
namespace PELTELOR.ElreVia.LegacyCrossReferenceView
{
    internal partial class CrossRefNode
    {
        /// <summary>The columns of the list, in the order the model adds them (the same numbers as the COLIDX_ constants).</summary>
        internal enum ColumnIndex
        {
            ePOU = COLIDX_POU,
            eVariable = COLIDX_NAME,
            eAccess = COLIDX_ACCESS,
            eType = COLIDX_TYPE,
            eScope = COLIDX_SCOPE,
            eAddress = COLIDX_ADDRESS,
            /// <summary>Where the place is (its location column), ordered by the sequence of the places found.</summary>
            eSubfolder = COLIDX_LOCATION,
            eComment = COLIDX_COMMENT
        }
    }
}
