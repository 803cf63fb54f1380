// Stand-in of the host (IDE core): a call of the stand-in's structured text parse tree; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.StandIn.ParseTree
{
    /// <summary>
    /// A call: callee(arguments). Positional arguments are the parameter expressions, and the inputs are then as many
    /// nulls; named inputs (name := value) are the input assignments, and the inputs their values; outputs (name =>
    /// variable) are the output assignments, and the outputs their variables.
    /// </summary>
    internal class StCallExpression : StExpression, _ICallExpression, ICallExpression
    {
        public StCallExpression(StSource source, int nOffset, int nLength, _IExpression callee, List<_IExpression> parameters, List<_IAssignmentExpression> inputs, List<_IAssignmentExpression> outputs)
            : base(source, nOffset, nLength)
        {
            _Callee = callee;
            ParamExpressions = parameters;
            _InputAssigns = inputs;
            _OutputAssigns = outputs;
            var inputValues = new List<_IExpression>();
            foreach (_IExpression parameter in parameters)
                inputValues.Add(null);
            foreach (_IAssignmentExpression input in inputs)
                inputValues.Add(input._RValue);
            Inputs = inputValues;
            var outputVariables = new List<_IExpression>();
            foreach (_IAssignmentExpression output in outputs)
                outputVariables.Add(output._RValue);
            Outputs = outputVariables;
        }

        public _IExpression _Callee { get; }

        /// <summary>A call of structured text has no condition.</summary>
        public _IExpression _Condition
        {
            get { return null; }
        }

        /// <summary>The stand-in does not typify.</summary>
        public ICompiledType ExpectedType
        {
            get { return null; }
        }

        public IList<_IExpression> ParamExpressions { get; }

        public IList<_IExpression> Inputs { get; }

        public IList<_IExpression> Outputs { get; }

        /// <summary>The variables the outputs go to (as written).</summary>
        public IList<_IExpression> OutputExpressions
        {
            get { return Outputs; }
        }

        /// <summary>Assignments without a value (none in what the stand-in reads).</summary>
        public IList<_IAssignmentExpression> EmptyAssigns { get; } = new List<_IAssignmentExpression>();

        public IList<_IAssignmentExpression> _InputAssigns { get; }

        public IList<_IAssignmentExpression> _OutputAssigns { get; }

        public override void Accept(IExprementVisitor visitor)
        {
            visitor.visit((_ICallExpression)this);
        }
    

        IAssignmentExpression[] _publicInputs;

        /// <summary>The inputs in order: the positional ones (an assignment without a left side, made once), then the named ones.</summary>
        IAssignmentExpression[] ICallExpression.InputAssigns
        {
            get
            {
                if (_publicInputs == null)
                {
                    var inputs = new List<IAssignmentExpression>();
                    foreach (_IExpression parameter in ParamExpressions)
                    {
                        var node = (StNode)parameter;
                        inputs.Add(new StAssignmentExpression(Source, node.Offset, node.Length, AssignmentKind.Assign, null, parameter));
                    }
                    foreach (_IAssignmentExpression input in _InputAssigns)
                        inputs.Add((IAssignmentExpression)input);
                    _publicInputs = inputs.ToArray();
                }
                return _publicInputs;
            }
        }

        IAssignmentExpression[] ICallExpression.OutputAssigns
        {
            get { return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Cast<IAssignmentExpression>(_OutputAssigns)); }
        }

        IExpression ICallExpression.Callee
        {
            get { return _Callee; }
        }

        IExpression ICallExpression.Condition
        {
            get { return _Condition; }
        }

        /// <summary>The stand-in lays out no scratch space.</summary>
        int ICallExpression.ScratchOffset
        {
            get { return 0; }
        }
    }
}
