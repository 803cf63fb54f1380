/*
 * Implements the value types for module parameters and I/O mappings: a parameter literal, a
 * mapping from a declaration id to a connection, and four connection kinds. Each connection
 * reports its kind, a display string and a serialized form. Channel, expression and direct
 * connections also have a static Parse that rebuilds the object from text in the serialized form,
 * while the void connection serializes to an empty string.
 */
using System;

using PELTELOR.ElreVia.ApplicationComposer;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ScriptDriverApplicationComposer
{
    internal class ParamValue : IParamValue
    {
        private string m_stDeclId;
        private string m_stLiteral;

        public ParamValue(string stDeclId, string stLiteral)
        {
            m_stDeclId = stDeclId;
            m_stLiteral = stLiteral;
        }

        public string DeclId
        {
            get { return m_stDeclId; }
        }

        public string Value
        {
            get { return m_stLiteral; }
        }
    }

    /// <summary>
    /// Pairs an I/O declaration id with its connection, both stored as given without any checks.
    /// </summary>
    internal class IoMapping : IIoMapping
    {
        private string m_stDeclId;
        private IIoConnection m_target;

        public IoMapping(string stDeclId, IIoConnection target)
        {
            m_stDeclId = stDeclId;
            m_target = target;
        }

        public string DeclId
        {
            get { return m_stDeclId; }
        }

        public IIoConnection Connection
        {
            get { return m_target; }
        }
    }

    internal class IoVoidConnection : IIoVoidConnection
    {
        public EIoConnectionType ConnectionType
        {
            get { return EIoConnectionType.Void; }
        }

        public string Display()
        {
            return ScriptStrings.MI_IoVoid_Display;
        }

        public string Serialize()
        {
            // Void carries no data, so its serialized form is empty and this class has no Parse
            // method.
            return "";
        }
    }

    /// <summary>
    /// Wraps a parameter locator, and the locator properties read through to it on each access, so
    /// a null locator makes them throw.
    /// </summary>
    internal class IoChannel : IIoChannel
    {
        private ParamLoc m_loc;

        public IoChannel(ParamLoc loc)
        {
            m_loc = loc;
        }

        public ParamLoc Locator
        {
            get { return m_loc; }
        }

        public String DevicePath
        {
            get { return m_loc.DevicePath.ToString(); }
        }

        public int? ConnectorId
        {
            get { return m_loc.ConnectorId; }
        }


        public uint ParamId
        {
            get { return m_loc.ParameterId; }
        }

        public String SubElemIdPath
        {
            get { return m_loc.SubElemPath.ToString(); }
        }

        public String VisibleElemPath
        {
            get { return m_loc.VisibleParamName; }
        }

        public EIoConnectionType ConnectionType
        {
            get
            {
                return EIoConnectionType.Channel;
            }
        }

        public string Display()
        {
            // Display is the device path, a dot and the visible parameter name, which differs from
            // the serialized form; only Serialize output fits Parse.
            return DevicePath + "." + VisibleElemPath;
        }

        public string Serialize()
        {
            return m_loc.ToString();
        }

        /// <summary>
        /// Rebuilds a channel from text in the form Serialize produces, leaving the format to
        /// ParamLoc.Parse.
        /// </summary>
        public static IoChannel Parse(string stValue)
        {
            return new IoChannel(ParamLoc.Parse(stValue));
        }
    }

    internal class IoExpression : IIoExpression
    {
        private string m_stExpr;

        public IoExpression(string stExpr)
        {
            m_stExpr = stExpr;
        }

        public EIoConnectionType ConnectionType
        {
            get { return EIoConnectionType.Expression; }
        }

        public string Display()
        {
            return Serialize();
        }

        public string Serialize()
        {
            return m_stExpr;
        }

        public static IoExpression Parse(string stValue)
        {
            // Any text is accepted as an expression; nothing is validated here.
            return new IoExpression(stValue);
        }
    }

    internal class IoDirectConnection : IIoDirectConnection
    {
        private DPath m_pathOtherInstance;
        private string m_stOtherIoId;

        public IoDirectConnection(DPath pathOtherInstance, string stOtherIoId)
        {
            m_pathOtherInstance = pathOtherInstance;
            m_stOtherIoId = stOtherIoId;
        }

        public EIoConnectionType ConnectionType
        {
            get { return EIoConnectionType.Direct; }
        }

        public string Display()
        {
            return Serialize();
        }

        public string Serialize()
        {
            // The instance path is joined with '/', followed by ':' and the I/O id, so path
            // segments A and B with id Out give "A/B:Out".
            return OtherInstancePath + ":" + OtherIoId;
        }

        public string OtherInstancePath
        {
            get { return m_pathOtherInstance.ToString("/"); }
        }

        public string OtherIoId
        {
            get { return m_stOtherIoId; }
        }

        public static IoDirectConnection Parse(string stValue)
        {
            // Exactly one ':' is required: "A/B:Out" splits into "A/B" and "Out", while a path or
            // id that contains ':' gives more than two parts and throws FormatException.
            string[] asPart = stValue.Split(':');
            if (asPart.Length != 2) { throw new FormatException("Invalid IoDirectConnection"); }
            return new IoDirectConnection(new DPath(asPart[0], '/'), asPart[1]);
        }
    }
}
