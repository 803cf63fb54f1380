/*
 * Declares contracts for the CNC editor. These cover an internal program-source interface that
 * keeps a text document and converts between objects, queues and G-code, plus a settings interface
 * with its read and modify accessors. The file also holds message severities, the
 * absolute/relative mode enum with its alias names, and delegates for node changes, generic events
 * and geometry creation.
 */
using System.Collections.Generic;
using System.Text;

using PELTELOR.ElreVia.CNCFBInstance;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CNCEditor
{
    internal interface ICNCDin66025Object : ICNCProgramSource
    {
        PELTELOR.ElreVia.TextDocument.ITextDocument TextDocument { get; }
        string UpdateGCode(int iObj);
        List<GMessage> UpdateQueue();
        string CreateGCode(
                           int n,
                           GeoInfoCreator create,
                           out int iOffset,
                           out Vector3 vDest);
        void GCodeFromQueue(StringBuilder sb, List<IGeoInfo> queue);
        CNCDin66025ProgramInfo Info { get; }
    }

    public interface ICNCSettings : IObject
    {
        /// <summary>
        /// Checks whether the CNC-FB supports path preprocessing
        /// </summary>
        bool IsPreProcsFormatSupported();
        IEnumerable<IFBConfigData> PathPreprocessors
        {
            get;
            set;
        }
        long IPOTimeMikros
        {
            get;
            set;
        }
        IpoVelocityMode IPOVelMode
        {
            get;
            set;
        }
        double IPOJerkMax
        {
            get;
            set;
        }
        List<int> TableColumns
        {
            get;
            set;
        }
        IFBAccess Access
        {
            get;
        }
    }

    public interface ICNCSettingsEditor
    {
        ICNCSettings GetSettingsToRead();
        ICNCSettings GetSettingsToModify();
    }

    /// <summary>
    /// Values are set explicitly to 0, 1 and 2, so integer casts stay the same if members are
    /// reordered.
    /// </summary>
    public enum CNCMessageSeverity
    {
        ERROR = 0,
        WARNING = 1,
        INFO = 2
    }

    /// <summary>
    /// Each alias shares its value with ABSOLUTE or RELATIVE, so Enum.Parse accepts every spelling.
    /// Turning a value back into text may return any of its names.
    /// </summary>
    public enum GMode
    {
        ABSOLUTE,
        RELATIVE,
        // This build: the other spellings the decoders of the library versions use for the two modes.
        Absolute = ABSOLUTE, absolute = ABSOLUTE, Abs = ABSOLUTE, MD_ABS = ABSOLUTE, G90 = ABSOLUTE,
        INCREMENTAL = RELATIVE, Incremental = RELATIVE, incremental = RELATIVE, Relative = RELATIVE, Rel = RELATIVE, MD_INC = RELATIVE, G91 = RELATIVE
    }
    internal delegate void EmptyNodeChangeEvent(EmptyNode node, TableElemType t);
    internal delegate void EventT<T>(object sender, T e);
    /// <summary>
    /// Receives five vectors (vS, vT, vX, vY, vN), an object number and the 3D-mode flag, and
    /// returns one IGeoInfo; ICNCDin66025Object.CreateGCode takes such a creator.
    /// </summary>
    public delegate IGeoInfo GeoInfoCreator(Vector3 vS, Vector3 vT, Vector3 vX, Vector3 vY, Vector3 vN, int iObjNr, bool bIs3DMode);
    internal interface IButtonAction
    {
        void OnButtonDown();
        void OnTimer();
    }
}
