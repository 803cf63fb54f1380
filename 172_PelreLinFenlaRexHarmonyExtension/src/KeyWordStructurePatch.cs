/*
 * Runs before the text editor's AfterUserInput handler and opens the completion list itself for
 * typed letters, underscores and digits, adding the IntelliSenseItemEx statement templates to the
 * items the editor would offer. Prefix returns true to let the original handler run and false to
 * skip it, and it hands back to the original whenever a guard rejects the keystroke or anything
 * throws. When it shows the list it hooks InsertSelectionEvent to the popup's Done event, which
 * selects the template's placeholder after insertion. The editor's private members are reached by
 * reflection, by name.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.Utilities;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace PelreLin.FenlaRex.HarmonyExtension.IntelligentInputPatch
{
    [DiaAutoHarmonyPatch("{71C096D8-4E47-428F-9A58-1567406BD502}", "PELTELOR.ElreVia.IECTextEditor.TokenMarker", "AfterUserInput")]
    public class KeyWordStructurePatch
    {
        static readonly int IdNum1 = 19;

        static readonly int IdNum2= 25;

        static readonly int IdNum3 = 26;
        protected KeyWordStructurePatch() { }


        /// <summary>
        /// Built once and reused, so the same delegate instance can be removed from and re-added to
        /// each popup's Done event.
        /// </summary>
        private static IntelliSenseEventHandler SetSelectionHandler = null;

        /// <summary>
        /// A missing private member makes the reflection calls throw, and the catch then lets the
        /// original handler run unchanged.
        /// </summary>
        private static bool Prefix(object __instance, SynEdControl syned, char ch)
        {
            try
            {
                object _textEditor = PelreLin.FenlaRex.CommonUtilities.Reflection.GetPrivateFieldValue(__instance, "_textEditor");

                if (PreCheck(_textEditor, ch, syned))
                {
                    return true;
                }

                //生成提示框触发字符串 TOP2
                string preSelectionString = (string)Reflection.InvokeMethod(__instance, "FindPreSelection", new object[] { syned, syned.CaretPosition - 1 });

                // Position caret - 1 is the character just typed, so this is the token that
                // character belongs to.
                Token token= syned.GetToken(syned.CaretPosition - 1);

                //差异化处理token dort
                if (TokenIDCheck(token))
                {
                    return true;
                }

                //手动添加范围
                if (StateCheck(ch, syned, preSelectionString))
                {
                    var intellisenseItems = (IntelliSenseItem[])__instance.GetType().GetMethod("FindIntellisenseItems",
                                            BindingFlags.NonPublic | BindingFlags.Instance, null,
                                            new Type[] { typeof(SynEdControl), typeof(int) }, null)
                                            .Invoke(__instance, new object[] { syned, syned.CaretPosition - 1 });

                    // With no editor items the method returns false, so the original handler is
                    // skipped and no list opens, even though the extra templates exist.
                    if (intellisenseItems == null || intellisenseItems.Length == 0)
                    {
                        return false;
                    }

                    List<IntelliSenseItemEx> extraIntelliSenseItems = IntelliSenseItemEx.GetExtraIntelliSenseItems();
                    foreach (var item in extraIntelliSenseItems)
                    {
                        // AddToArray returns a new array, so the list grows by one template per
                        // pass.
                        intellisenseItems = intellisenseItems.AddToArray(item);
                    }

                    syned.OpenIntelliSense(syned.CaretPosition - 1, intellisenseItems, (ThemeProperties)Reflection.InvokeMethod(_textEditor, "GetThemeForIntellisense", null));
                    // Preselects the entry matching the text typed so far, so the list opens on
                    // the closest match.
                    if (syned.IntelliSense != null && preSelectionString != string.Empty)
                    {
                        syned.IntelliSense.SetSelection(preSelectionString, false);
                    }

                    // Must run after OpenIntelliSense, because it reads the popup object that call
                    // creates.
                    SetSelectEvent(syned);

                    return false;
                }

                return true;
            }
            catch
            {
                return true;
            }
        }


        //safe check
        private static bool PreCheck(object _textEditor, char ch, SynEdControl syned)
        {
            // Returns true when the original handler should take over: the editor is not an
            // IIECTextEditor or is a declaration editor, IntelliSense is turned off, the key is
            // '(', ',' or '.', or a popup is already open.
            if (!(_textEditor is IIECTextEditor))
            {
                return true;
            }

            if (((bool)Reflection.InvokeMethod(_textEditor, "IsDeclarationEditor", new object[] { })))
            {
                return true;
            }

            if ((bool)Reflection.GetProperty(_textEditor, "EnableIntelliSense") == false)
            {
                return true;
            }

            if (ch == '(' || ch == ',' || ch == '.')
            {
                return true;
            }
           

            if (syned.IntelliSense != null && syned.IntelliSensePosition >= 0)
            {
                return true;
            }

            return false;
        }

        //statement
        private static bool StateCheck(char ch, SynEdControl syned, string preSelectionString)
        {
            // A letter or underscore opens the list only when no popup exists; a digit needs
            // non-empty pre-selection text, so a number typed on its own does not open it.
            if (syned.IntelliSense == null)
            {
                if (char.IsLetter(ch) || ch == '_')
                {
                    return true;
                }
            }

            if (char.IsDigit(ch) && (!string.IsNullOrEmpty(preSelectionString)))
            {
                return true;
            }

            return false;
        }

        //token id
        private static bool TokenIDCheck(Token token)
        {
            // A token whose Id equals any of the three fields hands the keystroke back to the
            // original handler; a null token never does.
            if ((token != null))
            {
                if (token.Id == IdNum1)
                {
                    return true;
                }
                else if (IdNum2 == token.Id || IdNum3 == token.Id)
                {
                    return true;
                }

            }

            return false;
        }


        // text format
        static void InsertSelectionEvent(object sender, IntelliSenseEventArgs e)
        {
            if (e.SelectedItem == null) return;

            //自定义项，自动选中第一个可替换的文字
            IntelliSenseItemEx exEntryItem = e.SelectedItem as IntelliSenseItemEx;

            if (exEntryItem != null)
            {
                SynEdControl control = PelreLin.FenlaRex.CommonUtilities.Reflection.GetPrivateFieldValue(sender, "_control") as SynEdControl;

                // Templates without a placeholder range are inserted without any selection.
                if (exEntryItem.startPos == -1 && exEntryItem.endPos == -1) return;

                if (!(PelreLin.FenlaRex.CommonUtilities.Reflection.GetPrivateFieldValue(control, "_buffer") is PELTELOR.ElreVia.Controls.Controls.Buffer)) return;

                // Takes the caret to sit just after the inserted template; for IF (30 characters)
                // inserted at offset 100, the caret is 130, pos is 100, "TRUE" is selected as
                // 103..107 and the caret ends at 107.
                int pos = control.CaretPosition - exEntryItem.InsertionText.Length;

                Selection sel = new RangeSelection(pos + exEntryItem.startPos, pos + exEntryItem.endPos);

                control.SetSelection(sel);
                control.MoveCaretPosition(pos + exEntryItem.endPos);
            }
        }

        private static void SetSelectEvent(SynEdControl syned)
        {
            if (SetSelectionHandler == null)
            {
                SetSelectionHandler += InsertSelectionEvent;
            }

            object _intellisense = PelreLin.FenlaRex.CommonUtilities.Reflection.GetPrivateFieldValue(syned, "_intellisense");
            if (_intellisense == null) return;

            EventInfo eventInfo = _intellisense.GetType().GetEvent("Done");
            if (eventInfo == null) return;

            // Removing before adding keeps repeated calls on the same popup from subscribing the
            // handler twice.
            eventInfo.RemoveEventHandler(_intellisense, SetSelectionHandler);
            eventInfo.AddEventHandler(_intellisense, SetSelectionHandler);
        }
    }
}
