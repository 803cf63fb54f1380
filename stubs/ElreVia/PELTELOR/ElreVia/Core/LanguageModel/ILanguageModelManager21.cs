// Stand-in of the host (IDE core) type ILanguageModelManager21: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Newer face of the language model manager. (Members are added as parts need them.)</summary>
    public interface ILanguageModelManager21 : ILanguageModelManager2
    {
        /// <summary>A converter of values to IEC literals (e.g. 16#2100) in the display mode.</summary>
        IConverterToIEC GetConverterToIEC(bool bWithTypePrefix, bool bWithRadixPrefix, DisplayMode displayMode);

        IParser CreateParser(IScanner scanner);

        /// <summary>How many libraries wait to be loaded in the background.</summary>
        int PendingLibrariesInLoadQueue { get; }

        /// <summary>The precompile contexts of the applications (and of the libraries).</summary>
        IPreCompileContext[] AllPreCompileContexts(bool bIncludeLibraries, bool bIncludeHidden);

        /// <summary>The expression at a source position (with the precompile context it was found in); null when there is none.</summary>
        IExprement FindExpressionAtSourcePosition(ISourcePosition position, LanguageModelUtilities.WhatToFind whatToFind, out IPreCompileContext pcc);

        /// <summary>Whether raw bytes can be read as a value of the type.</summary>
        bool CanConvertRaw(byte[] rawValue, ICompiledType type, System.Guid applicationGuid, ByteOrder byteOrder);

        /// <summary>The value that raw bytes stand for in the type.</summary>
        object ConvertRaw(byte[] rawValue, ICompiledType type, System.Guid applicationGuid, ByteOrder byteOrder);
    }
}
