using System;
using System.Collections.Generic;

namespace ELREVIA.InstallerIntegration
{
    /// <summary>An add-on, as the installer reports it or as a caller names it. Two are equal when id, second id and version are.</summary>
    public class AddOnInformation : IAddOnInformation2
    {
        public Guid Id { get; set; }

        public string Id2 { get; set; }

        public string Name { get; set; }

        public Version Version { get; set; }

        public string Action { get; set; }

        public AddOnAction ActionType { get; set; }

        /// <summary>The plug-ins the add-on installs.</summary>
        public List<PlugInDescription> PlugIns { get; set; } = new List<PlugInDescription>();

        public override bool Equals(object obj)
        {
            var other = obj as AddOnInformation;
            return other != null && other.Id == Id && other.Id2 == Id2 && Equals(other.Version, Version);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode() ^ (Version == null ? 0 : Version.GetHashCode());
        }

        public override string ToString()
        {
            return Version == null ? Name : Name + " " + Version;
        }
    }
}
