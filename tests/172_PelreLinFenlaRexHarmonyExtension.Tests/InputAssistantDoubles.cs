using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.InputAssistant;

namespace PelreLin.FenlaRex.HarmonyExtension.IntelligentInputPatch.Tests
{
    // Test doubles of the input assistant (part 179; not referenced here) under the guids the IEC text editor (178)
    // creates them by: the completion list of the editor offers the one variable the POU declares, "iCounter".

    [TypeGuid("{f769cd81-01ce-4a23-b68f-9da743f87fd5}")]
    public class VariablesCategory : IVariablesInputAssistantCategory
    {
        public bool GetFlag(CategoryFlags cfFlag) => false;
        public void SetFlag(CategoryFlags cfFlag, bool bSetTrue) { }
        public string Name { get; set; } = nameof(VariablesCategory);
        public PELTELOR.ElreVia.Core.LanguageModel.TypeClass[] typeClasses { get; set; }
        public bool EnableStructuredView => false;
        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid) => new IInputAssistantItem[0];
        public bool IsEmpty(int nProjectHandle, Guid objectGuid) => true;
        public bool Sorted => false;
    }

    [TypeGuid("{d21a3fc9-711a-4446-bc4f-afdb13d4d084}")]
    public class POUsCategory : IPOUsInputAssistantCategory
    {
        public string Name { get; set; }
        public AcceptSignatureEventHandler CallbackSignature { get; set; }
        public PELTELOR.ElreVia.Core.LanguageModel.Operator[] POUTypes { get; set; }
        public bool GetFlag(CategoryFlags cfFlag) => false;
        public void SetFlag(CategoryFlags cfFlag, bool bSetTrue) { }
        public bool EnableStructuredView => false;
        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid) => new IInputAssistantItem[0];
        public bool IsEmpty(int nProjectHandle, Guid objectGuid) => true;
        public bool Sorted => false;
    }

    [TypeGuid("{b06828cd-f400-4f26-ab61-ee945b3e0264}")]
    public class InstanceCallsCategory : IInstanceCallsInputAssistantCategory
    {
        public string Name { get; set; }
        public AcceptSubSignatureEventHandler CallbackSubSignature { get; set; }
        public bool GetFlag(CategoryFlags cfFlag) => false;
        public void SetFlag(CategoryFlags cfFlag, bool bSetTrue) { }
        public bool EnableStructuredView => false;
        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid) => new IInputAssistantItem[0];
        public bool IsEmpty(int nProjectHandle, Guid objectGuid) => true;
        public bool Sorted => false;
    }

    [TypeGuid("{8ce8ae5c-8702-49e1-b826-77e806a95c31}")]
    public class STImplementationKeywordsCategory : ISTImplementationKeywordsInputAssistantCategory
    {
        public bool GetFlag(CategoryFlags cfFlag) => false;
        public void SetFlag(CategoryFlags cfFlag, bool bSetTrue) { }
        public string Name => GetType().Name;
        public bool EnableStructuredView => false;
        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid) => new IInputAssistantItem[0];
        public bool IsEmpty(int nProjectHandle, Guid objectGuid) => true;
        public bool Sorted => false;
    }

    [TypeGuid("{8b56a3e9-657d-4547-831f-fd3f143d9031}")]
    public class ConversionOperatorsCategory : IConversionOperatorsInputAssistantCategory
    {
        public bool GetFlag(CategoryFlags cfFlag) => false;
        public void SetFlag(CategoryFlags cfFlag, bool bSetTrue) { }
        public string Name => GetType().Name;
        public bool EnableStructuredView => false;
        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid) => new IInputAssistantItem[0];
        public bool IsEmpty(int nProjectHandle, Guid objectGuid) => true;
        public bool Sorted => false;
    }

    [TypeGuid("{da319510-d724-48b0-8081-eef7095df53d}")]
    public class IntelliSenseBuilder : IIntelliSenseBuilder
    {
        class Variable : IInputAssistantItem2
        {
            public string Name => "iCounter";
            public string QualifiedName => Name;
            public System.Drawing.Icon Icon => null;
            public string Comment => string.Empty;
            public string Type => "INT";
            public bool Selectable { get => true; set { } }
            public string HtmlDocumentation => null;
            public IInputAssistantItem[] GetItems() => new IInputAssistantItem[0];
            public void AddIntelliSenseItems(string stAccessPath, System.Collections.Generic.Dictionary<string, IInputAssistantItem> items) => items[Name] = this;
        }

        public IInputAssistantCategory[] Categories { get; set; }
        public IInputAssistantItem[] GetItems(string stFilter, int nProjectHandle, Guid objectGuid) => new IInputAssistantItem[] { new Variable() };
    }
}
