using System.Reflection;

namespace EthercatTests
{
    /// <summary>The description files (ESI) the tests write, and access to the private controls of the pages.</summary>
    public static class Esi
    {
        public const string ProductCode = "#x07D43052";
        public const string Revision = "#x00110000";

        /// <summary>
        /// A digital slave of vendor 2: mailbox and process data sync managers, FMMUs for outputs, inputs and the mailbox state,
        /// an assigned RX PDO of 12 bits (1 + 11), an unassigned RX PDO, an assigned TX PDO of 8 bits, a dictionary (device type
        /// with default data, a writable setting, the RX PDO's mapping object), CoE with SDO info, one DC mode, ADO 16#0134.
        /// </summary>
        public const string DigitalSlave = @"<?xml version=""1.0"" encoding=""utf-8""?>
<EtherCATInfo>
  <Vendor><Id>#x00000002</Id><Name LcId=""1033"">Test Vendor</Name></Vendor>
  <Descriptions>
    <Devices>
      <Device Physics=""YY"">
        <Type ProductCode=""" + ProductCode + @""" RevisionNo=""" + Revision + @""">TD2004</Type>
        <Name LcId=""1033"">TD2004 4 outputs</Name>
        <Profile>
          <ProfileNo>5001</ProfileNo>
          <Dictionary>
            <DataTypes>
              <DataType><Name>UDINT</Name><BitSize>32</BitSize></DataType>
              <DataType><Name>UINT</Name><BitSize>16</BitSize></DataType>
              <DataType>
                <Name>DT1600</Name><BitSize>48</BitSize>
                <SubItem><SubIdx>0</SubIdx><Name>SubIndex 000</Name><Type>USINT</Type><BitSize>8</BitSize><BitOffs>0</BitOffs><Flags><Access>ro</Access></Flags></SubItem>
                <SubItem><SubIdx>1</SubIdx><Name>Output mapping</Name><Type>UDINT</Type><BitSize>32</BitSize><BitOffs>16</BitOffs><Flags><Access>ro</Access></Flags></SubItem>
              </DataType>
            </DataTypes>
            <Objects>
              <Object><Index>#x1000</Index><Name>Device type</Name><Type>UDINT</Type><BitSize>32</BitSize><Info><DefaultData>89130000</DefaultData></Info><Flags><Access>ro</Access></Flags></Object>
              <Object><Index>#x8000</Index><Name>Output filter</Name><Type>UINT</Type><BitSize>16</BitSize><Info><DefaultValue>#x0010</DefaultValue><MinValue>0</MinValue><MaxValue>100</MaxValue></Info><Flags><Access>rw</Access></Flags></Object>
              <Object><Index>#x1600</Index><Name>Outputs</Name><Type>DT1600</Type><BitSize>48</BitSize><Flags><Access>ro</Access></Flags></Object>
            </Objects>
          </Dictionary>
        </Profile>
        <Fmmu>Outputs</Fmmu>
        <Fmmu>Inputs</Fmmu>
        <Fmmu>MBoxState</Fmmu>
        <Sm DefaultSize=""128"" StartAddress=""#x1000"" ControlByte=""#x26"" Enable=""1"">MBoxOut</Sm>
        <Sm DefaultSize=""128"" StartAddress=""#x1080"" ControlByte=""#x22"" Enable=""1"">MBoxIn</Sm>
        <Sm StartAddress=""#x1100"" ControlByte=""#x64"" Enable=""1"">Outputs</Sm>
        <Sm StartAddress=""#x1180"" ControlByte=""#x20"" Enable=""1"">Inputs</Sm>
        <RxPdo Fixed=""1"" Sm=""2"">
          <Index>#x1600</Index><Name>Channel 1</Name>
          <Entry><Index>#x7000</Index><SubIndex>1</SubIndex><BitLen>1</BitLen><Name>Output</Name><DataType>BOOL</DataType></Entry>
          <Entry><Index>#x7010</Index><SubIndex>1</SubIndex><BitLen>11</BitLen><Name>Level</Name><DataType>UINT</DataType></Entry>
        </RxPdo>
        <RxPdo>
          <Index>#x1601</Index><Name>Channel 2</Name>
          <Entry><Index>#x7020</Index><SubIndex>1</SubIndex><BitLen>16</BitLen><Name>Level 2</Name><DataType>UINT</DataType></Entry>
        </RxPdo>
        <TxPdo Sm=""3"">
          <Index>#x1A00</Index><Name>Status</Name>
          <Entry><Index>#x6000</Index><SubIndex>1</SubIndex><BitLen>8</BitLen><Name>State</Name><DataType>USINT</DataType></Entry>
        </TxPdo>
        <Mailbox><CoE SdoInfo=""true"" /></Mailbox>
        <Dc>
          <OpMode>
            <Name>DcSync</Name><Desc>DC synchronous</Desc><AssignActivate>#x300</AssignActivate>
            <CycleTimeSync0 Factor=""2"">0</CycleTimeSync0><ShiftTimeSync0>0</ShiftTimeSync0>
          </OpMode>
        </Dc>
        <Info><IdentificationAdo>#x0134</IdentificationAdo></Info>
      </Device>
    </Devices>
  </Descriptions>
</EtherCATInfo>";

        /// <summary>The value of a private field of the object (a page's control).</summary>
        public static T Field<T>(object obj, string stName)
        {
            return (T)obj.GetType().GetField(stName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(obj);
        }

        /// <summary>Calls a private method of the object.</summary>
        public static object Call(object obj, string stName, params object[] args)
        {
            return obj.GetType().GetMethod(stName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Static).Invoke(obj, args);
        }
    }
}
