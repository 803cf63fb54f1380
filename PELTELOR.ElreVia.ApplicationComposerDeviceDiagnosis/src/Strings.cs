// Written for this build: part of 003's own code that was not shipped (its texts).
namespace PELTELOR.ElreVia.ApplicationComposerDeviceDiagnosis
{
    /// <summary>The texts of the device diagnosis generator (English).</summary>
    internal static class Strings
    {
        internal static string Gen_Generator_DisplayName => "Device diagnosis generator";

        internal static string Gen_Generator_Description => "Generates the diagnosis of the devices below the controller of a device diagnosis module instance: a global array of diagnosis infos, its initialization, a text list of the device names and a diagnosis page visualization.";

        internal static string Gen_Check_NoPLCApp => "The device diagnosis instance generates into no application.";

        internal static string Gen_Check_NoPLCforApp => "The application of the device diagnosis instance lies below no controller.";

        internal static string Gen_Check_OnlyOneToplevelPerPLC => "Only one device diagnosis instance per controller is allowed.";

        internal static string Gen_Check_PLCHasNoDiag => "The controller supports no device diagnosis.";

        internal static string Gen_Check_PleaseRestart => "The device diagnosis of the controller was switched on. Please restart the generation.";

        internal static string Gen_Check_TemplatesMissing_1 => "Visualization templates of the device diagnosis are missing: {0}";

        internal static string Gen_Check_ElementsMissing_1 => "Elements of the device diagnosis page template are missing: {0}";

        internal static string Settings_DDGVisu => "Diagnosis page";

        internal static string Settings_PLCTemp => "Controller template";

        internal static string Settings_BusTemp => "Bus template";

        internal static string Settings_StackTemp => "Stack template";

        internal static string Settings_ParentDevTemp => "Device template";

        internal static string Settings_ChildDevTemp => "Module template";

        internal static string Settings_DetailsTemp => "Details template";

        internal static string Settings_Width => "Page width";

        internal static string Settings_Height => "Page height";

        internal static string Settings_Spacing => "Spacing";
    }
}
