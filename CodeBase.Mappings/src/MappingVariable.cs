// Missing vendor code (CodeBase.Mappings), written for this build from its callers (013's device adapter and mapping verifiers,
// the bindings of 071 and 166); not the vendor's own file. Compiled into 013_CodeBase.
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Objects;

namespace CodeBase.Mappings
{
    /// <summary>
    /// The variable a mapping names (<see cref="VariableName"/>, as written; <see cref="AccessName"/>, the name used for
    /// access). A name is checked as it is set: an IEC access path (identifiers joined by dots, array indices) or a direct
    /// address (%I/%Q/%M with X/B/W/D/L); any other text gives <see cref="ErrorText"/>. A direct address gives its size
    /// in bytes and its type; a symbolic name is resolved no further here (type empty, size 0).
    /// The eight switches of the constructor are kept as the caller gives them (<see cref="Options"/>).
    /// </summary>
    public class MappingVariable
    {
        private static readonly Regex AccessPath = new Regex(@"^[A-Za-z_][A-Za-z0-9_]*(\[[^\[\]]+\])*(\.[A-Za-z_][A-Za-z0-9_]*(\[[^\[\]]+\])*)*$", RegexOptions.CultureInvariant);
        private static readonly Regex DirectAddress = new Regex(@"^%[IQM]([XBWDL])?\d+(\.\d+)*$", RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);

        private string variableName;
        private int suspended;

        public MappingVariable()
            : this(true, true, true, true, true, true, true, true)
        {
        }

        public MappingVariable(bool option1, bool option2, bool option3, bool option4, bool option5, bool option6, bool option7, bool option8 = true)
        {
            Options = new[] { option1, option2, option3, option4, option5, option6, option7, option8 };
        }

        public bool[] Options { get; }

        public event EventHandler ValueChanged;

        /// <summary>The device object the variable belongs to.</summary>
        public IMetaObject MetaObject { get; private set; }

        public void SetMetaObject(IMetaObject metaObject)
        {
            MetaObject = metaObject;
        }

        /// <summary>The variable as written.</summary>
        public string VariableName
        {
            get { return variableName; }
            set
            {
                variableName = value;
                AccessName = value?.Trim();
                Resolve();
                if (suspended == 0)
                {
                    ValueChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>The variable as accessed (the written name, trimmed).</summary>
        public string AccessName { get; set; }

        public string Text
        {
            get { return VariableName; }
            set { VariableName = value; }
        }

        /// <summary>The IEC type of the variable; empty when it is not known.</summary>
        public string VariableType { get; private set; } = string.Empty;

        /// <summary>The size of the variable in bytes; 0 when it is not known.</summary>
        public int Size { get; private set; }

        /// <summary>
        /// What kind of constant the variable is: <see cref="VarConstant.NoConstant"/> for every name this build resolves
        /// (a direct address or an access path; constants of the project are not looked up here).
        /// </summary>
        public VarConstant ConstantKind { get; private set; } = VarConstant.NoConstant;

        /// <summary>Whether the variable is a constant of one of the kinds in <paramref name="constant"/>.</summary>
        public bool IsConstant(VarConstant constant)
        {
            return (ConstantKind & constant) != 0;
        }

        /// <summary>Why the name is no variable; null when it is one (or empty).</summary>
        public string ErrorText { get; private set; }

        public void SuspendPropertyReload()
        {
            suspended++;
        }

        public void ResumePropertyReload()
        {
            if (suspended > 0)
            {
                suspended--;
            }
        }

        public override string ToString()
        {
            return VariableName ?? string.Empty;
        }

        private void Resolve()
        {
            VariableType = string.Empty;
            Size = 0;
            ErrorText = null;
            string name = AccessName;
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            Match direct = DirectAddress.Match(name);
            if (direct.Success)
            {
                string kind = direct.Groups[1].Success ? direct.Groups[1].Value.ToUpperInvariant() : "X";
                switch (kind)
                {
                    case "X": VariableType = "BOOL"; Size = 1; break;
                    case "B": VariableType = "BYTE"; Size = 1; break;
                    case "W": VariableType = "WORD"; Size = 2; break;
                    case "D": VariableType = "DWORD"; Size = 4; break;
                    default: VariableType = "LWORD"; Size = 8; break;
                }

                return;
            }

            if (!AccessPath.IsMatch(name))
            {
                ErrorText = string.Format(CultureInfo.InvariantCulture, "{0}", Strings.MappingVariableName_InvalidSintax);
            }
        }
    }
}
