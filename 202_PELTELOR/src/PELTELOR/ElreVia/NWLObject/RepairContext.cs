using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// this class describes context of errors for repair, List created during compilation
    /// </summary>
    public class RepairContext
    {
        private long _lItemId;                  // Itemid, to which error belongs
        private long _lParentItemId;            // Itemid of the parent, to which error belongs
        private int _nIndexInParent;            // Index of Itemid inside parent's children
        private GuessAction _guessAction;       // guess action if one is known
        private string _stHint;                 // hint how to resolve problem

        // Properties

        /// <summary>
        /// Id of owner item
        /// </summary>
        public long ItemId
        {
            get { return _lItemId; }
        }

        /// <summary>
        /// if owner is child of another object, id of the parent 
        /// </summary>
        public long ParentItemId
        {
            get { return _lParentItemId; }
        }

        /// <summary>
        /// if owner is child of another object, index inside parent children
        /// </summary>
        public int IndexInParent    
        {
            get { return _nIndexInParent; }
        }
        
        /// <summary>
        /// human readable description of what should be done to fix problem
        /// </summary>
        public string Hint
        {
            get { return _stHint; }
        }

        /// <summary>
        /// guess action we provide
        /// </summary>
        public GuessAction GuessAction
        {
            get { return _guessAction; }
        }

        // Constructors

        public RepairContext(long lItemId, 
            long IParentItemId, 
            int nIndexInParent, 
            GuessAction guessAction, 
            string stHint)
        {
            // Values are set only here and exposed read-only, so a context never changes after
            // compilation records it.
            _lItemId = lItemId;
            // The parameter name begins with a capital I, not a lowercase l, unlike its
            // neighbours; it still feeds the parent item id.
            _lParentItemId = IParentItemId;
            // Stored as given; nothing here checks that the index fits the parent's children or
            // that the ids are consistent.
            _nIndexInParent = nIndexInParent;
            // Null is accepted for the action and the hint alike, so consumers must handle a
            // missing guess.
            _guessAction = guessAction;
            _stHint = stHint;
        }

    }
}
