/*
 * Plain data record of one registry entry: when an action happened, under which profile, and which
 * target it concerned, by id, version and guid.
 */
namespace License.OccurrenceRegistry
{
    using System;

    public class Occurrence : IOccurrence
    {
        public DateTime DateTime { get; set; }
        public OccurrenceActionEnum Action { get; set; }
        public string ProfileName { get; set; }
        public string TargetId { get; set; }
        public string TargetVersion { get; set; }
        public Guid TargetGuid { get; set; }
    }
}
