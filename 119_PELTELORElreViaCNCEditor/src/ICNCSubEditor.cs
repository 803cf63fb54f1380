namespace PELTELOR.ElreVia.CNCEditor
{
	using System;
	using System.Collections.Generic;
	
	/// <summary>Common interface for CNC sub editors.</summary>
	public interface ICNCSubEditor
	{
		/// <summary>
		/// Rebuilds this editor's view from the current program content.
		/// </summary>
		void ReloadContent();
		/// <summary>Gets the ICNCProgramSourceType.</summary>
		ICNCProgramSourceType SourceType { get; }
		/// <summary>Notifies the object that the selection in the editor source has changed.</summary>
		/// <param name="sel">The selection.</param>
		void SelectionChanged(ICNCEditorSelection sel);
		/// <summary>The control.</summary>
		System.Windows.Forms.Control Control { get; }
		/// <summary>Synchronizes the graphical geometry data with the text editor's.</summary>
		void Sync();
		
		/// <summary>Select a portion of text within this editor.</summary>
		/// <param name="lPosition">Position in text.</param>
		/// <param name="nLength">Length in text.</param>
		void Select(long lPosition, int nLength);
		/// <summary>Gets the current selection.</summary>
		void GetSelection(out long lPosition, out int nLength);
		/// <summary>Compares text positions.</summary>
		int ComparePositions(long nPosition1, long nPosition2);
		
		/// <summary>Modifies a destination point.</summary>
		bool ModifyDestPoint(int n, Vector3 v_W);
		/// <summary>Modifies a midpoint.</summary>
		bool ModifyMidPoint(int n, Vector3 v_W);
		/// <summary>Modifies the start tangent.</summary>
		bool ModifyTangentStart(int n, Vector3 vT_W);
		/// <summary>Modifies the destination tangent.</summary>
		bool ModifyTangentDest(int n, Vector3 vT_W);
		/// <summary>Modifies an H point.</summary>
		bool ModifyHPoint(int n, int iHIndex, Vector3 v_W);
		
		/// <summary>Whether the program can be moved.</summary>
    	bool CanBeMoved(out string stError);
		/// <summary>Moves the program accordingly.</summary>
		void MoveProgram(PosInfo pos);
		
		/// <summary>Whether the program can be rotated.</summary>
		bool CanBeRotated(out string stError, out bool bContains2DElems);
		/// <summary>Rotates the program accordingly.</summary>
		void RotateProgram(double dAngleDeg, Vector3 vAxis);
		
		/// <summary>Whether the program can be scaled.</summary>
		bool CanBeScaled(out string stError);
		/// <summary>Scales the program accordingly.</summary>
		void ScaleProgram(double dScale, uint axes);

		/// <summary>Whether the program can be reversed.</summary>
		bool CanBeReversed(out string stError);
		/// <summary>Reverses the direction of the program.</summary>
		void ReverseDirection();
		
		/// <summary>Whether the program can be renumbered.</summary>
		bool CanBeRenumbered(out string stError);
		/// <summary>Renumbers the program.</summary>
		void Renumber();
		
		/// <summary>Inserts an element.</summary>
		void InsertObject(int n, GeoInfoCreator create);
		/// <summary>Deletes a program line.</summary>
		void DeleteLine(int iLine);

		/// <summary>
		/// Raised with the new element list when the editor's geometry queue changes.
		/// </summary>
		event NewQueue QueueChanged;

		/// <summary>Gets a value indicating if this CNC editor can provide an ASCII representation.</summary>
		bool HasASCIIRepresentation();
		/// <summary>Gets or sets the ascii representation.</summary>
		string ASCIIRepresentation { get; set; }
		/// <summary>Gets the ASCII name extension.</summary>
		string ASCIINameExtension { get; }
		/// <summary>Gets the ASCII name extension description.</summary>
		string ASCIINameExtensionDesc { get; }
		/// <summary>Determines whether the specified guid is a standard command.</summary>
		/// <param name="commandGuid">The guid.</param>
		bool CanExecuteStandardCommand(Guid commandGuid);
		/// <summary>Executes the command.</summary>
		/// <param name="commandGuid">The unique identifier (GUID).</param>
		void ExecuteStandardCommand(Guid commandGuid);
		
		/// <summary>Combine all following undoable actions into one entry.</summary>
		void BeginCompoundAction();
		/// <summary>Stop combining actions.</summary>
		void EndCompoundAction();
		/// <summary>Whether the document is empty.</summary>
		bool Empty {get;}
		/// <summary>Replace the specified range.</summary>
		bool UndoableReplace(long nPosition, int nLength, string stReplacement);
		/// <summary>
		/// Replaces the editor's geometry from an element list, the same shape that QueueChanged
		/// delivers.
		/// </summary>
		void UpdateFromQueue(List<IGeoInfo> queue);
	}
}
