using ELREVIA.OpcUaInformationModelRepository;

namespace ELREVIA.OpcUaClientEditor.Datasources
{
    /// <summary>An installed information model in the model box of the server configuration.</summary>
    internal class InformationModelIdListBoxItem
    {
        internal InformationModelIdListBoxItem(InformationModelId modelId)
        {
            ModelId = modelId;
        }

        public InformationModelId ModelId { get; private set; }

        public override string ToString()
        {
            return ModelId.ToString();
        }
    }
}
