// Missing code of part 141 (library manager editor), written for this build: the drawing helpers of the graphical view of a POU.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>Text alignments, box color, pins and pin names of the graphical view (a POU drawn as a box with its pins).</summary>
    internal static class GraphicalViewHelper
    {
        public static readonly StringFormat SF_LEFT = new StringFormat { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Near };
        public static readonly StringFormat SF_RIGHT = new StringFormat { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Near };
        public static readonly StringFormat SF_CENTER = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Near };

        /// <summary>Removes the variables hidden from the graphical editors (and the variables that are not pins: locals, temporaries, ...).</summary>
        public static void RemoveHiddenVariables(IList<VariableInfo> variables, ISignature signature)
        {
            foreach (VariableInfo info in variables.ToList())
            {
                bool bPin = info.Variable.GetFlag(VarFlag.Input) || info.Variable.GetFlag(VarFlag.Output) || info.Variable.GetFlag(VarFlag.InOut);
                if (!bPin || VisibilityUtil.IsHiddenVariable(signature, info.Variable, GUIHidingFlags.None))
                    variables.Remove(info);
            }
        }

        /// <summary>The pin's name, and what follows its type: " (in-out)" for in-out pins, else nothing.</summary>
        public static void GetVariableName(VariableInfo info, out string stName, out string stSuffix)
        {
            stName = info.Variable.OrgName;
            stSuffix = info.Variable.GetFlag(VarFlag.InOut) ? " (VAR_IN_OUT)" : string.Empty;
        }

        /// <summary>The color the box is filled with: a light yellow.</summary>
        public static Color GetFillColor(IList<VariableInfo> variables)
        {
            return Color.FromArgb(255, 255, 225);
        }

        /// <summary>A pin: a horizontal line from x1 to x2 at y (two lines for in-out pins).</summary>
        public static void DrawPin(Graphics g, int x1, int x2, int y, VariableInfo info)
        {
            g.DrawLine(Pens.Black, x1, y, x2, y);
            if (info.Variable.GetFlag(VarFlag.InOut))
                g.DrawLine(Pens.Black, x1, y + 2, x2, y + 2);
        }
    }
}
