/*
 * Defines the IEC 61850 editor's commands for the host command framework, each implementing
 * IStandardCommand under the one category given by IEC61850CommandCategory.TheGuid. BaseCommand
 * stores icons, name, description and the batch path, and its ExecuteBatch checks the argument
 * count before handing off to the subclass's DoExecuteBatch. Enabled states read shared state: the
 * ConfigController singleton's device GUID count and the static managers and forms held in
 * CGlobal. ExportFromExternCommand takes a file name and an object GUID, makes sure an editor for
 * that object is open and saved, then writes an SCL file from the main tab's tree view. CmdH
 * offers helpers that walk every open editor.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.SettingsStorage;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.SpeichernLaden;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class;

namespace PELTELOR.ElreVia.IEC61850Editor
{
	/// <summary>
	/// Fixed identifiers for the standard edit operations; as static readonly fields they are
	/// created once, when the class is first used.
	/// </summary>
	public static class CommandGuids
	{
        public static readonly Guid GUID_EDITUNDO = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
        public static readonly Guid GUID_EDITREDO = new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");
        public static readonly Guid GUID_EDITCUT = new Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}");
        public static readonly Guid GUID_EDITCOPY = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
        public static readonly Guid GUID_EDITPASTE = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
        public static readonly Guid GUID_EDITDELETE = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
        public static readonly Guid GUID_EDITSELECTALL = new Guid("{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}");
    }

    internal class Commands
    {
        public Commands() { }
        /// <summary>
        /// ExportCmdGuid and ImportCmdGuid hold the same GUID text as the TypeGuid attributes on
        /// ExportCommand and ImportCommand, so the two must change together for code that refers to
        /// those commands by identifier.
        /// </summary>
        internal static Guid ExportCmdGuid = new Guid("{252EE6C2-4207-4042-B929-9201F564D701}");
        internal static Guid ImportCmdGuid = new Guid("{3FFE2772-683A-4C17-968C-B11266053300}");
    }

	/// <summary>
	/// Shared base for commands with a fixed argument count: subclasses supply visibility, enabled
	/// state and the batch action, while this class keeps the display data given to its
	/// constructor.
	/// </summary>
	public abstract class BaseCommand : IStandardCommand
	{
        private Icon m_icoLarge;
        private Icon m_icoSmall;
        private string m_stName;
        private string m_stDesc;

		/// <summary>
		/// Exact number of batch arguments ExecuteBatch accepts; every subclass in this file passes
		/// 0.
		/// </summary>
		private int m_nArgs;
		/// <summary>
		/// Path that names the command in batch mode; subclasses pass the category name followed by
		/// the command name, and it is also reported inside the argument-count exceptions.
		/// </summary>
		private string[] m_batchCommand;

        public BaseCommand(string stIconName, string stName, string stDesc, int nArgs, params string[] batchCommand)
		{
            // An empty icon name leaves both icons null; otherwise the same loaded icon is sized
            // twice, 32×32 for LargeIcon and 16×16 for SmallIcon.
            m_icoLarge = stIconName == "" ? null : new Icon(MiscHelpers.LoadIcon(stIconName), 32, 32);
            m_icoSmall = stIconName == "" ? null : new Icon(MiscHelpers.LoadIcon(stIconName), 16, 16);
            m_stName = stName;
            m_stDesc = stDesc;
			m_nArgs = nArgs;
			m_batchCommand = batchCommand;
		}

		public abstract bool IsVisible(bool bContextMenu);

		public abstract bool Enabled { get; }

		/// <summary>
		/// Null arguments throw ArgumentNullException, and any count other than m_nArgs throws
		/// before DoExecuteBatch runs, so subclasses never see a wrong-length array. With m_nArgs
		/// 0, a one-element array throws BatchTooManyArgumentsException with counts 1 and 0.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (null == arguments)
				throw new ArgumentNullException("arguments");
			if (arguments.Length > m_nArgs)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, m_nArgs);
			if (arguments.Length < m_nArgs)
				throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, m_nArgs);
			DoExecuteBatch(arguments);
		}

		protected abstract void DoExecuteBatch(string[] arguments);

        public Guid Category { get { return IEC61850CommandCategory.TheGuid; } }
        public Icon LargeIcon { get { return m_icoLarge; } }
        public string Description { get { return m_stDesc; } }
        public string Name { get { return m_stName; } }
        public Icon SmallIcon { get { return m_icoSmall; } }
        public string[] BatchCommand { get { return m_batchCommand; } }
        /// <summary>
        /// Produces no arguments by default, matching the zero-argument commands below.
        /// </summary>
        public virtual string[] CreateBatchArguments() { return new string[] { }; }
        public void AddedToUI() { }
        public void RemovedFromUI() { }
        public string ToolTipText { get { return Description; } }
	}

    [TypeGuid("{A77B75B1-BBE3-4961-80DB-C65BF2A3E716}")]
    [AssociatedOnlineHelpTopic("elrevia_IEC_61850_server.chm::/IEC_61850_command_generate.htm")]
    public partial class GenerateCommand : BaseCommand
	{
        /// <summary>
        /// Zero batch arguments, so only an empty array reaches the batch action; the batch path is
        /// the IEC 61850 category name followed by this command's name.
        /// </summary>
        public GenerateCommand()
            : base("Cmd_Generate.ico", Strings.Cmd_Generate_Name, Strings.Cmd_Generate_Desc, 0, Strings.CmdCat_IEC61850_Name, Strings.Cmd_Generate_Name)
		{
		}

		/// <summary>
		/// Shown in menus and toolbars but never in context menus, the same rule as the other
		/// BaseCommand subclasses here.
		/// </summary>
		public override bool IsVisible(bool bContextMenu)
		{
            if (bContextMenu == true)
                return false;

            return true;

		}

		public override bool Enabled
		{
            // Available only when the configuration holds at least one device GUID; with an empty
            // list the command is disabled.
            get { return ConfigController.GetInstance().ServerGuids.DeviceGuids.Count > 0; }
		}
	}

    [TypeGuid("{3FFE2772-683A-4C17-968C-B11266053300}")]
    [AssociatedOnlineHelpTopic("elrevia_IEC_61850_server.chm::/IEC_61850_command_import_server.htm")]
    public class ImportCommand : BaseCommand
	{
        /// <summary>
        /// Empty icon name, so this command has neither a large nor a small icon.
        /// </summary>
        public ImportCommand()
            : base("", Strings.Cmd_Import_Name, Strings.Cmd_Import_Desc, 0, Strings.CmdCat_IEC61850_Name, Strings.Cmd_Import_Name)
		{
		}

		public override bool IsVisible(bool bContextMenu)
		{
            if (bContextMenu == true)
                return false;

            return true;

		}

        public override bool Enabled
        {
            // Besides a configured device, needs both the CGlobal SCL and XML managers to exist;
            // the && chain stops at the first false test.
            get { return ConfigController.GetInstance().ServerGuids.DeviceGuids.Count > 0 && CGlobal.gclsSCLManager != null && CGlobal.gclsXMLManager != null; }
        }
		
        /// <summary>
        /// Reuses the shared project dialog rather than creating one, after rebuilding its filter
        /// text from CXMLPrgDescription; if CGlobal.OpenProjectDialog is null nothing happens, and
        /// the dialog's result is not checked here.
        /// </summary>
        protected override void DoExecuteBatch(string[] arguments)
		{
            if (CGlobal.OpenProjectDialog != null)
            {
                // Filter entries alternate description and pattern, giving three choices: SCL
                // files (*.icd;*.scd;*.cid), XML files and all files; with FilterIndex at its
                // default of 1 the SCL entry is selected.
                CGlobal.OpenProjectDialog.Filter = CXMLPrgDescription.GetElementText("sMsg_SCLFiles") + " (*.icd,*.scd,*.cid)|*.icd;*.scd;*.cid|" +
                                                    CXMLPrgDescription.GetElementText("sMsg_XMLFiles") + " (*.xml)|*.xml|" +
                                                    CXMLPrgDescription.GetElementText("sMsg_AllFiles") + " (*.*)|*.*";

                CGlobal.OpenProjectDialog.ShowDialog();
            }

		}

    }

    public static class CmdH
	{
        /// <summary>
        /// Calls Save(true) on each editor the editor manager lists, in the order returned.
        /// </summary>
        public static void SaveAllOpenEditors()
		{
			foreach (IEditor editor in SystemInstances.Engine.EditorManager.GetEditors())
				editor.Save(true);
		}

		public static void ReloadAllOpenEditors()
		{
			foreach (IEditor editor in SystemInstances.Engine.EditorManager.GetEditors())
				editor.Reload();
		}


        /// <summary>
        /// Returns a newly constructed CServer on every call, so callers never share one instance
        /// through this method.
        /// </summary>
        public static CServer FindServerObject()
        {
            return new CServer();
        }

	}



    [TypeGuid("{5829269A-C441-43B4-9002-85BDCB292536}")]
    [AssociatedOnlineHelpTopic("elrevia_IEC_61850_server.chm::/IEC_61850_command_options.htm")]
    public class OptionsCommand : BaseCommand
	{
        /// <summary>
        /// The options name string serves as both display name and description, and so also as the
        /// tool tip.
        /// </summary>
        public OptionsCommand()
            : base("", Strings.Cmd_Options_Name, Strings.Cmd_Options_Name, 0, Strings.CmdCat_IEC61850_Name, Strings.Cmd_Options_Name)
		{
		}

		public override bool IsVisible(bool bContextMenu)
		{
            if (bContextMenu == true)
                return false;

            return true;
		}

		public override bool Enabled
		{
            // Needs a configured device and an existing options form in CGlobal; DoExecuteBatch
            // tests the form again, so a null form does nothing even when Enabled was not
            // consulted.
            get { return ConfigController.GetInstance().ServerGuids.DeviceGuids.Count > 0 && CGlobal.gframeOptions != null; }
		}
		
        /// <summary>
        /// ShowDialog blocks until the options form closes; its result is ignored.
        /// </summary>
        protected override void DoExecuteBatch(string[] arguments)
		{
            if (CGlobal.gframeOptions != null)
                CGlobal.gframeOptions.ShowDialog();
		}
	}
	

	/// <summary>
	/// Single category for every command in this file; its identifier comes from the TypeGuid
	/// attribute.
	/// </summary>
	[TypeGuid("{B59810A7-3FCB-4508-BF81-A705995D2874}")]
    public class IEC61850CommandCategory : ICommandCategory
	{
        public string Text
        {
            get { return Strings.CmdCat_IEC61850_Name; }
        }

        public string Description
        {
            get { return Strings.CmdCat_IEC61850_Desc; }
        }

        /// <summary>
        /// Read from this type's TypeGuid attribute through MiscHelpers on each access, so changing
        /// that attribute moves every command here to another category.
        /// </summary>
        public static Guid TheGuid
        {
            get { return MiscHelpers.TypeGuid<IEC61850CommandCategory>(); }
        }
	}

    /// <summary>
    /// Batch-only command that implements IStandardCommand directly instead of deriving from
    /// BaseCommand: it is never visible, and its availability depends only on CustomizationHelper.
    /// </summary>
    [TypeGuid("{D879BB1A-E736-4E9F-AB7B-9049CCADD9D1}")]
    public class ExportFromExternCommand : IStandardCommand
    {
        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        public bool IsVisible(bool bContextMenu)
        {
            return false;
        }

        /// <summary>
        /// Takes exactly two arguments: the target SCL file name and the object GUID as text, for
        /// example out.scd and a GUID string; text the Guid constructor cannot parse makes it throw
        /// FormatException.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            if (null == arguments)
                throw new ArgumentNullException("arguments");
            if (arguments.Length < 2)
                throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 2);
            if (arguments.Length > 2)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 2);

            string stFile = arguments[0];
            string stProjectGuid = arguments[1];
            Guid projectGuid = new Guid(stProjectGuid);
            // Reads the object from the primary project; a missing object, or one that is not an
            // IDeviceObject, ends the command without error.
            IMetaObject obj1_IEC61850DeviceContainer = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, projectGuid);
            if (obj1_IEC61850DeviceContainer == null)
                return;
            IDeviceObject obj2_IEC61850DeviceObject = obj1_IEC61850DeviceContainer.Object as IDeviceObject;
            if (obj2_IEC61850DeviceObject == null)
                return;
            IEditor[] editors = SystemInstances.Engine.EditorManager.GetEditors(obj1_IEC61850DeviceContainer);
            // With no editor open for the object, opens one through its stub with a fixed view
            // GUID, then queries the editor list again so editors[0] below refers to an open
            // editor.
            if (editors.Length == 0)
            {
                IMetaObjectStub stub = SystemInstances.ObjectMgr.GetMetaObjectStub(SystemInstances.Engine.Projects.PrimaryProject.Handle, projectGuid);
                SystemInstances.Engine.Frame.OpenEditorView(stub, new Guid("{02867743-ec58-47a2-ae84-4eeaa6617bb0}"), null);
            }

            editors = SystemInstances.Engine.EditorManager.GetEditors(obj1_IEC61850DeviceContainer);
            // Saves every open editor, not only this one, then reads the object anew so the
            // connector scan sees the saved state rather than the copy read before opening.
            SystemInstances.Engine.EditorManager.SaveAllEditors(true);
            obj1_IEC61850DeviceContainer = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, projectGuid);
            obj2_IEC61850DeviceObject = obj1_IEC61850DeviceContainer.Object as IDeviceObject;
            if (obj2_IEC61850DeviceObject == null)
                return;


            //Find custom item 'IEC61850ProjectDescription'
            foreach (IConnector item in obj2_IEC61850DeviceObject.Connectors)
            {
                IConnector10 connector = item as IConnector10;
                if (connector != null)
                {
                    foreach (ICustomItem customItem in ((IConnector)connector).CustomItems)
                    {
                        if (customItem.Name == "IEC61850ProjectDescription")
                        {
                            ((IEditorTabManager)editors[0]).SelectEditorTab(Strings.UiTabMainPageName);
                            // Switches the first editor to the tab titled UiTabMainPageName, then
                            // takes its active page; the cast to uiTabMain below relies on that
                            // page being the main tab.
                            IEditorPage editorPageMain = ((IEditorFrameBase)editors[0]).GetActiveEditorPage();
                            if (editorPageMain == null)
                                break;
                            // Writes the SCL file from the main configuration tree view; the break
                            // leaves only the custom-item loop, so the connector loop continues.
                            CGlobal.gclsSCLManager.SaveSCLFile(stFile, ((uiTabMain)editorPageMain).uiMainKonfiguration.tvAuswahlTreeView);
                            break;
                        }
                    }
                }
            }
        }

        public Guid Category
        {
            get { return IEC61850CommandCategory.TheGuid; }
        }

        /// <summary>
        /// Fixed name, reused as description and tool tip text.
        /// </summary>
        public string Name
        {
            get { return "ExportFromExternCommand"; }
        }

        public string Description
        {
            get { return this.Name; }
        }

        public string ToolTipText
        {
            get { return this.Name; }
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public bool Enabled
        {
            get
            {
                // Only this check decides availability; unlike the BaseCommand subclasses, the
                // device configuration is not consulted.
                if (Customization.CustomizationHelper.IsVeltebexCustomizationLoaded())
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns no batch path; ExecuteBatch passes this null value to its argument-count
        /// exceptions.
        /// </summary>
        public string[] BatchCommand
        {
            get { return null; }
        }

        public string[] CreateBatchArguments()
        {
            return new string[] { };
        }

    }

    [TypeGuid("{252EE6C2-4207-4042-B929-9201F564D701}")]
    [AssociatedOnlineHelpTopic("elrevia_IEC_61850_server.chm::/IEC_61850_command_export_server.htm")]
    public partial class ExportCommand : BaseCommand
    {
        public ExportCommand()
            : base("", Strings.Cmd_Export_Name, Strings.Cmd_Export_Desc, 0, Strings.CmdCat_IEC61850_Name, Strings.Cmd_Export_Name)
        {
        }

        public override bool IsVisible(bool bContextMenu)
        {
            if (bContextMenu == true)
                return false;

            return true;

        }

        /// <summary>
        /// Same availability rule as ImportCommand: a configured device plus both CGlobal managers.
        /// </summary>
        public override bool Enabled
        {
            get { return ConfigController.GetInstance().ServerGuids.DeviceGuids.Count > 0 && CGlobal.gclsSCLManager != null && CGlobal.gclsXMLManager != null; }
        }

    }

}
