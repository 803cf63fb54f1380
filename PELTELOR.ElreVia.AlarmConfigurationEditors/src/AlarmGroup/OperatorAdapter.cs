// Written for this build: part of 116's own code that was not shipped: an operator as the detail views' combo boxes show it.
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup
{
    /// <summary>An operator of an observation, shown as its IEC symbol; two adapters of one operator are equal.</summary>
    public sealed class OperatorAdapter
    {
        OperatorAdapter(Operator op)
        {
            Operator = op;
        }

        public static OperatorAdapter CreateInstance(Operator op)
        {
            return new OperatorAdapter(op);
        }

        internal static OperatorAdapter[] CreateInstances(Operator[] operators)
        {
            if (operators == null)
                return null;
            var adapters = new OperatorAdapter[operators.Length];
            for (int i = 0; i < operators.Length; i++)
                adapters[i] = CreateInstance(operators[i]);
            return adapters;
        }

        public Operator Operator { get; }

        public override bool Equals(object obj)
        {
            OperatorAdapter other = obj as OperatorAdapter;
            return other != null && other.Operator == Operator;
        }

        public override int GetHashCode()
        {
            return (int)Operator;
        }

        public override string ToString()
        {
            return ObservationBase.Symbol(Operator);
        }
    }
}
