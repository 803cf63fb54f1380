using System;


namespace PELTELOR.ElreVia.NWLObject
{
    ///<summary>
    /// Die Klasse NWLElementPosition stellt konstanten Schlüssel für das eindeutige identifizieren eines Elementes in einem Netzwerk oder einer
    /// Netzwerküberschrift bzw. Netzwerklabel zur verfügung.
    /// In 44 Bit des Int64-Wertes wird die Kennung des Elementes abgelegt, in 4 Bit die spezifische Element Position.
    /// </summary>
    internal abstract class NWLElementPosition
    {


        ///<summary>Netzwerkelement: Graph</summary>
        public const Int64 Text = 0x0000000000000000;
        ///<summary>Netzwerkelement: Boxeingang</summary>
        public const Int64 BoxInConnector = 0x0000100000000000;
        ///<summary>Netzwerkelement: Boxausgang</summary>
        public const Int64 BoxOutConnector = 0x0000200000000000;
        ///<summary>Netzwerkelement: Operandeneingang</summary>
        public const Int64 OperandInConnector = 0x0000300000000000;
        ///<summary>Netzwerkelement: Operandenausgang</summary>
        public const Int64 OperandOutConnector = 0x0000400000000000;
        ///<summary>Netzwerkelement: AND- oder OR-Verbindungslinie nach links </summary>
        public const Int64 MainConnector = 0x0000500000000000;
        ///<summary>Netzwerkelement: Box</summary>
        public const Int64 Box = 0x0000600000000000;
        ///<summary>Netzwerkelement: Kommentar</summary>
        public const Int64 Comment = 0x0000700000000000;
        ///<summary>Netzwerkelement: Symbolkommentar auf Adresse</summary>
        public const Int64 SymbolComment = 0x0000800000000000;
        ///<summary>Netzwerkelement: Adresse </summary>
        public const Int64 Address = 0x0000900000000000;
        ///<summary>Netzwerkelement: Beobachtungspunkt </summary>
        public const Int64 Monitoring = 0x0000A00000000000;
        ///<summary>Netzwerkelement: Unterschaltung</summary>
        public const Int64 SubNetwork = 0x0000B00000000000;
        ///<summary>Netzwerkelement: EN/ENO-Zuweisung</summary>
        public const Int64 EnEnoAssignment = 0x0000C00000000000;
        ///<summary>Netzwerkelement: Eingangsoperand einer SFC-Aktion</summary>
        public const Int64 OperandIn = 0x0000D00000000000;
        ///<summary>Netzwerkelement: Ausgangsoperand einer SFC-Aktion</summary>
        public const Int64 OperandOut = 0x0000E00000000000;
        ///<summary>Netzwerkelement: EN/ENO</summary>
        public const Int64 EnEno = 0x0000F00000000000;

        ///<summary>Netzwerkteil: Netzwerk</summary>
        public const Int64 Network = 0x0000000000000000;
        ///<summary>Netzwerkteil: Überschrift</summary>
        public const Int64 NetworkTitle = 0x0000100000000000;
        ///<summary>Netzwerkteil: Label</summary>
        public const Int64 NetworkLabel = 0x0000200000000000;

        /// <summary>
        /// Kombiniere 44 Bit Element-Identifikation mit 4 Bit Element-Posistion.
        /// </summary>
        /// <param name="idItem">44 Bit Element-Identifikation</param>
        /// <param name="positionType">4 Bit Element-Posistion</param>
        /// <returns>kombinierter Id-Wert zur Identifikation von Netzwerkelementen bzw. Netzwerkteilen</returns>
        public static Int64 Combine(Int64 idItem, Int64 positionType)
        {
            // Only valid when idItem fits into the low 44 bits; higher bits would run into the
            // position nibble.
            return idItem | positionType;
        }

        /// <summary>
        /// Gebe die Element-Identifikation, bzw. die Posisitots-Kennung 
        /// </summary>
        public static void Split(Int64 idCombined, out Int64 idElement, out Int64 positionType)
        {
            // Low 44 bits (mask 0xFFF_FFFF_FFFF) hold the element id; bits 44 to 47 hold the
            // position type, taken with the EnEno mask 0xF000_0000_0000.
            idElement = idCombined & 0x00000FFFFFFFFFFF;
            positionType = idCombined & EnEno;
        }

        /// <summary>
        /// Gebe die Element-Identifikation
        /// </summary>
        public static Int64 GetItemId(Int64 idCombined)
        {
            return idCombined & 0x00000FFFFFFFFFFF;
        }

        /// <summary>
        /// Gebe die Posisitots-Kennung 
        /// </summary>
        public static Int64 GetPositionType(Int64 idCombined)
        {
            return idCombined & EnEno;
        }



    }
}
