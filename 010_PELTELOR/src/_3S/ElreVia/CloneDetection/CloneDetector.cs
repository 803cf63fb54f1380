using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;


namespace PELTELOR.ElreVia.CloneDetection
{
    /// <summary>
    /// Finds duplicated statement sequences across the relevant compiled POUs. An instance holds
    /// per-scan state, so each scan builds a fresh one through ScanForClones.
    /// </summary>
    public class CloneDetector
    {
        #region private Properties
        public int MassThreshold { get; set; }
        private int NumberOfStatements { get; set; }
        private Buckets Buckets { get; } = new Buckets();
        private SubTreeInformation SubtreeInfo { get; } = new SubTreeInformation();
        private CloneTable CloneTable { get; } = new CloneTable();
        #endregion

        #region Constructor
        /// <summary>
        /// The callback is not stored; it is handed to each scan step instead.
        /// </summary>
        private CloneDetector(int mass_threshold, IProgressCallback callback)
        {
            this.MassThreshold = mass_threshold;
        }
        #endregion

        #region Static Methods
        /// <summary>
        /// Entry point. A new detector per call keeps buckets, subtree info and the clone table
        /// from leaking between scans.
        /// </summary>
        public static CloneScanResult ScanForClones(int mass_threshold, IProgressCallback callback)
        {
            CloneDetector detector = new CloneDetector(mass_threshold, callback);

            return detector.ScanForClones(callback);
        }
        #endregion

        #region Scanning and Detection of Clones
        /// <summary>
        /// The order matters: low-mass entries must be removed before bucketing, buckets must exist
        /// before clone search, and inclusive clones are merged only after all clones are
        /// collected.
        /// </summary>
        private CloneScanResult ScanForClones(IProgressCallback callback)
        {
            LList<_ICompiledPOU> implementationlist = new LList<_ICompiledPOU>();
            RelevantPOUSelector.FillRelevantPOUList(implementationlist);
   
            /* 
             * Create the list of SubTreeHashinformation objects. Each object contains the hashcode
             * and a mass value (i.e. the number of sub statements of the corresponding statement)
             */
            SubtreeInfo.CreateSubTreeInformation(implementationlist, callback);

            /*
             * Remove all subtrees with low mass to minimize the amount of considered statements.
             */

            SubtreeInfo.RemoveLowMassTreeHashInfo(MassThreshold);

            // Also counts the statements, so NumOfScannedStatements reflects only what survived
            // the mass filter.
            CreateBucketList(callback);

            FindAllClones(callback);

            //If a clone sequence is longer than an earlier detected sequence then the overlapping
            //short one is replaced by the longer one 
            CloneTable.RemoveInclusiveClones();

            // Built last so the statement count and the merged clone table are final.
            CloneScanResult result = CreateScanResult();

            return result;
        }

        private CloneScanResult CreateScanResult()
        {
            CloneScanResult result = new CloneScanResult();

            CloneTable.FillScanResult(result);

            result.NumOfScannedStatements = NumberOfStatements;
            // Each root stands for one scanned POU.
            result.NumOfScannedPOUs = SubtreeInfo.Roots.Count();

            return result;
        }
        #endregion

        #region Bucketlist Creation
        /// <summary>
        /// Groups every statement by hash code so that candidate clones can be looked up by bucket.
        /// </summary>
        private void CreateBucketList(IProgressCallback callback)
        {
            callback.NextTask(Resources.Progress_DetectClones, SubtreeInfo.Roots.Count(), "");

            // Running counter passed by reference through the recursion over every root.
            int globalNrOfStatements = 0;

            foreach (SubTreeHashInformation sti in SubtreeInfo.Roots)
            {
                callback.TaskProgress(sti.POU.Name);

                Buckets.AddTreeHashInfoToBucketlistRecursive(sti, ref globalNrOfStatements);
            }

            NumberOfStatements = globalNrOfStatements;
        }
        #endregion

        #region Clone Detection by traverseing the subtrees
        /// <summary>
        /// Walks each POU from its root, reporting progress once per POU.
        /// </summary>
        private void FindAllClones(IProgressCallback callback)
        {
            callback.NextTask(Resources.Progress_DetectClones, SubtreeInfo.Roots.Count(), "");

            foreach (SubTreeHashInformation subtree in SubtreeInfo.Roots)
            {
                callback.TaskProgress(subtree.POU.Name);
                // The root is wrapped in a one-element list so the same sibling walk applies at
                // every depth.
                FindClonedSublists(new LList<SubTreeHashInformation> { subtree });
            }
        }

