/*
 * Gives access to the project's print settings (header, footer, title page, page and printer,
 * document settings) and saves changes into the project's workspace object. Reads go straight to
 * the options, while writes need the handle returned by BeginModification. Begin and End calls
 * nest: the first BeginModification fetches the workspace object for modification, and only the
 * EndModification that brings the depth back to zero stores the options into it and commits.
 * Example: Begin, Begin, End leaves depth 1 and saves nothing; a second End saves.
 */
using System;
using System.Drawing.Printing;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.PrintEngine;
using PELTELOR.ElreVia.WorkspaceObject;

namespace PELTELOR.ElreVia.PrintEngine
{
    class ProjectSpecificPrinterSettings : IProjectSpecificPrinterSettings
    {
        /// <summary>
        /// Type id of the workspace object that holds the serialized options.
        /// </summary>
        private static readonly Guid GUID_WORKSPACEOBJECT = new Guid("{6470A90F-B7CB-43ac-9AE5-94B2338B4573}");

        /// <summary>
        /// Also serves as the modification handle; it is null outside a Begin/End bracket.
        /// </summary>
        IMetaObject _workspaceMetaObject;
        int _modificationDepth = 0;

        #region IProjectSpecificPrinterSettings Members

        public object BeginModification()
        {
            _modificationDepth++;

            // This if block is only entered once, no matter how often this method is called...
            if (_modificationDepth == 1)
            {
                _workspaceMetaObject = APEnvironment.ObjectMgr.GetObjectToModify(
                    APEnvironment.Engine.Projects.PrimaryProject.Handle, GUID_WORKSPACEOBJECT);
            }

            return _workspaceMetaObject;
        }

        public void EndModification(object modificationHandle)
        {
            // A handle that is not the current workspace object is ignored and does not lower the
            // depth. When GetObjectToModify returned null, a null handle does match, and the save
            // below is skipped.
            if (!object.ReferenceEquals(modificationHandle, _workspaceMetaObject))
                return;

            _modificationDepth--;

            // Only when EndModification() is called as many times as BeginModification() was called...
            if (_modificationDepth == 0 && _workspaceMetaObject != null)
            {
                // Saving happens only while the object is still held for modification.
                if (_workspaceMetaObject.IsToModify)
                {
                    // -- save options in workspace
                    using (MemoryStream ms = new MemoryStream())
                    {
                        // Serializes the options under root 0 into memory; MemoryStream.ToArray
                        // still returns the data after Close.
                        APEnvironment.OptionStorage.Save((PELTELOR.ElreVia.Core.Options.OptionRoot)0, ms);
                        ms.Close();
                        ((IWorkspaceObject)_workspaceMetaObject.Object).OptionData = ms.ToArray();
                    }
                    // Commits the changed workspace object back to the project.
                    APEnvironment.ObjectMgr.SetObject(_workspaceMetaObject, true, null);
                }
                // Cleared so a later BeginModification fetches a fresh object and old handles no
                // longer match.
                _workspaceMetaObject = null;
            }
        }

        /// <summary>
        /// Returns a fresh HeaderFooter, the only IHeaderFooter type the Write methods accept.
        /// </summary>
        public IHeaderFooter CreateHeaderFooter()
        {
            return new HeaderFooter();
        }

        public IDocumentSettings CreateDocumentSettings()
        {
            return new DocumentSettings();
        }

        public IHeaderFooter ReadHeaderSettings()
        {
            return OptionsHelper.GetHeader();
        }

        /// <summary>
        /// All Write methods check the handle the same way: null throws ArgumentNullException, and
        /// a handle from another or a finished bracket throws InvalidOperationException. The value
        /// must be the concrete type this class or the Read methods produce; any other
        /// implementation throws ArgumentException. The change reaches the options at once and the
        /// workspace at the closing EndModification.
        /// </summary>
        public void WriteHeaderSettings(IHeaderFooter hf, object modificationHandle)
        {
            if (modificationHandle == null)
                throw new ArgumentNullException("modificationHandle");
            if (!object.ReferenceEquals(modificationHandle, _workspaceMetaObject))
                throw new InvalidOperationException("Missing preceding call to BeginModification.");
            HeaderFooter internalHeaderFooter = hf as HeaderFooter;
            if (internalHeaderFooter == null)
                throw new ArgumentException("Use CreateHeaderFooter() or the corresponding ReadXXX() method in order to create an IHeaderFooter object.");
            OptionsHelper.SetHeader(internalHeaderFooter);
        }

        public IHeaderFooter ReadFooterSettings()
        {
            return OptionsHelper.GetFooter();
        }

        public void WriteFooterSettings(IHeaderFooter hf, object modificationHandle)
        {
            if (modificationHandle == null)
                throw new ArgumentNullException("modificationHandle");
            if (!object.ReferenceEquals(modificationHandle, _workspaceMetaObject))
                throw new InvalidOperationException("Missing preceding call to BeginModification.");
            HeaderFooter internalHeaderFooter = hf as HeaderFooter;
            if (internalHeaderFooter == null)
                throw new ArgumentException("Use CreateHeaderFooter() or the corresponding ReadXXX() method in order to create an IHeaderFooter object.");
            OptionsHelper.SetFooter(internalHeaderFooter);
        }

        public IHeaderFooter ReadTitlePageSettings()
        {
            return OptionsHelper.GetTitlePage();
        }

        public void WriteTitlePageSettings(IHeaderFooter hf, object modificationHandle)
        {
            if (modificationHandle == null)
                throw new ArgumentNullException("modificationHandle");
            if (!object.ReferenceEquals(modificationHandle, _workspaceMetaObject))
                throw new InvalidOperationException("Missing preceding call to BeginModification.");
            HeaderFooter internalHeaderFooter = hf as HeaderFooter;
            if (internalHeaderFooter == null)
                throw new ArgumentException("Use CreateHeaderFooter() or the corresponding ReadXXX() method in order to create an IHeaderFooter object.");
            OptionsHelper.SetTitlePage(internalHeaderFooter);
        }

        public void GetPageAndPrinterSettings(out PageSettings pageSettings, out PrinterSettings printerSettings)
        {
            OptionsHelper.GetPageAndPrinterSettings(out pageSettings, out printerSettings);
        }

        /// <summary>
        /// Once the handle matches, page and printer settings are passed on without further checks.
        /// </summary>
        public void SetPageAndPrinterSettings(PageSettings pageSettings, PrinterSettings printerSettings, object modificationHandle)
        {
            if (modificationHandle == null)
                throw new ArgumentNullException("modificationHandle");
            if (!object.ReferenceEquals(modificationHandle, _workspaceMetaObject))
                throw new InvalidOperationException("Missing preceding call to BeginModification.");
            OptionsHelper.SetPageAndPrinterSettings(pageSettings, printerSettings);
        }

        public IDocumentSettings ReadDocumentSettings()
        {
            return OptionsHelper.DocumentSettings;
        }

        public void WriteDocumentSettings(IDocumentSettings ds, object modificationHandle)
        {
            if (modificationHandle == null)
                throw new ArgumentNullException("modificationHandle");
            if (!object.ReferenceEquals(modificationHandle, _workspaceMetaObject))
                throw new InvalidOperationException("Missing preceding call to BeginModification.");
            DocumentSettings internalDocumentSettings = ds as DocumentSettings;
            if (internalDocumentSettings == null)
                throw new ArgumentException("Use CreateDocumentSettings() or ReadDocumentSettings() method in order to create an IHeaderFooter object.");
            OptionsHelper.DocumentSettings = internalDocumentSettings;
        }

        #endregion
    }
}
