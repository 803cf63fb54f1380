/*
 * Holds the layout and look of the splash screen: a position for each text item and the progress
 * bar, their colors, the background image, icon and window title. The four text colors default to
 * white; positions, progress color, image and icon have no defaults and are set by the caller.
 */
using System.Drawing;

namespace MasterTool
{
  public class SplashOptions
  {
    public Point CurrentJobLocation { get; set; }

    public Color CurrentJobForeColor { get; set; } = Color.White;

    public Point ProgressBarLocation { get; set; }

    public Color ProgressBarColor { get; set; }

    public Point ModelLocation { get; set; }

    public Color ModelForeColor { get; set; } = Color.White;

    public Point LicenseInfoLocation { get; set; }

    public Color LicenseInfoForeColor { get; set; } = Color.White;

    public Point VersionLocation { get; set; }

    public Color VersionForeColor { get; set; } = Color.White;

    public Bitmap BackgroundImage { get; set; }

    public bool StretchBackgroundImage { get; set; }

    public Icon FormIcon { get; set; }

    public string FormTextName { get; set; }
  }
}
