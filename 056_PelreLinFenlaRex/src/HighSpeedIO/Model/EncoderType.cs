/*
 * Chooses an SSI or incremental encoder; implicit values 0 and 1, each with a description key.
 */
#region

using PELTELOR.ElreVia.Core.Language;

#endregion

namespace PelreLin.FenlaRex.HighSpeedIO.Model
{
	public enum EncoderType
	{
		[LocalizedDescription("SSIENCODER", typeof (Resources))] SSIEncoder, //SSI
		[LocalizedDescription("INCREMENTALENCODER", typeof (Resources))] IncrementalEncoder //ABx1-ABx4
	}
}
