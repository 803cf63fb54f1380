/*
 * Reads the value of the current word GetWord, either as a literal through GWord or as a variable
 * expression looked up after upper-casing its name.
 */
using System;
using PELTELOR.ElreVia.CNCFBInstance;

namespace PELTELOR.ElreVia.CNCEditor
{
    public partial class Decoder_343x : IDecoder
    {
        private static Vector3 V3(double x, double y, double z)
        {
            return new Vector3(x, y, z);
        }
        private int GetIValue()
        {
            if (GetWord.Type == GVType.VAREXP)
                return ToInt(LookupVar(GetWord.VarExp));
            else
                return GWord.GetIValue(GetWord);
        }
        private double GetDValue()
        {
            if (GetWord.Type == GVType.VAREXP)
                return LookupVar(GetWord.VarExp);
            else
                return GWord.GetDValue(GetWord);
        }
        private double LookupVar(string stVarExp)
        {
            string varName = stVarExp.ToUpperInvariant();
            // A name that is not in the table throws with a formatted message.
            if (!_offlineVars.ContainsKey(varName))
            {
                string message = String.Format(Strings.Dec_VarNotFound_1, varName);
                throw new Exception(message);
            }
            return _offlineVars[varName];
        }
        private static int ToInt(double d)
        {
            // Math.Round rounds halves to even, so 2.5 gives 2 and 3.5 gives 4. Values outside the
            // int range throw instead of wrapping.
            double rounded = Math.Round(d);
            if (rounded < int.MinValue || rounded > int.MaxValue)
                throw new OverflowException(Strings.Dec_IntOverflow);
            else
                return (int)rounded;
        }
    }
}
