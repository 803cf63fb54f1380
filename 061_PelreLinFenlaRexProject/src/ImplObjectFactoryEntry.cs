namespace PelreLin.FenlaRex.Project
{
    using System;
    using PELTELOR.ElreVia.ImplementationObject;

    /// <summary>
    /// Represents an entry of an implementation object factory.
    /// </summary>
    internal class ImplObjectFactoryEntry
    {
        /// <summary>
        /// The factory's GUID
        /// </summary>
        private Guid _factoryGuid;

        /// <summary>
        /// The factory
        /// </summary>
        private IImplementationObjectFactory _factory;

        /// <summary>
        /// Construction.
        /// </summary>
        /// <param name="factoryGuid">The factory's GUID.</param>
        /// <param name="factory">The factory.</param>
        public ImplObjectFactoryEntry(Guid factoryGuid, IImplementationObjectFactory factory)
        {
            // No validation. ToString dereferences the factory, so a null factory makes ToString
            // throw.
            _factoryGuid = factoryGuid;
            _factory = factory;
        }

        #region Public properties

        /// <summary>
        /// Gets the factory's unique ID.
        /// </summary>
        /// <value>The factory's ID.</value>
        public Guid FactoryGuid
        {
            get { return _factoryGuid; }
        }

        /// <summary>
        /// Gets the factory.
        /// </summary>
        /// <value>The factory.</value>
        public IImplementationObjectFactory Factory
        {
            get { return _factory; }
        }

        #endregion


        #region Public methods

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // The list shows the factory's Name. The GUID is what identifies the factory when it
            // is stored.
            return _factory.Name;
        }

        #endregion
    }
}
