using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ELREVIA.OpcUaClientEditor.Datasources;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace FormLayout.Tests
{
    public partial class FormLayoutTests
    {
        /// <summary>The server configuration page as the data source editor shows it: given the editor as its host, loaded from
        /// the settings of a data source with an endpoint (an empty one would show the error mark, which the page puts inside
        /// the field on purpose).</summary>
        static IEnumerable<Func<Control>> Forms205()
        {
            yield return () =>
            {
                var page = new ServerConfiguration();
                page.Initialize(new DataSourceEditor());
                page.Reload();
                return page;
            };
        }

        class DataSourceEditor : IProviderSettingsControlHost
        {
            readonly ProviderSettings _settings = new ProviderSettings { ServerURI = "opc.tcp://localhost:4840" };
            public int ProjectHandle => 0;
            public Guid ObjectGuid { get; } = Guid.NewGuid();
            public IProviderSettings GetSettingsToModify() => _settings;
            public IProviderSettings GetSettingsToRead() => _settings;
        }
    }
}
