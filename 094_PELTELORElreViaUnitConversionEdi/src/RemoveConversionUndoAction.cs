/*
 * Removes unit conversions by name from the editor's conversion object and restores them on undo.
 * DoRedo looks up each requested name, removes the conversion and its view node, drops the found
 * conversion's language model, and republishes the object's model if it provides one. It then
 * keeps only the keys whose conversion was found, paired by position with those conversions.
 * DoUndo reinserts each kept conversion at its key's index with its old id and view node. DoUndo
 * reads the array DoRedo fills, so DoRedo must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.UnitConversionObject;

namespace PELTELOR.ElreVia.UnitConversionEditor
{
	public class RemoveConversionUndoAction : AbstractUndoAction
	{
		/// <summary>
		/// Holds the name and index of each conversion to remove. After DoRedo it holds only the
		/// keys whose conversion was found, in step with _restoredConversions.
		/// </summary>
		private ConversionNodeNameAndIndex[] _conversionsToDelete;
		private IUnitConversionBase[] _restoredConversions;

		public RemoveConversionUndoAction(UnitConversionEditor editor, ConversionNodeNameAndIndex[] conversions)
			: base(editor)
		{
			if (conversions == null) {
				throw new ArgumentNullException("conversions");
			}

			_conversionsToDelete = conversions;
		}

		public override string Description {
			get {
				return "RemoveConversion";
			}
		}

		protected override object DoUndo()
		{
			IUnitConversionObject unitConversionObject = Editor.GetConversionObject(true);
			IList<IUnitConversionBase> conversionList = unitConversionObject.ConversionList;

			// Walks both arrays in removal order, inserting each conversion at its stored index
			// and setting its old id on the inserted object.
			for (int i = 0; i < _restoredConversions.Length; i++)
			{
				ConversionNodeNameAndIndex conversionKey = _conversionsToDelete[i];
				IUnitConversionBase restoredConversion = _restoredConversions[i];

				IUnitConversionBase insertedConversionBase = unitConversionObject.InsertConversionAt(conversionKey.Index, restoredConversion);

				unitConversionObject.SetConversionId(insertedConversionBase, restoredConversion.ConversionId);

				Editor.AddConversionNodeToView(restoredConversion, conversionKey.Index);
			}

			Editor.ClearConversionTypeControlGroupBox();
			Editor.HideAllConditionSettings();

			return null;
		}

		protected override object DoRedo()
		{
			IUnitConversionObject unitConversionObject = Editor.GetConversionObject(true);
			IList<IUnitConversionBase> conversionList = unitConversionObject.ConversionList;

			List<IUnitConversionBase> restoredConversions = new List<IUnitConversionBase>();
			List<ConversionNodeNameAndIndex> conversionsToDelete = new List<ConversionNodeNameAndIndex>();

			foreach (var conversionKey in _conversionsToDelete)
			{
				IUnitConversionBase foundConversion = unitConversionObject.GetConversion(conversionKey.Name);
				if (foundConversion != null) {
					restoredConversions.Add(foundConversion);
				}

				unitConversionObject.RemoveConversion(conversionKey.Name);
				Editor.RemoveConversionNodeFromView(conversionKey.Name);

				if (foundConversion != null) {
					APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(Editor.ProjectHandle, foundConversion.ConversionFBGuid);
				}
				// This runs once per key, so the object's model is republished after every
				// removal, even when the name was not found.
				if (unitConversionObject is Core.LanguageModel.ILanguageModelProvider)
				{
					Core.LanguageModel.ILanguageModelProvider lmp = (Core.LanguageModel.ILanguageModelProvider)unitConversionObject;
					APEnvironment.LanguageModelMgr.PutLanguageModel(lmp, false);
				}
				if (foundConversion != null) {
					conversionsToDelete.Add(conversionKey);
				}
			}

			Editor.ClearConversionTypeControlGroupBox();
			Editor.HideAllConditionSettings();

			// Cutting both arrays down to the found entries keeps them aligned for DoUndo. A name
			// that was not found is neither restored nor tried again on a later redo.
			_restoredConversions = restoredConversions.ToArray();
			_conversionsToDelete = conversionsToDelete.ToArray();

			return null;
		}
	}


}
