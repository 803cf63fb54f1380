/*
 * Decides whether a location, made of connector, parameter ID and component path, is the same as a
 * stored one. All three parts must be equal. The stored path is a '/'-separated string, and it is
 * compared segment by segment against the given array.
 */
using System;
using System.Linq;
namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal class ParameterMatcher : IParamMatcher
    {
        protected readonly int _connectorId;
        private readonly long _parameterId;
        protected readonly string _path;

        public ParameterMatcher(int connectorId, long paramId, string path)
        {
            _connectorId = connectorId;
            _parameterId = paramId;
            _path = path;
        }

        public virtual bool IsMatch(int connectorId, long paramId, string[] componentPath)
        {
            return connectorId == _connectorId
                && paramId == _parameterId
                && this.CompareComponentPath(_path, componentPath);
        }

        /// <summary>
        /// A null array, an empty array, or an array holding one null-or-empty string all count as
        /// an empty path.
        /// </summary>
        static bool IsNullOrEmpty(string[] array)
        {
            return array == null || !array.Any() || array.Count() == 1 && String.IsNullOrEmpty(array[0]);
        }

        /// <summary>
        /// Two empty paths match, and an empty path never matches a non-empty one. Otherwise the
        /// segment counts must be equal, and each segment is compared ignoring case. For example,
        /// "Axis/Drive" matches {"axis","DRIVE"} but not {"Axis"}.
        /// </summary>
        protected bool CompareComponentPath(string srcStr, string[] dest)
        {
            bool destIsEmpty = IsNullOrEmpty(dest);
            if (String.IsNullOrEmpty(srcStr) && destIsEmpty)
                return true;
            if (String.IsNullOrEmpty(srcStr) || destIsEmpty)
                return false;

            string[] src = srcStr.Split('/');
            if (src.Count() != dest.Count()) return false;
            for (int count = 0; count < src.Count(); count++)
                if (!src[count].Equals(dest[count], StringComparison.OrdinalIgnoreCase)) return false;

            return true;
        }
    }
}
