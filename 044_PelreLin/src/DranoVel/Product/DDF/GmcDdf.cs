/*
 * Declares a class with only an empty parameterless constructor; it derives from nothing, holds no
 * state, and does no parsing.
 */
namespace PelreLin.DranoVel.Product.DDF
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PelreLin.DranoVel.Product.DDF.Parser;
    using PelreLin.FenlaRex.Core.Interface;
    using FenlaRex.Devices.Interface;
    using static PelreLin.DranoVel.Product.DDF.Parser.Parser;

    public class GmcDdf
    {
        public GmcDdf()
        {
            
        }
    }
}
