// Written for this build: a commissioning object: the function block instance of one device in the commissioning variable list,
// with its declaration, its initialisation call and its call after the task has read its inputs.
using System;
using System.Globalization;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PelreLin.FenlaRex.Commission
{
    internal class CommissioningObject : ICommissioningObject
    {
        private readonly ICommissionDataModel _dataModel;
        private readonly string _listName;
        private readonly int _projectHandle;

        public CommissioningObject(Guid objectGuid, long cycleTime, string listName, int projectHandle, ICommissionDataModel dataModel)
        {
            ObjectGuid = objectGuid;
            CycleTime = cycleTime;
            _listName = listName;
            _projectHandle = projectHandle;
            _dataModel = dataModel;
            InstanceName = MakeInstanceName(dataModel?.MetaObjectStub?.Name, objectGuid);
        }

        public Guid ObjectGuid { get; private set; }

        public long CycleTime { get; private set; }

        /// <summary>The instance's name in the variable list: the device's name as an identifier (letters, digits, '_').</summary>
        public string InstanceName { get; private set; }

        public ICommissionDataModel GetDataModel()
        {
            return _dataModel;
        }

        /// <summary>"InstanceName : Placeholder.FbType;"</summary>
        public IStatement GetDeclaration(ILanguageModelBuilder lmbuilder)
        {
            var builder3 = (ILanguageModelBuilder3)lmbuilder;
            return builder3.CreateSimpleVariableDeclarationStatement(null, InstanceName, builder3.ParseType(FbInfo.GetComplexType()));
        }

        /// <summary>The call of the block's after-read-inputs member on the instance; an empty statement list when it has none.</summary>
        public IStatement CreateAfterReadInputsCall(ILanguageModelBuilder lmbuilder)
        {
            return CreateCall(lmbuilder, FbInfo.AfterReadInputs);
        }

        /// <summary>The call of the block's initialisation member on the instance; an empty statement list when it has none.</summary>
        public IStatement CreateInitializeCall(ILanguageModelBuilder lmbuilder)
        {
            return CreateCall(lmbuilder, FbInfo.Initializer);
        }

        public bool Equals(ICommissioningObject other)
        {
            return other != null && other.ObjectGuid == ObjectGuid;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ICommissioningObject);
        }

        public override int GetHashCode()
        {
            return ObjectGuid.GetHashCode();
        }

        /// <summary>The ST text of the call: "List.Instance.Member();" (the list is qualified only).</summary>
        internal string GetCallText(string member)
        {
            return string.IsNullOrEmpty(member) ? string.Empty
                : string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}();", _listName, InstanceName, member);
        }

        private IFunctionBlockInfo FbInfo
        {
            get { return _dataModel?.FbInfo ?? throw new InvalidOperationException("The commissioning object has no function block."); }
        }

        private IStatement CreateCall(ILanguageModelBuilder lmbuilder, string member)
        {
            string text = GetCallText(member);
            return text.Length == 0 ? (IStatement)((ILanguageModelBuilder3)lmbuilder).CreateSequenceStatement(null) : lmbuilder.ParseSTSnippet(text);
        }

        internal static string MakeInstanceName(string name, Guid objectGuid)
        {
            if (string.IsNullOrEmpty(name))
            {
                return "_" + objectGuid.ToString("N");
            }
            var text = new StringBuilder();
            foreach (char c in name)
            {
                text.Append(char.IsLetterOrDigit(c) && c < 128 ? c : '_');
            }
            if (char.IsDigit(text[0]))
            {
                text.Insert(0, '_');
            }
            return text.ToString();
        }
    }
}
