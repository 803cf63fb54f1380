// Written for this build: what the tool's class uses but was not shipped: its action list, and its access to the host's engine and option storage (a namespace of the same name hides the static imports).
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.RepToolVisu
{
	/// <summary>The actions of the tool, one per action switch; None when no action switch is given.</summary>
	enum Action
	{
		None,
		CreateVisuElemRepos,
		ClearVisuElemRepos,
		RemoveVisuElemRepos,
		DestroyVisuElemRepos,
		MoveVisuElemRepos,
		InstallVisuElements,
		UninstallVisuElements,
		InstallHtml5Element,
		UninstallHtml5Element,
		CheckVisualElementInterface,
		CreateVisualElementInterface,
		CheckVisualElementProfile,
		CreateVisuStylesRepos,
		RemoveVisuStylesRepos,
		DestroyVisuStylesRepos,
		MoveVisuStylesRepos,
		InstallVisuStyle,
		UninstallVisuStyle,
		ExportImportElementTextLists,
		InstallVisuElementsToExtension,
		UninstallVisuElementsFromExtension,
		ExportVisuProfileLocalization,
		ExportVisuExtensionLocalization,
		ImportVisuProfileLocalization,
		ImportVisuExtensionLocalization,
		CalculateReducedListOfVisuLibs,
		SetCSharpCompilerDir
	}

	partial class RepToolVisu
	{
		static IEngine Engine => SystemInstances.Engine;

		static IOptionStorage OptionStorage => SystemInstances.OptionStorage;

		/// <summary>The host's console message service (a namespace of the same name hides it here).</summary>
		class MessageService : Core.Messages.MessageService
		{
		}
	}
}
