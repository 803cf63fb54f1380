/*
 * Defines two ComboBoxHelper configurations that map a nullable FailureMode to combo-box entries.
 * The short variant shows symbolic codes paired with descriptions, and the full variant shows
 * localized texts only. Both share STOR_VALUES, so entry i of a display array stands for
 * STOR_VALUES[i], where null means unset. Single-key input picks an entry through the
 * GetItemForKey functions, which return the display text to select.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.TestTableObject;


namespace PELTELOR.ElreVia.TestTableEditor.TableView
{
    /// <summary>
    /// Helper for the FailureMode enum.
    /// </summary>
    internal static class FailureModeHelper
    {
        #region short variant of the test table

        #region input through single keys
        /// <summary>
        /// Short display codes; their order in DISP_SHORT_VALUES must match STOR_VALUES.
        /// </summary>
        private const string UNSET = "--";
        private const string ABORTCASE = "!";
        private const string ABORTGROUP = "!G";
        private const string ABORTTESTING = "!!";
        private const string ABORTRUN = "!!!";

        /// <summary>
        /// Returns an item for the given key.
        /// </summary>
        /// <param name="currentKey">Key just pressed.</param>
        /// <param name="previousKey">Key pressed before (first call: <c>Keys.None</c>).</param>
        /// <param name="previousTime">Time of previous call.</param>
        /// <returns>The next item to show (or null for no change).</returns>
        private static string GetItemForKeyShort(Keys currentKey, ref Keys previousKey, ref DateTime previousTime)
        {
            // Only the current key is used, and previousKey and previousTime are left untouched,
            // so no multi-key sequence is tracked. For example, pressing G returns "!G", which
            // sits at index 2 and so maps to SkipTestGroup.
            switch (currentKey)
            {
                case Keys.Space: return UNSET;
                case Keys.C: return ABORTCASE;
                case Keys.G: return ABORTGROUP;
                case Keys.T: return ABORTTESTING;
                case Keys.R: return ABORTRUN;
            }
            // Any other key yields null, which leaves the selection unchanged.
            return null;
        }
        #endregion input through single keys


        #region display values
        /// <summary>
        /// Index-aligned with DISP_SHORT_VALUES_DESC and STOR_VALUES. Inserting or reordering an
        /// entry in one array without the others makes the combo box store the wrong failure mode.
        /// </summary>
        public static readonly string[] DISP_SHORT_VALUES = new string[] 
            {
                UNSET, 
                ABORTCASE, 
                ABORTGROUP,
                ABORTTESTING,
                ABORTRUN
            };

        public static readonly string[] DISP_SHORT_VALUES_DESC = new string[] 
            {
                Strings.NotSet, 
                Strings.AbortTestCaseC, 
                Strings.AbortTestCaseGroupG, 
                Strings.AbortUnitTestingT,
                Strings.AbortTestRunR
            };
        #endregion display values


        #region storage values
        /// <summary>
        /// Index 0 is null so that the first entry ("--", or the standard text in the full variant)
        /// stands for no failure mode.
        /// </summary>
        public static readonly FailureMode? [] STOR_VALUES = new FailureMode? [] 
            {
                (FailureMode?)null, 
                (FailureMode?)FailureMode.SkipTestCase, 
                (FailureMode?)FailureMode.SkipTestGroup,
                (FailureMode?)FailureMode.SkipTestUnit,
                (FailureMode?)FailureMode.SkipTestRun
            };
        #endregion storage values


        /// <summary>
        /// Short variant: codes paired with their descriptions, with keys resolved by
        /// GetItemForKeyShort.
        /// </summary>
        public static readonly ComboBoxHelper<FailureMode?> Short = new ComboBoxHelper<FailureMode?>(
            DISP_SHORT_VALUES,
            DISP_SHORT_VALUES_DESC,
            STOR_VALUES,
            GetItemForKeyShort,
            null);
        #endregion short variant of the test table


        #region full variant of the test table
        /// <summary>
        /// Same order as STOR_VALUES. Index 0 is the standard text, which maps to null.
        /// </summary>
        public static readonly string[] DISP_FULL_VALUES = new string[] 
            {
                Strings.UseStandard, 
                Strings.AbortTestCase, 
                Strings.AbortTestCaseGroup, 
                Strings.AbortUnitTesting,
                Strings.AbortTestRun
            };

        /// <summary>
        /// Returns an item for the given key.
        /// </summary>
        /// <param name="currentKey">Key just pressed.</param>
        /// <param name="previousKey">Key pressed before (first call: <c>Keys.None</c>).</param>
        /// <param name="previousTime">Time of previous call.</param>
        /// <returns>The next item to show (or null for no change).</returns>
        private static string GetItemForKeyFull(Keys currentKey, ref Keys previousKey, ref DateTime previousTime)
        {
            switch (currentKey)
            {
                case Keys.Space: return UNSET;
                // These keys return the localized full texts, which are the DISP_FULL_VALUES
                // entries at indexes 1 to 4. C, for example, yields index 1, which maps to
                // SkipTestCase.
                case Keys.C: return Strings.AbortTestCase;
                case Keys.G: return Strings.AbortTestCaseGroup;
                case Keys.T: return Strings.AbortUnitTesting;
                case Keys.R: return Strings.AbortTestRun;
            }
            return null;
        }

        /// <summary>
        /// Full variant: it passes no description array and shares the storage values with the
        /// short variant.
        /// </summary>
        public static readonly ComboBoxHelper<FailureMode?> Full = new ComboBoxHelper<FailureMode?>(
            DISP_FULL_VALUES,
            null,
            STOR_VALUES,
            GetItemForKeyFull,
            null);
        #endregion full variant of the test table
    }
}
