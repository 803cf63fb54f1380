// Stand-in of the host (IDE core) type AddressExpression: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A direct address written in an expression (%IX0.1, %MW10, %QD2, %I*), as the stand-in parser reads it.</summary>
    internal class AddressExpression : ExpressionNode, IAddressExpression
    {
        readonly string _stText;

        AddressExpression(string stText, DirectVariable address)
        {
            _stText = stText;
            DirectAddress = address;
        }

        public IDirectVariable DirectAddress { get; }

        /// <summary>
        /// The address of the text: '%', the area (I, Q, M), an optional size (X, B, W, D, L; none: a bit, or with '*' the
        /// size the variable's type gives) and '*' or the numbers separated by '.'; null when the text is no address.
        /// </summary>
        internal static AddressExpression TryParse(string stText)
        {
            string s = stText.ToUpperInvariant();
            if (s.Length < 3 || s[0] != '%')
                return null;
            DirectVariableLocation location;
            switch (s[1])
            {
                case 'I': location = DirectVariableLocation.Input; break;
                case 'Q': location = DirectVariableLocation.Output; break;
                case 'M': location = DirectVariableLocation.Memory; break;
                default: return null;
            }
            int i = 2;
            DirectVariableSize size = DirectVariableSize.Bit;
            bool bSizeGiven = true;
            switch (s[i])
            {
                case 'X': size = DirectVariableSize.Bit; break;
                case 'B': size = DirectVariableSize.Byte; break;
                case 'W': size = DirectVariableSize.Word; break;
                case 'D': size = DirectVariableSize.DWord; break;
                case 'L': size = DirectVariableSize.LWord; break;
                default: bSizeGiven = false; break;
            }
            if (bSizeGiven)
                i++;
            if (i == s.Length - 1 && s[i] == '*')
                return new AddressExpression(stText, new DirectVariable(location, bSizeGiven ? size : DirectVariableSize.Default, true, new int[0]));
            var components = new List<int>();
            foreach (string stNumber in s.Substring(i).Split('.'))
            {
                if (!int.TryParse(stNumber, NumberStyles.None, CultureInfo.InvariantCulture, out int nNumber))
                    return null;
                components.Add(nNumber);
            }
            return new AddressExpression(stText, new DirectVariable(location, size, false, components.ToArray()));
        }

        /// <summary>Visitors have no method for addresses: nothing is visited.</summary>
        public override void AcceptVisitor(IExprVisitor visitor)
        {
        }

        public override string ToString()
        {
            return _stText;
        }

        internal class DirectVariable : ExpressionNode, IDirectVariable
        {
            internal DirectVariable(DirectVariableLocation location, DirectVariableSize size, bool bIncomplete, int[] components)
            {
                Location = location;
                Size = size;
                Incomplete = bIncomplete;
                Components = components;
            }

            public DirectVariableLocation Location { get; }

            public DirectVariableSize Size { get; }

            public bool Incomplete { get; }

            public int[] Components { get; }

            public override void AcceptVisitor(IExprVisitor visitor)
            {
            }
        }
    }
}
