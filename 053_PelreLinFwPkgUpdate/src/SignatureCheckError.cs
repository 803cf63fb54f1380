/*
 * Carries the message of a failed signature check; the constructor sets it once and it cannot
 * change afterwards.
 */
namespace PelreLin.FwPkg.Update
{
    public class SignatureCheckError : ISignatureCheckError
    {
        /// <summary>
        /// Initializes a new instance of <see cref="SignatureCheckError"/>.
        /// </summary>
        /// <param name="msg">message for signature check error.</param>
        public SignatureCheckError(string msg)
        {
            Message = msg;
        }

        /// <summary>
        /// Gets a message providing more information about the error.
        /// </summary>
        public string Message { get; private set; }
    }
}
