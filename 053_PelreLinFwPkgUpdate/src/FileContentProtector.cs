/*
 * Checks firmware package contents by computing a Base64-encoded MD5 digest and comparing it with
 * the hash that each content item declares. Validate records the item's Source for logging, opens
 * the item's stream and hashes it block by block through CalculateMD5Async, blocking until the
 * digest is ready. A null stream becomes a FileNotFoundException, while a failure during reading
 * is logged and turns into an empty digest. GetHash gives the same kind of digest for a file path
 * in a single ComputeHash call.
 */
namespace PelreLin.FwPkg.Update
{
    using Contract;
    using System;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Reflection;
    using System.Security.Cryptography;
    using System.Threading.Tasks;

    /// <summary>
    /// Implementation of <see cref="IFileContentProtector"/>.
    /// </summary>
    [Export(typeof(IContentProtector))]
    internal class FileContentProtector : IFileContentProtector
    {
        /// <summary>
        /// Read size for CalculateMD5Async; for example, a 70000-byte stream is hashed as blocks of
        /// 32768, 32768 and 4464 bytes.
        /// </summary>
        private const int BUFFER_SIZE = 32768;

        /// <summary>
        /// Logger
        /// </summary>
        private static readonly log4net.ILog log = LogManagerWrapper.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Gets or sets the source file path.
        /// </summary>
        public string Source
        {
            get;
            set;
        }

        /// <summary>
        /// Generates MD5 encoded hash value of file.
        /// </summary>
        /// <param name="source">The source file path.</param>
        /// <returns>MD5 hash value string.</returns>
        public string GetHash(string source)
        {
            using (var stream = File.OpenRead(source))
            {
                return GetHash(stream);
            }
        }

        /// <summary>
        /// Generates MD5 encoded hash value of stream.
        /// </summary>
        /// <param name="fileStream">The IO stream.</param>
        /// <returns>MD5 hash value string.</returns>
        private string GetHash(Stream fileStream)
        {
            if (fileStream == null)
            {
                return string.Empty;
            }

            using (var md5 = MD5.Create())
            {
                return Convert.ToBase64String(md5.ComputeHash(fileStream));
            }
        }

        /// <summary>
        /// Returns calculated hash value of MD5.
        /// </summary>
        /// <param name="stream">The binary stream.</param>
        /// <returns>MD5 hash value string.</returns>
        private async Task<string> CalculateMD5Async(Stream stream)
        {
            byte[] block = new byte[BUFFER_SIZE];
            try
            {
                using (var md5 = MD5.Create())
                {
                    int count;
                    // ConfigureAwait(false) keeps continuations off the caller's context, which
                    // matters because Validate blocks on this task with GetResult.
                    while ((count = await stream.ReadAsync(block, 0, block.Length).ConfigureAwait(false)) > 0)
                    {
                        md5.TransformBlock(block, 0, count, null, 0);
                    }

                    // An empty final block finishes the digest so that md5.Hash becomes readable;
                    // all the data has already gone through TransformBlock.
                    md5.TransformFinalBlock(block, 0, 0);
                    return Convert.ToBase64String(md5.Hash);
                }
            }
            catch (System.Exception e)
            {
                log.ErrorFormat("Failed to read {0}: {1}", Source, e.Message);
                // Exceptions raised while reading never leave this method: the empty string is
                // returned in place of a digest and Validate compares it like any other.
                return string.Empty;
            }
        }

        /// <summary>
        /// Validates the content in a firmware package.
        /// </summary>
        /// <param name="content">Used to get the stream to validate.</param>
        /// <returns>Returns true, if validation succeed. Otherwise returns false.</returns>
        public bool Validate(IContent content)
        {
            // Stored first because CalculateMD5Async logs this value if reading fails.
            Source = content.Source;
            using (var stream = content.GetStream())
            {
                if (stream == null)
                {
                    throw new FileNotFoundException(Source);
                }

                var hash = CalculateMD5Async(stream).GetAwaiter().GetResult();
                // Ordinal comparison of the two Base64 digest strings; the stream is disposed when
                // the using block ends.
                return content.Hash == hash;
            }
        }
    }
}
