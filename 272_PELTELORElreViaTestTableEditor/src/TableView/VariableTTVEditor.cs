/*
 * Single-line IEC editor for variable cells of the test table. Its suggestions come from a
 * variables category plus a category holding the testee's variables. The owning table editor and
 * the assignment flag are fixed at construction. Categories are rebuilt on every request, and each
 * rebuild re-reads the table object, so the current testee name is used. For assignment cells,
 * global and local variables are switched off in the variables category, and the testee category
 * is told that it serves an assignment.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.TestTableObject;

namespace PELTELOR.ElreVia.TestTableEditor.TableView
{
    internal class VariableTTVEditor : SingleLineIecTVVEditor
    {
        /// <summary>
        /// Supplies the test table object and the project handle used for assistant queries.
        /// </summary>
        protected TestTableEditor _tableEditor;
        /// <summary>
        /// True for assignment cells; it narrows both categories built in
        /// GetInputAssistantCategories.
        /// </summary>
        protected bool _isAssignment;

        public VariableTTVEditor(TestTableEditor tableEditor, bool bIsAssignment)
        {
            _tableEditor = tableEditor;
            _isAssignment = bIsAssignment;
        }

        #region Overrides of SingleLineIecTVVEditor
        protected override IInputAssistantCategory[] GetInputAssistantCategories()
        {
            // input assistant categories
            IInputAssistantCategory[] aIAC = new IInputAssistantCategory[2];
            IVariablesInputAssistantCategory variables = APEnvironment.CreateVariablesInputAssistantCategory();
            // for assignments only GVLs, no global or local variables
            if (_isAssignment)
            {
                variables.SetFlag(CategoryFlags.ShowGlobalVariables, false);
                variables.SetFlag(CategoryFlags.ShowLocalVariables, false);
            }
            aIAC[0] = variables;
            // Reads the current table object, so the testee category is built from the testee name
            // stored there at this moment.
            ITestTableObject tObj = _tableEditor.GetInstanceToRead();
            aIAC[1] = new TesteeVariablesInputAssistentCategory(tObj.Testee, _isAssignment);
            return aIAC;
        }

        protected override void OnButtonClick(object sender, EventArgs e)
        {
            // input assistant is called after saving in the test table
            // because the testee could be changed in the meantime.
            _tableEditor.GetInstanceToRead();
			// The categories are rebuilt here rather than cached, so a testee changed since
			// BeginEdit is picked up.
			IInputAssistantCategory[] aIAC = GetInputAssistantCategories();
            // The project handle comes from the table editor rather than from the primary project.
            OpenInputAssistent(sender as Control, _tableEditor.ProjectHandle, System.Guid.Empty, aIAC);
        }


        protected override void IntelliSenseCallback(string stAccessPath, out Icon[] icons, out String[] texts, out String[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            icons = null;
            texts = null;
            descriptions = null;
            bIncludeKeywordsIfAppropriate = false;

            // Empty or "." input lists the category items with an empty filter.
            // BuildArrayForIntelliSense then prefixes GVL items with their namespace and GVL
            // prefix.
            if (stAccessPath == null || stAccessPath.Trim().Length == 0 || stAccessPath == ".")
            {
                _tableEditor.GetInstanceToRead();
                IIntelliSenseBuilder inputAssistent = APEnvironment.CreateIntelliSenseBuilder();
                inputAssistent.Categories = GetInputAssistantCategories();
                IInputAssistantItem[] items = inputAssistent.GetItems("", _tableEditor.ProjectHandle, Guid.Empty);
				BuildArrayForIntelliSense(items, out icons, out texts, out descriptions);
                return;
            }

            // build arrays for ctrl intellisense
			bool bIsComplete;
            // Any other path is resolved by the language model into its subelements; the testee
            // category plays no part here.
            IIdentifierInfo[] iiis = APEnvironment.LanguageModelMgr.GetPrecompileContext(Guid.Empty).FindSubelements(Guid.Empty, stAccessPath, 0, out bIsComplete);
			BuildArrayForSubElements(iiis, out icons, out texts, out descriptions);
        }
        #endregion

    }
}
