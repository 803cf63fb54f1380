namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal
{
    /// <summary>
    /// Repesentation of a 'compiled' ST declaration for communication purposes
    /// 
    /// This class is used to access declaration information internally, as it is read
    /// into the safety checker parse tables.
    /// </summary>
    [ConditionalActivateMessagesAttribute("AP.Safety")]
    public class DeclarationEntry
    {
        private const int VALUEREF_FLAG = 0x10000000;  //  bit 28
        /// <summary>
        /// Only the scope bits are passed on; the value-ref flag and comment bit 31 are read
        /// separately.
        /// </summary>
        private const int SCOPE_MASK = 0xFE00000 | 0x1C0000;
        private const uint HALFWORD_MASK = 0x0000FFFF;
        private const int HALFWORD_BITS = 16;


        //  declaration attributes

        internal FullScope Scope;
        internal int TypenameOrInitvalID;        
        internal int VarnameID;
        internal bool OutCommented;


        //  declaration specification flags

        internal bool HasValueRef;


        internal DeclarationEntry(uint uDeclCodeAndComment, uint uTypeOrInitAndName)
        {
            //  decode with mask and bitwise shift to get the declaration's specification
            this.Scope = new FullScope((uDeclCodeAndComment & SCOPE_MASK));
            // Upper half is the type name or init value id depending on HasValueRef, lower half
            // the variable name id.
            this.TypenameOrInitvalID = (int)(uTypeOrInitAndName >> HALFWORD_BITS) & (int)HALFWORD_MASK;
            this.VarnameID = (int)uTypeOrInitAndName & (int)HALFWORD_MASK;

            this.OutCommented = (0 != (uDeclCodeAndComment & (1 << 31)));
            this.HasValueRef = (0 != (uDeclCodeAndComment & VALUEREF_FLAG)); 
        }
    }
}
