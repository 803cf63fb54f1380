using System;
using System.Collections.Generic;
using System.Drawing;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.CNCEditor
{
    public interface ICNCObjectI : ICNCObject
    {
        ICNCProgramSource SourceObject { get; }
        void ChangeSourceType(ICNCProgramSourceType t);
        ICNCSettings Settings { get; }
        string GetDeclarationCode();
    }

    public interface ICNCEditorI : ICNCEditor
    {
        /// <summary>
        /// bToModify separates read access from access meant for changing the program.
        /// </summary>
        ICNCObjectI GetCNCProgram(bool bToModify);
        void UpdateView();
        ICNCEditorSelection Selection { get; set; }
        void SelectObject(int iLineNumber);
        ICNCSubEditor SubEditor { get; }
        bool ShowPreprocessedPath { get; set; }
        List<IGeoInfo> GetOrigQueue();
        List<IGeoInfo> GetPreprocessedQueue();
        BBox DimensionXYZ();
        Vector3 ViewAxis { get; }
        Vector3? MouseCoordinates { get; }
        bool PaintGrid { get; set; }
        bool PaintPoints { get; set; }
        bool ScrollPathView { get; set; }
        bool ShowIpo { get; set; }
        void ResetView(Vector3 vX, Vector3 vY);
        bool StepSuppression { get; set; }
        ICNCSettings Settings { get; }
        ProjectionMode ProjMode { get; set; }
    } ;

    public interface ICNCEditorSelection
    {
        int LineNumber { get; }
        SelType Type { get; }
        SelSource Source { get; }
        int HPointIndex { get; }
    }

    public interface ICNCMessage
    {
        string Text { get; }
        CNCMessageSeverity Severity { get; }
        /// <summary>
        /// Position and PositionLM are two separate position values for the message; Length gives
        /// the size of the referenced span.
        /// </summary>
        long Position { get; }
        long PositionLM { get; }
        int Length { get; }
    }

    public interface ICNCProgramSource : IObject
    {
        ICNCObjectI MasterObject { get; set; }
        void BuildFromQueue(List<IGeoInfo> queue);
        void HandleRenamed(); // this build: its implementers have it and CNCObject calls it
        ICNCProgramSourceType SourceType { get; }
        List<IGeoInfo> Queue { get; }
        IList<GVarRef> UsedIECVariables { get; }
        /// <summary>
        /// Builds a position derived from nPosOrig and a short offset.
        /// </summary>
        long CreateSubPosition(long nPosOrig, short nOffset);
        IType GetIECVarType(string stVarExp, out string stErrorMsg);
        void RenameIECVarOrSigRef(ISourcePosition pos, string stOldName, string stNewName);
        void InvalidateQueue();
        /// <summary>
        /// Rebuilding returns its messages instead of throwing, so errors and warnings reach the
        /// caller as a list.
        /// </summary>
        IEnumerable<ICNCMessage> RebuildQueue();
        List<int> GetObjectsOfLine(int iLine);
        bool ContainsIECVars(int iLine);
        ICNCSubEditor CreateSubEditor(ICNCEditorI editor);
        /// <summary>
        /// The generated text is returned through the out parameter, and any problems come back as
        /// messages.
        /// </summary>
        IEnumerable<ICNCMessage> ConvertToGCode(out string stGCode);
        int NumberOfLines
        {
            get;
        }
        SearchableTextBlock[] GetSearchableTextBlocks();
        SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength);
        void Replace(long nPosition, int nLength, string stReplacement);
        string ASCIIRepresentation { get; set; }
    }

    public interface ICNCProgramSourceFactory
    {
        ICNCProgramSourceType[] ProgramSourceTypes { get; }
    }

    /// <summary>
    /// Values start at 1, so a default, zero-initialised field matches no compile mode.
    /// </summary>
    public enum CNCCompileMode
    {
        SMC_OUT_QUEUE = 1,
        SMC_CNC_REF = 2,
        FILE = 3
    }

    /// <summary>
    /// Represents a program source type containing data which is not part of any
    /// object, such as a compiler identifier, the icon to show in the object
    /// manager etc.
    /// This class shouldn't contain any real data stored in the object (such as
    /// the program text).
    /// </summary>
    public interface ICNCProgramSourceType
    {
        string Name { get; }
        CNCCompileMode[] CompileModes { get; }
        bool SupportsIECVariables { get; }
        bool SupportsStepSuppression { get; }
        bool SupportsRenumber { get; }
        bool SupportsASCIIRepresentation { get; }
        ICNCProgramSource Create();
        Icon LargeIcon { get; }
        Icon SmallIcon { get; }
    }

    public interface ICNCProperty : IObjectProperty
    {
        CNCCompileMode CompileMode { get; }
        string FileName { get; }
        int QueueSize { get; }
        CNCPosition StartPosition { get; }
        bool StepSuppression { get; }
        List<OfflineVarVal> OfflineValues { get; }
        /// <summary>default velocity in length unit per minute for rapids</summary>
        double DefaultVelocity { get; }
        /// <summary>default time in seconds to reach the default velocity for rapids</summary>
        double DefaultAcceleration { get; }
        /// <summary>default time in seconds to stop from the default velocity for rapids</summary>
        double DefaultDeceleration { get; }
        /// <summary>default velocity in length unit per minute for motion</summary>
        double DefaultVelocityFF { get; }
        /// <summary>default time in seconds to reach the default velocity for motion</summary>
        double DefaultAccelerationFF { get; }
        /// <summary>default time in seconds to stop from the default velocity for motion</summary>
        double DefaultDecelerationFF { get; }
        /// <summary>
        /// Use3DMode matches the bIs3DMode flag that GeoInfoCreator receives.
        /// </summary>
        bool Use3DMode { get; }
    }

    public enum GVType
    {
        INT,
        REAL,
        VAREXP,
        STRING
    }
}
