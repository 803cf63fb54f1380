/*
 * Holds a single settable _IExprement as the current entry, with no other state or logic.
 */
#region Using-Directives

using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

#endregion


namespace PELTELOR.ElreVia.CloneDetection.ResultView
{
	internal class EXCStackContent
	{
		internal _IExprement CurrentExprement { get; set; }
        public EXCStackContent()
        {
        }
    }
}
