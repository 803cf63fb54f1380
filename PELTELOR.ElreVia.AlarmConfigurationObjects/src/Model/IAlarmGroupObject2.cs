// Written for this build: part of 101's own code that was not shipped.
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    public interface IAlarmGroupObject2 : IAlarmGroupObject
    {
        void SetTextList(ITextListObject textList);
    }
}
