// Stand-in of the control suite's XAML namespace of its editors: the XAML files name DevExpress.Xpf.Editors by this URI.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/editors", "DevExpress.Xpf.Editors")]
