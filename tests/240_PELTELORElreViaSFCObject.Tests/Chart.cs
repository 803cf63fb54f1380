using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SFCObject.Tests
{
    // A chart that a test builds: steps and transitions with their names; every variable is a BOOL.
    class Attr : ISFCAttribute, ISFCAttributeValue
    {
        public Attr(string stText) { Value = stText; }
        public string Value { get; }
        ISFCAttributeValue ISFCAttribute.Value { get { return this; } }
    }

    class Segment : ISFCSegment
    {
        readonly ISFCElement[] _elements;
        public Segment(params ISFCElement[] elements) { _elements = elements; }
        public int ElementCount { get { return _elements.Length; } }
        public ISFCElement GetElement(int nIndex) { return _elements[nIndex]; }
        public void Accept(ISFCElementVisitor visitor) { visitor.VisitSegment(this); }
    }

    class Step : ISFCStep
    {
        public Step(string stName) { Name = new Attr(stName); }
        public ISFCAttribute Name { get; }
        public ISFCAttribute MainAction { get { return new Attr(""); } }
        public ISFCAttribute EntryAction { get { return new Attr(""); } }
        public ISFCAttribute ExitAction { get { return new Attr(""); } }
        public int ActionCount { get { return 0; } }
        public ISFCActionAssociation GetActionAssociation(int nIndex) { return null; }
        public string GetVariableType(string stNamespace) { return "BOOL"; }
        public void Accept(ISFCElementVisitor visitor) { visitor.VisitStep(this); }
    }

    class Transition : ISFCTransition
    {
        public Transition(string stName) { Name = new Attr(stName); }
        public ISFCAttribute Name { get; }
        public string VariableName { get { return "_" + Name.Value.Value; } }
        public string GetVariableType(string stNamespace) { return "BOOL"; }
        public void Accept(ISFCElementVisitor visitor) { visitor.VisitTransition(this); }
    }

    class Branch : ISFCBranch
    {
        readonly ISFCSegment[] _segments;
        public Branch(bool bParallel, params ISFCSegment[] segments) { Parallel = bParallel; _segments = segments; }
        public bool Parallel { get; }
        public int SegmentCount { get { return _segments.Length; } }
        public ISFCSegment GetSegment(int nIndex) { return _segments[nIndex]; }
        public void Accept(ISFCElementVisitor visitor) { visitor.VisitBranch(this); }
    }

    // The POU the chart belongs to.
    class PlainObject : IObject
    {
        public IMetaObject MetaObject { get; set; }
    }
}
