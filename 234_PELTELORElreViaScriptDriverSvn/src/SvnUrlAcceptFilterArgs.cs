/*
 * Carries one URL and revision through the URL accept filters and records their verdict. Filters
 * read Url and Revision and call Accept or Deny, and IncludeExternal then reads Accepted and
 * Diagnostics. A new instance starts not accepted with empty diagnostics.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.SubversionIntegration;

namespace PELTELOR.ElreVia.ScriptDriverSvn
{
    internal sealed class SvnUrlAcceptFilterArgs : ISvnUrlAcceptFilterArgs, ISvnUrlAcceptFilterResult
    {
        private readonly Uri _url;
        private readonly ISvnRevision _revision;

        public bool Accepted { get; internal set; }
        /// <summary>
        /// Accept() without a description leaves this unchanged, and null descriptions or reasons
        /// are stored as empty strings.
        /// </summary>
        internal string Diagnostics = string.Empty;

        internal SvnUrlAcceptFilterArgs( Uri url, ISvnRevision revision )
        {
            Debug.Assert( !Accepted );
            Debug.Assert( url != null );
            Debug.Assert( revision != null );
            _url = url;
            _revision = revision;
        }

        public Uri Url
        {
            get { return _url; }
        }

        public ISvnRevision Revision
        {
            get { return _revision; }
        }

        public void Accept()
        {
            Accepted = true;
        }

        public void Accept( string stDescription )
        {
            Diagnostics = stDescription ?? string.Empty;
            Accepted = true;
        }

        /// <summary>
        /// Whichever Accept or Deny call comes last decides the verdict, since each overwrites
        /// Accepted.
        /// </summary>
        public void Deny( string stReason )
        {
            Diagnostics = stReason ?? string.Empty;
            Accepted = false;
        }
    }
}
