// Written for this build: the trace plug-in's parameter helper (device parameters recorded by a trace, as "Param:<path>" locations).
using System;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.Trace
{
    internal static class PH
    {
        /// <summary>Whether the text is a parameter location.</summary>
        internal static bool IsParamLoc(string st)
        {
            return ParamLoc.TryParse(st) != null;
        }

        /// <summary>Whether a device's trace manager offers the parameter of the location.</summary>
        internal static bool ParameterExists(string stParamLoc)
        {
            ParamLoc loc = ParamLoc.TryParse(stParamLoc);
            return loc != null && TraceManager.IsKnownParameter(loc.DisplayPath);
        }

        /// <summary>The name shown for a variable or parameter: a parameter shows its display path.</summary>
        internal static string VisibleName(string stTrace, bool bWithPrefix, bool bWithDevice)
        {
            ParamLoc loc = ParamLoc.TryParse(stTrace);
            if (loc == null)
                return stTrace ?? "";
            return bWithPrefix ? loc.ToString() : loc.DisplayPath;
        }

        internal static string DisplayName(TraceSignal signal)
        {
            return VisibleName(signal.VariableName, false, false);
        }

        /// <summary>The parameter location of a display path that a trace manager offers; null for another text.</summary>
        internal static ParamLoc FindParamLocByDisplayPath(IInputAssistantCategory2 category, int nProjectHandle, Guid guidApplication, string stDisplayPath)
        {
            string st = (stDisplayPath ?? "").Trim();
            return st.Length > 0 && TraceManager.IsKnownParameter(st) ? new ParamLoc(st) : null;
        }
    }

    /// <summary>The location of a device parameter that a trace records: "Param:" and the parameter's display path.</summary>
    public class ParamLoc
    {
        internal const string PREFIX = "Param:";

        public ParamLoc(string stDisplayPath)
        {
            DisplayPath = stDisplayPath;
        }

        public string DisplayPath { get; }

        /// <summary>As TryParse: null for a text that names no parameter (068's trace saver calls it so).</summary>
        public static ParamLoc Parse(string st)
        {
            return TryParse(st);
        }

        public static ParamLoc TryParse(string st)
        {
            if (st == null || !st.StartsWith(PREFIX, StringComparison.Ordinal) || st.Length == PREFIX.Length)
                return null;
            return new ParamLoc(st.Substring(PREFIX.Length));
        }

        public override string ToString()
        {
            return PREFIX + DisplayPath;
        }
    }
}
