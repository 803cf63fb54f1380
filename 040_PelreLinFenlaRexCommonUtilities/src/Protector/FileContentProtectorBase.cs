/*
 * Computes a Base64 MD5 digest of a file or stream and checks a stream against an expected digest
 * by string comparison.
 */
namespace PelreLin.FenlaRex.CommonUtilities.Protector
{
  using System;
  using System.IO;
  using System.Security.Cryptography;

  public class FileContentProtectorBase
  {
    public string GetHash(string source)
    {
      using (FileStream fileStream = File.OpenRead(source))
      {
        return GetHash(fileStream);
      }
    }

    protected string GetHash(Stream fileStream)
    {
      // A null stream hashes to an empty string; otherwise the stream is read from its current
      // position to its end.
      if (fileStream == null)
        return string.Empty;

      using (var md5 = MD5.Create())
      {
        return Convert.ToBase64String(md5.ComputeHash(fileStream));
      }
    }
    
    public bool Validate(Stream fileStream, string hash)
    {
      return GetHash(fileStream).CompareTo(hash) == 0;
    }
  }
}
