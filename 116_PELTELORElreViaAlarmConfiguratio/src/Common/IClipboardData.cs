/*
 * Clipboard content that can be archived and names its own format.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common
{
    using PELTELOR.ElreVia.Core.Objects;

    interface IClipboardData : IArchivable
    {
        string Format { get; }
    }
}
