/*
 * Wraps Enum.TryParse for callers that hold a nullable enum. On success result carries the parsed
 * value, on failure it is null, and the returned bool says which happened. A type argument that is
 * not an enum throws.
 */
using System;

namespace PelreLin.DranoVel.Product.DDF.Parser
{
    public static class NullableEnum
    {
        public static bool TryParse<T>(string value, bool ignoreCase, out T? result)
            where T : struct, IConvertible
        {
            try
            {
                if (!typeof(T).IsEnum)
                { throw new Exception("This method is only for Enums"); }

                T tempResult = default(T);
                var r = Enum.TryParse<T>(value, ignoreCase, out tempResult);
                if (r)
                    result = (T?)tempResult;
                else
                    result = default(T?);

                return r;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
