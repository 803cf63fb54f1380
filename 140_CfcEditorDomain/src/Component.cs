/*
 * Holds a component's id, name and file path, and at construction flags whether the name differs,
 * ignoring case, from the file name without extension.
 */
using System;
using System.IO;

namespace CfcEditor.Domain;



public class Component
{
    public Component(Guid componentId, string name, string path)
    {
        ComponentId = componentId;
        Name = name;
        Path = path;
        // E.g. name "Mixer" with path "lib/mixer.cfc" gives false.
        IsMismatched = !string.Equals(name, System.IO.Path.GetFileNameWithoutExtension(path), StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Computed only in the constructor; later changes to Name or Path leave it unchanged.
    /// </summary>
    public bool IsMismatched;

    public Guid ComponentId { get; set; }
    public string Name { get; set; }
    public string Path { get; set; }
}
