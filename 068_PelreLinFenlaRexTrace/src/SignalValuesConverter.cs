/*
 * Chooses how a traced variable's sample values, which arrive as doubles, are written out as text.
 * GetSignalValuesConvertFunc resolves the variable's IEC type through the type helper, in the
 * scope of the trace object's parent. It then returns an integer, date-and-time or round-trip
 * float formatter to match. Resolution fails for parameter locations, pointers, references,
 * unknown names and properties without an accepted monitoring attribute; each such case falls back
 * to the float formatter. Error texts are read by name from a resource object through reflection,
 * but they play no part in the choice.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Trace;
using System;
using System.Globalization;
using System.Reflection;

namespace PelreLin.FenlaRex.Trace
{
    internal class SignalValuesConverter
    {
        private const string DATA_TIME_TYPE_VALUE_FORMAT = "yyyy-MM-dd HH:mm:ss";
        private IMetaObject MetaObject { get; }
        private object TraceRes { get; }
        private DateTime UTCStartDateTime { get; }

        internal SignalValuesConverter(IMetaObject metaObject, object traceRes)
        {
            MetaObject = metaObject;
            TraceRes = traceRes;
            // Date-and-time values are read as seconds since the Unix epoch; the DateTime has
            // unspecified kind.
            UTCStartDateTime = new DateTime(1970, 1, 1);
        }

        private Pair<IType, string> DetermineType(string stVarName)
        {
            string stError;
            IType type = DetermineTypeS(MetaObject, stVarName, out stError);
            return Fun.Pair(type, stError);
        }

        private IType DetermineTypeS(IMetaObject metaObject, string stVarName, out string stError)
        {
            // A name that parses as a parameter location is rejected before any type lookup.
            if (ParamLoc.Parse(stVarName) != null)
            {
                stError = GetResStr(TraceRes, "Err_Param_In_Symbolic_TraceCfg");
                return null;
            }

            IType type;
            if (IsTraceVariable(metaObject, stVarName, true, out type, out stError))
            {
                stError = "";
                return type;
            }

            return null;
        }

        internal Func<double, string> GetSignalValuesConvertFunc(string variableName)
        {
            var type = DetermineType(variableName);
            var typeInfo = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).TypeInfo;
            // A null type, from a failed lookup, skips both branches and ends at
            // FloatValueToString.
            if (type.first != null && typeInfo.IsInteger(type.first.Class))
            {
                if (typeInfo.IsSigned(type.first.Class))
                {
                    return SignedIntValueToString;
                }
                else
                {
                    return UnsignedIntValueToString;
                }
            }
            else if (type.first != null && type.first.Class.Equals(TypeClass.DateAndTime))
            {
                return DateAndTimeToString;
            }
            else
            {
                return FloatValueToString;
            }
        }

        private bool IsTraceVariable(IMetaObject moTrace, string stVarName, bool bTraceManagerUsed,
           out IType type, out string stErrorMsg)
        {
            type = null;

            // The lookup is scoped to the trace's parent object, so names resolve as they would
            // there.
            var exprInfoPre = GetExprInfoPre(moTrace, stVarName);
            if (exprInfoPre is null
                || exprInfoPre.Var == null
                || exprInfoPre.Type is IPointerType
                || exprInfoPre.Type is IReferenceType)
            {
                stErrorMsg = GetResStr(TraceRes, "NotATraceVariable");
                return false;
            }

            // The helper returns true when the variable passes: the trace manager is not used, or
            // the expression is not a property, or the property's monitoring attribute is the
            // variable or call value. A false result rejects the variable.
            if (!IsMonitoringAttributeMissing(bTraceManagerUsed, exprInfoPre))
            {
                stErrorMsg = GetResStr(TraceRes, "MonitoringAttributeMissing");
                return false;
            }

            type = exprInfoPre.Type;
            stErrorMsg = "";
            return true;
        }

        private bool IsMonitoringAttributeMissing(bool bTraceManagerUsed, IIECExprInfo exprInfoPre)
        {
            string ATTRIBUTE_MONITORING = CompileAttributes.ATTRIBUTE_MONITORING;
            string ATTRIBUTEVALUE_VARIABLE = CompileAttributes.ATTRIBUTEVALUE_VARIABLE;
            string ATTRIBUTEVALUE_CALL = CompileAttributes.ATTRIBUTEVALUE_CALL;
            return !bTraceManagerUsed || 
                !exprInfoPre.IsProperty || 
                exprInfoPre.Var.HasAttribute(ATTRIBUTE_MONITORING) && 
                (exprInfoPre.Var.GetAttributeValue(ATTRIBUTE_MONITORING) == ATTRIBUTEVALUE_VARIABLE 
                || exprInfoPre.Var.GetAttributeValue(ATTRIBUTE_MONITORING) == ATTRIBUTEVALUE_CALL);
        }

        private string GetResStr(object traceRes, string msgKey)
        {
            if (traceRes == null)
            {
                return string.Empty;
            }
            // Only static properties are searched, public or not. A missing key gives an empty
            // string, as does a null resource object.
            PropertyInfo propertyInfo = traceRes.GetType().GetProperty(msgKey, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            return (propertyInfo != null) ? propertyInfo.GetValue(traceRes).ToString() : string.Empty;
        }

        private IIECExprInfo GetExprInfoPre(IMetaObject moTrace, string stExpr)
        {
            Guid guidPouOrGlVarObj = moTrace.ParentObjectGuid;
            return APEnvironment.TypeHelper.GetIECExprInfo(stExpr, guidPouOrGlVarObj);
        }

        internal static string UlongToDecStr(ulong ul)
        {
            // The number is written as invariant decimal text, e.g. 42 gives 42.
            return ul.ToString(NumberFormatInfo.InvariantInfo);
        }

        private static string SignedIntValueToString(double v)
        {
            // The cast truncates toward zero, e.g. -3.7 gives -3 and 12.0 gives 12.
            return ((long)v).ToString(NumberFormatInfo.InvariantInfo);
        }

        private static string UnsignedIntValueToString(double v)
        {
            // This cast also truncates, e.g. 255.9 gives 255.
            return ((ulong)v).ToString(NumberFormatInfo.InvariantInfo);
        }

        private static string FloatValueToString(double v)
        {
            // R keeps enough digits to parse back to the same double, and uses a dot as the
            // decimal separator in any culture.
            return v.ToString("R", NumberFormatInfo.InvariantInfo);
        }

        private string DateAndTimeToString(double dt)
        {
            DateTime dateTime = UTCStartDateTime;
            // Seconds are added to the epoch, e.g. 90 gives 00:01:30 on the epoch day.
            dateTime = dateTime.AddSeconds(dt);
            return dateTime.ToString(DATA_TIME_TYPE_VALUE_FORMAT, CultureInfo.InvariantCulture);
        }
    }
}
