/*
 * Splits a packed scope word into a base part and a modifier part and prints them as text. Both
 * parts are masked in place without shifting, so the stored values keep their original bit
 * positions and are cast straight to ScopeBase and ScopeModifier; the second constructor takes
 * those enum values directly.
 */
namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal
{
    /// <summary>
    /// Full representation of scope attribute information, internal use
    /// </summary>
    [ConditionalActivateMessagesAttribute("AP.Safety")]
    internal struct FullScope
    {
        private uint _nBase;
        private uint _nModifier;


        //  constructors
        internal FullScope(uint uBinaryScopePattern)
        {
            // Bits 21 to 27 form the base and bits 18 to 20 the modifier; every other bit, such as
            // bit 31, is dropped.
            _nBase = uBinaryScopePattern & 0xFE00000;
            _nModifier = uBinaryScopePattern & 0x1C0000;
        }

        internal FullScope(ScopeBase scBase, ScopeModifier mod)
        {
            _nBase = (uint)scBase;
            _nModifier = (uint)mod;
        }


        //  public properties
        internal ScopeBase BaseScope
        {
            get
            {
                ScopeBase scBase = (ScopeBase)_nBase;
                return scBase;
            }
        }


        internal ScopeModifier Modifier
        {
            get
            {
                ScopeModifier mod = (ScopeModifier)_nModifier;
                return mod;
            }
        }


        //  other methods
        //
        public override string ToString()
        {
            // The modifier is appended after a space only when it is not NORMAL.
            string stFormat = ScopeModifier.NORMAL == this.Modifier ?
                this.BaseScope.ToString() :
                this.BaseScope.ToString() + " " + this.Modifier.ToString();

            return stFormat;
        }
    }
}
