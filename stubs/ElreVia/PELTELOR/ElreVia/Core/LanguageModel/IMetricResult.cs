// Stand-in of the host (IDE core) type IMetricResult: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The value of one code metric for one signature (its text is the value as shown). (Members are added as parts need them.)</summary>
    public interface IMetricResult
    {
    }
}
