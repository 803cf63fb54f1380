using System;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyEditor;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal
{
    [ConditionalActivateMessagesAttribute("AP.Safety")] // SAFETY CONDITIONAL ACTIVATION
    // This class checks the application CRC and hands out handlers for the object CRCs.
    internal class CrcHandling
    {
        private const uint STARTVALUE_OBJCRC = 0x00000000;
        private const uint STARTVALUE_APPCRC = 0x5AFEC0DE;

        private ISafetyCrcCalculator _crccalcEXTERNAL;

        internal CrcHandling(ISafetyCrcCalculator crcCheckedCalculator)
        {
            _crccalcEXTERNAL = crcCheckedCalculator;
        }

        internal void CheckApplicationCrc(byte[] abyAppCode, uint uiAppCrc)
        {
            // The application CRC starts from its own nonzero seed, so it differs from a CRC over
            // the same bytes seeded with zero.
            uint uiCrcCalculated = _crccalcEXTERNAL.CalculateEther32Crc(STARTVALUE_APPCRC, abyAppCode);
            bool bIsSameCrc = (uiCrcCalculated == uiAppCrc);

            // A mismatch aborts the whole check instead of reporting and continuing.
            if (!bIsSameCrc)
            {
                throw new Diagnosis.ReportAndAbortException("PSERR1_AppCorrupted");
            }
        }

        /// <summary>
        /// Each handler starts from zero, so use one handler per object. Reusing a handler would
        /// chain the CRCs of several objects together.
        /// </summary>
        internal ObjectCrcHandler NewObjectCrcHandler()
        {
            return new ObjectCrcHandler(_crccalcEXTERNAL);
        }

        // Accumulates the CRC of the code of one object and compares it with the expected object CRC.
        internal class ObjectCrcHandler
        {
            private ISafetyCrcCalculator _crccalcEXTERNAL;

            private uint _uiCrcSoFar;

            internal ObjectCrcHandler(ISafetyCrcCalculator crccalcEXTERNAL) 
            {
                _crccalcEXTERNAL = crccalcEXTERNAL;

                // Matches the object CRC start value of zero.
                _uiCrcSoFar = 0x00000000;
            }

            /// <summary>
            /// Each call seeds the calculator with the running value, so the order of the Add calls
            /// changes the result.
            /// </summary>
            internal void Add(int nCodeword)
            {
                _uiCrcSoFar = _crccalcEXTERNAL.CalculateEther32Crc(_uiCrcSoFar, nCodeword);
            }

            internal void Add(byte[] abyPieceOfCode)
            {
                _uiCrcSoFar = _crccalcEXTERNAL.CalculateEther32Crc(_uiCrcSoFar, abyPieceOfCode);
            }

            /// <summary>
            /// Nothing is reset here, so a later Add followed by another check compares the
            /// extended CRC.
            /// </summary>
            internal bool CheckObjectCrc(uint expectedObjectCrc)
            {
                bool bCrcIsCorrect = (_uiCrcSoFar == expectedObjectCrc);
                return bCrcIsCorrect;
            }

        } // ObjectCrcHandler

    } // CrcHandling
    

    // This struct provides the source data for a code header of a full application code.
    [ConditionalActivateMessagesAttribute("AP.Safety")] // SAFETY CONDITIONAL ACTIVATION
    internal struct SExecutionKey
    {
        /// <summary>
        /// The header is four 4-byte fields written by BinaryWriter in little-endian order, so 16
        /// bytes in all; the first field holds this constant.
        /// </summary>
        private const uint HEADER_SIZE = 16; // [byte]
        private uint _uiCodeCrc;
        private int _nCodeLength;
        private int _nNumObjects;

        internal void SetData(uint uiAppCrc, int nAppLength, int nNumObjects)
        {
            _uiCodeCrc = uiAppCrc;
            _nCodeLength = nAppLength;
            _nNumObjects = nNumObjects;
        }

        // Generate the code header.
        internal byte[] GenerateCodeHeader()
        {
            System.IO.MemoryStream msCodeStream = new System.IO.MemoryStream();
            System.IO.BinaryWriter binWriter = new System.IO.BinaryWriter(msCodeStream);

            binWriter.Write(HEADER_SIZE);    // [dword] size of codeblock with header
            binWriter.Write(_uiCodeCrc);     // [dword] CRC of the exec code block
            binWriter.Write(_nCodeLength);   // [dword] size of exec code block
            binWriter.Write(_nNumObjects);   // [dword] number of safety relevant objects
            binWriter.Flush();
            // Taken after Flush, so all 16 bytes are in the stream.
            byte[] abyData = msCodeStream.ToArray();
            binWriter.Close();

            return abyData;
        }
    } // SExecutionKey

    // This static class checks objects that are handed in from outside the checker.
    [ConditionalActivateMessagesAttribute("AP.Safety")] // SAFETY CONDITIONAL ACTIVATION
    internal static class ExternalObjectsHandling
    {
        private static readonly Guid TYPEGUID_CRCCALC = new Guid("{20A6DD3D-FC94-471f-829D-DC1210906ACB}");

        private static bool MyIsInstanceOf(object o, Guid g)
        {
            // A null object throws NullReferenceException here.
            Type t = o.GetType();
            // Inherited attributes are not considered, so a subclass of a matching type does not
            // match unless it carries the attribute itself.
            object[] attrs = t.GetCustomAttributes(typeof(TypeGuidAttribute), false);
            if (attrs.Length == 0)
            {
                return false;
            }
            else
            {
                // Only the first attribute is compared.
                TypeGuidAttribute tga = attrs[0] as TypeGuidAttribute;
                return (tga != null) && object.Equals(tga.Guid, g);
            }
        }

        // This verifies that the external CRC calculator carries the expected type GUID.
        internal static bool IsYellowCrcCalculator(ISafetyCrcCalculator crcCalculator)
        {
            bool bMatch = MyIsInstanceOf(crcCalculator, TYPEGUID_CRCCALC);
            return bMatch;
        }
    } // ExternalObjectsHandling

} // PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal
