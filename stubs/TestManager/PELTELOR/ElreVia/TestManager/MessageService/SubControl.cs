// Stand-in of the host's test manager plug-in (type SubControl): a plain replacement so the test drivers compile and run; not the real host.
namespace PELTELOR.ElreVia.TestManager.MessageService
{
    /// <summary>A value for one control of a prompt.</summary>
    public class SubControl : ISubControl
    {
        public string Id { get; set; }
        public object Value { get; set; }
    }
}
