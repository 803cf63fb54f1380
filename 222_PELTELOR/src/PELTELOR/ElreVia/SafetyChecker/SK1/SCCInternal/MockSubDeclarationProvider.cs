/*
 * Wraps an existing declaration provider so that its entry stays the same while its attributes are
 * redirected to the matching declaration inside a called POU. Instances are created only by
 * FindRelPou, since the constructor is private. FindRelPou searches the called object's
 * declarations for the sub-provider's element reference. On a match it builds the redirected
 * attributes; otherwise it returns null.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal
{
    /// <summary>
    /// Declaration-Provider, dessen <see cref="DeclarationAttributes"/> auf die aufgerufene POU umgelenkt sind.
    /// Der Entry wird vom zugrunde liegenden Sub-Provider übernommen, eine Entry-Nummer gibt es nicht.
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal class MockSubDeclarationProvider : AbstractDeclarationProvider
    {
        AbstractDeclarationProvider _dproSub;
        DeclarationAttributes _attribsRelPou;

        private MockSubDeclarationProvider(AbstractDeclarationProvider dproSub, DeclarationAttributes attribsRelPou)
            : base(dproSub)
        {
            _dproSub = dproSub;
            _attribsRelPou = attribsRelPou;
        }

        /// <summary>
        /// Callers must handle a null result, which means that no declaration in the called POU
        /// matches the element reference.
        /// </summary>
        internal static AbstractDeclarationProvider FindRelPou(AbstractDeclarationProvider dproSub, AbstractObjectProvider oproCalledPou)
        {
            if (dproSub == null)
                throw new ArgumentNullException("dproSub");
            string strRelPoudeclRecord = dproSub.PCompoElementRef;
            DeclarationCursor dcur = new DeclarationCursor(oproCalledPou);
            if (dcur.MoveToFirstMatchingIec(strRelPoudeclRecord, false))
            {
                DeclarationAttributes attribsRelPou = dproSub.PAttribs.RedirectAggregateToPou(oproCalledPou, dcur.PAttribs);
                return new MockSubDeclarationProvider(dproSub, attribsRelPou);
            }
            return null;
        }

        internal override int PEntryNumber
        {
            get
            {
                // Reading the entry number always throws, because this provider has no entry
                // position of its own.
                throw new Diagnosis.InternalLogicErrorException();
            }
        }
        internal override DeclarationEntry PEntry
        {
            get
            {
                // The entry is read from the wrapped provider on each access, so only the
                // attributes differ from it.
                DeclarationEntry rline = _dproSub.PEntry;
                return rline;
            }
        }
        internal override DeclarationAttributes PAttribs
        {
            get
            {
                DeclarationAttributes dec = _attribsRelPou;
                return dec;
            }
        }
    }
}
