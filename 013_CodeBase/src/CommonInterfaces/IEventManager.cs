/*
 * Declares the events a listener can subscribe to around project transactions, before and after
 * compilation, late language-model addition and location, plus a compiling-or-locating flag with
 * its own change event.
 */
namespace CodeBase.CommonInterfaces
{
    using System;

    using CdsObjectsHelper.Editors;

    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;

    public interface IEventManager
    {
        event EventHandler<PSChangedEventArgs> TransactionCompleted;

        event CompileEventHandler BeforeCompile;

        event EventHandler<IExtendedCompileEventArgs> BeforeCompileExtended;

        event CompileEventHandler AfterCompile;

        event EventHandler<IExtendedCompileEventArgs> AfterCompileExtended;

        event AddLanguageModelEventHandler AddLateLanguageModel;

        event CompileEventHandler AfterLocation;

        event EventHandler IsCompilingOrLocatingChanged;

        bool IsCompilingOrLocating { get; }
    }

    /// <summary>
    /// Carries the plain compile arguments together with the application Guid and a group of
    /// editors for the extended compile events.
    /// </summary>
    public interface IExtendedCompileEventArgs
    {
        Guid ApplicationGuid { get; }

        CompileEventArgs CompileEventArgs { get; }

        IGroupEditors Editors { get; }
    }
}
