/*
 * Gives access to the environment's services and project values through virtual instance
 * properties. Each property reads the current value on every call, so a subclass can override any
 * of them. Two static helpers support the range check of the retain start address. GetUpsMode
 * reads a device parameter, and GetMinStartAddress uses that flag to decide whether the lower
 * bound stays at its default or drops to zero.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.VariableExtension;
using PelreLin.FenlaRex.Core.Interface.Services;
using PelreLin.FenlaRex.Core.Utilities;

namespace PelreLin.FenlaRex.RetainSetting
{
    public class Utilities
    {
        public virtual int ProjectHandle
        {
            // Resolves the primary project on each read; nothing is cached, so a change of primary
            // project is picked up on the next access.
            get { return APEnvironment.Engine.Projects.PrimaryProject.Handle; }
        }
        public virtual IValidationHelper2 ValidationHelper
        {
            // The as-cast yields null, rather than throwing, when the environment's helper doesn't
            // implement IValidationHelper2.
            get { return APEnvironment.ValidationHelper as IValidationHelper2; }
        }
        public virtual ILanguageModelManager22 LanguageModelMgr
        {
            get { return APEnvironment.LanguageModelMgr; }
        }
        public virtual IObjectManager20 ObjectMgr
        {
            get { return APEnvironment.ObjectMgr; }
        }
        public virtual ILogWrapper LogWrapper
        {
            get { return APEnvironment.LogWrapper; }
        }
        public virtual IMessageCategory MsgCategory
        {
            get { return APEnvironment.MsgCategory; }
        }
        public virtual IMessageStorage MsgStorage
        {
            get { return APEnvironment.MsgStorage; }
        }
        public virtual IVarDeclareHelper VarDeclareHelper
        {
            get { return APEnvironment.VarDeclareHelper; }
        }
        public virtual Guid ActiveApplication
        {
            // Unlike the other accessors, this reads from SystemInstances rather than
            // APEnvironment.
            get { return SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication; }
        }
        public virtual IProjectStructureHelper PSHelper
        {
            get { return APEnvironment.PSHelper; }
        }
        public virtual IAxDeviceConfigHelper AxDeviceConfigHelper
        {
            get { return APEnvironment.AxDeviceConfigHelper; }
        }
        public virtual IOnlineManager OnlineManager
        {
            get { return APEnvironment.OnlineMgr; }
        }
        public virtual IEditorHelper DeviceEditorHelper
        {
            get { return APEnvironment.DeviceEditorHelper; }
        }
        #region Phase7_20250519

        /// <summary>
        /// Device parameter id checked by GetUpsMode.
        /// </summary>
        private const int UPS_PARAMETER_ID = 55006;
        public static uint GetMinStartAddress(uint startAddressDefaultValue, bool upsMode)
        {
            // Example: a default of 100 gives 100 when upsMode is false and 0 when it is true.
            return (upsMode == false ? startAddressDefaultValue : 0);
        }

        public static bool GetUpsMode(IDeviceObject deviceObjectToRead)
        {
            if (deviceObjectToRead == null) return false;
            // True only when the parameter exists and its value equals "TRUE" ignoring case, so
            // "true" counts, while "1" or a missing parameter gives false.
            return deviceObjectToRead.DeviceParameterSet.Contains(UPS_PARAMETER_ID) &&
                   deviceObjectToRead.DeviceParameterSet.GetParameter(UPS_PARAMETER_ID).Value.Equals("TRUE", StringComparison.OrdinalIgnoreCase);
        }
        #endregion

        public virtual ITargetSettingsList TargetSettings
        {
            get
            {
                return APEnvironment.TargetSettingsMgr.Settings;
            }
        }

        public virtual ITargetSettingsProvider TargetSettingsProvider
        {
            get
            {
                return APEnvironment.TargetSettingsProvider;
            }
        }
    }
}
