/*
 * View model that exposes a mode configuration's output mode type for binding. The selected mode
 * mirrors IModeConfig and writes changes straight back to it. Reload and Save hand loading and
 * persisting to the configuration.
 */
using PELTELOR.ElreVia.DeviceSoftMotionEditor;
using PELTELOR.ElreVia.Utilities;
using CmpSMEditor;
using GalaSoft.MvvmLight;
using System;
namespace PelreLin.FenlaRex.SoftMotionAxis.ViewModel
{
    public class ModeVM : ViewModelBase
    {
        private OutputModeType _selectModeType;
        public ModeVM(IModeConfig modeConfig)
        {
            ModeConfig = modeConfig;
            this.InitValue();
        }

        public void Reload()
        {
            // Data must be loaded before InitValue so that the selection picks up the refreshed
            // mode.
            this.ModeConfig.LoadData();
            this.InitValue();
        }
        private void InitValue()
        {
            this.SelectModeType = this.ModeConfig.PoModeType;
        }

        public void Save()
        {
            this.ModeConfig.Save();
        }
        public IModeConfig ModeConfig { get; set; }
        public OutputModeType SelectModeType
        {
            get { return this._selectModeType; }
            set
            {
                // Only a changed value raises the change notification and writes to ModeConfig, so
                // assigning the current value does nothing.
                if (!this._selectModeType.Equals(value))
                {
                    this.Set(ref _selectModeType, value);
                    this.ModeConfig.PoModeType = value;
                }
            }
        }
        public string SelectModeTypeTooltip => this.ModeConfig.PoModeTypeTooltip;
        public bool IsOnline { get; set; }
    }
}
