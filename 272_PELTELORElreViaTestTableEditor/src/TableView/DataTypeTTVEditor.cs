/*
 * Supplies the single-line IEC editor for data-type cells, where both the input assistant dialog
 * and the IntelliSense popup offer standard types only. The base class builds the edit panel and
 * calls back into the three overrides below. An empty or "." access path lists the standard-type
 * items of the primary project. Any other path is resolved against the precompile context to list
 * its subelements.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.TestTableEditor.TableView
{
	internal class DataTypeTTVEditor : SingleLineIecTVVEditor
	{
		#region Overrides of SingleLineIecTVVEditor
		protected override IInputAssistantCategory[] GetInputAssistantCategories()
		{
			// input assistant categories
			return new IInputAssistantCategory[] {
				APEnvironment.CreateStandardTypesInputAssistantCategory()
			};
		}

		/// <summary>
		/// The sender is the "..." button; its Tag holds the text editor that OpenInputAssistent
		/// writes the chosen value into.
		/// </summary>
		protected override void OnButtonClick(object sender, EventArgs e)
		{
			IInputAssistantCategory[] aIAC = GetInputAssistantCategories();
			OpenInputAssistent(sender as Control, APEnvironment.Engine.Projects.PrimaryProject.Handle, Guid.Empty, aIAC);
		}


		protected override void IntelliSenseCallback(string stAccessPath, out Icon[] icons, out String[] texts, out String[] descriptions, out bool bIncludeKeywordsIfAppropriate)
		{
			icons = null;
			texts = null;
			descriptions = null;
			bIncludeKeywordsIfAppropriate = false;

			// Blank, whitespace-only or "." input has no prefix to resolve, so the category items
			// are fetched with an empty filter instead.
			if (stAccessPath == null || stAccessPath.Trim().Length == 0 || stAccessPath == ".")
			{
				IIntelliSenseBuilder inputAssistent = APEnvironment.CreateIntelliSenseBuilder();
				inputAssistent.Categories = GetInputAssistantCategories();
				IInputAssistantItem[] items = inputAssistent.GetItems("", APEnvironment.Engine.Projects.PrimaryProject.Handle, Guid.Empty);
				BuildArrayForIntelliSense(items, out icons, out texts, out descriptions);
				return;
			}

			// build arrays for ctrl intellisense
			bool bIsComplete;
			// Otherwise the typed path is resolved to its subelements; a null result leaves all
			// three arrays null.
			IIdentifierInfo[] iiis = APEnvironment.LanguageModelMgr.GetPrecompileContext(Guid.Empty).FindSubelements(Guid.Empty, stAccessPath, 0, out bIsComplete);
			BuildArrayForSubElements(iiis, out icons, out texts, out descriptions);
		}
		#endregion
	}
}
