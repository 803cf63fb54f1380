/*
 * Splits a cloned code span into consecutive highlight segments so differences inside it can be
 * drawn with their own brush. The constructor converts each source position into a text-document
 * offset through the clone, pairs it with the clone's position combination, and sorts the
 * differences by offset using SourcePositionComparer. Merge then walks those sorted differences,
 * cutting the cloned span into default-background pieces interleaved with the difference pieces,
 * left to right. SourcePositionDescription is the immutable record every piece is stored in.
 */
namespace PELTELOR.ElreVia.CloneDetection.ResultView
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;

    using PELTELOR.ElreVia.Core.LanguageModel;

    internal class PositionMerger
    {
        /// <summary>
        /// Whole cloned span with the default background, which Merge cuts into pieces.
        /// </summary>
        private SourcePositionDescription _positionOfClonedCode;
        /// <summary>
        /// Differences as offsets in the text document, kept sorted by offset after construction.
        /// </summary>
        private List<SourcePositionDescription> _lstPositionsOfDifferences;
        private List<SourcePositionDescription> _lstMergedPositions;
        private Clone _clone;

        internal PositionMerger(Clone clone, Brush backgroundBrush, ISourcePosition positionOfClonedCode, int nLengthOfClonedCode, IEnumerable<ISourcePosition> positionsOfDifferences)
        {
            _lstPositionsOfDifferences = new List<SourcePositionDescription>();
            _lstMergedPositions = new List<SourcePositionDescription>();
            var offsetWithinTextEditor = clone.GetOffsetWithintTextDocument(positionOfClonedCode);
            long positionCombination = clone.CalculatePositionCombination(offsetWithinTextEditor);
            _positionOfClonedCode = new SourcePositionDescription(positionCombination, offsetWithinTextEditor, nLengthOfClonedCode, HashcodeHighlightningTreeTableViewRenderer.DefaultBackground);
            _clone = clone;

            foreach (var pos in positionsOfDifferences)
            {
                offsetWithinTextEditor = clone.GetOffsetWithintTextDocument(pos);
                positionCombination = clone.CalculatePositionCombination(offsetWithinTextEditor);
                _lstPositionsOfDifferences.Add(new SourcePositionDescription(positionCombination, offsetWithinTextEditor, pos.Length, ResultView.s_DifferenceBrush));
            }

            // sort the list, so the positions are from left to right
            _lstPositionsOfDifferences.Sort(SourcePositionComparer.Instance);
        }

        /// <summary>
        /// Returns the cloned span interleaved with the differences, each difference preceded by
        /// the default-background text before it. Example: a span at 10 with length 20 and one
        /// difference at 15 with length 3 yield (10,5), (15,3), (18,12).
        /// </summary>
        internal IEnumerable<SourcePositionDescription> Merge()
        {
            var posFirstPart = _positionOfClonedCode;
            foreach (var posDiff in _lstPositionsOfDifferences)
            {
                // create first part only if needed
                SourcePositionDescription posFirstPartCopy = null;
                int nFirstPartLength = 0;
                // A difference starting at or before the current remainder's start produces no
                // leading piece.
                if (posFirstPart.OffsetWithinTextEditor < posDiff.OffsetWithinTextEditor)
                {
                    var combination = posFirstPart.PositionCombination;
                    nFirstPartLength = posDiff.OffsetWithinTextEditor - posFirstPart.OffsetWithinTextEditor;
                    posFirstPartCopy = new SourcePositionDescription(combination, posFirstPart.OffsetWithinTextEditor, nFirstPartLength, posFirstPart.BackgroundBrush);
                }

                // create second part
                int nSecondPartOffsetWithinTextEditor = posDiff.OffsetWithinTextEditor + posDiff.Length;
                // The remainder starts right after the difference, so its position combination is
                // recalculated for that offset.
                long positionCombination = _clone.CalculatePositionCombination(nSecondPartOffsetWithinTextEditor);
                // Remainder length is the old length minus the prefix and the difference; in the
                // example 20 - (5 + 3) = 12.
                var nSecondPartLength = posFirstPart.Length - (posDiff.OffsetWithinTextEditor - posFirstPart.OffsetWithinTextEditor + posDiff.Length);
                posFirstPart = new SourcePositionDescription(positionCombination, nSecondPartOffsetWithinTextEditor, nSecondPartLength, posFirstPart.BackgroundBrush);

                if (posFirstPartCopy != null)
                {
                    _lstMergedPositions.Add(posFirstPartCopy);
                }

                _lstMergedPositions.Add(posDiff);
            }

            // Only a non-empty tail is added; with no differences the whole cloned span is
            // returned as one piece.
            if (0 < posFirstPart.Length)
            {
                _lstMergedPositions.Add(posFirstPart);
            }
           
            return _lstMergedPositions;
        }
    }

    [System.Diagnostics.DebuggerDisplay("OffsetWithinTextEditor: {OffsetWithinTextEditor}, Length: {Length}")]
    public class SourcePositionDescription
    {
        internal SourcePositionDescription(long lPositionCombination, int iOffsetWithinTextEditor, int nLength, Brush backgroundBrush)
        {
            this.PositionCombination = lPositionCombination;
            this.BackgroundBrush = backgroundBrush;
            this.OffsetWithinTextEditor = iOffsetWithinTextEditor;
            this.Length = nLength;
        }

        internal long PositionCombination { get; }

        internal Brush    BackgroundBrush { get;}
        internal int Length { get;}
        internal int OffsetWithinTextEditor { get; }
    }


    internal sealed class SourcePositionComparer : IComparer<SourcePositionDescription>
    {
        /// <summary>
        /// Creates the single shared instance; the private constructor stops others being made.
        /// </summary>
        static SourcePositionComparer()
        {
            Instance = new SourcePositionComparer();
        }

        private SourcePositionComparer() { }

        /// <summary>
        /// Orders by offset alone; descriptions at the same offset compare equal, regardless of
        /// length.
        /// </summary>
        public int Compare(SourcePositionDescription x, SourcePositionDescription y)
        {
            int retVal = 0;
            if (x.OffsetWithinTextEditor < y.OffsetWithinTextEditor)
            {
                retVal = -1;
            } else if (x.OffsetWithinTextEditor > y.OffsetWithinTextEditor)
            {
                retVal = 1;
            }
            return retVal;
        }

        internal static SourcePositionComparer Instance { get; }
    }

}
