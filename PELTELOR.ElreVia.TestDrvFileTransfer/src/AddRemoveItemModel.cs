// Missing code of part 262 (not shipped), written for this build with only the members its callers use.
using System.Collections.Generic;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestDrvFileTransfer
{
    /// <summary>
    /// Settings of the verbs CreateDirectory, DeleteDirectory and DeleteFile: device, item on the target, whether a
    /// directory is deleted with its content, and the expected outcome.
    /// </summary>
    internal class AddRemoveItemModel : AbstractPropertyChangeModel
    {
        internal const string CFG_DEVICE = "DeviceName";
        internal const string CFG_ITEM = "ItemName";
        internal const string CFG_RECURSIVE = "DeleteRecursive";
        internal const string CFG_EXPECTED_RESULT = "ExpectedResult";

        /// <summary>An entry of the expected-outcome list: its text and value.</summary>
        internal class ExpectItem
        {
            internal ExpectItem(string stName, ErrorCheck errorCheck)
            {
                Name = stName;
                ErrorCheck = errorCheck;
            }

            public string Name { get; }

            public ErrorCheck ErrorCheck { get; }
        }

        private string _stDeviceName;
        private string _stItemName;
        private bool _bDeleteRecursive;
        private ErrorCheck _expectedResult;

        internal AddRemoveItemModel()
            : this(null)
        {
        }

        internal AddRemoveItemModel(ITestCaseInputArguments inputArgs)
            : base(inputArgs)
        {
        }

        public string DeviceName
        {
            get { return _stDeviceName; }
            set { _stDeviceName = value; NotifyPropertyChanged(nameof(DeviceName)); }
        }

        public string ItemName
        {
            get { return _stItemName; }
            set { _stItemName = value; NotifyPropertyChanged(nameof(ItemName)); }
        }

        public bool DeleteRecursive
        {
            get { return _bDeleteRecursive; }
            set { _bDeleteRecursive = value; NotifyPropertyChanged(nameof(DeleteRecursive)); }
        }

        public ErrorCheck ExpectedResult
        {
            get { return _expectedResult; }
            set { _expectedResult = value; NotifyPropertyChanged(nameof(ExpectedResult)); }
        }

        internal List<ExpectItem> ExpectItems
        {
            get
            {
                return new List<ExpectItem>
                {
                    new ExpectItem(Strings.Success, ErrorCheck.ExpectSuccess),
                    new ExpectItem(Strings.Error, ErrorCheck.ExpectFailure),
                    new ExpectItem(Strings.Ignore, ErrorCheck.Ignore)
                };
            }
        }

        internal override void Load(TestCaseData data)
        {
            DeviceName = ReadStringSubstituded(data, CFG_DEVICE, string.Empty);
            ItemName = ReadStringSubstituded(data, CFG_ITEM, string.Empty);
            DeleteRecursive = data.ReadBool(CFG_RECURSIVE, false);
            ExpectedResult = (ErrorCheck)data.ReadInt(CFG_EXPECTED_RESULT, (int)ErrorCheck.ExpectSuccess);
        }

        internal override void Save(TestCaseData data)
        {
            data.WriteString(CFG_DEVICE, DeviceName);
            data.WriteString(CFG_ITEM, ItemName);
            data.WriteBool(CFG_RECURSIVE, DeleteRecursive);
            data.WriteInt(CFG_EXPECTED_RESULT, (int)ExpectedResult);
        }
    }
}
