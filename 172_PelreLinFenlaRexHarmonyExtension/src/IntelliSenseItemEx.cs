/*
 * Adds five statement templates (IF, CASE, FOR, WHILE, REPEAT) as extra completion entries, each
 * carrying a character range inside its insertion text that marks the placeholder to select once
 * the template has been inserted.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace PelreLin.FenlaRex.HarmonyExtension.IntelligentInputPatch
{
    class IntelliSenseItemEx : IntelliSenseItem
    {
        /// <summary>
        /// Offset from the start of InsertionText where the placeholder begins; the Done handler in
        /// KeyWordStructurePatch adds it to the inserted text's start, and -1 together with an
        /// endPos of -1 means no selection is made.
        /// </summary>
        public int startPos;
        /// <summary>
        /// Exclusive end offset of the placeholder; the Done handler also moves the caret here
        /// after selecting.
        /// </summary>
        public int endPos;


        //statement
        const string IF_STATEMENT = "IF TRUE THEN\n\t;\nELSE\n\t;\nEND_IF";
        const string CASE_STATEMENT = "CASE expression OF\n\tlabel1 :;\nELSE\n\t;\nEND_CASE";
        const string FOR_STATEMENT = "FOR i:=0 TO finalvalue BY increment DO\n\t;\nEND_FOR";
        const string WHILE_STATEMENT = "WHILE TRUE DO\n\t;\nEND_WHILE";
        const string REPEAT_STATEMENT = "REPEAT\n\t;\nUNTIL TRUE\nEND_REPEAT";

        public IntelliSenseItemEx(Icon icon, string mainText, string decorationText, string insertionText, string description, string[] filterScope,
            int startPos, int endPos)
            : base(icon, mainText, decorationText, insertionText, description, filterScope)
        {
            this.startPos = startPos;
            this.endPos = endPos;
        }

        /// <summary>
        /// Builds a new list on each call, with ranges taken from IndexOf on each template: IF
        /// gives 3..7 around "TRUE", CASE gives 5..15 around "expression", FOR gives 4..5 around
        /// the loop variable "i", and REPEAT gives 8..9 around the ";" that follows "REPEAT\n\t".
        /// </summary>
        internal static List<IntelliSenseItemEx> GetExtraIntelliSenseItems()
        {
            List<IntelliSenseItemEx> items = new List<IntelliSenseItemEx>();
            //if
            items.Add(new IntelliSenseItemEx(null, "IF...THEN...", null, IF_STATEMENT, null, new string[] { Resource.KEYWORD_FILTER_SCOPE },
                IF_STATEMENT.IndexOf("TRUE"), IF_STATEMENT.IndexOf("TRUE") + "TRUE".Length));

            //case
            items.Add(new IntelliSenseItemEx(null, "CASE...OF...", null, CASE_STATEMENT, null, new string[] { Resource.KEYWORD_FILTER_SCOPE },
                CASE_STATEMENT.IndexOf("expression"), CASE_STATEMENT.IndexOf("expression") + "expression".Length));

            //for
            items.Add(new IntelliSenseItemEx(null, "FOR...TO...DO...", null, FOR_STATEMENT, null, new string[] { Resource.KEYWORD_FILTER_SCOPE },
                FOR_STATEMENT.IndexOf("i"), FOR_STATEMENT.IndexOf("i") + "i".Length));

            //while
            items.Add(new IntelliSenseItemEx(null, "WHILE...DO...", null, WHILE_STATEMENT, null, new string[] { Resource.KEYWORD_FILTER_SCOPE },
                WHILE_STATEMENT.IndexOf("TRUE"), WHILE_STATEMENT.IndexOf("TRUE") + "TRUE".Length));

            //repeat
            items.Add(new IntelliSenseItemEx(null, "REPEAT...UNTIL...", null, REPEAT_STATEMENT, null, new string[] { Resource.KEYWORD_FILTER_SCOPE },
                 REPEAT_STATEMENT.IndexOf(";"), REPEAT_STATEMENT.IndexOf(";") + ";".Length));

            return items;
        }
    }
}
