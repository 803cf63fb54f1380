using System.Collections.Generic;
using ALDARIO.Combivis.Base.DeviceEditor;
using ALDARIO.ParameterModel.ViewModel.Wizards;
using ALDARIO.ToolBox.Interfaces.DiagramDesignerReference;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows;

namespace ALDARIO.Combivis.StartUpSequence
{
    /// <summary>
    /// Interface to be implemented by step-plugins.
    /// </summary>
    public interface IStartUpStep : INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes the step.
        /// This gets called from the ToolBox (within UpdateMenu) for every configuration-item.
        /// So it is possible to supply different configuration-specific StartupSequence-Step-Plugins (e.g. per motorHead).
        /// </summary>
        /// <param name="sequenceFrame"></param>
        /// <param name="wizardInfo"></param>
        void Initialize(IStartUpSequenceFrame sequenceFrame, IXML_WizardViewModel wizardInfo);

        /// <summary>
        /// Tries to initialize the plugin from the current online configuration.
        /// The complete scanned network is supplied as parameter and the plugin is allowed to analyze, but not to modify!!! the config.
        /// </summary>
        void TryInitializeFromConfiguration(IReferenceItem sourceItem);

        /// <summary>
        /// Provides the 'worst' status of this step.
        /// This value is used to update the tree-node icon and is basically the list of all <see cref="StepStatus"/> determined from all
        /// the step's parameters.
        /// </summary>
        StepStatus Status { get; }

        /// <summary>
        /// Provides a list of all current messages (errors/warnings) found during validation of all input parameters.
        /// </summary>
        IEnumerable<IStartUpStepValidationMessage> GetValidationMessages();

        /// <summary>
        /// Provides an index for this startUp-step to sort the complete steps of the entire StartUp-Sequence.
        /// </summary>
        int SortIndex { get; }

        /// <summary>
        /// Indicates if the plugin requires any data to be sent to the device. The framework calls this method
        /// after the WizardCompletedEvent has been raised ('Go Online!') to automatically invoke the
        /// <see cref="SendOfflineData"/>-method.
        /// </summary>
        bool IsDownloadRequired();

        /// <summary>
        /// The StartUp-Framework calls this method if the user decides to send offline data from the host
        /// computer to the device.
        /// </summary>
        void SendOfflineData();

        /// <summary>
        /// The StartUp-Framework calls this method if the user decides to discard offline data (and reload the data from the device).
        /// </summary>
        void DiscardOfflineData();

        /// <summary>
        /// Indicates the current StartUp-Sequence-progress (between 0.0 and 1.0) that should be displayed in the progress circle of the tree node.
        /// </summary>
        double Progress { get; }

        /// <summary>
        /// Indicates if the internal step has any successor.
        /// </summary>
        bool HasNextInternalStep();

        /// <summary>
        /// Advances the StartUp-Sequence-Frame to the next internal step.
        /// </summary>
        void DisplayNextInternalStep();

        /// <summary>
        /// Indicates if the internal step has any predecessor.
        /// </summary>
        bool HasPreviousInternalStep();

        /// <summary>
        /// Steps back a step to the previous internal step.
        /// </summary>
        void DisplayPreviousInternalStep();

        /// <summary>
        /// Provides the title of this StartUpStep.
        /// This title will be displayed in the header and in tree-view.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Provides an <see cref="ImageSource"/> to be displayed left to the title and inside the tree-view
        /// if the given StartUpStep is selected.
        /// </summary>
        ImageSource Icon { get; }

        /// <summary>
        /// Provides a <see cref="UIElement"/> that will be displayed as main content of the page in the StartUp-frame.
        /// </summary>
        UIElement Content { get; }

        /// <summary>
        /// Indicates if this StartUp-Step is currently enabled/selectable.
        /// </summary>
        bool IsEnabled { get; }

        /// <summary>
        /// Indicates if this StartUpStep page is visible.
        /// </summary>
        bool IsPageVisible { get; }

        /// <summary>
        /// Indicates if this performing a drag-and-drop <see cref="DragDropEffects"/>-operation over this StartUp-Step 
        /// should automatically select/display the step.
        /// </summary>
        bool AutoSelectOnDragOver { get; }

        /// <summary>
        /// Indicates if this StartUp-Step is currently active (= visible in StartUp-Sequence-frame).
        /// This property is set by the framework and should not be set from outside the type implementing this interface.
        /// </summary>
        bool IsActive { get; set; }

        /// <summary>
        /// Resets the StartUp-Step to the initial state.
        /// </summary>
        void Reset();
    }
}
