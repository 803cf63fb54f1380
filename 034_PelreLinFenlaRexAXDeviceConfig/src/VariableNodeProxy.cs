/*
 * Reads and writes a variable node, passed in as an untyped object, by reflection. The four
 * getters call the node's public GetValue with a column index from Utility; each reports success
 * through its return value and passes the text back in an out parameter. SetAttribute and
 * SetComment call the node's non-public DoSetAttributes and DoSetComment. A missing method is
 * logged and reported as false instead of being thrown.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig
{
    using System;
    using PelreLin.FenlaRex.AXDeviceConfig.ArrayComments;
    using PelreLin.FenlaRex.CommonUtilities;

    internal class VariableNodeProxy : IVariableNodeProxy, IReflectionProxy
    {
        private bool GetValueOfIndex(object variableNode, int index, out string value)
        {
            // value is left empty on the false paths, including a null node.
            value = string.Empty;
            if (variableNode == null)
            {
                return false;
            }

            //
            // !!! pay attention that the indirectly cast is referred to the type VariableListModelItem
            //
            try
            {
                // ToString turns the cell value into text. Only MissingMethodException is caught,
                // so other reflection errors reach the caller.
                value = ReflectionUtility.InvokeMethod(
                    "GetValue",
                    variableNode,
                    variableNode.GetType(),
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public,
                    new object[] { index }).ToString();                
                return true;
            }
            catch (MissingMethodException e)
            {
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), e.Message);
                return false;
            }
        }

        public bool GetDataType(object variableNode, out string dataType)
        {
            // The getters differ only in the column index they pass in.
            return GetValueOfIndex(variableNode, Utility.DATA_TYPE_COLUMN_INDEX, out dataType);
        }

        public bool GetAttributes(object variableNode, out string attributes)
        {
            return GetValueOfIndex(variableNode, Utility.ATTRIBUTES_COLUMN_INDEX, out attributes);
        }

        public bool GetName(object variableNode, out string name)
        {
            return GetValueOfIndex(variableNode, Utility.NAME_COLUMN_INDEX, out name);
        }

        public bool GetComment(object variableNode, out string comment)
        {
            return GetValueOfIndex(variableNode, Utility.COMMENT_COLUMN_INDEX, out comment);
        }

        /// <summary>
        /// true means only that DoSetAttributes was found and returned; the node's own handling of
        /// the text is not checked.
        /// </summary>
        public bool SetAttribute(object variableNode, string attribute)
        {
            try
            {
                ReflectionUtility.InvokeMethod(
                    "DoSetAttributes",
                    variableNode,
                    variableNode.GetType(),
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic,
                    new object[] { attribute });
                return true;
            }
            catch (MissingMethodException e)
            {
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), e.Message);
                return false;
            }
        }

        /// <summary>
        /// As with SetAttribute, true means DoSetComment was found and returned; what the node does
        /// with the comment is not checked.
        /// </summary>
        public bool SetComment(object variableNode, string comment)
        {
            try
            {
                ReflectionUtility.InvokeMethod(
                    "DoSetComment",
                    variableNode,
                    variableNode.GetType(),
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic,
                    new object[] { comment });
                return true;
            }
            catch (MissingMethodException e)
            {
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), e.Message);
                return false;
            }
        }
    }
}
