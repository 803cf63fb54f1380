/*
 * Holds the generator's adjustable settings: seven name strings plus a width, height and spacing,
 * each field marked with serialization and storage-version attributes. The constructor sets the
 * defaults, and the properties read and write the fields with no checks.
 * GetGeneratorSettingsHashCode folds all ten values into one byte array, passing each string
 * through GetStringHashCode. That hash depends only on the text's UTF-16 bytes, so it gives the
 * same result in every run.
 */
namespace PELTELOR.ElreVia.ApplicationComposerDeviceDiagnosis
{
  using System;
  using System.Collections.Generic;
  using System.Text;
  using PELTELOR.ElreVia.Composer;
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Utilities;
  using PELTELOR.ElreVia.VisualElem;



  /// <summary>
  /// General Settings of the generator
  /// The naming of all the internal temporary variables of the wizard
  /// and the empty visualization are accessable here.
  /// They will be set under Optionsà Composer. 
  /// </summary>
  [TypeGuid("{8F7A6CF6-30E3-4FC9-8267-54E7FEEDC02D}"), StorageVersion("3.5.3.0")]
  class GenSettings : GenericObject2, IGenSettings
  {
    [DefaultSerialization("stBusTemp"), StorageVersion("3.5.3.0"), StorageIgnorable, DefaultDuplication(DuplicationMethod.Ignore)]
    private string m_stBusTemp;

    [DefaultSerialization("stDDGVisuTemp"), StorageVersion("3.5.3.0"), StorageIgnorable, DefaultDuplication(DuplicationMethod.Ignore)]
    private string m_stDDGVisuTemp;

    [DefaultSerialization("stParentDeviceTemp"), StorageVersion("3.5.3.0"), StorageIgnorable, DefaultDuplication(DuplicationMethod.Ignore)]
    private string m_stParentDeviceTemp;

    [DefaultSerialization("stChildDeviceTemp"), StorageVersion("3.5.3.0"), StorageIgnorable, DefaultDuplication(DuplicationMethod.Ignore)]
    private string m_stChildDeviceTemp;

    [DefaultSerialization("stSPSTemp"), StorageVersion("3.5.3.0"), StorageIgnorable, DefaultDuplication(DuplicationMethod.Ignore)]
    private string m_stSPSTemp;

    [DefaultSerialization("stStackTemp"), StorageVersion("3.5.3.0"), StorageIgnorable, DefaultDuplication(DuplicationMethod.Ignore)]
    private string m_stStackTemp;

    [DefaultSerialization("stDetailsTemp"), StorageVersion("3.5.4.0"), StorageIgnorable, DefaultDuplication(DuplicationMethod.Ignore)]
    private string m_stDetailsTemp;

    [DefaultSerialization("Width"), StorageVersion("3.5.3.0"), StorageIgnorable, DefaultDuplication(DuplicationMethod.Ignore)]
    private Int32 m_Width;

    [DefaultSerialization("Height"), StorageVersion("3.5.3.0"), StorageIgnorable, DefaultDuplication(DuplicationMethod.Ignore)]
    private Int32 m_Height;

    [DefaultSerialization("Spacing"), StorageVersion("3.5.3.0"), StorageIgnorable, DefaultDuplication(DuplicationMethod.Ignore)]
    private Int32 m_Spacing;


    /// <summary>
    /// Sets the values a fresh object starts with: seven temp names that all begin with AC_DD., and
    /// an 800 by 600 size with a spacing of 30.
    /// </summary>
    public GenSettings()
    {
      m_stBusTemp = "AC_DD.BusTemp";
      m_stDDGVisuTemp = "AC_DD.DDGVisuTemp";
      m_stParentDeviceTemp = "AC_DD.ParentDevTemp";
      m_stChildDeviceTemp = "AC_DD.ChildDevTemp";
      m_stSPSTemp = "AC_DD.PLCTemp";
      m_stStackTemp = "AC_DD.StackTemp";
      m_stDetailsTemp = "AC_DD.DetailsTemp";

      m_Width = 800;
      m_Height = 600;
      m_Spacing = 30; // pixel
    }



    #region IGenSettings Members


