// Written for this build: the column indexes of 034's array comments table (not shipped), as ArrayCommentsNode numbers them.
namespace PelreLin.FenlaRex.AXDeviceConfig.ArrayComments
{
    internal static class SubItemHeaderIndex
    {
        public const int Expression = ArrayCommentsNode.EXPRESSION_COLUMN;

        public const int DataType = ArrayCommentsNode.DATATYPE_COLUMN;

        public const int Comment = ArrayCommentsNode.COMMENT_COLUMN;
    }
}
