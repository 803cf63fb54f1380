using System;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
    /// <summary>
    /// Result codes exchanged with the controller protocol, so each numeric value is fixed by the
    /// wire format; renumbering or reordering members changes what the peer sees. Codes are grouped
    /// by high bits: 0x00xx general, 0x01xx network and channel, 0x03xx service, 0x06xx TLS.
    /// </summary>
    public enum ERROR
    {
        Ok = 0x0000,
        Failed = 0x0001,             // allgemeiner Fehler
        Parameter = 0x0002,          // Parameter fehlerhaft
        NotInitialized = 0x0003,     // Komponente nicht initialisiert
        Version = 0x0004,            // inkompatible Versionen
        Timeout = 0x0005,            // Timeout aufgetreten
        NoBuffer = 0x0006,           // nicht genügend Puffer
        /// <summary>
        /// Pending marks a request still being processed rather than a failure, so callers that
        /// treat any nonzero code as an error must check for it separately.
        /// </summary>
        Pending = 0x000A,            // Auftrag wird abgearbeitet
        NumPending = 0x000B,         // ungültige Anzahl gleicher Aufträge
        NetFailed = 0x0100,          // allgemeiner Netzwerkfehler
        NetNotConnected = 0x0101,    // nicht verbunden
        NetMsgSize = 0x0102,         // Meldung zu lang
        NetNoRoute = 0x0103,         // kein Netzwerkweg gefunden
        NetTimeout = 0x0104,         // Zeitüberschreitung des Netzwerkauftrags
        NetPkgInvalid = 0x0105,      // falsches Paket bekommen
        NetProtocolid = 0x0106,   // die Protokoll-Kennung des Datenpaketes war ungültig
        SvcPkgInvalid = 0x0120,   // falsches SVC Paket bekommen (erwartetes/empfangenes SVC-Kommando falsch)
        ClntPkgInvalid = 0x0140,  // falsches CLNT Paket bekommen
        /// <summary>
        /// The 0x018x block and the 0x01ax block below hold the same kinds of channel error under
        /// CHS and CHC names; they differ only in the second hex digit, 8 versus A, for example a
        /// timeout is 0x0182 in one and 0x01a2 in the other.
        /// </summary>
        CHSChInvalid = 0x0181,    // Kanal wurde als ungültig erkannt
        CHSTimeout = 0x0182,      // Zeitüberschreitung
        CHSProtocol = 0x0183,     // das Datenpaket hat die falsche Protokoll-Kennung (TV_PROTOCOLID)
        CHSChecksum = 0x0184,     // falsche Checksumme im Datenpaket
        CHSModeHost = 0x0185,     // Das Programm war im falschen Modus (Host) beim Erstellen des Kanals
        CHSModePeer = 0x0186,     // Das Programm war im falschen Modus (Peer) beim Erstellen des Kanals
        CHSNumChannels = 0x0187,  // Maximale Anzahl der Verbindungen überschritten (Gegenseite mit zuwenig Kanälen)
        CHSClosed = 0x0188, // Verbindung wurde getrennt vom Partner
        CHSMessageSize = 0x0189, // Datenpaket zu groß
        CHSReqNotHandled = 0x018A, // Aufruf wurde schon beantwortet von einem anderen Kanal
        /// <summary>
        /// 0x0190 sits outside the 0x0181–0x018A run, so a range check over that run does not
        /// include it.
        /// </summary>
        CHSNotServer = 0x0190, // es wurde versucht mehr Kanäle zu erzeugen, als noch passive Verbindungen bestehen
        CHCChInvalid = 0x01a1,    // Kanal wurde als ungültig erkannt
        CHCTimeout = 0x01a2,      // Zeitüberschreitung
        CHCProtocol = 0x01a3,     // das Datenpaket hat die falsche Protokoll-Kennung (TV_PROTOCOLID)
        CHCChecksum = 0x01a4,     // falsche Checksumme im Datenpaket
        CHCModeHost = 0x01a5,     // Das Programm war im falschen Modus (Host) beim Erstellen des Kanals
        CHCModePeer = 0x01a6,     // Das Programm war im falschen Modus (Peer) beim Erstellen des Kanals
        CHCNumChannels = 0x01a7,  // Maximale Anzahl der Verbindungen überschritten (Gegenseite mit zuwenig Kanälen)
        CHCClosed = 0x01a8, // Verbindung wurde getrennt vom Partner
        CHCMessagesize = 0x01a9, // Datenpaket zu groß
        CHCNoChBuffer = 0x01aa, // Kein message Puffer mehr frei
        /// <summary>
        /// Gateway request errors occupy 0x01C0–0x01C8, after the channel blocks and before the
        /// service code 0x0300.
        /// </summary>
        GWInvalidPkg = 0x01C0,      // ungültige Meldung
        GWProtocol = 0x01C1,     // Kommando nicht bekannt
        GWVersion = 0x01C2,      // ungültige Versionsnummer
        GWNoAuthmodule = 0x01C3, // Authorisierungsmodul wurde nicht gefunden
        GWUnknownCmd = 0x01C4, // unbekanntes Kommando
        GWReqCanceled = 0x01C5, // Auftrag wurde abgebrochen
        GWReqUnknown = 0x01C6, // Auftrag ist unbekannt (ungültige ID)
        GWCancelFailed = 0x01C7, // Auftrag konnte nicht abgebrochen werden
        GWInvalidConn = 0x01C8, // ungültige Verbindungskennung angegeben
        L7TagMissing = 0x0300, // Dienst kann ein verfügbares Gerät nicht erfolgreich lesen
        /// <summary>
        /// TLS codes use 0x060x for setup, 0x061x for I/O and 0x062x for certificate checks.
        /// </summary>
        TLS_INTERNAL = 0x0600,  // internal TLS error
        TLS_RAND_NOT_INIT = 0x0601,  // uninitialized TLS PRNG
        TLS_IO_CONNECTION_CLOSED = 0x0610,  // TLS said, connection was closed
        TLS_IO_RETRY = 0x0611,  // TLS whishes to retry this request
        TLS_IO_SYSTEM = 0x0612,  // systemerror
        TLS_CERT_INVALID = 0x0620,  // the dercoded tbs cert is no valid cert
        TLS_CERT_SELFSIGNED = 0x0621,  // the trust anchor (root ca) is a self-signed root ca
        TLS_CERT_EXPIRED = 0x0622,  // the certificate is expired
    }
}
