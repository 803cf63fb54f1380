/*
 * Sets the controller's time-zone index through the shell-command base. The first parameter is
 * written as a single data tag. Result is the reply's common-result code as invariant text, so a
 * reply code of 0 gives "0".
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using System;
using System.Globalization;

namespace PelreLin.FenlaRex.Core.ShellCmds.ShellCmdsServices
{
    [TypeGuid("{8605DA47-2239-4B15-8D91-8E135E035DDA}")]
    public class TimeZoneSetService : ShellCmdServiceBase
    {
        public override int ServiceGroupID
        {
            get { return Constants.SG_DELTA_TIME_ZONE; }
        }

        public override int ServiceCommandID
        {
            get { return Constants.CMD_TIME_ZONE_SET; }
        }

        public override string ServiceName
        {
            get { return "Delta-rtc-settimezone"; }
        }

        public override string Result
        {
            get
            {
                return ServiceErrorCode.ToString(CultureInfo.InvariantCulture);
            }
        }

        public override void AddTagsField(ITaggedServiceWriter serviceWriter, string[] parameters)
        {
            if (serviceWriter == null || parameters == null)
                return;

            // Only parameters[0] is used, and extra entries are ignored. For example, "8" becomes
            // 8, while non-numeric text makes Convert.ToInt32 throw FormatException before
            // anything is sent.
            int timeZoneIndex = Convert.ToInt32(parameters[0], CultureInfo.InvariantCulture);

            serviceWriter.AddDataTag(Constants.TAG_TIME_ZONE_INDEX, ContentAlignment.Align40).Write(timeZoneIndex);
        }

        /// <summary>
        /// The set reply carries nothing beyond the tags the base handles, so other tags are
        /// ignored.
        /// </summary>
        public override void ParseTags(IServiceTagReader tagReader)
        {
        }
    }
}
