// Written for this build: part of 003's own code that was not shipped (the model of the settings page).
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ApplicationComposerDeviceDiagnosis
{
    /// <summary>
    /// The model of the generator's settings page: the visualizations offered (as diagnosis page, as templates), the settings
    /// edited (View* sets a value) and an event per value.
    /// </summary>
    internal interface IGenSettingsModel
    {
        event EventHandlerTT<string> DDGVisuChanged;
        event EventHandlerTT<string> PLCTempChanged;
        event EventHandlerTT<string> BusTempChanged;
        event EventHandlerTT<string> StackTempChanged;
        event EventHandlerTT<string> ParentDevTempChanged;
        event EventHandlerTT<string> ChildDevTempChanged;
        event EventHandlerTT<string> DetailsTempChanged;
        event EventHandlerTT<Size> VisuSizeChanged;
        event EventHandlerTT<int> VisuSpacingChanged;

        /// <summary>The visualizations usable as element templates.</summary>
        IList<string> PossibleTemps { get; }

        /// <summary>The visualizations usable as the diagnosis page.</summary>
        IList<string> PossibleDDGVisus { get; }

        IGeneratorSettings GeneratorSettings { get; }

        void Initialize(GenSettings settings);

        void ViewDDGVisu(string visuName);

        void ViewPLCTemp(string visuName);

        void ViewBusTemp(string visuName);

        void ViewStackTemp(string visuName);

        void ViewParentDevTemp(string visuName);

        void ViewChildDevTemp(string visuName);

        void ViewDetailsTemp(string visuName);

        void ViewVisuSize(Size siz);

        void ViewVisuSpacing(int space);

        void ViewVisuWidth(int width);

        void ViewVisuHeight(int height);
    }
}
