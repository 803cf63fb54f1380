namespace PelreLin.FenlaRex.ControlLib
{
    using System;

    /// <summary>
    /// <para>Represent the returned network device path.</para>
    /// <para>Example 1:
    /// <para>IP:4 Port:3816</para>
    /// <para>Object Uid: 62.4.0.0 Name: “AX5201” Address: “192.168.1.96” Type "9460_513" Id: "311753345" Version: "1.0.5.5" Gateway: "" IsActive: True Email: ""</para>
    /// <para>Return null</para>
    /// <para>Example 2:</para>
    /// <para>Simulation</para>
    /// <para>Object Uid: 18.0.0.0 Name: “AX5326” Address: "" Type "" Id: "" Version: "" Gateway: "" IsActive: False</para>
    /// <para>Return 18.0.0.0</para>
    /// </summary>
    public interface IOnlineDevicePath
    {
        /// <summary> 
        /// return ObjectedID of current device. 
        /// </summary> 
        /// <remarks> 
        /// Example 1: ObjectedID = "62.4.0.0" 
        /// </remarks> 
        /// <value>ObjectedID</value> 
        string Uid { get; }

        /// <summary> 
        /// return ObjectedName of current device. 
        /// </summary> 
        /// <remarks> 
        /// Example 1: ObjectedName= "AX5201" 
        /// </remarks> 
        /// <value>ObjectedName</value> 
        string Name { get; }

        /// <summary> 
        /// return Address of current device. 
        /// </summary> 
        /// <remarks> 
        /// Example 1: Address = "192.168.1.100" 
        /// </remarks> 
        /// <value>Address</value> 
        string Address { get; }

        /// <summary> 
        /// return Type of current device. 
        /// </summary> 
        /// <remarks> 
        /// Example 1: Type = "9460_513" 
        /// </remarks> 
        /// <value>Type</value> 
        string Type { get; }

        /// <summary> 
        /// return ID of current device. 
        /// </summary> 
        /// <remarks> 
        /// Example 1: ProductNum = "311753345" 
        /// </remarks> 
        /// <value>ID</value> 
        string Id { get; }

        /// <summary> 
        /// return SoftwareVersion of current device. 
        /// </summary> 
        /// <remarks> 
        /// Example 1: SoftwareVersion = "1.0.5.5" 
        /// </remarks> 
        /// <value>SoftwareVersion</value> 
        string Version { get; }

        /// <summary> 
        /// return Gateway of current device. 
        /// </summary> 
        /// <remarks> 
        /// Example 1: Gateway = "" 
        /// </remarks> 
        /// <value>Gateway</value> 
        string Gateway { get; }
    }//public interface IOnlineDevicePath

    /// <summary>
    /// Provide a way for integrator to define more flexible online service, could create a local dialog to save and restore online devices..
    /// </summary>
    public interface ICustomizedOnlineService
    {
        /// <summary>
        /// Get the default online device.
        /// If the devices are in different network, integrator could also decide which one's returned.
        /// Example 1:
        /// Return object should like this:
        /// Object Uid: 62.4.0.0 Name: “AX5201” Address: “192.168.1.96”
        /// </summary>
        /// <returns></returns>
        IOnlineDevicePath GetDefaultOnlineDevice();

        /// <summary>
        /// Open the CoCoSys device picker, and return the selected online device.
        /// </summary>
        /// <returns></returns>
        IOnlineDevicePath BrowseOnlineDevice();

        /// <summary>
        /// Get the specified device by uid.
        /// Example 1: uid = "62.4.0.0", make sure the devices are still connected.
        /// Return object should like this:
        /// Object Uid: 62.4.0.0 Name: “AX5201” Address: “192.168.1.96” Type "9460_513" Id: "311753345" Version: "1.0.5.5"
        /// </summary>
        /// <param name="uid">"62.4.0.0"</param>
        /// <returns>same structure as GetDefaultOnlineDevice()</returns>
        IOnlineDevicePath GetOnlineDevice(string uid);

        /// <summary>
        /// Set online devices from project or not, when switching between projects, this function will be called automatically.
        /// </summary>
        /// <param name="sourceFromProject">Whether the devices are from one project.</param>
        void SetIsFromProject(bool sourceFromProject);

        /// <summary>
        /// Set Owner Window HWND for device picker, if not call this function, HWND=null
        /// </summary>
        /// <param name="ownerHandle">HWND of Owner </param>
        void SetOwnerWindow(IntPtr ownerHandle);
    }//public interface ICustomizedOnlineService
}//namespace PelreLin.FenlaRex.ControlLib
