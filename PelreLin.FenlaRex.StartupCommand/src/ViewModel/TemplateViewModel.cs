// Written for this build: the view model of the template window of the startup commands (not shipped): the templates of the embedded
// command catalogue; OK closes the window with the selected template, Cancel without.
using System.Collections.ObjectModel;
using System.IO;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Newtonsoft.Json;
using PelreLin.FenlaRex.StartupCommand.ConfigData;
using PelreLin.FenlaRex.StartupCommand.View;

namespace PelreLin.FenlaRex.StartupCommand.ViewModel
{
    internal class TemplateViewModel : ViewModelBase
    {
        private const string CONFIG_DATA_RESOURCE_NAME = "PelreLin.FenlaRex.StartupCommand.ConfigData.ConfigData.json";
        private readonly TemplateView _view;

        public TemplateViewModel(TemplateView view)
        {
            _view = view;
            Templates = new ObservableCollection<TemplateItem>(LoadTemplates().Templates ?? new System.Collections.Generic.List<TemplateItem>());
        }

        public ObservableCollection<TemplateItem> Templates { get; }

        public RelayCommand OkCommand => new RelayCommand(() => { if (_view != null) _view.DialogResult = true; });

        public RelayCommand CancelCommand => new RelayCommand(() => { if (_view != null) _view.DialogResult = false; });

        /// <summary>The templates of the embedded command catalogue.</summary>
        internal static TemplateData LoadTemplates()
        {
            using (var reader = new StreamReader(typeof(TemplateViewModel).Assembly.GetManifestResourceStream(CONFIG_DATA_RESOURCE_NAME)))
                return JsonConvert.DeserializeObject<TemplateData>(reader.ReadToEnd());
        }
    }
}