        /// <summary>
        /// Scans siblings in order. A statement whose hash occurs elsewhere is tried as the start
        /// of a sequence; otherwise, or when no sequence is found, its children are searched
        /// instead.
        /// </summary>
        private void FindClonedSublists(LList<SubTreeHashInformation> subtreelist)
        {
            for (int i = 0; i < subtreelist.Count; i++)
            {

                SubTreeHashInformation stichild = subtreelist[i];

                LList<SubTreeHashInformation> bucket = null;
                // The bucket is assumed to exist for every hash reached here, since all subtrees
                // were bucketed beforehand.
                Buckets.Bucketlist.TryGetValue(stichild.Hashcode, out bucket);

                // A bucket with only this statement has no partner to form a clone.
                if (bucket.Count > 1) //Hashcode is contained at least twice
                {
                    LDictionary<int, LList<SubTreeHashInformation>> SequenceByLength =
                                new LDictionary<int, LList<SubTreeHashInformation>>();
                    LDictionary<int, uint> HashCodeByLength = new LDictionary<int, uint>();

                    if (FindAllCloneSequences(stichild, SequenceByLength, HashCodeByLength))
                    {
                        // Only the longest sequence starting here is recorded; shorter ones with
                        // other partners are dropped.
                        int nMaxSequenceLength = SequenceByLength.Keys.Max();
                        LList<SubTreeHashInformation> lltorepeat = SequenceByLength[nMaxSequenceLength];
                        // The starting statement itself is recorded as one occurrence, and every
                        // partner with the same maximal length as another.
                        AddSequenceToCloneListWithCollisionCheck(
                                                                stichild,
                                                                nMaxSequenceLength,
                                                                HashCodeByLength[nMaxSequenceLength]);
                        foreach (SubTreeHashInformation sti in lltorepeat)
                        {
                            AddSequenceToCloneListWithCollisionCheck(
                                                                    sti,
                                                                    nMaxSequenceLength,
                                                                    HashCodeByLength[nMaxSequenceLength]);
                        }

                        /*
                         * Because of the jump from start of the detected sequence
                         * to the end of that sequence we should not start again
                         * with the next childs of the clone root otherwise we would
                         * jump into other clones.
                         */
                        i += nMaxSequenceLength - 1;
                    }
                    else
                    {
                        FindClonedSublists(stichild.Children);
                    }
                }
                else
                {
                    FindClonedSublists(stichild.Children);
                }
            }
        }

        //Returns all clone sequences stored in a dictionary, that stores sequences
        //containing a certain number of statement
        //Returns true if a clone sequence was found, false otherwise
        private bool FindAllCloneSequences(
                                            SubTreeHashInformation stichild,
                                            LDictionary<int, LList<SubTreeHashInformation>> sequenceByLength,
                                            LDictionary<int, uint> HashCodeByLength)
        {
            bool bSequenceFound = false;
            foreach (SubTreeHashInformation comparestmnt in Buckets.Bucketlist[stichild.Hashcode])
            {
                // Without this check a statement would match itself as its own clone.
                if (comparestmnt != stichild) //Self comparision of the stichild is not allowed
                {
                    CloneSequenceBuilder sb = new CloneSequenceBuilder(comparestmnt, stichild, MassThreshold);

                    if (sb.TryToBuildCloneSequence()) //Statement of the BL is a start of a clone sequence
                    {
                        int nLength = sb.Length;
                        uint uiHashcode = sb.EqualityHash;
                        if (!sequenceByLength.ContainsKey(nLength))
                            sequenceByLength[nLength] = new LList<SubTreeHashInformation>();
                        HashCodeByLength[nLength] = uiHashcode;
                        sequenceByLength[nLength].Add(comparestmnt);
                        bSequenceFound = true;
                    }
                }
            }

            return bSequenceFound;
            //sequenceByLength provides the clone sequences
        }

        /// <summary>
        /// The hash code doubles as the table key, so occurrences of the same sequence are grouped
        /// together.
        /// </summary>
        private void AddSequenceToCloneListWithCollisionCheck(
                                                              SubTreeHashInformation sti1,
                                                              int nSequenceLength,
                                                              uint uiHashCode)
        {
            Clone aClone = Clone.Create(uiHashCode, sti1, nSequenceLength);
            CloneTable.AddChecked(uiHashCode, aClone);
        }
        #endregion
    }
}
