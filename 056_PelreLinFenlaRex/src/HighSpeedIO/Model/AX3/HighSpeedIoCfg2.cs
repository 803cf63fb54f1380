/*
 * Extends the built-in IO configuration with a list of PO axis pin settings. The list is rebuilt
 * from the parser on each load and taken over from the source on update.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    public class HighSpeedIoCfg2 : HighSpeedIoCfg, IHighSpeedIOConfig2
    {
        public HighSpeedIoCfg2(IDeviceObject hsioDevObj)
            : base(hsioDevObj)
        {
            // Starts empty, so LoadConfigData can clear and fill it right away.
            PoAxisPinSettings = new List<IPoAxisPinSetting>();
        }

        public IList<IPoAxisPinSetting> PoAxisPinSettings { get; set; }

        /// <summary>
        /// Load config data is overridden to some extra configuration objects
        /// </summary>
        /// <returns>true if loading is success</returns>
        public override bool LoadConfigData()
        {
            // Pin settings are rebuilt before the base load runs, so entries from an earlier load
            // do not remain.
            PoAxisPinSettings.Clear();
            LoadPoAxisPinSettingData();
            return base.LoadConfigData();
        }

        /// <summary>
        /// Update HSIO configuration
        /// </summary>
        /// <param name="src">configurable component referencing to update source</param>
        /// <param name="bCommit">true if the communication should be established</param>
        /// <returns>result of updating success</returns>
        public override bool Update(IConfigurableComponent src, bool bCommit)
        {
            var hsioCfg = src as IHighSpeedIOConfig2;
            if (hsioCfg != null)
            {
                // Takes the source's list reference, not a copy, so both configs share one list; a
                // source without IHighSpeedIOConfig2 leaves the current list in place.
                PoAxisPinSettings = hsioCfg.PoAxisPinSettings;
            }
            return base.Update(src, bCommit);
        }

        private void LoadPoAxisPinSettingData()
        {
            // Devices without pin-selection support get no settings, so the list stays empty after
            // a load.
            if (_configParser.CanSupportPinSelection())
            {
                var funcIdList = _configParser.GetPoInputLimitSettingIdentifier();
                foreach (var funcId in funcIdList)
                {
                    IPoAxisPinSetting poAxisPinSetting = CreateIPoAxisPinSettingObject(funcId);
                    // Identifiers whose type cannot be created or does not implement
                    // IPoAxisPinSetting are skipped; each kept setting loads its own data before
                    // it is added.
                    if (poAxisPinSetting != null)
                    {
                        (poAxisPinSetting as IConfigurableComponent)?.LoadConfigData();
                        PoAxisPinSettings.Add(poAxisPinSetting);
                    }
                }
            }
        }

        private IPoAxisPinSetting CreateIPoAxisPinSettingObject(string functionIdentifier)
        {
            var type = _configParser.GetPoInputLimitSettingClassType(functionIdentifier);
            // The parser maps the identifier to a class type and CreateObject builds it; the
            // as-cast gives null for any other type.
            return CreateObject(type, functionIdentifier) as IPoAxisPinSetting;
        }
    }
}
