using System;
using System.Collections.Generic;
using ALDARIO.Combivis.Base.OnlineStatus;
using PELTELOR.ElreVia.Core.Objects;
using ALDARIO.Combivis.Base.DeviceEditor;
using ALDARIO.ParameterModel.ViewModel.Wizards;
using System.ComponentModel;
using ALDARIO.ParameterModel.Interfaces;

namespace ALDARIO.Combivis.StartUpSequence
{
    /// <summary>
    /// Main interface for the StartUp-Sequence Component.
    /// </summary>
    public interface IStartUpSequenceFrame : INotifyPropertyChanged,
                                             IKEBDeviceEditorPage
    {
        /// <summary>
        /// The index of this ElreVia-Project.
        /// </summary>
        int ProjectHandle { get; }

        /// <summary>
        /// Provides an object containing information about the current status of the device.
        /// </summary>
        IDeviceStatusInfo DeviceStatusInfo { get; }

        /// <summary>
        /// The MetaObject representing the Startup-Sequence-Component in Combivis-Workspace.
        /// </summary>
        IMetaObject MetaObject { get; }

        /// <summary>
        /// Indicates if the device is currently online.
        /// </summary>
        bool IsDeviceOnline { get; }

        /// <summary>
        /// Indicates the existence of offline data.
        /// </summary>
        bool HasOfflineData { get; }

        /// <summary>
        /// Provides an enumeration of all available internal StartUp-Sequence-steps.
        /// </summary>
        IEnumerable<IStartUpStep> GetAllSteps();

        /// <summary>
        /// Provides the currently active step.
        /// </summary>
        IStartUpStep CurrentStep { get; }

        /// <summary>
        /// Try to initialize the status of the StartUp-Sequence from the configuration (OlineParameter and TUnit-Values).
        /// This might lead to loading configuration data from the device via metho service
        /// ('idnTBusNodeModuleScanAndCreateConfiguration').
        /// </summary>
        void TryInitializeFromConfiguration();

        /// <summary>
        /// Allows access to the <see cref="IKEBDeviceEditor"/> that has provided this <see cref="IStartUpSequenceFrame"/>.
        /// </summary>
        IKEBDeviceEditor DeviceEditor { get; }

        /// <summary>
        /// Offline data of the device editor is sent to the device.
        /// </summary>
        void SendOfflineData();

        /// <summary>
        /// Offline data of the device editor is discarded.
        /// </summary>
        void DiscardOfflineData();

        /// <summary>
        /// Any StartUpStep can set this to true to prevent Startup-Wizards from starting immediately.
        /// This might be necessary if a StartupStep has specific knowledge on which Startup-Wizards should
        /// be executed or if other action is required first (ask user).
        /// </summary>
        bool DisableWizards { get; }

        /// <summary>
        /// Indicates if a StartUp-Wizard is currently running.
        /// </summary>
        bool WizardInProgress { get; }

        /// <summary>
        /// Raised when the workspace/framework has been initialized => Feedback-Step can initialize drive number handling.
        /// </summary>
        event EventHandler Reloading;

        /// <summary>
        /// Creates an <see cref="IParameterValueStorageItem"/> from a given <see cref="ICommunicationParameterWrapper"/>.
        /// </summary>
        IParameterValueStorageItem CreateParameterStorageItem(ICommunicationParameterWrapper parameterToSave);

        /// <summary>
        /// Creates an <see cref="IParameterValueStorageItem"/> from given address, subIndex and value.
        /// </summary>
        IParameterValueStorageItem CreateParameterStorageItem(int address, int subIndex, int value);

        /// <summary>
        /// Serializes the wizard data as XML node inside the startup frame meta object.
        /// </summary>
        void SaveWizardData(IObjectProperty data);

        /// <summary>
        /// Loads the wizard data from XML from the node inside the startup frame meta object.
        /// </summary>
        T TryLoadWizardData<T>() where T : IObjectProperty;

        /// <summary>
        /// Removes the wizard data with the given type from the startup frame meta object.
        /// </summary>
        void RemoveWizardData<T>() where T : IObjectProperty;

        /// <summary>
        /// Gets the wrapper for XML wizard parameters.
        /// </summary>
        ICommunicationParameterWrapper GetParameterWrapper(IXML_WizardParameterViewModel wizardParameter);
    }
}
