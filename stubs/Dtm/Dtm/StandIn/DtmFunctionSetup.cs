// Stand-in of a device type manager (DTM) or fieldbus device, outside this build: a plain replacement; not a real DTM.
namespace Dtm.StandIn
{
    /// <summary>
    /// A function of a device type: its id and label, the standard application it stands for (empty for none, else a
    /// name such as "Configuration"), whether it has a user interface; or a document (a path) to open.
    /// </summary>
    public class DtmFunctionSetup
    {
        public int Id { get; internal set; }

        public string Label { get; internal set; }

        public string Application { get; internal set; }

        public bool HasUi { get; internal set; }

        /// <summary>The path of the document a document function opens (null for other functions).</summary>
        public string DocumentPath { get; internal set; }

        /// <summary>Whether this is the function the DTM opens by default.</summary>
        public bool IsDefault { get; internal set; }
    }
}
