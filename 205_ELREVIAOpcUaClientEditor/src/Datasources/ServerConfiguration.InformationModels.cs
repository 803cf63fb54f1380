using System.Linq;

namespace ELREVIA.OpcUaClientEditor.Datasources
{
    /// <summary>The model box of the server configuration: the information models of the repository.</summary>
    public partial class ServerConfiguration
    {
        /// <summary>
        /// Fills the model box with the installed models and keeps the selected one when it is
        /// still installed.
        /// </summary>
        private void RefreshInformationModels()
        {
            var selected = (ComboBoxInformationModel.SelectedItem as InformationModelIdListBoxItem)?.ModelId;
            ComboBoxInformationModel.Items.Clear();
            foreach (var modelId in _repository.InstalledInformationModels)
                ComboBoxInformationModel.Items.Add(new InformationModelIdListBoxItem(modelId));
            ComboBoxInformationModel.SelectedItem = ComboBoxInformationModel.Items.Cast<InformationModelIdListBoxItem>().FirstOrDefault(i => i.ModelId.Equals(selected));
        }
    }
}
