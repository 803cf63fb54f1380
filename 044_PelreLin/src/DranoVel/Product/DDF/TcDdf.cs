/*
 * Declares a stateless class with an empty parameterless constructor.
 */
namespace PelreLin.DranoVel.Product.DDF
{
    public class TcDdf
    {
        public TcDdf()
        {
            
        }
    }
}
