/*
 * Decides whether two statements that share a bucket hash start a clone sequence. It walks both
 * Successor chains side by side from the two starting elements. A quick pass first checks that
 * enough matching mass follows. A second pass compares per-statement equality hashes and counts
 * how many statements match. Length and EqualityHash are set only when the matched mass reaches
 * MassThreshold; otherwise both stay 0.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.CloneDetection
{
    class CloneSequenceBuilder
    {
        #region Properties
        private SubTreeHashInformation FirstStartingElement { get; set; }
        private SubTreeHashInformation SecondStartingElement { get; set; }
        private int MassThreshold { get; set; }
        #endregion

        #region Result
        /// <summary>
        /// Zero, with Length zero, until a sequence whose mass reaches MassThreshold is found; then
        /// it holds the hash returned for the last matched statement.
        /// </summary>
        internal uint EqualityHash { get; set; }
        internal int Length { get; set; }
        #endregion

        #region Construction
        internal CloneSequenceBuilder(SubTreeHashInformation sti1, SubTreeHashInformation sti2, int mass_threshold)
        {
            this.FirstStartingElement = sti1;
            this.SecondStartingElement = sti2;
            this.MassThreshold = mass_threshold;
        }
        #endregion

        #region Execution
        internal bool TryToBuildCloneSequence()
        {
            
            // This cheap pre-check compares only bucket hashcodes, so the equality-hash
            // calculators run only for pairs that can reach the threshold.
            if (!TestIfLengthOfInitialSequenceExceedsMass()) return false;

            FindCloneSequence(FirstStartingElement, SecondStartingElement);

            return Length > 0;
        }

        /// <summary>
        /// Sums the masses of the first chain while the successor hashcodes match. It stops on null
        /// or when either chain reaches the other's start. With threshold 10 and masses 4, 3, 5,
        /// the sum goes 4, 7, 12, and the result is true. The first element's mass is added without
        /// a hash check.
        /// </summary>
        private bool TestIfLengthOfInitialSequenceExceedsMass()
        {
            int sequenceMass = 0;

            SubTreeHashInformation sti1statement = FirstStartingElement;
            SubTreeHashInformation sti2statement = SecondStartingElement;

            do
            {
                sequenceMass += sti1statement.Mass;
                sti1statement = sti1statement.Successor; sti2statement = sti2statement.Successor;

            } while (sequenceMass < MassThreshold
                    && sti1statement != null && sti2statement != null
                    && sti1statement != SecondStartingElement && sti2statement != FirstStartingElement
                    && sti1statement.Hashcode == sti2statement.Hashcode);

            return sequenceMass >= MassThreshold;
        }
        private void FindCloneSequence(SubTreeHashInformation sti1, SubTreeHashInformation sti2)
        {
            // Resetting here means a builder run a second time never reports an earlier result.
            EqualityHash = 0;
            Length = 0;

            SubTreeHashInformation sti1statement = FirstStartingElement;
            SubTreeHashInformation sti2statement = SecondStartingElement;
            // Each chain gets its own calculator because CalculateHashIncremental is called once
            // per statement in walk order on the same instance.
            HashcodeCalculatorForEquality hcc1 = HashcodeCalculatorForEquality.CreateCalculator();
            HashcodeCalculatorForEquality hcc2 = HashcodeCalculatorForEquality.CreateCalculator();

            int currentMass = 0;
            int currentLength = 0;
            uint sequenceHash = 0;

            //Test if the two subtreehash objects denote two Statements with identical hashcodes
            while (sti1statement.Hashcode == sti2statement.Hashcode)
            {
                //Calculate the hashcodes incremental for any single statement
                uint sti1Hash = hcc1.CalculateHashIncremental(sti1statement.Statement);
                uint sti2Hash = hcc2.CalculateHashIncremental(sti2statement.Statement);

                // A bucket hashcode match can still differ in detail, so the finer equality hash
                // ends the sequence at the first mismatch.
                if (sti1Hash != sti2Hash)
                    break;

                currentLength++;
                currentMass += sti1statement.Mass;
                sequenceHash = sti1Hash;

                //Not allowed to pass the measures of the other statement list
                SubTreeHashInformation pSti1Sc = sti1statement.Successor;
                SubTreeHashInformation pSti2Sc = sti2statement.Successor;

                // Stopping before a successor becomes the other sequence's start keeps the two
                // copies from overlapping, for example adjacent repeated blocks in one list.
                if (pSti1Sc == null || pSti2Sc == null || pSti1Sc == sti2 || pSti2Sc == sti1)
                    break;

                sti1statement = pSti1Sc;
                sti2statement = pSti2Sc;
            }

            // Mass is checked again because the equality hashes can cut the sequence shorter than
            // the pre-check allowed.
            if (currentMass >= MassThreshold)
            {
                Length = currentLength;
                EqualityHash = sequenceHash;
            }
        }
        #endregion

    }
}
