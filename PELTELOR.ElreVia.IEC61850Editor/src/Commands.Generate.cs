// Written for this build: the other halves of 170's GenerateCommand and ExportCommand (their batch execution);
// the part's own halves hold their names, icons, visibility and enabling.
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.IEC61850Editor.CodeGenerator;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.SpeichernLaden;

namespace PELTELOR.ElreVia.IEC61850Editor
{
    public partial class GenerateCommand
    {
        /// <summary>
        /// Generates the IEC code of the primary project's IEC 61850 server from its editor (opened when it is not
        /// open; the open editors are saved first).
        /// </summary>
        protected override void DoExecuteBatch(string[] arguments)
        {
            IProject project = ServerDevices.PrimaryProject();
            Guid server = ServerDevices.FindServer(project.Handle);
            uiTabMain page = ServerDevices.OpenMainPage(project.Handle, server);
            ServerCodeGeneration.Generate(page.uiMainKonfiguration.tvAuswahlTreeView, server);
        }
    }

    public partial class ExportCommand
    {
        /// <summary>
        /// Exports the configured server as an SCL (or project XML) file. A configuration changed since the code was
        /// generated is offered to be generated first; the application is built; the configuration must pass the
        /// plausibility check; then the file is chosen in the editor's save dialog (the editor writes it).
        /// </summary>
        protected override void DoExecuteBatch(string[] arguments)
        {
            // Without the editor's save dialog (no editor was opened) there is nothing to export with.
            if (CGlobal.SaveProjectDialog == null)
                return;
            IProject project = ServerDevices.PrimaryProject();
            IMessageService messages = SystemInstances.Engine.MessageService;

            if (CGlobal.ProjectChanged)
            {
                string stQuestion = Strings.IEC61850ConnectorEditor_ContextMenu_Click_The_project_was_changed__so_there_is_a_mismatch_between_the_generated_code_and_the_current_configuration_
                    + Environment.NewLine + Strings.IEC61850ConnectorEditor_ContextMenu_Click_Do_you_want_to__Generate_Code__before_the_export_is_done_;
                if (messages.Prompt(stQuestion, PromptChoice.YesNo, PromptResult.Yes) == PromptResult.Yes)
                {
                    try
                    {
                        SystemInstances.Engine.CommandManager.GetCommand(MiscHelpers.TypeGuid<GenerateCommand>()).ExecuteBatch(new string[0]);
                    }
                    catch (Exception ex)
                    {
                        messages.Error(Strings.IEC61850ConnectorEditor_ContextMenu_Click__Generate_code__command_was_not_successful__the_export_is_stopped_ + Environment.NewLine + ex.Message);
                        return;
                    }
                }
            }

            if (!SystemInstances.LanguageModelMgr.Compile(project.ActiveApplication))
            {
                messages.Error(Strings.IEC61850ConnectorEditor_ContextMenu_Click_Build_was_not_successful_the_export_is_stopped_);
                return;
            }

            if (CGlobal.gclsPlausibiltyCheck != null && !CGlobal.gclsPlausibiltyCheck.CheckProject())
            {
                messages.Error(Strings.TheExportIsStoppedDueToConfigurationError);
                return;
            }

            CGlobal.SaveProjectDialogResult = false;
            CGlobal.SaveProjectDialogException = null;
            CGlobal.SaveProjectDialog.Filter = CXMLPrgDescription.GetElementText("sMsg_SCLFiles") + " (*.icd,*.scd,*.cid)|*.icd;*.scd;*.cid|"
                + CXMLPrgDescription.GetElementText("sMsg_XMLFiles") + " (*.xml)|*.xml";
            if (CGlobal.SaveProjectDialog.ShowDialog() != DialogResult.OK)
            {
                messages.Information(Strings.IEC61850ConnectorEditor_ContextMenu_Click_Export_was_aborted_);
                return;
            }
            if (CGlobal.SaveProjectDialogException != null)
                messages.Error(CGlobal.SaveProjectDialogException.Message);
            else if (CGlobal.SaveProjectDialogResult)
                messages.Information(Strings.IEC61850ConnectorEditor_ContextMenu_Click_Export_done_);
            else
                messages.Information(Strings.IEC61850ConnectorEditor_ContextMenu_Click_Export_was_aborted_);
        }
    }
}
