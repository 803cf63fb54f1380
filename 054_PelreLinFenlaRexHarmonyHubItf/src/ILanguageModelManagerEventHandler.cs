/*
 * Receives the language model manager's compile events, before and after, plus the notice before
 * everything is cleared.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using System;

namespace PelreLin.FenlaRex.HarmonyHub.Itf
{
    public interface ILanguageModelManagerEventHandler
    {
        void BeforeCompile(object sender, CompileEventArgs e);
        void AfterCompile(object sender, CompileEventArgs e);
        void BeforeClearAll(object sender, EventArgs e);
    }
}
