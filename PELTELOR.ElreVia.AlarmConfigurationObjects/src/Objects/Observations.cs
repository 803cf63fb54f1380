// Written for this build: part of 101's own code that was not shipped (the kinds of observation).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>Compares the expression with one other; details "expression op value", import cells: expression, operator, value[, hysteresis].</summary>
    public abstract class SingleComparisonObservation : ObservationBase, ISingleComparisonObservation
    {
        protected SingleComparisonObservation(Operator defaultComparison)
        {
            Comparison = defaultComparison;
        }

        public Operator Comparison { get; set; }

        [DefaultSerialization("Comparison")]
        int StoredComparison { get { return (int)Comparison; } set { Comparison = (Operator)value; } }

        [DefaultSerialization("ExpressionToCompare")]
        public string ExpressionToCompare { get; set; }

        public abstract Operator[] SupportedOperators { get; }

        protected override Operator[] OperatorsOfExpression
        {
            get { return SupportedOperators; }
        }

        protected override string MakeDetails()
        {
            if (string.IsNullOrEmpty(ExpressionToCompare))
                throw new IncompleteConfigurationException(Name + ": no value to compare with");
            return string.Format("{0} {1} {2}", Expression, Symbol(Comparison), ExpressionToCompare);
        }

        public override bool DeriveExpression(string stDetails)
        {
            string stLeft, stRight;
            Operator op;
            if (!Split(stDetails, SupportedOperators, out stLeft, out op, out stRight))
                return false;
            Expression = stLeft;
            Comparison = op;
            ExpressionToCompare = stRight;
            return true;
        }

        public override ICollection<IMessage> FillFromCsv(string[] cells, int nLine, int nFirstColumn)
        {
            var messages = new List<IMessage>();
            Expression = Cell(cells, 0);
            Comparison = ParseOperator(Cell(cells, 1), SupportedOperators, Comparison, messages, nLine, nFirstColumn + 1);
            ExpressionToCompare = Cell(cells, 2);
            IHysteresisSupportingObservation hysteresis = this as IHysteresisSupportingObservation;
            if (hysteresis != null)
                hysteresis.Hysteresis = Cell(cells, 3);
            return messages;
        }
    }

    [TypeGuid("{1C5A9E72-3B08-4F6D-8E14-A7D02B6C5F91}")]
    public class DigitalObservation : SingleComparisonObservation, IDigitalObservation
    {
        public DigitalObservation() : base(Operator.Equal) { }

        public override ObservationType Type { get { return ObservationType.Digital; } }

        public override Operator[] SupportedOperators { get { return new[] { Operator.Equal, Operator.NotEqual }; } }
    }

    [TypeGuid("{4E8B2D06-97A1-4C53-B6F0-2D9E1A7C8B35}")]
    public class UpperLimitObservation : SingleComparisonObservation, IUpperLimitObservation
    {
        public UpperLimitObservation() : base(Operator.Greater) { }

        public override ObservationType Type { get { return ObservationType.UpperLimit; } }

        public override Operator[] SupportedOperators { get { return new[] { Operator.Greater, Operator.GreaterEqual }; } }

        [DefaultSerialization("Hysteresis")]
        public string Hysteresis { get; set; }
    }

    [TypeGuid("{8A3F6C19-2E70-4B84-9D25-F1B4C7E06A28}")]
    public class LowerLimitObservation : SingleComparisonObservation, ILowerLimitObservation
    {
        public LowerLimitObservation() : base(Operator.Less) { }

        public override ObservationType Type { get { return ObservationType.LowerLimit; } }

        public override Operator[] SupportedOperators { get { return new[] { Operator.Less, Operator.LessEqual }; } }

        [DefaultSerialization("Hysteresis")]
        public string Hysteresis { get; set; }
    }

    /// <summary>The expression against an area; details "lower op expression AND expression op upper", import cells: lower, operator, expression, operator, upper, hysteresis.</summary>
    public abstract class AreaObservation : ObservationBase, IAreaObservation, IHysteresisSupportingObservation
    {
        static readonly Operator[] s_boundOperators = { Operator.Less, Operator.LessEqual };

        public Operator ComparisonLowerBound { get; set; } = Operator.Less;

        public Operator ComparisonUpperBound { get; set; } = Operator.Less;

        [DefaultSerialization("ComparisonLowerBound")]
        int StoredComparisonLowerBound { get { return (int)ComparisonLowerBound; } set { ComparisonLowerBound = (Operator)value; } }

        [DefaultSerialization("ComparisonUpperBound")]
        int StoredComparisonUpperBound { get { return (int)ComparisonUpperBound; } set { ComparisonUpperBound = (Operator)value; } }

        [DefaultSerialization("LowerBound")]
        public string LowerBound { get; set; }

        [DefaultSerialization("UpperBound")]
        public string UpperBound { get; set; }

        [DefaultSerialization("Hysteresis")]
        public string Hysteresis { get; set; }

        public Operator[] SupportedLowerBoundOperators { get { return s_boundOperators; } }

        public Operator[] SupportedUpperBoundOperators { get { return s_boundOperators; } }

        protected override Operator[] OperatorsOfExpression
        {
            get { return new[] { Operator.And }; }
        }

        protected override string MakeDetails()
        {
            if (string.IsNullOrEmpty(LowerBound) || string.IsNullOrEmpty(UpperBound))
                throw new IncompleteConfigurationException(Name + ": a bound is missing");
            return string.Format("{0} {1} {2} AND {2} {3} {4}", LowerBound, Symbol(ComparisonLowerBound), Expression, Symbol(ComparisonUpperBound), UpperBound);
        }

        public override bool DeriveExpression(string stDetails)
        {
            if (string.IsNullOrEmpty(stDetails))
                return false;
            int nAnd = stDetails.IndexOf(" AND ", System.StringComparison.Ordinal);
            if (nAnd < 0)
                return false;
            string stLower, stExpression1, stExpression2, stUpper;
            Operator opLower, opUpper;
            if (!Split(stDetails.Substring(0, nAnd), s_boundOperators, out stLower, out opLower, out stExpression1)
                || !Split(stDetails.Substring(nAnd + 5), s_boundOperators, out stExpression2, out opUpper, out stUpper)
                || stExpression1 != stExpression2)
                return false;
            LowerBound = stLower;
            ComparisonLowerBound = opLower;
            Expression = stExpression1;
            ComparisonUpperBound = opUpper;
            UpperBound = stUpper;
            return true;
        }

        public override ICollection<IMessage> FillFromCsv(string[] cells, int nLine, int nFirstColumn)
        {
            var messages = new List<IMessage>();
            LowerBound = Cell(cells, 0);
            ComparisonLowerBound = ParseOperator(Cell(cells, 1), s_boundOperators, ComparisonLowerBound, messages, nLine, nFirstColumn + 1);
            Expression = Cell(cells, 2);
            ComparisonUpperBound = ParseOperator(Cell(cells, 3), s_boundOperators, ComparisonUpperBound, messages, nLine, nFirstColumn + 3);
            UpperBound = Cell(cells, 4);
            Hysteresis = Cell(cells, 5);
            return messages;
        }
    }

    /// <summary>The alarm is active while the expression is outside the area.</summary>
    [TypeGuid("{D07C4B81-6A35-4E29-B9F2-85E3A1D46C0B}")]
    public class OutOfAreaObservation : AreaObservation, IOutOfAreaObservation
    {
        public override ObservationType Type { get { return ObservationType.OutOfArea; } }
    }

    /// <summary>The alarm is active while the expression is inside the area.</summary>
    [TypeGuid("{F3A2E6D9-48B1-4C70-A5E8-1B6D09F27C54}")]
    public class ForbiddenAreaObservation : AreaObservation, IForbiddenAreaObservation
    {
        public override ObservationType Type { get { return ObservationType.ForbiddenArea; } }
    }

    /// <summary>The alarm comes when the expression's value changes; details and the one import cell are the expression.</summary>
    [TypeGuid("{27B9D5E0-C16A-4F83-8B4D-E9A05C71F3B2}")]
    public class ChangeObservation : ObservationBase, IChangeObservation
    {
        public override ObservationType Type { get { return ObservationType.Change; } }

        protected override Operator[] OperatorsOfExpression
        {
            get { return new Operator[0]; }
        }

        protected override string MakeDetails()
        {
            return Expression;
        }

        public override bool DeriveExpression(string stDetails)
        {
            if (string.IsNullOrWhiteSpace(stDetails))
                return false;
            Expression = stDetails.Trim();
            return true;
        }

        public override ICollection<IMessage> FillFromCsv(string[] cells, int nLine, int nFirstColumn)
        {
            Expression = Cell(cells, 0);
            return null;
        }
    }

    /// <summary>The alarm is raised by the application (no expression); it has no details.</summary>
    [TypeGuid("{95E1C03A-7D4F-4B16-A2C8-3F70B8D9E61A}")]
    public class EventObservation : PELTELOR.ElreVia.Core.Objects.GenericObject2, IEventObservation, ISupportSimpleCsvImport, System.ICloneable
    {
        public ObservationType Type { get { return ObservationType.Event; } }

        public string Name { get { return Type.ToString(); } }

        public string Details { get { return string.Empty; } }

        public IObservationType NewInstance { get { return new EventObservation(); } }

        public ICollection<IMessage> FillFromCsv(string[] cells, int nLine, int nFirstColumn)
        {
            return null;
        }

        public override object Clone()
        {
            return MemberwiseClone();
        }
    }

    [TypeGuid("{60D4A7B2-E39C-4F15-8A06-C2B7F1E45D93}")]
    public class ObservationTypeFactory : IObservationTypeFactory
    {
        public IObservationType[] SupportedInstances
        {
            get
            {
                return new IObservationType[]
                {
                    new DigitalObservation(), new UpperLimitObservation(), new LowerLimitObservation(),
                    new OutOfAreaObservation(), new ForbiddenAreaObservation(), new ChangeObservation(), new EventObservation()
                };
            }
        }
    }
}
