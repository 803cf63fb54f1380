using System;

namespace ELREVIA.OpcUaInformationModelRepository
{
    /// <summary>
    /// Identifies an OPC UA information model (a NodeSet2 file's Model element): its model URI and
    /// version. Two ids are equal when both are.
    /// </summary>
    public sealed class InformationModelId : IEquatable<InformationModelId>
    {
        public InformationModelId(string modelUri, string version)
        {
            if (modelUri == null)
                throw new ArgumentNullException(nameof(modelUri));
            ModelUri = modelUri;
            Version = version ?? string.Empty;
        }

        public string ModelUri { get; }

        public string Version { get; }

        public override bool Equals(object obj) => Equals(obj as InformationModelId);

        public bool Equals(InformationModelId other)
            => (object)other != null && ModelUri == other.ModelUri && Version == other.Version;

        public override int GetHashCode() => ModelUri.GetHashCode() ^ Version.GetHashCode();

        public override string ToString() => string.IsNullOrEmpty(Version) ? ModelUri : ModelUri + " (" + Version + ")";
    }
}
