// Stand-in of the host (IDE core) type ILanguageModelManager: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The language model manager (a system instance): the models handed to the compiler.</summary>
    public interface ILanguageModelManager
    {
        /// <summary>The precompiled states of the libraries loaded (the stand-in loads no library language models: none).</summary>
        System.Collections.Generic.IEnumerable<IPreCompileContext> LibraryContexts { get; }

        /// <summary>A converter that writes values as IEC literals in the display mode.</summary>
        IConverterToIEC GetConverterToIEC(bool bWithTypePrefix, bool bWithRadixPrefix, DisplayMode displayMode);

        /// <summary>Whether the application's compile state is up to date.</summary>
        bool IsUpToDate(Guid applicationGuid, out bool bUpToDate);

        /// <summary>The precompiled state of the application, or null when there is none.</summary>
        IPreCompileContext GetPrecompileContext(Guid applicationGuid);

        /// <summary>The precompiled state that the signature belongs to (its application's or its library's), or null.</summary>
        IPreCompileContext GetPrecompileContextOfSignature(ISignature signature);

        /// <summary>The scope of the signature in the compiled application, or null when the application has not been compiled.</summary>
        IScope CreateScope(ISignature signature, Guid applicationGuid);

        /// <summary>The reference to the variable named by the expression in the instance, or null when it cannot be resolved.</summary>
        IVarRef GetVarReference(Guid applicationGuid, string stInstancePath, string stExpression, int nProjectHandle, Guid objectGuid);

        /// <summary>The variable a full expression (application path, then the variable, e.g. "Dev.App.GVL.x") names, or null.</summary>
        IVarRef GetVarReference(string stExpression);

        Guid GetApplicationGuidByName(string stApplicationName);

        /// <summary>The compiled state of the application, or null when it has not been compiled.</summary>
        ICompileContext GetCompileContext(Guid applicationGuid);

        /// <summary>Compiles the application (Guid.Empty: the library of the primary project).</summary>
        /// <summary>Compiles the application; true when it compiled without errors.</summary>
        bool Compile(Guid applicationGuid);

        /// <summary>Raised when an application is about to be compiled.</summary>
        event CompileEventHandler BeforeCompile;

        /// <summary>Raised when a compile ended.</summary>
        event CompileEventHandler AfterCompile;

        /// <summary>Raised before the memory of an application is located.</summary>
        event CompileEventHandler BeforeLocation;

        /// <summary>Raised after the memory of an application is located.</summary>
        event CompileEventHandler AfterLocation;

        /// <summary>Raised when language models may be added late in a compile.</summary>
        event AddLanguageModelEventHandler AddLateLanguageModel;

        /// <summary>Makes the next build of the application compile every object again.</summary>
        void ForceRebuildAll(Guid applicationGuid);

        /// <summary>Forgets what was downloaded, so the next code generation covers the whole application.</summary>
        void ClearDownloadContext(Guid applicationGuid);

        /// <summary>Hands the model of the provider to the compiler.</summary>
        void PutLanguageModel(ILanguageModelProvider provider, bool bSynchronous);

        /// <summary>Removes the model that was put for the object.</summary>
        void RemoveLanguageModelOfObject(int nProjectHandle, Guid objectGuid);

        /// <summary>The precompiled states of all applications and libraries.</summary>
        System.Collections.Generic.IEnumerable<IPreCompileContext> PrecompileContexts { get; }

        /// <summary>A scanner of the structured text (the flags choose which comments, pragmas and white space it gives as tokens).</summary>
        /// <summary>The signature of an object (with its precompile context); null when there is none.</summary>
        ISignature FindSignature(Guid objectGuid, out IPreCompileContext pcc);

        IScanner CreateScanner(string name, bool keepComments, bool useDirectives, bool doNotModify, bool keepWhitespace);

        /// <summary>A parser of the text that the scanner reads.</summary>
        IParser CreateParser(IScanner scanner);

        /// <summary>The signatures named <paramref name="stName"/> (ignoring case) known to the project.</summary>
        ISignature[] FindSignaturesByName(int nProjectHandle, Guid objectGuid, string stName);

        /// <summary>The signatures named <paramref name="stName"/> (ignoring case) visible from the object in the application.</summary>
        ISignature[] FindSignaturesByName(int nProjectHandle, Guid applicationGuid, Guid objectGuid, string stName);

        /// <summary>The signatures of all precompiled POUs (with bIncludeLibraries: also of the libraries).</summary>
        ISignature[] AllPrecompiledSignatures(bool bIncludeLibraries, bool bIncludeHidden);

        /// <summary>A reader of IEC literals.</summary>
        IConverterFromIEC GetConverterFromIEC();

        /// <summary>The precompile contexts of the projects (with those of libraries, hidden ones).</summary>
        IPreCompileContext[] AllPreCompileContexts(bool bIncludeLibraries, bool bIncludeHidden);

        /// <summary>Whether the raw bytes of a value of the type can be converted to a value.</summary>
        bool CanConvertRaw(byte[] rawValue, ICompiledType type, Guid applicationGuid, ByteOrder byteOrder);

        /// <summary>The value the raw bytes of a value of the type stand for.</summary>
        object ConvertRaw(byte[] rawValue, ICompiledType type, Guid applicationGuid, ByteOrder byteOrder);

        /// <summary>Generates the code of the application; true when it succeeded.</summary>
        bool GenerateCode(Guid applicationGuid, bool bOnlineChange, bool bForce);
    }
}
