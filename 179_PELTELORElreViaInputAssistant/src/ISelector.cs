using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.Definitions.Specification;
using PELTELOR.ElreVia.CompilerCommon.Common;


namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>
    /// Defines a set of constants used for controling the behaviour of the <see cref="IInputAssistantCategory2"/> object.
    /// </summary>
    /// <remarks>The constants can be combined by using the "or" operator (bits are added).</remarks>
    [Flags]
    public enum SelectorFlags
    {
        /// <summary>
        /// This is the standard mode setting. The selector behaviour is not influenced by the additional flags.
        /// </summary>
        None = 0x00,
        /// <summary>
        /// Enables selecting variables and other symbols in a structured fashion. In the case of FB-instances the corresponding FBs declaration entries are listed as child nodes,in the case of structured variables the structure's components are listed as child nodes.
        /// </summary>
        StructuredView = 0x01,
        /// <summary>
        /// Setting this flag is crucial when using option <see cref="StructuredView"/>. It prevents entries from being listed twice, once as a top-level entry, once as a child node.
        /// </summary>
        TopLevelSignaturesOnly = 0x02,
        /// <summary>
        /// If selected, the selector only retrieves the information which category is not empty.
        /// </summary>
        TestIfEmpty = 0x04,
        /// <summary>
        /// Certain compilers define special namings. For example a VAR_INPUT variable has its name preceding with an underline. It is better to omit this preceding underline in the user interface, so you use the <see cref="UseStructuringNames"/> value.
        /// </summary>
        UseStructuringNames = 0x08,
        /// <summary>
        /// OBSOLETE
        /// </summary>
        InstanceCalls = 0x10,
        /// <summary>
        /// Setting this flag prevents the method's parent (=POU) or interface from being listed).
        /// </summary>
        SubSignaturesOnly = 0x20,
        /// <summary>
        /// OBSOLETE
        /// </summary>
        SignaturesSelectable = 0x40
    }

    /// <summary>
    /// The interface is called to ensure that a category is capable to create its signatures 
    /// using the callback <see cref="Common.CollectSignaturesCallback"/>.
    /// </summary>
    /// <remarks>This interface is also supported by macro language, but you should avoid using it in a macro.</remarks>
    public interface ISelector
    {
        /// <summary>
        /// Method fired by an interface to retrieve the signature(s) at a certain position. The callback keeps track which 
        /// categories are contained in the defintion file (e.g. "InternalBaseInputAssistant.def"). Whenever one of these accepts
        /// the ISelector as sender one or many signatures are retrieved from the reports {@link PELTELOR.ElreVia.CompilerCommon.Common.IReports}.
        /// </summary>
        Common.CollectSignaturesCallback signatureCallback { get; }
        
        /// <summary>
        /// Method fired by an interface to retrieve the variables(s) at a certain position. The callback keeps track 
        /// which categories are contained in the defintion file (e.g. "InternalBaseInputAssistant.def"). 
        /// Whenever one of these accepts the ISelector as sender one or many signatures are retrieved from the reports 
        /// {@link PELTELOR.ElreVia.CompilerCommon.Common.ICompilerInterface}.
        /// </summary>
        Common.CollectVariablesCallback variableCallback { get; }

        /// <summary>
        /// Method fired by an interface to retrieve the sub signature(s) at a certain position. It is mainly used for 
        /// methods and returns all methods of an interface or a program organizational unit.
        /// </summary>
        Common.CollectSubSignaturesCallback subSignatureCallback { get; }

        /// <summary>
        /// Property indicating the actual application the callback has to conract with.
        /// </summary>
        int nProjectHandle { get; }
        
        /// <summary>
        /// Property of the object in an object structure like a tree has to be examined.
        /// </summary>
        Guid objectGuid { get; }

        /// <summary>
        /// Property to mark objects of this type or all objects derived from this type as 
        /// excluded objects (e.g. POU, POU-TYPE, EMH, TYPE classes).
        /// Must be always a syste type, instances are not supported.
        /// </summary>
        List<Type> typesToExclude { get; }
        
        /// <summary>
        /// The TypeClass e.g. POU, POU-TYPE, etc. which has to be set.
        /// </summary>
        TypeClass[] typeClasses { get; }
        
        /// <summary>
        /// Sets or deletes the member SelectorFlags. To retrieve what is sent from higher context use
        /// {@link ISelector.GetFlag()}.
        /// </summary>
        /// <param name="sfFlags">Specific flag/flags set.</param>
        /// <param name="bSetTrue">Controls if the flag is set or deleted.</param>
        void SetFlag(SelectorFlags sfFlags, bool bSetTrue);

        /// <summary>
        /// Getter for the sent <see cref="SelectorFlags"/>.
        /// </summary>
        /// <param name="sfFlags">A combined set of flags.</param>
        /// <returns>A boolean indicating if the flag is really set.</returns>
        bool GetFlag(SelectorFlags sfFlags);

        /// <summary>
        /// Set by the the input assistant implementation the compiler context walker.
        /// </summary>
        PreCompileContextWalker Walker { get; set; }
        
        /// <summary>
        /// Associated <see cref="InputAssistantCategory"/>. This member must be implemented, because a user
        /// can filter a list for Ex. a certain data type like 'bool' and every selector object is unique to its 
        /// category.
        /// </summary>
        IInputAssistantCategory2 Category { get; }
    }
}
