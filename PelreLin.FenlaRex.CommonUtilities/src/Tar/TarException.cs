// Missing vendor code (PelreLin.FenlaRex.CommonUtilities.Tar), written for part 040: base of the tar archive errors.
using System;

namespace PelreLin.FenlaRex.CommonUtilities.Tar
{
  /// <summary>
  /// A problem with a TAR archive.
  /// </summary>
  [Serializable]
  public class TarException : Exception
  {
    public TarException()
    {
    }

    public TarException(string message) : base(message)
    {
    }

    public TarException(string message, Exception exception) : base(message, exception)
    {
    }

    protected TarException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
    {
    }
  }
}
