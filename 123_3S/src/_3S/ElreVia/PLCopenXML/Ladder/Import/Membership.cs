namespace PELTELOR.ElreVia.PLCopenXML.Ladder.Import
{
    // provides the types of memberships for connections, which may lead to special, membership-conform handling
    public enum Membership
    {
        /// <summary>
        /// PartOfOr has value 0, so an unset Membership means PartOfOr.
        /// </summary>
        PartOfOr,
        PartOfBranch,
        PartOfNewNetwork,
        PartOfDirectAssignment,
        PartOfCommonOr
    }
}
