namespace PelreLin.DranoVel.Configuration.CommonModel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using PelreLin.DranoVel.Product.DDF.Parser;
    using PelreLin.FenlaRex.Devices;
    using PelreLin.FenlaRex.Devices.Interface;

    /// <summary>
    /// Class for storing the properties of the network setting
    /// </summary>
    public class NetworkInfo
    {
        /// <summary>
        /// Gets or sets the interface type
        /// </summary>
        public InterfaceType   InterfaceType    { get; set; }

        /// <summary>
        /// Gets or sets the type of the Fieldbus of Communication interface
        /// </summary>
        public FBusType        FieldbusType     { get; set; }

        /// <summary>
        /// Gets or sets the station information
        /// </summary>
        public string   StationInfo             { get; set; }

        /// <summary>
        /// Gets or sets the IP address
        /// </summary>
        public string   IPAddress               { get; set; }

        /// <summary>
        /// Gets or sets the the station sub-information
        /// </summary>
        public string   StationSubInfo          { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether it is master
        /// </summary>
        public bool     IsMaster                { get; set; }
    }

    /// <summary>
    /// Class for Maintaining a list of NetworkInfo 
    /// </summary>
    public class NetworkInfoCollection : IEnumerable<NetworkInfo>, IDisposable
    {
        /// <summary>
        /// Guards Dispose so the clearing runs only once; later calls do nothing.
        /// </summary>
        private bool disposedValue; // To detect redundant calls
        /// <summary>
        /// Set to null on Dispose, which leaves the collection unusable afterwards.
        /// </summary>
        private List<NetworkInfo> networkInfos = new(); // List for storing the NetworkInfo

        /// <inheritdoc/>
        public IEnumerator<NetworkInfo> GetEnumerator()
        {
            IEnumerator<NetworkInfo>? collection = null;

            if (networkInfos != null)
            {
                collection = networkInfos.GetEnumerator();
            }

            // After Dispose the list is null, so this returns null despite the non-null
            // annotation; a foreach over a disposed collection fails with a NullReferenceException
            // rather than yielding nothing.
            return collection!;
        }

        /// <inheritdoc/>
        IEnumerator IEnumerable.GetEnumerator()
        {
            // Unlike the generic overload there is no null check, so after Dispose this throws
            // NullReferenceException directly.
            return networkInfos.GetEnumerator();
        }

        /// <summary>
        /// Add a NetworkInfo to the collection
        /// </summary>
        /// <param name="networkInfo">NetworkInfo to add</param>
        public void Add(NetworkInfo networkInfo)
        {
            // After Dispose the list is null and this throws NullReferenceException; duplicates
            // and null entries are accepted without checks.
            networkInfos.Add(networkInfo);
        }

        /// <inheritdoc/>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Set the reference of the members to null
                    networkInfos?.ForEach(nwInfo =>
                    {
                        // Clearing the strings affects the NetworkInfo objects themselves, so any
                        // caller still holding an entry sees null values afterwards.
                        nwInfo.IPAddress = null!;
                        nwInfo.StationInfo = null!;
                        nwInfo.StationSubInfo = null!;
                    });

                    // Clear the List
                    networkInfos?.Clear();

                    // Reference for container must remain null.
                    networkInfos = null!;
                }

                // Set even when disposing is false, so a later call never clears the entries.
                disposedValue = true;
            }
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            // Calls disposing method with true, which disposes the managed resources only.
            Dispose(true);

            // No finalization is needed after disposing
            GC.SuppressFinalize(this);
        }
    }
}
