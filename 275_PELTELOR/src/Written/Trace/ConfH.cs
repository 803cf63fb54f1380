// Written for this build: the trace configuration helper (input categories, the IEC editor, IEC number conversion, variable check, colours).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Trace
{
    internal static class ConfH
    {
        static readonly Guid GUID_SINGLELINEIECEDITOR = new Guid("{CAA263F7-7301-49c4-8777-36D1300AFBB5}");

        /// <summary>The type classes a trace can record.</summary>
        internal static readonly TypeClass[] PrimitiveTypeClasses =
        {
            TypeClass.Bool, TypeClass.Byte, TypeClass.Word, TypeClass.DWord, TypeClass.LWORD, TypeClass.SInt, TypeClass.USInt,
            TypeClass.Int, TypeClass.UInt, TypeClass.DInt, TypeClass.UDInt, TypeClass.LInt, TypeClass.ULInt, TypeClass.Real,
            TypeClass.LReal, TypeClass.Time, TypeClass.LTime, TypeClass.Enum, TypeClass.Subrange
        };

        /// <summary>The colours new signals get, in turn.</summary>
        static readonly Color[] s_palette =
        {
            Color.Blue, Color.Red, Color.Green, Color.Magenta, Color.DarkOrange, Color.DarkCyan, Color.Brown, Color.Purple,
            Color.Olive, Color.Navy
        };

        static readonly Regex s_accessPath = new Regex(@"^[A-Za-z_][A-Za-z0-9_]*(\s*\[\s*[^\[\]]+\s*\])*(\s*\.\s*[A-Za-z_][A-Za-z0-9_]*(\s*\[\s*[^\[\]]+\s*\])*)*(\^)?$");

        internal static IInputAssistantCategory2 CreateParamInputCategory()
        {
            return new TraceInputCategory("Parameters", null);
        }

        internal static IInputAssistantCategory2 CreateVarInputCategory(string stName, TypeClass[] typeClasses)
        {
            return new TraceInputCategory(stName, typeClasses);
        }

        /// <summary>A one-line IEC editor of the host, filling the panel; its text changes go to the handler.</summary>
        internal static ISingleLineIECTextEditor3 CreateIECEditor(IMetaObject mo, Panel panel, EventHandler textChanged, bool bFill, Fun0<IInputAssistantCategory[]> categories)
        {
            var editor = (ISingleLineIECTextEditor3)ComponentManager.Singleton.CreateInstance(GUID_SINGLELINEIECEDITOR);
            if (bFill)
                editor.Control.Dock = DockStyle.Fill;
            panel.Controls.Add(editor.Control);
            if (categories != null)
                editor.Control.Enter += (s, e) => editor.InputAssistantCategories = categories();
            if (textChanged != null)
                editor.Control.TextChanged += textChanged;
            return editor;
        }

        /// <summary>
        /// Reads an IEC number: decimal (with exponent), based (2#, 8#, 16#) and typed (REAL#1.5) literals, with '_'
        /// between digits. A text that is no number gives 0 and bPureGeneric true.
        /// </summary>
        internal static double ConvertFromIEC(string stValue, out bool bPureGeneric)
        {
            bPureGeneric = false;
            string st = (stValue ?? "").Trim().Replace("_", "");
            int nHash = st.IndexOf('#');
            if (nHash > 0 && !char.IsDigit(st[0]))
                st = st.Substring(nHash + 1); // type prefix, e.g. LREAL#
            bool bNegative = st.StartsWith("-");
            string stDigits = bNegative || st.StartsWith("+") ? st.Substring(1) : st;
            nHash = stDigits.IndexOf('#');
            if (nHash > 0)
            {
                int nBase;
                if (int.TryParse(stDigits.Substring(0, nHash), NumberStyles.None, CultureInfo.InvariantCulture, out nBase) && (nBase == 2 || nBase == 8 || nBase == 16))
                {
                    try
                    {
                        double dBased = Convert.ToUInt64(stDigits.Substring(nHash + 1), nBase);
                        return bNegative ? -dBased : dBased;
                    }
                    catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is OverflowException)
                    {
                    }
                }
                bPureGeneric = true;
                return 0.0;
            }
            double d;
            if (st.Length > 0 && double.TryParse(st, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                return d;
            bPureGeneric = true;
            return 0.0;
        }

        /// <summary>Writes a number as an IEC literal of the type class (a real keeps a decimal point).</summary>
        internal static string ConvertToIEC(double dValue, TypeClass typeClass)
        {
            string st = dValue.ToString("R", CultureInfo.InvariantCulture);
            if ((typeClass == TypeClass.LReal || typeClass == TypeClass.Real) && st.IndexOfAny(new[] { '.', 'E', 'N', 'I' }) < 0)
                st += ".0";
            return st;
        }

        /// <summary>
        /// Whether the name can be recorded: an IEC access path (names joined by '.', with array indexes). There is no
        /// compiled application here, so the type is not known (typeRes is null). A parameter location is accepted only
        /// when parameters are allowed.
        /// </summary>
        internal static bool IsTraceVariable(IMetaObject moTrace, string stVarName, bool bAllowParams, out IType typeRes, out string stError)
        {
            typeRes = null;
            stError = "";
            string st = (stVarName ?? "").Trim();
            if (st.Length == 0)
            {
                stError = Strings.NoVariable;
                return false;
            }
            if (PH.IsParamLoc(st))
            {
                if (bAllowParams && PH.ParameterExists(st))
                    return true;
                stError = Strings.UnknownTraceParameter;
                return false;
            }
            if (!s_accessPath.IsMatch(st))
            {
                stError = Strings.UnknownTraceVariable;
                return false;
            }
            return true;
        }

        /// <summary>Opens the host's input assistant with the variables (and parameters) categories; the chosen text, or null.</summary>
        internal static string InvokeInputAssistant(int nProjectHandle, Guid guidApplication, string stCategoryName, TypeClass[] typeClasses, IInputAssistantCategory2 paramCategory, IWin32Window owner)
        {
            IInputAssistantService service = ComponentManager.Singleton.TryGetSystemInstance<IInputAssistantService>();
            if (service == null)
                return null;
            var categories = new List<IInputAssistantCategory> { CreateVarInputCategory(stCategoryName, typeClasses) };
            if (paramCategory != null)
                categories.Add(paramCategory);
            return service.Invoke(categories.ToArray(), null, null, null, null, null, nProjectHandle, guidApplication, owner);
        }

        /// <summary>The first colour of the palette that no signal of the record has; when all are used, the next in turn.</summary>
        internal static Color GetUniqueColor(RecordNode record)
        {
            var used = new HashSet<int>();
            int nCount = 0;
            if (record != null)
            {
                foreach (TraceSignal signal in record.Record.Signals)
                    used.Add(signal.nGraphColor);
                for (int i = 0; i < record.ChildCount; i++)
                {
                    var node = record.GetChild(i) as VariableNode;
                    if (node != null)
                        used.Add(node.Signal.nGraphColor);
                }
                nCount = record.ChildCount;
            }
            foreach (Color color in s_palette)
                if (!used.Contains(color.ToArgb()))
                    return color;
            return s_palette[nCount % s_palette.Length];
        }
    }

    /// <summary>An input assistant category of the trace configuration: its name and the type classes it offers; it lists nothing itself (the host's assistant browses).</summary>
    internal class TraceInputCategory : IInputAssistantCategory2
    {
        readonly HashSet<CategoryFlags> _flags = new HashSet<CategoryFlags>();

        internal TraceInputCategory(string stName, TypeClass[] typeClasses)
        {
            Name = stName;
            TypeClasses = typeClasses;
        }

        public string Name { get; }

        public TypeClass[] TypeClasses { get; }

        public bool EnableStructuredView => true;

        public bool Sorted => true;

        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            return new IInputAssistantItem[0];
        }

        public bool GetFlag(CategoryFlags cfFlag)
        {
            return _flags.Contains(cfFlag);
        }

        public void SetFlag(CategoryFlags cfFlag, bool bSetTrue)
        {
            if (bSetTrue)
                _flags.Add(cfFlag);
            else
                _flags.Remove(cfFlag);
        }

        public bool IsEmpty(int nProjectHandle, Guid objectGuid)
        {
            return true;
        }
    }
}
