using System;
using System.Drawing;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.TestTableObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.TestTableEditor.TableView
{
    internal static class EditorHelpers
    {
        #region public members
        
        /// <summary>
        /// Built once when the class is first used, and shared by every expression editor.
        /// </summary>
        public static readonly IInputAssistantCategory[] ExpressionInputAssistantCategories = new IInputAssistantCategory[]
		{
            APEnvironment.CreateVariablesInputAssistantCategory(), 
			APEnvironment.CreatePOUsInputAssistantCategory(),
            APEnvironment.CreateInstanceCallsInputAssistantCategory(),
            APEnvironment.CreateSTImplementationKeywordsInputAssistantCategory(),
            APEnvironment.CreateConversionOperatorsInputAssistantCategory()
        };

        /// <summary>
        /// This method is called when the IEC editor control should calculate intelli sense items.
        /// </summary>
        /// <param name="stAccessPath">The access path.</param>
        /// <param name="icons">The icons to display.</param>
        /// <param name="texts">The texts to display.</param>
        /// <param name="descriptions">The descriptions.</param>
        /// <param name="bIncludeKeywordsIfAppropriate">Returns true if the keywords that would be appropriate in the given position should be added automatically.</param>
        public static void ExpresionEditorIntelliSenseItemsCallback(string stAccessPath, out System.Drawing.Icon[] icons, out String[] texts, out String[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            CommonEditorIntelliSenseItemsCallback(ExpressionInputAssistantCategories, stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate);
        }
        #endregion public members


        #region private members
        private static void CommonEditorIntelliSenseItemsCallback(
            IInputAssistantCategory[] categories, 
            string stAccessPath, 
            out System.Drawing.Icon[] icons, out String[] texts, 
            out String[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            // Keywords are never added automatically.
            bIncludeKeywordsIfAppropriate = false;
            IInputAssistantItem[] items;
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            // Without an open project or an active application the list is left empty rather than
            // failing.
            if (project != null && project.ActiveApplication != Guid.Empty)
            {
                IIntelliSenseBuilder inputAssistent = APEnvironment.CreateIntelliSenseBuilder();
                inputAssistent.Categories = categories;
                items = inputAssistent.GetItems(stAccessPath, project.Handle, project.ActiveApplication);
            }
            else
            {
                // no application active, only create an empty array
                items = new IInputAssistantItem[0];
            }
            int iSize = items.Length;
            icons = new System.Drawing.Icon[iSize];
            texts = new String[iSize];
            descriptions = new String[iSize];
            for (int i = 0; i != iSize; ++i)
            {
                IInputAssistantItem2 iaItem2 = items[i] as IInputAssistantItem2;
                icons[i] = iaItem2.Icon;
                texts[i] = iaItem2.Name;
                // A null comment becomes an empty string, so the descriptions array never contains
                // null.
                if (iaItem2.Comment == null)
                {
                    descriptions[i] = String.Empty;
                }
                else
                {
                    descriptions[i] = iaItem2.Comment;
                }
            }
        }


        /// <summary>
        /// Finds the object for a given name considering namespaces.
        /// </summary>
		/// <param name="tableObject">The test table.</param>
        /// <returns>Guid of the object or Guid.Empty - if not found.</returns>
        public static Guid FindGuidOfTestee(ITestTableObject tableObject)
        {
            // get the project
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;

			// A dotted testee name is split into its parts so namespaced objects can be looked up;
			// empty parts such as "A..B" are dropped. If several objects match, the first is used.
			string stTestee = tableObject.Testee;
			if (!string.IsNullOrWhiteSpace(stTestee))
			{
				// split name by dot
				string[] aTestee = stTestee.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
				// find object using object manager
				Guid[] aObjectGuids = APEnvironment.ObjectMgr.GetAllObjects(project.Handle, aTestee);
				if (aObjectGuids != null && aObjectGuids.Length > 0)
					return aObjectGuids[0];
			}

            // not found --> return empty guid
            return Guid.Empty;
        }
        #endregion private members
    }
}
