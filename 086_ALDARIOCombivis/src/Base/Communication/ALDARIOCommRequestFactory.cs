/*
 * Builds read and write requests as ALDARIOCommRequest objects. CreateReadRequest and
 * CreateWriteRequest fill every addressing field from their arguments. The six shorthand methods
 * pass fixed values for the kind of access: service 14 with a sub-index for CANopen, service 1
 * with an indirect set and set code 0, or service 0 with a direct set code.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace ALDARIO.Combivis.Base.Communication
{
    /// <summary>
    /// Factory for <see cref="IKEBCommRequest"/> instances.
    /// </summary>
    [TypeGuidAttribute("{D9236035-CF9C-40B7-804A-744AE7AECA90}")]
    public class ALDARIOCommRequestFactory : IKEBCommRequestFactory2
    {
        /// <inheritdoc />
        public IKEBCommRequest Create()
        {
            // Every builder method starts from this object and then sets its fields on it.
            IKEBCommRequest result = new ALDARIOCommRequest();
            return result;
        }

        /// <inheritdoc />
        public IKEBCommRequest CreateReadRequest(ushort deviceReference,
                                                 ushort address,
                                                 bool indirectSet,
                                                 byte setCodeOrSubIndex,
                                                 int service)
        {
            // The cast only holds as long as Create keeps returning ALDARIOCommRequest.
            ALDARIOCommRequest result = (ALDARIOCommRequest)Create();

            // Read requests leave ParameterValue unset; only the write builder assigns it.
            result.Type = TransactionType.Read;

            result.DeviceReference = deviceReference;
            result.ParameterAddress = address;
            result.IndirectSet = indirectSet;
            result.SetCodeOrSubIndex = setCodeOrSubIndex;
            // Service selects the kind of access; the shorthand methods below pass 14, 1 or 0.
            result.Service = service;

            return result;
        }

        /// <inheritdoc />
        public IKEBCommRequest CreateCANopenReadRequest(ushort deviceReference,
                                                        ushort address,
                                                        byte subIndex)
        {
            // CANopen read: service 14, never an indirect set, with the sub-index carried in
            // SetCodeOrSubIndex.
            return CreateReadRequest(deviceReference, address, false, subIndex, 14);
        }

        /// <inheritdoc />
        public IKEBCommRequest CreateIndirectSetReadRequest(ushort deviceReference,
                                                            ushort address)
        {
            // Indirect set read: service 1, IndirectSet true and SetCodeOrSubIndex fixed at 0.
            return CreateReadRequest(deviceReference, address, true, 0, 1);
        }

        /// <inheritdoc />
        public IKEBCommRequest CreateDirectSetReadRequest(ushort deviceReference,
                                                          ushort address,
                                                          byte setCode)
        {
            // Direct set read: service 0, IndirectSet false, with the given set code in
            // SetCodeOrSubIndex.
            return CreateReadRequest(deviceReference, address, false, setCode, 0);
        }

        /// <inheritdoc />
        public IKEBCommRequest CreateWriteRequest(ushort deviceReference,
                                                  ushort address,
                                                  bool indirectSet,
                                                  byte setCodeOrSubIndex,
                                                  int service,
                                                  int value)
        {
            // Same steps as CreateReadRequest plus the value to write; the two builders share no
            // helper, so a new request field has to be set in both.
            ALDARIOCommRequest result = (ALDARIOCommRequest)Create();

            result.Type = TransactionType.Write;

            result.DeviceReference = deviceReference;
            result.ParameterAddress = address;
            result.IndirectSet = indirectSet;
            result.SetCodeOrSubIndex = setCodeOrSubIndex;
            result.Service = service;
            result.ParameterValue = value;

            return result;
        }

        /// <inheritdoc />
        public IKEBCommRequest CreateCANopenWriteRequest(ushort deviceReference,
                                                         ushort address,
                                                         byte subIndex,
                                                         int value)
        {
            // Same service 14 mapping as CreateCANopenReadRequest, with the value added.
            return CreateWriteRequest(deviceReference, address, false, subIndex, 14, value);
        }

        /// <inheritdoc />
        public IKEBCommRequest CreateIndirectSetWriteRequest(ushort deviceReference,
                                                             ushort address,
                                                             int value)
        {
            // Same mapping as CreateIndirectSetReadRequest: service 1, indirect set, set code 0,
            // plus the value.
            return CreateWriteRequest(deviceReference, address, true, 0, 1, value);
        }

        /// <inheritdoc />
        public IKEBCommRequest CreateDirectSetWriteRequest(ushort deviceReference,
                                                           ushort address,
                                                           byte setCode,
                                                           int value)
        {
            // Same mapping as CreateDirectSetReadRequest: service 0 with the given set code, plus
            // the value.
            return CreateWriteRequest(deviceReference, address, false, setCode, 0, value);
        }
    }
}
