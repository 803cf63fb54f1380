namespace ALDARIO.Combivis.Base.ParameterList.ImExport.CVXPL
{
    using System;
    using System.Collections.Generic;
    using ALDARIO.Combivis.Base.ParameterList.Utilities;

    public class SpecialListParameter : CVXPLEntryBase
    {
        /// <summary>
        /// Only for serialization!
        /// </summary>
        [Obsolete("Empty Constructor! Only for XML-deserialization", true)]
        public SpecialListParameter()
        {
            Comment = string.Empty;
        }

        /// <summary>
        /// Create new CVXPLEntry based on a standard entry from current deviceconfig
        ///
        /// all neccessary values are set
        /// any other values that should be stored can be initialized later
        /// </summary>
        /// <param name="listEntry"></param>
        public SpecialListParameter(IParameterListEntry listEntry)
        {
            // Type is copied unchanged, so a Default entry passed in here only fails later, in
            // GenerateParameterListEntry.
            Type = listEntry.Type;
            Comment = listEntry.Comment;
            UserDefinedName = listEntry.ShouldSerializeUserDefinedName() ? listEntry.UserDefinedName : null;

            // Only delays carry a value. For empty lines PreparedValue stays 0 and is not
            // serialized.
            var delayEntry = listEntry as IDelayParameterListEntry;
            if (delayEntry != null)
            {
                PreparedValue = delayEntry.OfflineValue;
            }
        }

        public override IParameterListEntry GenerateParameterListEntry(Dictionary<ushort, ushort> deviceAssignment)
        {
            switch (Type)
            {
                case SpecialListParameterType.EmptyLine:
                    return ParameterListUtilities.CreateEmptyLineEntry(Comment);
                case SpecialListParameterType.Delay:
                    return ParameterListUtilities.CreateDelayEntry(PreparedValue, Comment);
                default:
                    throw new ArgumentException("SpecialListParameter should never have Type '" + Type + "' !");
            }
        }
    }

}
