// Stand-in of the control suite's theme descriptor (DevExpress.Xpf.Core): a named theme, the names the parts use.
namespace DevExpress.Xpf.Core
{
    public class Theme
    {
        public static readonly Theme Office2016White = new Theme("Office2016White");

        public Theme(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
