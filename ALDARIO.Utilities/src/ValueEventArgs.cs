// Written for this build: the ALDARIO utilities' event arguments carrying one value (used by part 091).
using System;

namespace ALDARIO.Utilities
{
    public class ValueEventArgs<T> : EventArgs
    {
        public ValueEventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }
    }
}
