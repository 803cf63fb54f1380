/*
 * Gives typed, read-only access to the IEC 61850 editor's localized strings, each property
 * fetching one named entry from the embedded resource set through a ResourceManager created on
 * first use. Lookups use the culture stored in Culture; when that is null, ResourceManager falls
 * back to the current UI culture. Command names and descriptions, error and prompt texts, and the
 * main tab title used by the command classes all come from here, so renaming a key means changing
 * both the resource file and the matching property.
 */
namespace PELTELOR.ElreVia.IEC61850Editor
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Strings
    {

	/// <summary>
	/// Created on the first ResourceManager access and reused for every lookup after that.
	/// </summary>
	private static global::System.Resources.ResourceManager resourceMan;

	/// <summary>
	/// Culture override shared by every property; null means the thread's current UI culture.
	/// </summary>
	private static global::System.Globalization.CultureInfo resourceCulture;

    	    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
	    internal Strings()
	{
	}

	[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
	internal static global::System.Resources.ResourceManager ResourceManager
	{
		get
		{
			if ((resourceMan == null))
			{
				// The base name must match the embedded resource's namespace-qualified name;
				// otherwise the first GetString throws MissingManifestResourceException.
				global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.IEC61850Editor.Strings", typeof(Strings).Assembly);
				resourceMan = temp;
			}
			return resourceMan;
		}
	}

	/// <summary>
	/// Setting this changes the language of all later lookups, but not strings already read.
	/// </summary>
	[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
	internal static global::System.Globalization.CultureInfo Culture
	{
		get
		{
			return resourceCulture;
		}
		set
		{
			resourceCulture = value;
		}
	}

	/// <summary>
	/// Each property looks its key up on every access, so a changed Culture takes effect on the
	/// next read; a key missing from the resources yields null.
	/// </summary>
	internal static string Cmd_Export_Desc
	{
		get
		{
			return ResourceManager.GetString("Cmd_Export_Desc", resourceCulture);
		}
	}

	internal static string Cmd_Export_Name
	{
		get
		{
			return ResourceManager.GetString("Cmd_Export_Name", resourceCulture);
		}
	}

	internal static string Cmd_Generate_Desc
	{
		get
		{
			return ResourceManager.GetString("Cmd_Generate_Desc", resourceCulture);
		}
	}

	internal static string Cmd_Generate_Name
	{
		get
		{
			return ResourceManager.GetString("Cmd_Generate_Name", resourceCulture);
		}
	}

	internal static string Cmd_Import_Desc
	{
		get
		{
			return ResourceManager.GetString("Cmd_Import_Desc", resourceCulture);
		}
	}

	internal static string Cmd_Import_Name
	{
		get
		{
			return ResourceManager.GetString("Cmd_Import_Name", resourceCulture);
		}
	}

	internal static string Cmd_Options_Desc
	{
		get
		{
			return ResourceManager.GetString("Cmd_Options_Desc", resourceCulture);
		}
	}

	internal static string Cmd_Options_Name
	{
		get
		{
			return ResourceManager.GetString("Cmd_Options_Name", resourceCulture);
		}
	}

	internal static string CmdCat_IEC61850_Desc
	{
		get
		{
			return ResourceManager.GetString("CmdCat_IEC61850_Desc", resourceCulture);
		}
	}

	internal static string CmdCat_IEC61850_Name
	{
		get
		{
			return ResourceManager.GetString("CmdCat_IEC61850_Name", resourceCulture);
		}
	}

	/// <summary>
	/// Long keys are split into two literals that join back into exactly the property name, here
	/// ending _was_f plus ound_more_than_once_; both halves must be kept in step when the key
	/// changes.
	/// </summary>
	internal static string CsclManager_GetVarInfoForDataSetMappingVar_Export_failed__Global_variable_declaration___0___was_found_more_than_once_
	{
		get
		{
			return ResourceManager.GetString("CsclManager_GetVarInfoForDataSetMappingVar_Export_failed__Global_variable_declaration___0___was_f" +
					"ound_more_than_once_", resourceCulture);
		}
	}

	internal static string CsclManager_GetVarInfoForDataSetMappingVar_Export_failed__Variable___0___is_not_declared
	{
		get
		{
			return ResourceManager.GetString("CsclManager_GetVarInfoForDataSetMappingVar_Export_failed__Variable___0___is_not_declared", resourceCulture);
		}
	}

	/// <summary>
	/// ResourceManager compares keys case-sensitively by default, so this key must match the
	/// resource entry exactly.
	/// </summary>
	internal static string ErrorNoDeviceInConfig
	{
		get
		{
			return ResourceManager.GetString("ErrorNoDeviceInConfig", resourceCulture);
		}
	}

	internal static string GenerateCodeFailed
	{
		get
		{
			return ResourceManager.GetString("GenerateCodeFailed", resourceCulture);
		}
	}

	internal static string IEC61850ConnectorEditor_ContextMenu_Click__Generate_code__command_was_not_successful__the_export_is_stopped_
	{
		get
		{
			// Another split key: the two literals meet between _the_export and _is_stopped_ and
			// together equal the property name.
			return ResourceManager.GetString("IEC61850ConnectorEditor_ContextMenu_Click__Generate_code__command_was_not_successful__the_export" +
					"_is_stopped_", resourceCulture);
		}
	}

	internal static string IEC61850ConnectorEditor_ContextMenu_Click_Build_was_not_successful_the_export_is_stopped_
	{
		get
		{
			return ResourceManager.GetString("IEC61850ConnectorEditor_ContextMenu_Click_Build_was_not_successful_the_export_is_stopped_", resourceCulture);
		}
	}

	internal static string IEC61850ConnectorEditor_ContextMenu_Click_Do_you_want_to__Generate_Code__before_the_export_is_done_
	{
		get
		{
			return ResourceManager.GetString("IEC61850ConnectorEditor_ContextMenu_Click_Do_you_want_to__Generate_Code__before_the_export_is_don" +
					"e_", resourceCulture);
		}
	}

	internal static string IEC61850ConnectorEditor_ContextMenu_Click_Export_done_
	{
		get
		{
			return ResourceManager.GetString("IEC61850ConnectorEditor_ContextMenu_Click_Export_done_", resourceCulture);
		}
	}

	internal static string IEC61850ConnectorEditor_ContextMenu_Click_Export_was_aborted_
	{
		get
		{
			return ResourceManager.GetString("IEC61850ConnectorEditor_ContextMenu_Click_Export_was_aborted_", resourceCulture);
		}
	}

	internal static string IEC61850ConnectorEditor_ContextMenu_Click_The_project_was_changed__so_there_is_a_mismatch_between_the_generated_code_and_the_current_configuration_
	{
		get
		{
			// The joined literals form one key; only the resource entry, not this name, decides
			// the text the user sees.
			return ResourceManager.GetString("IEC61850ConnectorEditor_ContextMenu_Click_The_project_was_changed__so_there_is_a_mismatch_betwee" +
					"n_the_generated_code_and_the_current_configuration_", resourceCulture);
		}
	}

	internal static string IEC61850ConnectorEditor_ContextMenu_Click_This_will_reset_the_current_project_settings__All_data_are_lost__Are_you_sure_
	{
		get
		{
			return ResourceManager.GetString("IEC61850ConnectorEditor_ContextMenu_Click_This_will_reset_the_current_project_settings__All_data" +
					"_are_lost__Are_you_sure_", resourceCulture);
		}
	}

	internal static string TheExportIsStoppedDueToConfigurationError
	{
		get
		{
			return ResourceManager.GetString("TheExportIsStoppedDueToConfigurationError", resourceCulture);
		}
	}

	/// <summary>
	/// Also the tab title ExportFromExternCommand selects before reading the active page, so in
	/// every culture it has to name the main tab.
	/// </summary>
	internal static string UiTabMainPageName
	{
		get
		{
			return ResourceManager.GetString("UiTabMainPageName", resourceCulture);
		}
	}
    }
}
