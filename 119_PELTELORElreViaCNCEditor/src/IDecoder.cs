namespace PELTELOR.ElreVia.CNCEditor {
    using PELTELOR.ElreVia.CNCFBInstance;

    /// <summary>Decoder interface.</summary>
    public interface IDecoder
    {
        /// <summary>Performs one decoding step.</summary>
        bool CyclicAction();
        /// <summary>Gets the decoder state.</summary>
        DecoderState GetState();
        /// <summary>CNC interpreter error.</summary>
        ushort ErrorNumber { get; }
        /// <summary>Number of current line.</summary>
        int CurrentLine { get; }
        /// <summary>Number of current column within the current line.</summary>
        int CurrentColumn { get; }
        /// <summary>Length of word which corresponds to current state.</summary>
        int CurrentWordLen { get; }
    }

}
