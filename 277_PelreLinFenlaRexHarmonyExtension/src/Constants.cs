/*
 * Holds one constant identifier string, written as a braced GUID, for the TypeHint namespace. The
 * using directives bring in the host platform's namespaces, though the constant itself needs only
 * System.String.
 */
using System;

using Microsoft.Win32;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.EventAggregator;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Settings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeclarationEditor.ViewModel;
using PELTELOR.ElreVia.DeclarationEditor.Controller;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.WatchList;
using PELTELOR.ElreVia.Annotation;
using PELTELOR.ElreVia.DeclarationEditor;
using PELTELOR.ElreVia.DeclarationEditor.ISourceTextEffectiveGrammarInterfaces;

namespace PelreLin.FenlaRex.HarmonyExtension.TypeHint {
    /// <summary>
    /// The value stays fixed at compile time, so every code that references this constant gets the
    /// same identifier string.
    /// </summary>
    static class Constants {
        public const String TYPE_HINT_PATCH_ID = "{1AEB55FC-98FA-4985-8447-D165B4F8EFC3}";
    }
}
