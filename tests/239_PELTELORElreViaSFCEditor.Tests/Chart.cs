using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.SFCObject;

namespace PELTELOR.ElreVia.SFCEditor.Tests
{
    // A chart that a test builds: the elements of an SFC chart with their names.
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
        readonly List<ISFCActionAssociation> _associations = new List<ISFCActionAssociation>();
        public Step(string stMain, string stEntry, string stExit, params string[] associations)
        {
            Name = new Attr("S");
            MainAction = new Attr(stMain);
            EntryAction = new Attr(stEntry);
            ExitAction = new Attr(stExit);
            foreach (string stName in associations)
                _associations.Add(new Association(stName));
        }
        public ISFCAttribute Name { get; }
        public ISFCAttribute MainAction { get; }
        public ISFCAttribute EntryAction { get; }
        public ISFCAttribute ExitAction { get; }
        public int ActionCount { get { return _associations.Count; } }
        public ISFCActionAssociation GetActionAssociation(int nIndex) { return _associations[nIndex]; }
        public string GetVariableType(string stNamespace) { return "BOOL"; }
        public void Accept(ISFCElementVisitor visitor) { visitor.VisitStep(this); }
    }

    class Association : ISFCActionAssociation
    {
        public Association(string stName) { Name = new Attr(stName); }
        public ISFCAttribute Name { get; }
        public void Accept(ISFCElementVisitor visitor) { visitor.VisitActionAssociation(this); }
    }

    class Transition : ISFCTransition
    {
        public Transition(string stName) { Name = new Attr(stName); }
        public ISFCAttribute Name { get; }
        public string VariableName { get { return Name.Value.Value; } }
        public string GetVariableType(string stNamespace) { return "BOOL"; }
        public void Accept(ISFCElementVisitor visitor) { visitor.VisitTransition(this); }
    }

    class Branch : ISFCBranch
    {
        readonly ISFCSegment[] _segments;
        public Branch(params ISFCSegment[] segments) { _segments = segments; }
        public bool Parallel { get { return false; } }
        public int SegmentCount { get { return _segments.Length; } }
        public ISFCSegment GetSegment(int nIndex) { return _segments[nIndex]; }
        public void Accept(ISFCElementVisitor visitor) { visitor.VisitBranch(this); }
    }

    class Macro : ISFCMacro
    {
        readonly ISFCSegment _segment;
        public Macro(ISFCSegment segment) { _segment = segment; }
        public ISFCSegment GetSegment() { return _segment; }
        public void Accept(ISFCElementVisitor visitor) { visitor.VisitMacro(this); }
    }

    class Jump : ISFCJump
    {
        public void Accept(ISFCElementVisitor visitor) { visitor.VisitJump(this); }
    }

    // An object of the project (the chart's POU, its actions and transitions).
    class PlainObject : IObject
    {
        public IMetaObject MetaObject { get; set; }
    }
}
