// Written for this build: part of 101's own code that was not shipped (the common part of the observations of an expression).
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// An observation of an expression. Its details are one line (e.g. "x > 10"), read back by
    /// <see cref="DeriveExpression"/>; an import file gives the settings cell by cell (see each kind), operators as
    /// their IEC symbols.
    /// </summary>
    public abstract class ObservationBase : GenericObject2, IExpressionObservation2, ISupportSimpleCsvImport, ICloneable
    {
        static readonly Dictionary<Operator, string> s_symbols = new Dictionary<Operator, string>
        {
            { Operator.Equal, "=" }, { Operator.NotEqual, "<>" }, { Operator.Greater, ">" },
            { Operator.GreaterEqual, ">=" }, { Operator.Less, "<" }, { Operator.LessEqual, "<=" }
        };

        [DefaultSerialization("Expression")]
        public string Expression { get; set; }

        public abstract ObservationType Type { get; }

        public string Name
        {
            get { return Type.ToString(); }
        }

        public IObservationType NewInstance
        {
            get { return (IObservationType)Activator.CreateInstance(GetType()); }
        }

        public string Details
        {
            get
            {
                if (string.IsNullOrEmpty(Expression))
                    throw new IncompleteConfigurationException(Name + ": no expression");
                return MakeDetails();
            }
        }

        protected abstract string MakeDetails();

        public abstract bool DeriveExpression(string stDetails);

        protected abstract Operator[] OperatorsOfExpression { get; }

        public void CheckSupportedOperator(Operator op)
        {
            if (!OperatorsOfExpression.Contains(op))
                throw new ArgumentException(string.Format("{0} observations don't compare with {1}.", Name, op), "op");
        }

        /// <summary>The IEC symbol of the operator (e.g. "&gt;=").</summary>
        public static string Symbol(Operator op)
        {
            string st;
            return s_symbols.TryGetValue(op, out st) ? st : op.ToString();
        }

        /// <summary>Splits "left op right" at the first of the operators found (with blanks around it).</summary>
        internal static bool Split(string stText, Operator[] operators, out string stLeft, out Operator op, out string stRight)
        {
            stLeft = stRight = null;
            op = Operator.Invalid;
            if (string.IsNullOrEmpty(stText))
                return false;
            // longer symbols first, so that ">=" is not taken for ">"
            foreach (Operator candidate in operators.OrderByDescending(o => Symbol(o).Length))
            {
                string stSymbol = " " + Symbol(candidate) + " ";
                int nIndex = stText.IndexOf(stSymbol, StringComparison.Ordinal);
                if (nIndex > 0)
                {
                    stLeft = stText.Substring(0, nIndex).Trim();
                    stRight = stText.Substring(nIndex + stSymbol.Length).Trim();
                    op = candidate;
                    return stLeft.Length > 0 && stRight.Length > 0;
                }
            }
            return false;
        }

        public abstract ICollection<IMessage> FillFromCsv(string[] cells, int nLine, int nFirstColumn);

        /// <summary>The cell, or null when the line ends before it.</summary>
        protected static string Cell(string[] cells, int nIndex)
        {
            return cells != null && nIndex < cells.Length ? cells[nIndex] : null;
        }

        /// <summary>The operator of the symbol in the cell; an error message when it is none of the allowed ones.</summary>
        protected Operator ParseOperator(string stCell, Operator[] allowed, Operator defaultOperator, List<IMessage> messages, int nLine, int nColumn)
        {
            foreach (Operator op in allowed)
                if (Symbol(op) == (stCell ?? string.Empty).Trim())
                    return op;
            messages.Add(new ObservationImportMessage(string.Format("{0}: '{1}' is no operator of this observation.", Name, stCell), Severity.Error, nLine, nColumn));
            return defaultOperator;
        }

        public override object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>A message about a details cell of an alarm import file: the line is its position, the column its offset.</summary>
    internal class ObservationImportMessage : IMessage
    {
        internal ObservationImportMessage(string stText, Severity severity, int nLine, int nColumn)
        {
            Text = stText;
            Severity = severity;
            Position = nLine;
            PositionOffset = (short)nColumn;
        }

        public string Text { get; }

        public Severity Severity { get; }

        public int ProjectHandle { get { return -1; } }

        public Guid ObjectGuid { get { return Guid.Empty; } }

        public long Position { get; }

        public short PositionOffset { get; }

        public short Length { get { return 0; } }

        public override string ToString()
        {
            return Text;
        }
    }
}