    /// <summary>
    /// Reads the text four UTF-16 chars (eight bytes) per pass and keeps two running hashes: hash1X
    /// takes the first two chars of each pass and hash2X the next two. Each update is h*33 plus h
    /// shifted right by 27, then XOR with the new 32-bit word, and overflow wraps in the default
    /// unchecked context. A null stSource throws NullReferenceException at stSource.Length. An
    /// empty one skips the loop and the tail step, so the result comes from the seeds alone.
    /// </summary>
    public static Int32 GetStringHashCode(String stSource)
    {
      var encoding = Encoding.Unicode;

      // UTF16 encoded strings don't have terminating 0 byte
      // Therefore two 4 byte ints, which are zero are terminating the
      // bytes array
      byte[] data = new Byte[(stSource.Length * 2) + 8];

      // The last eight bytes stay zero, so every four-byte read below stays inside the array and
      // sees zeros past the end of the text.
      encoding.GetBytes(stSource).CopyTo(data, 0);

      Int32 hash1X = 352654597;
      Int32 hash2X = hash1X;

      // Signed integers to perform an arithmetic shift to the right. Therefore this is much faster instead
      // of converting the values to float or uint
      int restLen = stSource.Length;
      int index = 0;
      // For 5 chars (10 bytes, array of 18), one pass reads bytes 0–7, restLen drops to 1 with
      // index 8, and the tail step reads bytes 8–11: char 4 plus two padding zeros. For 3 chars,
      // the single pass already reads the padding in bytes 6–7 and restLen goes to -1, so the tail
      // step is skipped. For 2 chars the loop never runs.
      for (; restLen > 2; index += 8)
      {
        Int32 val1 = BitConverter.ToInt32(data, index);
        Int32 val2 = BitConverter.ToInt32(data, index + 4);

        hash1X = ((hash1X << 5) + hash1X + (hash1X >> 27)) ^ val1;
        hash2X = ((hash2X << 5) + hash2X + (hash2X >> 27)) ^ val2;

        restLen -= 4;
      }

      if (restLen > 0)
      {
        // Add the last 2 rest characters
        Int32 val1 = BitConverter.ToInt32(data, index);
        // Only hash1X takes the tail word; hash2X sees none of the last one or two characters.
        hash1X = ((hash1X << 5) + hash1X + (hash1X >> 27)) ^ val1;
      }

      return hash1X + (hash2X * 1566083941);
    }



    /// <summary>
    /// The ten values are packed in this fixed order, with ChildDeviceTemp ninth, and the order is
    /// part of the result. Int32.GetHashCode returns the number itself. A new setting that isn't
    /// added to this array has no effect on the returned bytes.
    /// </summary>
    public byte[] GetGeneratorSettingsHashCode()
    {
      return GH.BytesFromInt(
            new Int32[] { 
              GetStringHashCode(m_stBusTemp),
              GetStringHashCode(m_stDDGVisuTemp),
              GetStringHashCode(m_stParentDeviceTemp),
              GetStringHashCode(m_stSPSTemp),
              GetStringHashCode(m_stStackTemp),
              GetStringHashCode(m_stDetailsTemp),
              m_Height.GetHashCode(), 
              m_Width.GetHashCode(), 
              GetStringHashCode(m_stChildDeviceTemp),
              m_Spacing.GetHashCode()});
    }


    public string BusTemp
    {
      get { return this.m_stBusTemp; }
      set { this.m_stBusTemp = value; }
    }


    public string DDGVisuTemp
    {
      get { return this.m_stDDGVisuTemp; }
      set { this.m_stDDGVisuTemp = value; }
    }

    
    /// <summary>
    /// Backed by m_stSPSTemp, whose serialization key is stSPSTemp.
    /// </summary>
    public string PLCTemp
    {
      get { return this.m_stSPSTemp; }
      set { this.m_stSPSTemp = value; }
    }


    public string StackTemp
    {
      get { return this.m_stStackTemp; }
      set { this.m_stStackTemp = value; }
    }


    public string DetailsTemp
    {
      get { return this.m_stDetailsTemp; }
      set { this.m_stDetailsTemp = value; }
    }


    /// <summary>
    /// This setter and the ones below accept any value, zero or negative included, and it flows
    /// unchanged into GetGeneratorSettingsHashCode.
    /// </summary>
    public int WidthVisu
    {
      get { return this.m_Width; }
      set { this.m_Width = value; }
    }

    public int HeightVisu
    {
      get { return this.m_Height; }
      set { this.m_Height = value; }
    }

    
    public int Spacing
    {
      get { return this.m_Spacing; }
      set { this.m_Spacing = value; }
    }

    
    public string ParentDeviceTemp
    {
      get { return this.m_stParentDeviceTemp; }
      set { this.m_stParentDeviceTemp = value; }
    }

    
    public string ChildDeviceTemp
    {
      get { return this.m_stChildDeviceTemp; }
      set { this.m_stChildDeviceTemp = value; }
    }

    #endregion
  }
}
