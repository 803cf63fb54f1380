using System;

using Microsoft.Win32;

using _3S.ElreVia;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.EventAggregator;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Settings;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.InputAssistant;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.DeclarationEditor.ViewModel;
using _3S.ElreVia.DeclarationEditor.Controller;
using _3S.ElreVia.Compiler;
using _3S.ElreVia.WatchList;
using _3S.ElreVia.Annotation;
using _3S.ElreVia.DeclarationEditor;
using _3S.ElreVia.DeclarationEditor.ISourceTextEffectiveGrammarInterfaces;

namespace PelreLin.FenlaRex.HarmonyExtension.TypeHint {
    static class Constants {
        /// <summary>
        /// Fixed identifier for the type hint patch; keep it unchanged so the patch stays
        /// recognisable under the same id.
        /// </summary>
        public const String TYPE_HINT_PATCH_ID = "{1AEB55FC-98FA-4985-8447-D165B4F8EFC3}";
    }
}
