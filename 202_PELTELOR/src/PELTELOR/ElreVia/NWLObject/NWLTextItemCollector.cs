/*
 * Turns NWL items into searchable text blocks for one POU. Each block carries the text and
 * parallel arrays of position ids and start offsets, so a match in the text can be mapped back to
 * an element. A single-element block has one id, built from NWLElementPosition.Combine of the item
 * id and an element constant, and offset 0. An ST snippet gets one id and offset per line.
 * Operands and networks return early. Box and IL statements are mutually exclusive, but the ST
 * snippet check follows them regardless. Result returns the blocks in the order they were
 * processed.
 */
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// This class is use accumulate text of NWLItem for one POU.
    /// It's output may be use Standard search or localization translation POU's text.
    /// </summary>
    class NWLTextItemCollector : AbstractItemProcessor
    {
        /// <summary>
        /// Blocks accumulate across Process calls and are never removed. Result returns a fresh
        /// array copy each time.
        /// </summary>
        LList<SearchableTextBlock> _textBlocks = new LList<SearchableTextBlock>();

        public SearchableTextBlock[] Result
        {
            get
            {
                return _textBlocks.ToArray();
            }
        }

        public override void Process(INWLItem inwlItem)
        {
            if( inwlItem == null )
                return;

            IOperand Operand = inwlItem as IOperand;
 
            if( Operand != null )
            {
                if( OptionsHelper.ShowOperandComment )
                {
                    SearchableTextBlock searchOperandCommentText = new SearchableTextBlock();
                    // The operand comment uses the same element constant as the network comment
                    // below. The expression uses 0, the constant also used for a box type or IL
                    // operator.
                    searchOperandCommentText.PositionIds = new long[] { 
                        NWLElementPosition.Combine(inwlItem.Id, 
                        123145302310912L)
                    };


                    // With one id at offset 0, the whole text maps to that single element.
                    searchOperandCommentText.PositionOffsets = new int[] { 0 };
                    searchOperandCommentText.Text = Operand.Comment;

                    _textBlocks.Add(searchOperandCommentText);
                }
                // The comment block is added even when the comment is empty, as long as the option
                // is on. The expression block is skipped only when the expression is null.
                if( Operand.OperandExpr != null )
                {
                    SearchableTextBlock searchOperandText = new SearchableTextBlock();
                    searchOperandText.PositionIds = new long[] { 
                        NWLElementPosition.Combine(inwlItem.Id, 
                        0L) 
                    };
                    searchOperandText.PositionOffsets = new int[] { 0 };
                    searchOperandText.Text = Operand.OperandExpr;

                    _textBlocks.Add(searchOperandText);
                }

                return;
            }

            INetwork inw = inwlItem as INetwork;

            if( inw != null )
            {
                // Add the network title

                if( OptionsHelper.ShowNetworkTitle )
                {
                    SearchableTextBlock searchNetworkTitleText = new SearchableTextBlock();
                    searchNetworkTitleText.PositionIds = new long[] { 
                        NWLElementPosition.Combine(inwlItem.Id, 
                        17592186044416L)
                    };

                    searchNetworkTitleText.PositionOffsets = new int[] { 0 }; 
                    searchNetworkTitleText.Text = inw.Title;
                    _textBlocks.Add(searchNetworkTitleText);
                }

                // Add the network comment

                if( OptionsHelper.ShowNetworkComment )
                {
                    SearchableTextBlock searchNetworkCommentText = new SearchableTextBlock();
                    searchNetworkCommentText.PositionIds = new long[] { 
                    NWLElementPosition.Combine(inwlItem.Id, 
                        123145302310912L)
                    };

                    searchNetworkCommentText.PositionOffsets = new int[] { 0 };
                    searchNetworkCommentText.Text = inw.Comment;
                    _textBlocks.Add(searchNetworkCommentText);
                }

                // Add the network label

                SearchableTextBlock searchNetworkLabelText = new SearchableTextBlock();
                // The label is always added. Unlike the title and comment, it has no option check.
                searchNetworkLabelText.PositionIds = new long[] { 
                NWLElementPosition.Combine(inwlItem.Id, 
                    35184372088832L)
                };

                searchNetworkLabelText.PositionOffsets = new int[] { 0 };
                searchNetworkLabelText.Text = inw.Label;
                _textBlocks.Add(searchNetworkLabelText);

                return;
            }


            IBoxTreeBox ibtb = inwlItem as IBoxTreeBox;
            if( ibtb != null )
            {
                SearchableTextBlock codeTextBlock = new SearchableTextBlock();
                codeTextBlock.PositionIds = new long[] { 
                NWLElementPosition.Combine(inwlItem.Id, 
                    0L)
                };

                codeTextBlock.PositionOffsets = new int[] { 0 };
                // A box contributes only its box type. Its operands are separate items and are
                // processed on their own.
                codeTextBlock.Text = ibtb.BoxType;
                _textBlocks.Add(codeTextBlock);
            }
            else
            {
                IILStatement stmIL = inwlItem as IILStatement;
                if( stmIL != null )
                {
                    SearchableTextBlock codeTextBlock = new SearchableTextBlock();
                    codeTextBlock.PositionIds = new long[] { 
                    NWLElementPosition.Combine(inwlItem.Id, 
                        0L) 
                    };
                    
                    codeTextBlock.PositionOffsets = new int[] { 0 };
                    codeTextBlock.Text = stmIL.Operator;
                    _textBlocks.Add(codeTextBlock);
                }
            }

            // Not in an else branch, so an item that is also a box or IL statement adds a second
            // block here.
            ISTSnippet ts = inwlItem as ISTSnippet;
            if( ts != null )
            {
                ITextDocument tdoc = ts.Snippet.TextDocument;

                int lineCount = tdoc.LineCount;

                SearchableTextBlock codeTextBlock = new SearchableTextBlock();
                codeTextBlock.Text = tdoc.Text;
                // One entry per line: a three-line snippet gets arrays of length 3. Entry i pairs
                // that line's id with its start offset in Text, so a match offset falls in the
                // line with the largest start offset not past it.
                codeTextBlock.PositionIds = new long[lineCount];
                codeTextBlock.PositionOffsets = new int[lineCount];
                for( int i = 0; i < lineCount; i++ )
                {
                    codeTextBlock.PositionIds[i] = tdoc.GetLineId(i);
                    codeTextBlock.PositionOffsets[i] = tdoc.GetLineStartOffset(i);
                }

                _textBlocks.Add(codeTextBlock);
            }

        }


    }
}
