/*
 * Turns one XML port element into a Port. Its attributes give the name, the numeric Id, the scan
 * table size and three enable flags, and each child element becomes a PortItem. The child whose
 * element name equals "Item-" plus DefItemNum is also built a second time as the default item. The
 * Has… methods then search the item list by interface type.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.DDF.Parser
{
    public class Port
    {
        private Int32 id;
        private int scanTableQuan;
        private String name;
        private string defItemNum;
        private bool isQIPProtEnb;
        private bool isForwardEnb;
        private bool isPortScanEnb;
        private PortItem defPortItem;


        public Int32 Id
        {
            get { return id; }
        }

        public string Name
        {
            get { return name; }
        }

        public PortItem DefaultPortItem
        {
            get { return defPortItem; }
        }
        public bool IsQIPProtocolEnable
        {
            get { return isQIPProtEnb; }
        }

        public bool IsForwardEnable
        {
            get { return isForwardEnb; }
        }

        public bool IsPortScanEnable
        {
            get { return isPortScanEnb; }
        }

        public int ScanTableQuan
        {
            get { return scanTableQuan; }
        }

        private List<PortItem> items = new List<PortItem>();
        public List<PortItem> PortItems
        {
            get { return items; }
        }

        public Port(System.Xml.Linq.XElement PortNode)
        {
            try
            {
                name = PortNode.Attribute("Name")?.Value;

                // TryParse sets the out field to 0 on failure, so a missing or bad Id or
                // ScanTableQuan reads as 0.
                Int32.TryParse(PortNode?.Attribute("Id")?.Value, out id);
                Int32.TryParse(PortNode?.Attribute("ScanTableQuan")?.Value, out scanTableQuan);

                int cnt;
                // Flags are integers: "1" or any non-zero value gives true and "0" gives false.
                // Missing or non-numeric text leaves the flag false.
                if (Int32.TryParse(PortNode?.Attribute("IsQIPProtEnb")?.Value, out cnt))
                    isQIPProtEnb = Convert.ToBoolean(cnt);

                if (Int32.TryParse(PortNode?.Attribute("IsFwdEnb")?.Value, out cnt))
                    isForwardEnb = Convert.ToBoolean(cnt);

                if (Int32.TryParse(PortNode?.Attribute("IsPortScanEnb")?.Value, out cnt))
                    isPortScanEnb = Convert.ToBoolean(cnt);

                // For DefItemNum="2" the default item is the child element named Item-2.
                defItemNum = "Item-" + PortNode.Attribute("DefItemNum")?.Value;

                foreach (var port in PortNode.Elements())
                {
                    var portItem = new PortItem(port);
                    items.Add(portItem);

                    if (port.Name == defItemNum)
                    {
                        // A fresh PortItem is built here, so DefaultPortItem has the same content
                        // as its entry in PortItems but is a different object. It stays null when
                        // no child name matches.
                        defPortItem = new PortItem(port);
                    }
                }
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Including RS232, RS485, and RS422
        /// </summary>
        public bool HasSerialPortItem()
        {
            // Any one of the three serial interfaces is enough. Items whose interface did not
            // parse hold null and never match.
            if (this.PortItems.Exists(item => item.Interface.Equals(InterfaceType.Rs232)))
                return true;
            if (this.PortItems.Exists(item => item.Interface.Equals(InterfaceType.Rs485)))
                return true;
            if (this.PortItems.Exists(item => item.Interface.Equals(InterfaceType.Rs422)))
                return true;
            return false;
        }
        public bool HasEthernetPortItem()
        {
            if (this.PortItems.Exists(item => item.Interface.Equals(InterfaceType.Ethernet)))
                return true;
            return false;
        }
        public bool HasUsbPortItem()
        {
            if (this.PortItems.Exists(item => item.Interface.Equals(InterfaceType.Usb)))
                return true;
            return false;
        }
    }
}
