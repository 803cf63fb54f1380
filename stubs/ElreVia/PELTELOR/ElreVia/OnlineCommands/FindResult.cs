// Stand-in of the host (IDE core) type FindResult of the online commands: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.OnlineCommands
{
    /// <summary>A row of the find results: the text found and where.</summary>
    public class FindResult
    {
        public FindResult(string stText)
        {
            Text = stText;
        }

        public string Text { get; }
    }
}
