/*
 * Lazily builds one predictor over the declaration part grammar and hands it out through
 * Predictor; the backing field is static, so every instance of this factory shares it.
 */
namespace PELTELOR.ElreVia.InputAssistant
{
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// Assigns the DeclarationPartItemPredictor to the DeclarationPart Object.
    /// </summary>
    [TypeGuid("{316ECFC3-A710-47EC-9DDE-8AE4F9716BEF}")]
    class DeclarationPartItemPredictorFactory : IInputAssistantItemPredictorFactory
    {
        static IInputAssistantItemPredictor _predictor = null;

        public IInputAssistantItemPredictor Predictor
        {
            get
            {
                // Created on the first read only.
                if (_predictor == null)
                {
                    _predictor = new InputAssistantItemPredictor(new DeclarationPartGrammar());
                }
                return _predictor;
            }
        }
    }

}
