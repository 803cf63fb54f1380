// Missing vendor code (ALDARIO.Combivis.Base.Communication), written for part 091's parameter-list editor: the result code of a request without error.
namespace ALDARIO.Combivis.Base.Communication
{
    public static class CommErrorCode
    {
        /// <summary>The request was answered without error (see CommErrorCodeHelper for the texts of the others).</summary>
        public const int NOERROR = 0;
    }
}
