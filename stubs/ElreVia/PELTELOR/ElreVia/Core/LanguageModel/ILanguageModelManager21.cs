// Stand-in of the host (IDE core) type ILanguageModelManager21: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Newer face of the language model manager. (Members are added as parts need them.)</summary>
    public interface ILanguageModelManager21 : ILanguageModelManager2, ILanguageModelManager20
    {
        /// <summary>A converter of values to IEC literals (e.g. 16#2100) in the display mode.</summary>
        IConverterToIEC GetConverterToIEC(bool bWithTypePrefix, bool bWithRadixPrefix, DisplayMode displayMode);

        IParser CreateParser(IScanner scanner);

        /// <summary>A signature of an application was changed, added or removed (014's device grid re-checks its rows).</summary>
        event SignatureChangedEventHandler SignatureChanged;

        event SignatureChangedEventHandler SignatureInserted;

        event SignatureChangedEventHandler SignatureDeleted;

        /// <summary>How many libraries wait to be loaded in the background.</summary>
        int PendingLibrariesInLoadQueue { get; }

        /// <summary>The precompile contexts of the loaded libraries.</summary>
        new IPreCompileContext[] LibraryContexts { get; }

        /// <summary>Writes the precompile context (of a library being saved as compiled) with the archive writer.</summary>
        void SavePreCompileContextToArchive(IPreCompileContext preCompileContext, Objects.IArchiveWriter2 archiveWriter, Objects.ISharedDataStorage sharedDataStorage, Components.Profile profile, Objects.IArchiveReporter reporter);

        /// <summary>Writes the precompile context with the archive writer (tables kept in the archive).</summary>
        void SavePreCompileContextToArchive(IPreCompileContext preCompileContext, Objects.IArchiveWriter archiveWriter);

        /// <summary>Removes the object's language model; <paramref name="bUpdateDependents"/>: the models that use it are updated too.</summary>
        void RemoveLanguageModelOfObject(int nProjectHandle, System.Guid objectGuid, bool bUpdateDependents);

        /// <summary>The precompile contexts of the applications (and of the libraries).</summary>
        IPreCompileContext[] AllPreCompileContexts(bool bIncludeLibraries, bool bIncludeHidden);

        /// <summary>Whether raw bytes can be read as a value of the type.</summary>
        bool CanConvertRaw(byte[] rawValue, ICompiledType type, System.Guid applicationGuid, ByteOrder byteOrder);

        /// <summary>The value that raw bytes stand for in the type.</summary>
        object ConvertRaw(byte[] rawValue, ICompiledType type, System.Guid applicationGuid, ByteOrder byteOrder);

        /// <summary>The raw bytes of a value of the type (023's SDO values and CoE writes).</summary>
        byte[] ConvertToRaw(object value, IType type, System.Guid applicationGuid, ByteOrder byteOrder);

        /// <summary>The name of the application (with its device's name in front when <paramref name="bWithDevice"/>); null when it has none.</summary>
        string GetApplicationNameByGuid(System.Guid applicationGuid, bool bWithDevice);

        /// <summary>The compile contexts of the compiled applications.</summary>
        ICompileContext[] CompileContexts { get; }

        /// <summary>Raised after libraries that load lazily (with a project) are loaded.</summary>
        event System.EventHandler AfterLazyLibraryLoad;

        /// <summary>Raised before the compiled state of every application is dropped ("clean all").</summary>
        event System.EventHandler BeforeClearAll;
    }
}
