/*
 * Lazily obtains the wizard message factory from the component manager. It also collects, for the
 * given configuration IDs, those wizards whose plug-in type exists and implements IStartUpStep.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ALDARIO.ParameterModel.ViewModel.Wizards;
using PELTELOR.ElreVia.Core.Components;
using ALDARIO.Combivis.ParameterModel.Utilities;


namespace ALDARIO.Combivis.StartUpSequence
{
    public static class StartUpWizardUtilities
    {
        private static IStartupWizardMessageFactory _messageFactory = null;
        public static IStartupWizardMessageFactory MessageFactory
        {
            get
            {
                if (_messageFactory == null)
                {
                    // Created by GUID on first access and cached; if creation returns null, the
                    // next read tries again.
                    _messageFactory = ComponentManager.Singleton.CreateInstance<IStartupWizardMessageFactory>(GUID_MESSAGEFACTORY);
                }

                return _messageFactory;
            }
        }

        private static readonly Guid GUID_MESSAGEFACTORY = new Guid("{014599B2-1467-43B5-8233-6413B9D3DEC4}");
        

        public static IEnumerable<IXML_WizardViewModel> GetStartUpWizardInfos(params int[] configIDs)
        {
            // Only receives the out plug-in name, which the filter ignores.
            PlugInName plugInNameDummy = null;

            // IDs of zero or below are skipped. Wizards of the remaining IDs are flattened in
            // argument order, so an ID passed twice yields its wizards twice. The existence check
            // runs first, so the plug-in type is only looked up for GUIDs the manager knows.
            return configIDs
                .Where(cfgID => cfgID > 0)
                .SelectMany(
                    cfgID => ParameterModelUtilities.GetDeviceInfo(cfgID).Wizards
                        .Where(
                            wiz =>
                                ComponentManager.Singleton.IsPlugInTypeExisting(wiz.GUID, out plugInNameDummy) &&
                                typeof (IStartUpStep).IsAssignableFrom(ComponentManager.Singleton.GetPlugInType(wiz.GUID, false))));
        }
    }
}
