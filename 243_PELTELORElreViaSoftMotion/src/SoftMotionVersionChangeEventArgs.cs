/*
 * Carries the old and new SoftMotion versions of a version change, and refuses to be built when
 * both are the same.
 */
using System;

namespace PELTELOR.ElreVia.SoftMotion
{
    class SoftMotionVersionChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Old SoftMotion version
        /// </summary>
        public Version Old { get; private set; }

        /// <summary>
        /// New SoftMotion version
        /// </summary>
        public Version New { get; private set; }

        public SoftMotionVersionChangeEventArgs(Version vOld, Version vNew)
        {
            // Version's == compares values, so equal versions or two nulls throw, while one null
            // against a real version passes.
            if (vOld == vNew)
                throw new ArgumentException();

            Old = vOld;
            New = vNew;
        }
    }
}
