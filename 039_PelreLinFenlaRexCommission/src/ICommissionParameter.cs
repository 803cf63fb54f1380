/*
 * Describes one cloneable commission parameter: a string value and data type, connector, id and
 * paths, flags for upload, download, monitoring and device scope, and Load and Save against a
 * target object.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.Commission
{
    public interface ICommissionParameter : ICloneable
    {
        bool Load(IObject targetObj);

        bool Save(IObject targetObj);

        string Name { get; }

        int ConnectorId { get; }

        long ParameId { get; }

        string ComponentPath { get; }

        string OnlineVariablePath { get; }

        bool IsDeviceParameter { get; }

        bool IsMonitorVar { get; }

        string Value { get; set; }

        string DataType { get; }

        string UploadPath { get; }

        bool IsUpload { get; }

        string DownloadPath { get; }

        bool IsDownload { get; }
    }
}
