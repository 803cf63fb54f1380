/*
 * Wraps an IVariableModel as a bindable row for the view. Every property except
 * ConflictVariableToolTip reads straight through to VarModel. Only that tooltip raises
 * PropertyChanged.
 */
using System;
using PelreLin.FenlaRex.ResourceMonitor.Interface;
using GalaSoft.MvvmLight;

namespace PelreLin.FenlaRex.ResourceMonitor
{
    internal class VariableItem : ObservableObject
    {
        public VariableItem(IVariableModel model)
        {
            VarModel = model;
        }

        /// <summary>
        /// Replacing VarModel raises no change notification, so bound read-through values refresh
        /// only when the binding reads again.
        /// </summary>
        public IVariableModel VarModel { get; set; }

        public string AddressRange
        {
            get
            {
                return VarModel.AddressRange;
            }
        }

        public string Scope
        {
            get
            {
                return VarModel.Scope;
            }
        }

        public string Name
        {
            get
            {
                return VarModel.Name;
            }
        }

        public string Type
        {
            get
            {
                return VarModel.Type;
            }
        }

        public VariableStatus Status
        {
            get
            {
                return VarModel.Status;
            }
        }

        public int Size
        {
            get
            {
                return VarModel.Size;
            }
        }

        private string _conflictVariableToolTip;
        /// <summary>
        /// Kept in this item rather than in the model, and raises PropertyChanged on each set so
        /// the view updates the conflict tooltip.
        /// </summary>
        public string ConflictVariableToolTip
        {
            get { return _conflictVariableToolTip; }
            set
            {
                _conflictVariableToolTip = value;
                RaisePropertyChanged("ConflictVariableToolTip");
            }
        }

        public Guid ObjectGuid
        {
            get { return VarModel.ObjGuid; }
        }

        public long Position
        {
            get
            {
                return VarModel.Position;
            }
        }

        public long PositionLength
        {
            get
            {
                return VarModel.PositionLength;
            }
        }

        public MemoryNameTypes MemoryName
        {
            get
            {
                return VarModel.MemoryName;
            }
        }
    }
}
