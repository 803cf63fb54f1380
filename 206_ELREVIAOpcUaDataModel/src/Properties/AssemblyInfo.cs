using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("206_ELREVIAOpcUaDataModel.Tests")]
