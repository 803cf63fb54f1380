/*
 * Holds one integrity-check finding: a numeric id, the source it came from, the error text, and
 * whether it is fatal, which defaults to false.
 */
namespace PelreLin.FwPkg.Update
{
    public class IntegrityError
    {
        public IntegrityError(int id, string source, string error, bool fatal = false)
        {
            Id = id;
            Source = source;
            Error = error;
            Fatal = fatal;
        }

        public int Id { get; set; }
        public string Source { get; private set; }
        public string Error { get; private set; }
        public bool Fatal { get; private set; }
    }
}
