/*
 * Mutable context shared by every page of one print run: the document sets the page number and
 * print type, and each page sets the Graphics and rectangles before calling a painter.
 */
using System;
using PELTELOR.ElreVia.Core.Printing;
using System.Drawing;

namespace PELTELOR.ElreVia.PrintEngine
{
    internal class PrintContext : IPrintContext2
    {
        private Rectangle _fullPageRect;

        public Rectangle FullPageRect
        {
            get { return _fullPageRect; }
            set { _fullPageRect = value; }
        }
        private Rectangle _thisPageRect;
        private Int32 _nCurrentPage;
        private Graphics _graphics;
        private PrintType _printType;

        public int CurrentPage
        {
            get { return _nCurrentPage; }
            set { _nCurrentPage = value; }
        }

	

        #region IPrintContext2 Members

        /// <summary>
        /// Glossary entries are ignored.
        /// </summary>
        public void AddToGlossary(string[] glossaryEntry)
        {
        }

        public Rectangle ThisPageRect
        {
            get { return _thisPageRect; }
            set { _thisPageRect = value; }
        }

        /// <summary>
        /// Captions are accepted but not drawn: the call reports success with zero consumed height,
        /// so painters that add captions keep their layout unchanged.
        /// </summary>
        public bool AddCaption(string stCaption, int nRelativeCaptionLevel, int nStartPosition, out int nConsumedHeight)
        {
            nConsumedHeight = 0;
            return true;
        }

        public Graphics Graphics
        {
            get { return _graphics; }
            set { _graphics = value; }
        }

        public PrintType TypeOfPrint
        {
            get { return _printType; }
            set { _printType = value; }
        }

        #endregion
    }
}
