// Stand-in of the host (IDE core) type WebvisuFileProvider: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The web visualization files of the applications. The stand-in host generates no web visualization code, so an
    /// application's information holds no generated files: only its main page, made for the arguments asked with.
    /// </summary>
    [TypeGuid("{5B1E7C3A-9D24-4F68-8A0E-2C7F41D9B653}")]
    [SystemInterface("PELTELOR.ElreVia.VisualObject.IWebvisuFileProvider")]
    public class WebvisuFileProvider : IWebvisuFileProvider
    {
        readonly Dictionary<Guid, ApplicationInformation> _applications = new Dictionary<Guid, ApplicationInformation>();

        public void AssureInformationAvailable(Guid applicationGuid)
        {
            if (applicationGuid == Guid.Empty)
                throw new ArgumentException("No application given.", "applicationGuid");
            lock (_applications)
            {
                if (!_applications.ContainsKey(applicationGuid))
                    _applications.Add(applicationGuid, new ApplicationInformation());
            }
        }

        /// <summary>The files of the application; it must have been made available first.</summary>
        public IWebvisuFileApplicationInformation GetInformation(Guid applicationGuid)
        {
            lock (_applications)
            {
                ApplicationInformation information;
                if (_applications.TryGetValue(applicationGuid, out information))
                    return information;
            }
            throw new InvalidOperationException(string.Format("The web visualization files of application {0} were not gathered.", applicationGuid.ToString("B")));
        }

        sealed class ApplicationInformation : IWebvisuFileApplicationInformation
        {
            public IWebvisuFile GetWebvisuMainHtmFile(IWebvisuMainHtmArguments2 args)
            {
                if (args == null)
                    throw new ArgumentNullException("args");
                string stSize = args.ScaleToDisplay ? "width:100%;height:100%" : string.Format("width:{0}px;height:{1}px", args.Width, args.Height);
                string stPage = string.Format(
                    "<!DOCTYPE html>\n<html>\n<head><meta charset=\"utf-8\"><title>{0}</title></head>\n<body style=\"margin:0\">\n<div id=\"visu\" style=\"{1};overflow:{2}\"></div>\n</body>\n</html>\n",
                    WebUtility.HtmlEncode(args.FileName), stSize, args.Clip ? "hidden" : "visible");
                return new WebvisuFile(args.FileName, Encoding.UTF8.GetBytes(stPage));
            }

            /// <summary>No generated files: null for every name.</summary>
            public IWebvisuFile GetWebvisuFile(string fileName)
            {
                return null;
            }
        }

        sealed class WebvisuFile : IWebvisuFile
        {
            readonly byte[] _content;

            internal WebvisuFile(string fileName, byte[] content)
            {
                FileName = fileName;
                _content = content;
            }

            public string FileName { get; }

            public object GetContent()
            {
                return Task.FromResult<Stream>(new MemoryStream(_content, false));
            }
        }
    }
}
