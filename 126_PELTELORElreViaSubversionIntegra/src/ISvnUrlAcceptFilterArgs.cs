/*
 * Gives a URL filter the candidate URL and revision; the filter accepts, optionally with a
 * description, or denies with a reason.
 */
using System;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface ISvnUrlAcceptFilterArgs
    {
        Uri Url { get; }

        ISvnRevision Revision { get; }

        void Accept();

        void Accept(string stDescription);

        void Deny(string stReason);
    }
}
