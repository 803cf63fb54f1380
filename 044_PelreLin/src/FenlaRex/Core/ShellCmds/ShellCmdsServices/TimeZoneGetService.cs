/*
 * Reads the controller's time-zone index through the shell-command base. It sends the get command
 * with no parameter tags and keeps the index from the reply's time-zone tag. Result returns that
 * index as invariant text.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PelreLin.FenlaRex.Core.ShellCmds.ShellCmdsServices
{
    [TypeGuid("{09011474-F89A-4685-9A50-69267A99D58C}")]
    public class TimeZoneGetService : ShellCmdServiceBase
    {
        public override string ServiceName
        {
            get { return "Delta-rtc-gettimezone"; }
        }

        public override int ServiceGroupID
        {
            get { return Constants.SG_DELTA_TIME_ZONE; }
        }

        public override int ServiceCommandID
        {
            get { return Constants.CMD_TIME_ZONE_GET; }
        }

        /// <summary>
        /// The base never resets this value. If a reply lacks the tag, Result shows the previous
        /// value on this instance, or "0" on a new one.
        /// </summary>
        protected int TimeZoneIndex { get; set; }

        public override string Result
        {
            get
            {
                return TimeZoneIndex.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        public override void AddTagsField(ITaggedServiceWriter serviceWriter, string[] parameters)
        {
        }

        public override void ParseTags(IServiceTagReader tagReader)
        {
            if (tagReader == null)
                return;

            // Tags other than the time-zone index are ignored.
            if (tagReader.TagId == Constants.TAG_TIME_ZONE_INDEX)
                TimeZoneIndex = tagReader.ReadInt();
        }
    }
}
