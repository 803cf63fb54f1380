/*
 * Describes an alarm class choice by its name, an availability flag and an icon.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels
{
    using System.Drawing;

    public interface IAlarmClassAdapter
    {
        string Name { get; }
        bool Available { get; }
        Icon Icon { get; }
    }
}
