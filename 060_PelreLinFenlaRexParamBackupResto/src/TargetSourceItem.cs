/*
 * Holds one TargetDeviceSource as an observable, validatable item. Every assignment, including the
 * one in the constructor, goes through the base class Set method under the name "TargetSource".
 */
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    class TargetSourceItem : ValidatableObservableObject
    {
        private TargetDeviceSource _targetSource;
        public TargetDeviceSource TargetSource
        {
            get
            {
                return _targetSource;
            }
            set
            {
                Set(ref _targetSource, value, "TargetSource");
            }
        }

        public TargetSourceItem(TargetDeviceSource targetSource)
        {
            this.TargetSource = targetSource;
        }
    }
}
