/*
 * Maps a clone onto the text of its ST implementation. An object id is resolved in the primary
 * project to a POU, action, property accessor or method, and then to its text document. The
 * clone's start and end source positions become character offsets, a selection length and a line
 * range. A missing object, a non-ST implementation, a missing position or any exception during the
 * lookups gives 0 or false instead of a result.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.StaticAnalysis;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LanguageModelManager;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.PropertyObject;

namespace PELTELOR.ElreVia.CloneDetection
{
	[ExcludeFromCodeCoverage]
	class CloneScanReporter
	{
		/// <summary>
		/// Returns null for any other object type, and whenever the implementation is not an ST
		/// implementation.
		/// </summary>
		internal static ITextDocument GetTextDocumentOfObject(IObject obj)
		{
			IObject impl = null;
			if (obj is IPOUObject)
			{
				impl = (obj as IPOUObject).Implementation;
			}
			else if (obj is IActionObject)
			{
				impl = (obj as IActionObject).Implementation;
			}
			else if (obj is IPropertyAccessorObject)
			{
				impl = (obj as IPropertyAccessorObject).Implementation;
			}
			else if (obj is IPOUMethodObject)
			{
				impl = (obj as IPOUMethodObject).Implementation;
			}

			if (impl is ISTImplementationObject)
			{
				return (impl as ISTImplementationObject).TextDocument;
			}
			return null;
		}
		/// <summary>
		/// compare the cloned statements with the code text and calculate the length
		/// textdocument lines are 0 based, so linenumbers are 0 based
		/// </summary>
		/// <param name="og">POU id</param>
		/// <param name="clone">identified clone node</param>
		/// <param name="lEndPosition">combined end position of the clone</param>
		internal static int CalculateSelectionLength(Guid og, Clone clone, out long lEndPosition)
		{
			lEndPosition = 0;
			// When the object is absent the method returns 0 and lEndPosition stays 0.
			if (APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, og))
			{
				ITextDocument doc = GetTextDocumentOfObject(APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, og).Object);
				if (doc == null)
				{
					return 0;
				}

				var startpos = clone.GetStartPosition();
				int endoffset;
				var endpos = clone.GetEndPosition(out endoffset);
				if (startpos == null || endpos == null)
				{
					return 0;
				}
				int clStart;
				int clEnd;

				try
				{
					// Position holds a line id and PositionOffset a column, so a line starting at
					// offset 120 with column 4 gives clStart 124.
					var line = doc.FindLineById(startpos.Position);
					clStart = doc.GetLineStartOffset(line) + startpos.PositionOffset;

					var line1 = doc.FindLineById(endpos.Position);
					// Adding the last statement's length moves clEnd past its end: line start 300,
					// column 2, length 10 gives 312, so the selection length is 312 - 124 = 188.
					clEnd = doc.GetLineStartOffset(line1) + endpos.PositionOffset + endoffset;
					// The end offset is turned back into a line id and a column, because the last
					// statement may end on a later line than it starts on; PositionHelper packs
					// the two into lEndPosition.
					var lidx = doc.FindLineByOffset(clEnd);
					var lidy = doc.GetLineId(lidx);
					var loff = doc.GetLineStartOffset(lidx);
					var colEnd = (short) (clEnd - loff);
					lEndPosition = PositionHelper.CombinePosition(lidy, colEnd);


					return clEnd - clStart;
					
				}
				catch (Exception)
				{
					return 0;
				}
			}
			return 0;
		}

		internal static bool GetSelectionLineRange(Guid og, Clone clone, out int nStartLine, out int nEndLine)
		{
			nStartLine = -1;
			nEndLine = -1;
			if (APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, og))
			{
				ITextDocument doc = GetTextDocumentOfObject(APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, og).Object);
				if (doc == null)
				{
					return false;
				}

				var startpos = clone.GetStartPosition();
				int endoffset;
				var endpos = clone.GetEndPosition(out endoffset);
				// endpos is used inside the try block, so a missing end position lands in the
				// catch and yields false.
				if (startpos == null)
				{
					return false;
				}
				int clEnd;

				try
				{
					nStartLine = doc.FindLineById(startpos.Position);
					nEndLine = doc.FindLineById(endpos.Position);
					clEnd = doc.GetLineStartOffset(nEndLine) + endpos.PositionOffset + endoffset;
					// The end line is taken from the computed end offset rather than from where
					// the last statement starts.
					nEndLine = doc.FindLineByOffset(clEnd);
					return true;
				}
				catch (Exception)
				{
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the combined position of the clone's first usable statement, or 0 when it has
		/// none.
		/// </summary>
		public static long GetSequencePosition(Clone clone)
		{
			ISourcePosition cspos = clone.GetStartPosition();
			if (cspos != null)
			{
				return cspos.PositionCombination;
			}
			return 0;
		}
	}
}
