// Written for this build: the test table's own contracts that were not shipped with part 273, with the members its callers use.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TestTableObject
{
    public interface ITestTableElementAcceptor
    {
        void Accept(ITestTableElementVisitor visitor);
    }

    public interface ITestTableElement : ITestTableElementAcceptor
    {
        long Position { get; }
        ITestTableElement Parent { get; }
    }

    public interface ITestTableElementVisitor
    {
        void Visit(IConditionTestStepDuration condition);
        void Visit(IAssignmentList assigns);
        void Visit(ICheckEdge edge);
        void Visit(ICheckRange range);
        void Visit(ICheckExpression expression);
        void Visit(ITestStep step);
        void Visit(ITestCase testCase);
        void Visit(ITestTableObject tableObject);
        void Visit(IVariableTypeMapping typeMapping);
        void Visit(IVariableType type);
        void Visit(ITestCaseGroup group);
        void Visit(ITestSteps steps);
        void Visit(ICheckList checks);
        void Visit(ICheckLinear linear);
        void Visit(ICheckRamp ramp);
        void Visit(ICheckValue value);
        void Visit(IAssignment assign);
        void Visit(ITimeSpanTestStepDuration timespan);
        void Visit(IRepeatCountTestStepDuration repeat);
        void VisitElse(ITestTableElementAcceptor accept);
    }

    public interface ITestCaseOrGroup : IGlobalTestPropertyDefiner
    {
        string Comment { get; set; }
        string Timeout { get; set; }
    }
    public interface ITestCaseOrGroupInternal : ITestCaseOrGroup, IHasParent { }
    public interface ITestCaseOrGroupContainer : IList<ITestCaseOrGroup>, IGlobalTestPropertyDefiner { }
    public interface ITestCaseGroup : ITestCaseOrGroupContainer, ITestCaseOrGroupInternal, IGlobalTestPropertyDefiner
    {
        new string Name { get; set; }
        string Comment { get; set; }
        string Timeout { get; set; }
        string FullName { get; }
    }
    public interface ITestTableObject : ITestCaseOrGroupContainer, IGlobalTestPropertyDefiner, IObject, IStructuredLanguageModelProvider
    {
        new string Name { get; set; }
        string Comment { get; set; }
        string Testee { get; set; }
        string Timeout { get; set; }
        string TestCaseTimeout { get; set; }
        FailureMode? FailureMode { get; set; }
        IVariableTypeMapping VariableTypeMapping { get; }
        /// <summary>The element registered at the position, or null.</summary>
        ITestTableElement GetElement(long nPosition);
        bool ContainsElement(long nPosition);
    }
    public interface IGlobalTestPropertyDefiner : ITestTableElement
    {
        string Name { get; set; }
        IList<string> Categories { get; }
        IAssignmentList Initialization { get; }
        IAssignmentList Forces { get; }
        ICheckList Invariants { get; }
    }
    public interface ITestCase : ITestCaseOrGroup, IGlobalTestPropertyDefiner
    {
        new string Name { get; set; }
        string Comment { get; set; }
        TestCaseType TestCaseType { get; set; }
        string Timeout { get; set; }
        ITestSteps Teststeps { get; }
    }
    public interface ITestSteps : IList<ITestStep>, ITestTableElement { }
    public interface ITestStep : ITestTableElement
    {
        string Name { get; set; }
        string Comment { get; set; }
        bool CallTestee { get; set; }
        ITestStepDuration Duration { get; set; }
        IAssignmentList Inputs { get; }
        ICheckList Conditions { get; }
    }
    public interface IAssignmentList : IList<IAssignment>, ITestTableElement { }
    public interface IAssignment : ITestTableElement
    {
        string Variable { get; set; }
        string Value { get; set; }
    }
    public interface ICheckList : IList<ICheck>, ITestTableElement { }
    public interface ICheck : ITestTableElement
    {
        FailureMode? FailureMode { get; set; }
    }
    public interface ICheckVariable : ICheck
    {
        string Variable { get; set; }
        string Precision { get; set; }
    }
    public interface ICheckValue : ICheckVariable
    {
        string Value { get; set; }
        CheckValueOperation Operation { get; set; }
    }
    public interface ICheckRange : ICheckVariable
    {
        string Lower { get; set; }
        string Upper { get; set; }
    }
    public interface ICheckRamp : ICheckVariable
    {
        RampType RampType { get; set; }
    }
    public interface ICheckLinear : ICheckVariable
    {
        string StepSize { get; set; }
        string StepTime { get; set; }
    }
    public interface ICheckEdge : ICheckVariable
    {
        string TargetValue { get; set; }
    }
    public interface ICheckExpression : ICheck
    {
        string Expression { get; set; }
    }
    public interface ITestStepDuration : ITestTableElement { }
    public interface IConditionTestStepDuration : ITestStepDuration
    {
        ICheckList Conditions { get; }
        FailureMode? TimingFailureMode { get; set; }
        string MinTime { get; set; }
        string MaxTime { get; set; }
        long MinCycles { get; set; }
        long MaxCycles { get; set; }
    }
    public interface ITimeSpanTestStepDuration : ITestStepDuration
    {
        string TimeSpan { get; set; }
    }
    public interface IRepeatCountTestStepDuration : ITestStepDuration
    {
        long Count { get; set; }
    }
    public interface IVariableType : ITestTableElement
    {
        string Variable { get; set; }
        string Type { get; set; }
    }
    public interface IVariableTypeMapping : IList<IVariableType>, ITestTableElement
    {
        int IndexOf(string stVariable);
        void GetTypeAndPosition(string stVariable, out string stType, out long lPosition);
        /// <summary>The type of the variable, or null if it has no entry.</summary>
        string GetType(string stVariable);
        /// <summary>Gives the variable the type: sets the type of its entry, or adds an entry.</summary>
        void AddVariable(string stVariable, string stType);
        bool Contains(string stVariable);
    }
    public interface ITestTableHelper
    {
        void WriteXml(ITestTableObject table, System.Xml.XmlWriter writer);
        void ReadXml(ITestTableObject table, System.Xml.XmlReader reader, bool bMerge = false);
        System.Xml.XmlReaderSettings GetDefaultReaderSettings();
        System.Xml.XmlWriterSettings GetDefaultWriterSettings(bool bCompact = false);
    }
    public interface ITestTableTesteeResolver
    {
        /// <summary>Looks the testee (a POU path) up; true if found.</summary>
        bool FindTestee(string stPath);
        /// <summary>The inputs and outputs of the testee found last; false if there is none.</summary>
        bool GetVariables(out ICollection<IVariableType> inputs, out ICollection<IVariableType> outputs);
    }
    public interface ITestTableLMPosition
    {
        long GetPragmaPos(long nPos, LMPositionTable tableAttrib);
        long GetPragmaPos(long nPos, LMPositionColumns column);
        long GetVarDeclPos(long nPos, LMPositionColumns column);
        long GetInitPos(long nPos, LMPositionColumns column);
        long GetInitCheckExprPos(long nPos, long nColumnIndex);
        long GetElementPos(long nPos);
        bool IsPragmaPos(long nPos);
        bool IsVarDeclPos(long nPos);
        bool IsTableAttribute(long nPos, LMPositionTable tableAttrib);
    }
    public interface ITableColumnService
    {
        /// <summary>Stores the columns of a new table (inputs, then outputs) as the editor's column options of the object.</summary>
        void SaveToOptions(System.Guid guidObject, IList<IVariableType> inputs, IList<IVariableType> outputs);
    }
}
