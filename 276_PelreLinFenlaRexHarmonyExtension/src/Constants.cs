/*
 * Patch identifiers passed to the patch attributes on TraceRefactoringPatch and
 * TraceDiffContentProviderPatch.
 */
namespace PelreLin.FenlaRex.HarmonyExtension.TraceRefactorPatch
{
    static class Constants
    {
        public const string TRACE_REFACTORING_PATCH_ID = "{F5233BB8-6401-4A8E-9A29-390BB2B8F25E}"; 
        public const string TRACE_DIFFCONTENT_PROVIDER_PATCH_ID = "{32F2800C-C080-493A-8FED-0D77406E7DBF}";
    }
}
