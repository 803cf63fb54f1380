// Written for this build: part of 101's own code that was not shipped.
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>An alarm with any number of latch variables (at least 2) and messages (at least 1); both are counted from 1.</summary>
    public interface IAlarm3 : IAlarm2
    {
        int CountMessages { get; }

        /// <summary>The text list id of the message; message 1's is the alarm's id.</summary>
        string GetMessageID(int nWhichMessage);

        void SetMessageID(int nWhichMessage, string stID);

        void AddMessage();

        void RemoveMessage(int nWhichMessage);

        int CountLatchVariables { get; }

        string GetLatchVariable(int nWhichLatchVariable);

        void SetLatchVariable(int nWhichLatchVariable, string stLatchVariable);

        void AddLatchVariable();

        void RemoveLatchVariable(int nWhichLatchVariable);
    }
}
