/*
 * Groups a stream of parsed elements into sentences, one per newline element, and tags each
 * sentence as an M, G or other sentence with its code number and the current 3D flag. The
 * enumerator keeps all its state in locals, so every enumeration starts fresh. That state is the G
 * and M codes seen in the current sentence, whether any word was read, the G code to inherit and a
 * 3D flag that carries from sentence to sentence. Elements that follow the last newline element
 * are never yielded.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCEditor
{
    public class GSentenceParser: IEnumerable<GSentence>
    {

        /// <summary>
        /// elems is only stored here; it is enumerated lazily each time GetEnumerator runs.
        /// </summary>
        public GSentenceParser(IEnumerable<GElem> elems)
        {
            if (elems == null)
            {
                throw new ArgumentNullException("GSentenceParser");
            }
            m_elems = elems;
        }
        
        #region IEnumerable<GSentence> Members

        public IEnumerator<GSentence> GetEnumerator()
        {

            // -1 means no code yet. -3 marks a G word whose value is a variable expansion, and
            // -111 a G or M word whose value is a string or otherwise cannot give a code.
            int iLastGCode = -1;
            int iCurGCode = -1;
            int iCurMCode = -1;
            bool bWordRead = false;
            // G16 to G19 set this flag and G15 clears it. It is never reset at a sentence end, so
            // it stays in force for later sentences until the next such G code.
            bool bMode3D = false;

            List<GElem> current = new List<GElem>();

            foreach (GElem e in m_elems)
            {
                current.Add(e);
                if (e is GCodeNL)
                {
                    // For example, after a G sentence whose code was kept in iLastGCode, a
                    // following line "Y7" is tagged with that same G code. A line holding only
                    // "N10" is tagged that way too, because any word sets bWordRead.
                    if (bWordRead && iCurGCode == -1 && iCurMCode == -1 && iLastGCode != -1)
                    {
                        // Sätze ohne G-Code, aber mit Daten, werden vom Interpreter ausgeführt, 
                        // als ob der letzte programmierte G-Code vorhanden wäre.
                        iCurGCode = iLastGCode;
                    }

                    GSentence.Category t;
                    int iVal;
                    // An M code wins over a G code in the same sentence, so "G01 X5 M03" yields
                    // category M with value 3. An empty or comment-only line gives OTHER with -1.
                    if (!bWordRead)
                    {
                        t = GSentence.Category.OTHER;
                        iVal = -1;
                    }
                    else if (iCurMCode != -1)
                    {
                        iVal = iCurMCode;
                        t = GSentence.Category.M;
                    }
                    else if (iCurGCode != -1)
                    {
                        iVal = iCurGCode;
                        t = GSentence.Category.G;
                    }
                    else
                    {
                        iVal = -1;
                        t = GSentence.Category.OTHER;
                    }

                    // The 3D flag passed here already reflects any G15 to G19 in this very
                    // sentence, because its words were processed before the newline arrived.
                    yield return new GSentence(t, iVal, bMode3D, current);
                    current.Clear();

                    // set state for next element
                    if (iCurGCode != -1)
                    {
                        // new geometric function?
                        if (GHelpers.IsGeoElem(iCurGCode) || iCurGCode == -3)
                        {
                            // Only codes accepted by GHelpers.IsGeoElem, or a variable G code
                            // (-3), become the code inherited by later sentences that have no G
                            // word.
                            iLastGCode = iCurGCode;
                        }
                        iCurGCode = -1;
                    }
                    iCurMCode = -1;
                    bWordRead = false;
                }
                else if (e is GWord)
                {
                    GWord word = e as GWord;
                    bWordRead = true;

                    switch (word.Address)
                    {
                        case 'G':
                            if (word.Type == GVType.VAREXP)
                            {
                                iCurGCode = -3;
                            }
                            else if (word.Type == GVType.STRING)
                            {
                                iCurGCode = -111;  // error value
                            }
                            else
                            {
                                iCurGCode = GWord.GetIValue(word);
                            }

                            switch (iCurGCode)
                            {
                                case 15:
                                    bMode3D = false;
                                    break;
                                case 16:
                                    bMode3D = true;
                                    break;
                                case 17:
                                    bMode3D = true;
                                    break;
                                case 18:
                                    bMode3D = true;
                                    break;
                                case 19:
                                    bMode3D = true;
                                    break;
                                default:
                                    break;
                            }

                            break;

                        case 'M':
                            if (word.Type == GVType.VAREXP || word.Type == GVType.STRING)
                            {
                                iCurMCode = -111;  // error value
                            }
                            else
                            {
                                iCurMCode = GWord.GetIValue(word);
                            }

                            break;

                        default:
                            break;
                    }
                }
            }
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region Private fields

        IEnumerable<GElem> m_elems;

        #endregion
}

}
