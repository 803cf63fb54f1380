/*
 * Declares a stateless class that derives from no base class and whose only constructor does
 * nothing.
 */
namespace PelreLin.DranoVel.Product.DDF
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PelreLin.DranoVel.Product.DDF.Parser;
    using PelreLin.FenlaRex.Core.Interface;

    public class LdDdf
    {
        public LdDdf() 
        { 
        }


    }
}
