// Stand-in of the host (IDE core) type IInputAssistantItemPredictorFactory: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>Gives the predictor of a kind of text (e.g. declarations).</summary>
    public interface IInputAssistantItemPredictorFactory
    {
        IInputAssistantItemPredictor Predictor { get; }
    }
}
