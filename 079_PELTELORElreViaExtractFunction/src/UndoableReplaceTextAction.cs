/*
 * Replaces a span of a POU's ST implementation text as an undoable step, keeping the offsets plus
 * the old and new text so either direction can be replayed. FromSourceRange captures the old text
 * from the document when the action is built. Redo and Undo each open the object for modifying,
 * swap one text for the other at the stored start offset, and hand the object back with a flag
 * telling whether the edit finished.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.ExtractFunction
{
    internal class UndoableReplaceTextAction : IUndoableAction
    {
        /// <summary>
        /// Start is where both directions edit; the lengths removed come from the stored texts, not
        /// from End.
        /// </summary>
        private readonly OffsetSourceRange Offsets;
        private readonly int ProjectHandle;
        private readonly Guid ObjectGuid;
        private readonly string NewText;
        private readonly string OldText;

        public UndoableReplaceTextAction(OffsetSourceRange replaceOffsets, string text,string oldTex, int projectHandle, Guid objectGuid)
        {
            this.Offsets = replaceOffsets;
            this.NewText = text;
            this.OldText = oldTex;
            this.ProjectHandle = projectHandle;
            this.ObjectGuid = objectGuid;
        }

        /// <summary>
        /// Converts the range to offsets in the object's current implementation text and reads the
        /// text there as OldText; the range must map, since the result is read with Value.
        /// </summary>
        public static UndoableReplaceTextAction FromSourceRange(IMetaObject mo, Core.Views.SourceRange sourceRange, string text)
        {
            ITextDocument textDocument = Helper.GetPOUImplementationTextdocument(mo.Object);
            OffsetSourceRange replaceOffsets = Helper.GetOffsets(new PositionOffsetMappingTextDocument(textDocument), sourceRange).Value;
            string oldText = textDocument.GetText(replaceOffsets.Start, replaceOffsets.Length);
            return new UndoableReplaceTextAction(replaceOffsets, text, oldText, mo.ProjectHandle, mo.ObjectGuid);
        }

        public string Description { get { return string.Empty; } }

        /// <summary>
        /// Never combined with another undo action, so each replacement is undone on its own.
        /// </summary>
        public bool Merge(IUndoableAction action) { return false; }
        
        /// <summary>
        /// Removes OldText.Length characters at Start and inserts NewText: replacing "a+b" with
        /// "F()" removes 3 characters and inserts 3. Undo reverses this, so the document must hold
        /// the same text between the two for the offsets to still match.
        /// </summary>
        public object Redo()
        {
            bool success = false;
            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToModify(ProjectHandle, ObjectGuid);
            try
            {
                ITextDocument textDocument = Helper.GetPOUImplementationTextdocument(mo.Object);
                textDocument.Remove(Offsets.Start, OldText.Length);
                textDocument.Insert(Offsets.Start, NewText);
                success = true;
            }
            finally
            {
                // Runs even when the edit throws; success then stays false and tells SetObject
                // that the edit did not finish.
                APEnvironment.ObjectMgr.SetObject(mo, success, null);
            }

            // this is a action that does not return anything
            return null;
        }

        public object Undo()
        {
            bool success = false;
            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToModify(ProjectHandle, ObjectGuid);
            try
            {
                ITextDocument textDocument = Helper.GetPOUImplementationTextdocument(mo.Object);
                // Removes exactly the inserted text, whose length is NewText.Length, before
                // restoring OldText.
                textDocument.Remove(Offsets.Start, NewText.Length);
                textDocument.Insert(Offsets.Start, OldText);
                success = true;
            }
            finally
            {
                APEnvironment.ObjectMgr.SetObject(mo, success, null);
            }

            // this is a action that does not return anything
            return null;
        }
    }
}
