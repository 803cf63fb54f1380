/*
 * Turns an encoded long position inside an axis group into either text content or a display label.
 * Both public methods decode the position with AxisGroupPosition.FromPosition and branch on its
 * Part: the whole group, an axis mapping or a parameter. The last two are resolved through the
 * parameter whose Id the position carries.
 */
namespace PelreLin.FenlaRex.AxisGroup.AxisGroupObject
{
    using System.Linq;
    using PelreLin.FenlaRex.AxisGroup.Itf;
    using ObjectHelper = PelreLin.FenlaRex.AxisGroup.Itf.IDiaObjectHelperProvider;

    internal static class PositionHelper
    {
        /// <summary>
        /// Returns null for a position that cannot be decoded or has an unhandled part, and "" for
        /// the group as a whole. Otherwise it returns the part of the addressed parameter's value that
        /// the position's column and nLength select (the whole value, with nPosition/nLength updated,
        /// when nLength is 0).
        /// </summary>
        public static string GetContentString(IDiaAxisGroupObject ag, ref long nPosition, ref int nLength, bool bWord)
        {
            var axisGroupPosition = AxisGroupPosition.FromPosition(nPosition);

            if (axisGroupPosition == null)
            {
                return null;
            }

            switch (axisGroupPosition.Part)
            {
                case AxisGroupPositionPart.None:
                    return "";
                case AxisGroupPositionPart.AxisMapping:
                case AxisGroupPositionPart.Parameter:
                    // Axis mapping and parameter positions are both read from the kinematic's
                    // parameter values. The inner call fetches the value, and the outer call cuts
                    // it by column and length.
                    return GetTextContentString(GetTextContentString(ag, axisGroupPosition), axisGroupPosition, ref nPosition, ref nLength);
            }
            return null;
        }

        private static string GetTextContentString(IDiaAxisGroupObject ag, AxisGroupPosition axisGroupPosition)
        {
            // Takes the first kinematic parameter with the position's Id. If none matches, the
            // empty string that follows is reduced to "" by the selection step for any length.
            var param = ag.Kinematic.Params.Where(parameter => parameter.Id.Equals(axisGroupPosition.Id)).FirstOrDefault();
            if (param == null)
            { return string.Empty; }
            return param.Value;
        }
        private static string GetTextContentString(string stValue, AxisGroupPosition agp, ref long nPosition, ref int nLength)
        {
            if (nLength == 0)
            {
                // the whole text
                nPosition = new AxisGroupPosition(agp.Part, agp.Id, 0).PositionRegular;
                // A zero length selects the whole value: the position is re-encoded with column 0
                // and the length set to the value's length, so the caller's ref arguments then
                // describe the full span.
                nLength = stValue.Length;
                return stValue;
            }

            // The column is the selection start, and NormalizeSelection keeps Substring in range:
            // value "1.5", column 1 and length 5 give Substring(1, 2) = ".5".
            CommonService.NormalizeSelection((int)agp.Column, nLength, stValue.Length, out int nStartOfsN, out int nLenN);
            return stValue.Substring(nStartOfsN, nLenN);
        }

        public static string GetPositionText(IDiaAxisGroupObject ag, long nPosition)
        {
            var axisGroupPosition = AxisGroupPosition.FromPosition(nPosition);
            if (axisGroupPosition == null)
            {
                return null;
            }
            switch (axisGroupPosition.Part)
            {
                case AxisGroupPositionPart.None:
                    return string.Format(Resources.Resource.POSITION_TEXT_AXIS_GROUP, ((PELTELOR.ElreVia.Core.Objects.IObject)ag).MetaObject.Name);
                case AxisGroupPositionPart.AxisMapping:
                    return GetAxisMappingPosText(ag, axisGroupPosition);
                case AxisGroupPositionPart.Parameter:
                    return GetParameterPosText(ag, axisGroupPosition);
            }
            return null;
        }

        private static string GetAxisMappingPosText(IDiaAxisGroupObject ag, AxisGroupPosition agp)
        {
            var param = ObjectHelper.FindParam(ag, agp.Id);
            if (param == null)
            {
                return null;
            }
            // The column is shown one-based, so column 0 displays as 1. Null when the parameter Id
            // does not resolve.
            return string.Format(Resources.Resource.POSITION_TEXT_AXIS_MAPPING, param.Name, agp.Column + 1);
        }

        private static string GetParameterPosText(IDiaAxisGroupObject ag, AxisGroupPosition agp)
        {
            var param = ObjectHelper.FindParam(ag, agp.Id);
            if (param == null)
            {
                return null;
            }
            // Same lookup and one-based column as the axis mapping label, with the parameter
            // format string instead.
            return string.Format(Resources.Resource.POSITION_TEXT_PARAMETER, param.Name, agp.Column + 1);
        }

        private static ObjectHelper ObjectHelper => APEnvironment.AxisGroupObjectHelper;
    }
}
