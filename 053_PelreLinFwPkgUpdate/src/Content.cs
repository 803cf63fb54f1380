namespace PelreLin.FwPkg.Update
{
    using PelreLin.FwPkg.Update.Contract;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Custom content.
    /// </summary>
    internal class Content : IContent
    {
        /// <summary>
        /// Static instance count.
        /// </summary>
        private static uint Count;

        /// <summary>
        /// Reset Count to Zero
        /// </summary>
        [DebuggerStepThrough]
        public static void Reset()
        {
            Count = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PelreLin.FwPkg.Update.Content" /> class.
        /// </summary>
        /// <param name="type">Content type.</param>
        /// <param name="src">Source file to deal with.</param>
        /// <param name="dst">Destination location in case of file operation.</param>
        /// <param name="hash">Hashed string.</param>
        [DebuggerStepThrough]
        public Content(ContentType type, string src, string dst, string hash)
        {
            // Post-increment: the first instance after Reset gets Id 0. The static counter is not
            // thread-safe.
            Id = Count++;
            Type = type;
            Source = src;
            Destination = dst;
            Hash = hash;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PelreLin.FwPkg.Update.Content" /> class.
        /// </summary>
        /// <param name="id">Id.</param>
        /// <param name="type">Content type.</param>
        /// <param name="src">Source file to deal with.</param>
        /// <param name="dst">Destination location in case of file operation.</param>
        /// <param name="hash">Hashed string.</param>
        [DebuggerStepThrough]
        public Content(uint id, ContentType type, string src, string dst, string hash)
        {
            Id = id;
            Type = type;
            Source = src;
            Destination = dst;
            Hash = hash;
        }

        /// <summary>
        /// Gets Id.
        /// </summary>
        /// <value>Id.</value>
        public uint Id { get; protected set; }

        /// <summary>
        /// Gets or sets content type.
        /// </summary>
        /// <value>ContentType</value>
        public ContentType Type { get; set; }

        /// <summary>
        /// Gets or sets source file path & name.
        /// </summary>
        /// <value>Source file path & name.</value>
        public string Source { get; set; }

        /// <summary>
        /// Gets or sets destination file path & name.
        /// </summary>
        /// <value>Destination file path & name.</value>
        public string Destination { get; set; }

        /// <summary>
        /// Gets value of hash calculated as a string value.
        /// </summary>
        /// <value>Hashed value as a string value.</value>
        public string Hash { get; protected set; }

        /// <summary>
        /// Custom clone.
        /// </summary>
        /// <returns>Cloned instance.</returns>
        public virtual object Clone()
        {
            // Keeps the Id, so a clone and its source share it without advancing Count.
            return new Content(Id, Type, Source, Destination, Hash);
        }

        /// <summary>
        /// Custom to string.
        /// </summary>
        /// <returns>String.</returns>
        public override string ToString()
        {
            var stBuilder = new StringBuilder();
            stBuilder.Append("src=");
            stBuilder.Append(Path.GetFileName(Source));
            stBuilder.Append(", dst=");
            stBuilder.Append(Path.GetFileName(Destination));

            return stBuilder.ToString();
        }

        /// <summary>
        /// Used to compare two contents.
        /// </summary>
        /// <param name="other">Other content.</param>
        /// <returns>True or false.</returns>
        public bool Equals(IContent other)
        {
            if (Type != other.Type)
            {
                return false;
            }

            if (!Source.Equals(other.Source, StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }

            if (!Destination.Equals(other.Destination, StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }

            return true;
        }

        public virtual Stream GetStream()
        {
            return null;
        }
    }
}
