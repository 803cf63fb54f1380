// Written for this build: part of 116's own code that was not shipped: alarms copied to the clipboard, with the texts of their group.
using System.IO;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup
{
    /// <summary>The alarms and (as its dump) the text list of the group they were copied from.</summary>
    [TypeGuid("{D4B81F36-2A7C-4E95-8C0B-6F13E29A5D70}")]
    public class AlarmClipboardData : GenericObject2, IClipboardData
    {
        public const string KEYWORD = "Alarms";

        public AlarmClipboardData()
        {
        }

        internal AlarmClipboardData(IAlarm[] alarms, ITextListObject textList)
        {
            Alarms = alarms;
            if (textList != null)
            {
                var writer = new StringWriter();
                textList.Dump(writer);
                TextListContent = writer.ToString();
            }
        }

        [DefaultSerialization("Alarms")]
        public IAlarm[] Alarms { get; set; }

        [DefaultSerialization("TextListContent")]
        public string TextListContent { get; set; }

        /// <summary>A text list with the copied texts; null when none were copied.</summary>
        internal ITextListObject TextList
        {
            get
            {
                if (TextListContent == null)
                    return null;
                ITextListObject3 textList = APEnvironment.CreateTextListObject() as ITextListObject3;
                if (textList == null)
                    return null;
                textList.Load(new StringReader(TextListContent));
                return textList;
            }
        }

        public string Format
        {
            get { return KEYWORD; }
        }
    }
}
