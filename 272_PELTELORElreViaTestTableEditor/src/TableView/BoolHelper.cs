/*
 * Defines the choices for boolean cells: comparison kinds (don't care, true, false, edges,
 * constant variants, toggled) and assignment kinds (skip, set true, set false, toggle). Each kind
 * has a display symbol, a localized description and a storage keyword, kept at the same index in
 * three parallel arrays that feed the shared Compare and Assign helpers. Two key handlers map
 * short letter sequences to a display symbol. Between calls they keep the last key and its time in
 * ref variables owned by the caller.
 */
using PELTELOR.ElreVia.Utilities.ResourceAccess;
using PELTELOR.ElreVia.TestTableObject;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestTableEditor.TableView
{
    internal static class BoolHelper
    {
        #region Fields
        /// <summary>
        /// Internal so other code can test for the don't-care symbol; the assign list uses the same
        /// text for skip.
        /// </summary>
        internal const String COMPARE_DISP_DONTCARE = "---";
   
        private const String COMPARE_DISP_ISTRUE = "= TRUE";
        private const String COMPARE_DISP_ISFALSE = "= FALSE";
        private const String COMPARE_DISP_RISINGEDGE = "= ↑";
        private const String COMPARE_DISP_FALLINGEDGE = "= ↓";
        private const String COMPARE_DISP_CONST = "= ↠";
        private const String COMPARE_DISP_CONSTORRISING = "= ↠↑";
        private const String COMPARE_DISP_CONSTORFALLING = "= ↠↓";
        private const String COMPARE_DISP_TOGGLED = "= ↑↓";

        /// <summary>
        /// A null storage value stands for don't care, so it pairs with index 0 of the compare
        /// arrays.
        /// </summary>
        private const String COMPARE_STOR_DONTCARE = null;
        private const String COMPARE_STOR_ISTRUE = "ISTRUE";
        private const String COMPARE_STOR_ISFALSE = "ISFALSE";
        private const String COMPARE_STOR_RISINGEDGE = "RISINGEDGE";
        private const String COMPARE_STOR_FALLINGEDGE = "FALLINGEDGE";
        private const String COMPARE_STOR_CONST = "CONST";
        private const String COMPARE_STOR_CONSTORRISING = "CONSTORRISING";
        private const String COMPARE_STOR_CONSTORFALLING = "CONSTORFALLING";
        private const String COMPARE_STOR_TOGGLED = "TOGGLED";

        private const String ASSIGN_DISP_SKIP = "---";
        private const String ASSIGN_DISP_SETTRUE = ":= TRUE";
        private const String ASSIGN_DISP_SETFALSE = ":= FALSE";
        private const String ASSIGN_DISP_TOGGLE = ":= ↑↓";

        /// <summary>
        /// As with comparisons, null storage means skip and sits at index 0.
        /// </summary>
        private const String ASSIGN_STOR_SKIP = null;
        private const String ASSIGN_STOR_SETTRUE = "SETTRUE";
        private const String ASSIGN_STOR_SETFALSE = "SETFALSE";
        private const String ASSIGN_STOR_TOGGLE = "TOGGLE";

        /// <summary>
        /// The order must match COMPARE_TYPES_DISPLAY_DESC and COMPARE_TYPES_STORAGE, because the
        /// helper pairs entries only by position; nine entries in each.
        /// </summary>
        public static readonly String[] COMPARE_TYPES_DISPLAY = { COMPARE_DISP_DONTCARE, COMPARE_DISP_ISTRUE, COMPARE_DISP_ISFALSE,
                                                                  COMPARE_DISP_RISINGEDGE, COMPARE_DISP_FALLINGEDGE, COMPARE_DISP_CONST,
                                                                  COMPARE_DISP_CONSTORRISING, COMPARE_DISP_CONSTORFALLING, COMPARE_DISP_TOGGLED};

        public static readonly String[] COMPARE_TYPES_DISPLAY_DESC = { Strings.DonTCare , Strings.IsTrueT, Strings.IsFalseF,
                                                                       Strings.RisingEdgeRE, Strings.FallingEdgeFE, Strings.ConstantC,
                                                                       Strings.ConstOrRisingCR, Strings.ConstOrFallingCF, Strings.ToggledTO };

        public static readonly String[] COMPARE_TYPES_STORAGE = { COMPARE_STOR_DONTCARE, COMPARE_STOR_ISTRUE, COMPARE_STOR_ISFALSE,
                                                                  COMPARE_STOR_RISINGEDGE, COMPARE_STOR_FALLINGEDGE, COMPARE_STOR_CONST,
                                                                  COMPARE_STOR_CONSTORRISING, COMPARE_STOR_CONSTORFALLING, COMPARE_STOR_TOGGLED };

        /// <summary>
        /// Same parallel-order rule as the compare arrays, with four entries in each assign array.
        /// </summary>
        public static readonly String[] ASSIGN_TYPES_DISPLAY = { ASSIGN_DISP_SKIP, ASSIGN_DISP_SETTRUE, ASSIGN_DISP_SETFALSE, ASSIGN_DISP_TOGGLE };

        public static readonly String[] ASSIGN_TYPES_DISPLAY_DESC = { Strings.Skip, Strings.SetTrueT, Strings.SetFalseF, Strings.ToggleTO };

        public static readonly String[] ASSIGN_TYPES_STORAGE = { ASSIGN_STOR_SKIP, ASSIGN_STOR_SETTRUE, ASSIGN_STOR_SETFALSE, ASSIGN_STOR_TOGGLE };

        /// <summary>
        /// Declared after the arrays because static fields initialize in textual order; placed
        /// above them, the arrays would still be null here. The default storage value null is found
        /// at index 0, so any unknown stored value shows as don't care (Compare) or skip (Assign).
        /// </summary>
        public static readonly ComboBoxHelper<String> Compare = new ComboBoxHelper<String>(COMPARE_TYPES_DISPLAY, COMPARE_TYPES_DISPLAY_DESC, COMPARE_TYPES_STORAGE, GetItemForKeyCompare, null);
        public static readonly ComboBoxHelper<String> Assign = new ComboBoxHelper<String>(ASSIGN_TYPES_DISPLAY, ASSIGN_TYPES_DISPLAY_DESC, ASSIGN_TYPES_STORAGE, GetItemForKeyAssign, null);
        #endregion

        #region Private Methods
        /// <summary>
        /// Returns the display symbol to select for a key, or null when the key only starts or
        /// breaks a sequence. T alone selects := TRUE and is remembered, so T then R keeps := TRUE
        /// and T then O selects := ↑↓. F selects := FALSE at once. Example: T and O pressed 300 ms
        /// apart give := TRUE and then := ↑↓; pressed 900 ms apart, the O is taken as a fresh key
        /// and returns null.
        /// </summary>
        private static string GetItemForKeyAssign(Keys currentKey, ref Keys previousKey, ref DateTime previousTime)
        {
            // The stale previous key is dropped first, so an old T cannot pair with a later O or
            // R.
            if (DateTime.Now - previousTime > AbstractComboBoxHelper.MAXTIME)
                previousKey = Keys.None;

            switch (currentKey)
            {
                // Space selects skip without touching the stored key or time.
                case Keys.Space:
                    return ASSIGN_DISP_SKIP;

                case Keys.F:
                    previousKey = Keys.None;
                    return ASSIGN_DISP_SETFALSE;

                case Keys.O:
                    // O without a pending T gives nothing, but it is recorded and so breaks any
                    // sequence.
                    if (previousKey == Keys.T) // to
                    {
                        previousKey = Keys.None;
                        return ASSIGN_DISP_TOGGLE;
                    }
                    else
                    {
                        previousKey = currentKey;
                        previousTime = DateTime.Now;
                        return null;
                    }

                case Keys.R:
                    if (previousKey == Keys.T) // tr
                    {
                        previousKey = Keys.None;
                        return ASSIGN_DISP_SETTRUE;
                    }
                    else
                    {
                        previousKey = currentKey;
                        previousTime = DateTime.Now;
                        return null;
                    }

                // T selects only when no sequence is pending; after another key it just restarts
                // the sequence with T and returns null.
                case Keys.T:
                    if (previousKey == Keys.None)
                    {
                        previousKey = currentKey;
                        previousTime = DateTime.Now;
                        return ASSIGN_DISP_SETTRUE;
                    }
                    else
                    {
                        previousKey = currentKey;
                        previousTime = DateTime.Now;
                        return null;
                    }

                // Any other key is recorded, which also cancels a pending T.
                default:
                    previousKey = currentKey;
                    previousTime = DateTime.Now;
                    return null;
            }
        }

        private static string GetItemForKeyCompare(Keys currentKey, ref Keys previousKey, ref DateTime previousTime)
        {
            if (DateTime.Now - previousTime > AbstractComboBoxHelper.MAXTIME)
                previousKey = Keys.None;

            switch (currentKey)
            {
                case Keys.Space:
                    // Space selects don't care and leaves the pending sequence as it was.
                    return COMPARE_TYPES_DISPLAY[0];
                case Keys.C:    // C
                    // C selects only when nothing is pending; after another key, for example R, it
                    // starts a new sequence and returns null.
                    if (previousKey == Keys.None)
                    {
                        previousKey = currentKey;
                        previousTime = DateTime.Now;
                        return COMPARE_DISP_CONST;
                    }
                    else
                    {
                        previousKey = currentKey;
                        previousTime = DateTime.Now;
                        return null;
                    }

                // E only completes an edge. F then E shows = FALSE after F and = ↓ after E,
                // because the lone F was recorded.
                case Keys.E: // F , R
                    switch (previousKey)
                    {
                        case Keys.F: // FE
                            previousKey = Keys.None;
                            return COMPARE_DISP_FALLINGEDGE;

                        case Keys.R: // RE
                            previousKey = Keys.None;
                            return COMPARE_DISP_RISINGEDGE;

                        default:
                            previousKey = currentKey;
                            previousTime = DateTime.Now;
                            return null;
                    }

                case Keys.F:
                    switch (previousKey)
                    {
                        // A lone F selects = FALSE right away but stays recorded, so a following E
                        // can still turn it into = ↓.
                        case Keys.None: // FA,FALSE
                            previousKey = currentKey;
                            previousTime = DateTime.Now;
                            return COMPARE_DISP_ISFALSE;

                        case Keys.C: // CF
                            previousKey = Keys.None;
                            return COMPARE_DISP_CONSTORFALLING;

                        case Keys.I: // IF
                            previousKey = Keys.None;
                            return COMPARE_DISP_ISFALSE;

                        default:
                            previousKey = currentKey;
                            previousTime = DateTime.Now;
                            return null;
                    }

                case Keys.O: // C , T
                    switch (previousKey)
                    {
                        case Keys.C:        // CO, CONST
                            previousKey = Keys.None;
                            return COMPARE_DISP_CONST;

                        case Keys.T: // TO
                            previousKey = Keys.None;
                            return COMPARE_DISP_TOGGLED;

                        default:
                            previousKey = currentKey;
                            previousTime = DateTime.Now;
                            return null;
                    }

                // R selects nothing alone except after C; otherwise it waits for E to form RE.
                case Keys.R: // C
                    if (previousKey == Keys.C)
                    {
                        previousKey = Keys.None;
                        return COMPARE_DISP_CONSTORRISING;
                    }
                    else
                    {
                        previousKey = currentKey;
                        previousTime = DateTime.Now;
                        return null;
                    }

                case Keys.T: // I , empty
                    switch (previousKey)
                    {
                        // A lone T selects = TRUE at once and is remembered, so that O can still
                        // turn it into = ↑↓.
                        case Keys.None: // TR,TRUE
                            previousKey = currentKey;
                            previousTime = DateTime.Now;
                            return COMPARE_DISP_ISTRUE;

                        case Keys.I: // IT
                            previousKey = Keys.None;
                            return COMPARE_DISP_ISTRUE;

                        default:
                            previousKey = currentKey;
                            previousTime = DateTime.Now;
                            return null;
                    }
                
                default:
                    previousKey = currentKey;
                    previousTime = DateTime.Now;
                    return null;
            }
        }
        #endregion
    }
}
