// Stand-in of the host (IDE core) type ILanguageModelManager21: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Newer face of the language model manager. (Members are added as parts need them.)</summary>
    public interface ILanguageModelManager21 : ILanguageModelManager
    {
        /// <summary>A converter of values to IEC literals (e.g. 16#2100) in the display mode.</summary>
        IConverterToIEC GetConverterToIEC(bool bWithTypePrefix, bool bWithRadixPrefix, DisplayMode displayMode);
    }
}
