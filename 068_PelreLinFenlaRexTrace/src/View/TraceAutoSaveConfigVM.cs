/*
 * Edits the auto-save settings of one trace, identified by a GUID. On first use it loads a
 * detached copy of the stored config object, mirrors its values into private backing fields, and
 * pushes every setter change into that copy before raising ValueChanged. The PropertyValidate
 * methods check the path, the per-file limit and the free-size limit only while auto-save is on.
 * Which per-file limit is checked follows IsSamperPerFile. SaveConfig fetches the stored object
 * again and copies the working copy's values into it through the SetObject callback.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.Devices.Interface;
using PelreLin.FenlaRex.Trace.Itf;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.Trace.View
{
    public class TraceAutoSaveConfigVM : ValidatableViewModelBase
    {
        /// <summary>
        /// Working copy of the config. It stays null until DIATraceConfigObject is first read, and
        /// stays null if the lookup finds nothing, in which case every later read repeats the
        /// lookup.
        /// </summary>
        private IAutoSaveTraceConfigObject _autoSaveTraceConfigObject;
        private bool _isAutoSave;
        private string _outputPath;
        private bool _isSamperPerFile;
        private uint _samplePerFile;
        private uint _sizePerFile;
        /// <summary>
        /// Held as text so that empty or unparsable input can be kept and validated. Only a value
        /// that parses as a double is written to the config object.
        /// </summary>
        private string _freeSizeLimit;
        private bool _isOverwrite;

        /// <summary>
        /// Occurs when [value changed].
        /// </summary>
        public event EventHandler ValueChanged;
        public TraceAutoSaveConfigVM(Guid traceGuid)
        {
            // Must be assigned before anything reads DIATraceConfigObject, because the lazy getter
            // looks the object up by this GUID.
            TraceGuid = traceGuid;

            // This is the first read of DIATraceConfigObject, so the lookup and copy happen here.
            if (DIATraceConfigObject != null)
            {
                InitConfigValues();
                // Runs after InitConfigValues so the validators see the loaded values rather than
                // the field defaults.
                ValidateValues();
            }
            else
            {
                //filter out properties were impacted by NULL instance
                _isAutoSave = false;
                // With no config object, all fields keep their defaults, and IsEditable reports
                // false.
                RaisePropertyChanged(nameof(IsEditable));
            }

            // A single dialog instance is reused for every Browse click. Its SelectedPath is only
            // overwritten when the current output path exists, so otherwise the previous selection
            // carries over.
            FolderBrowserDialog = new FolderBrowserDialog();
        }

        /// <summary>
        /// True only when a config object was found for the trace GUID.
        /// </summary>
        public bool IsEditable { get { return DIATraceConfigObject != null; } }
        /// <summary>
        /// Lazy lookup: a found object is cached in the field, but a null result is not cached.
        /// </summary>
        protected IAutoSaveTraceConfigObject DIATraceConfigObject =>
            _autoSaveTraceConfigObject ??
            (_autoSaveTraceConfigObject = GetAutoSaveTraceConfigObject(TraceGuid));

        private FolderBrowserDialog FolderBrowserDialog { get; }
        #region Properties

        public bool IsAutoSave
        {
            get
            {
                return _isAutoSave;
            }

            set
            {
                if (_isAutoSave != value)
                {
                    // The working copy is updated before the backing field so that both hold the
                    // new value before validation and notification run.
                    DIATraceConfigObject.IsAutoSave = value;
                    Set(ref _isAutoSave, value);
                    // Toggling auto-save switches every validator between skipping and checking,
                    // so all values are revalidated rather than only this one.
                    ValidateValues();
                    OnValueChanged();
                }
            }
        }


        public string OutputPath
        {
            get
            {
                return _outputPath;
            }

            set
            {
                if (_outputPath != value)
                {
                    DIATraceConfigObject.OutputPath = value;
                    Set(ref _outputPath, value);
                    // A new path changes the disk that free space is read from. The maximum, the
                    // comment, the tooltip and the FreeSizeLimit validation all depend on that
                    // reading, so all are refreshed here.
                    RaisePropertyChanged((nameof(HasOutputPath)));

                    // Update MaxFreeSizeLimit
                    RaisePropertyChanged(nameof(MaxFreeSizeLimit));
                    RaisePropertyChanged(nameof(FreeSizeLimitComment));
                    RaisePropertyChanged(nameof(FreeSizeLimitToolTip));
                    ValidateProperty(nameof(FreeSizeLimit), _freeSizeLimit);
                    RaisePropertyChanged(nameof(FreeSizeLimit));


                    OnValueChanged();
                }
            }
        }

        /// <summary>
        /// Validates the output path.
        /// </summary>
        /// <value>
        /// An error message, or an empty string if the output path is valid.
        /// </value>
        [PropertyValidate(nameof(OutputPath))]
        public string ValidateOutputPath(string value)
        {
            // With auto-save off, the path is never checked, so even an empty path passes.
            if (!IsAutoSave)
            {
                return string.Empty;
            }

            if (string.IsNullOrWhiteSpace(value))
            {
                return Trace.Resources.Resource.TRACE_AUTO_SAVE_OUTPUT_PATH_EMPTY_MSG;
            }

            if (!IsDirectoryExists(value))
            {
                return Trace.Resources.Resource.TRACE_AUTO_SAVE_OUTPUT_PATH_NOT_EXIST;
            }

            //disk free space
            double freeSpace;
            // The free-space test applies only when the size can be read. If the lookup fails, an
            // existing directory passes. Example: 0.5 GB free returns the minimum-free-size error.
            if (TryGetTotalFreeSize(value, out freeSpace))
            {
                if (freeSpace < 1) // GB
                {
                    return Trace.Resources.Resource.TRACE_AUTO_SAVE_DISK_CURRENT_FREE_SIZE_LESS_THAN_MIN_REQUIRED;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Every free-space reading in this class passes through this virtual method, so a subclass
        /// can replace the disk query in one place.
        /// </summary>
        protected virtual bool TryGetTotalFreeSize(string value, out double freeSize)
		{
            return Utility.TryGetTotalFreeSize(value, out freeSize);
        }

        /// <summary>
        /// Gets a value indicating whether this instance has output path.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has output path; otherwise, <c>false</c>.
        /// </value>
        public bool HasOutputPath
        {
            get
            {
                return !string.IsNullOrEmpty(OutputPath);
            }
        }

        private string TotalFreeSpaceGB
        {
            get
            {
                double freeSize;
                // Returns an empty string when free space cannot be read. FreeSizeLimitComment
                // then leaves out its current-free-size part.
                if (TryGetTotalFreeSize(OutputPath, out freeSize))
                {
                    return freeSize.ToString();
                }

                return string.Empty;
            }
        }

        public bool IsSizePerFile
        {
            get
            {
                // IsSizePerFile is always the inverse of IsSamperPerFile, so exactly one of the
                // two splitting modes is active.
                return !_isSamperPerFile;
            }
        }

        public bool IsSamperPerFile
        {
            get
            {
                return _isSamperPerFile;
            }

            set
            {
                if (_isSamperPerFile != value)
                {
                    DIATraceConfigObject.IsSamperPerFile = value;
                    Set(ref _isSamperPerFile, value);
                    // Switching modes changes which of ValidateSamplePerFile and
                    // ValidateSizePerFile skips, so both values are revalidated and refreshed.
                    ValidateProperty(nameof(SamplePerFile), _samplePerFile);
                    RaisePropertyChanged(nameof(SamplePerFile));
                    ValidateProperty(nameof(SizePerFile), _sizePerFile);
                    RaisePropertyChanged(nameof(SizePerFile));
                    RaisePropertyChanged(nameof(IsSizePerFile));
                    OnValueChanged();
                }
            }
        }

        public uint SamplePerFile
        {
            get
            {
                return _samplePerFile;
            }
            set
            {
                if (_samplePerFile != value)
                {
                    DIATraceConfigObject.SamplePerFile = value;
                    Set(ref _samplePerFile, value);
                    OnValueChanged();
                }
            }
        }

        #region SamplePerFileToolTip
        public string SamplePerFileToolTip
        {
            get
            {
                return string.Format(Resources.Resource.TRACE_AUTO_SAVE_VALID_RANGE, MinSamplePerFile, MaxSamplePerFile);
            }
        }

        [PropertyValidate(nameof(SamplePerFile))]
        public string ValidateSamplePerFile(uint value)
        {
            // Checked only while auto-save is on and samples-per-file mode is selected.
            if (!IsAutoSave || !IsSamperPerFile)
            {
                return string.Empty;
            }

            // The range is inclusive, 100,000 to 5,000,000. For example, 99,999 and 5,000,001
            // fail, while both bounds pass.
            if (value > MaxSamplePerFile || value < MinSamplePerFile)
            {
                return string.Format(Resources.Resource.ERR_OUT_RANGE, MinSamplePerFile, MaxSamplePerFile);
            }

            return string.Empty;
        }

        public uint MaxSamplePerFile
        {
            get
            {
                return 5000000;
            }
        }

        public uint MinSamplePerFile
        {
            get
            {
                return 100000;
            }
        }

        public string MaxSamplePerFileComment
        {
            get
            {
                // The "N0" format adds culture-dependent group separators, so 100000 prints as
                // 100,000 under an English culture.
                return string.Format(Resources.Resource.TRACE_AUTO_SAVE_SAMPLE_PER_FILE_MAX,
                    MinSamplePerFile.ToString("N0"),
                    MaxSamplePerFile.ToString("N0")
                    );
            }
        }
        #endregion
        public uint SizePerFile
        {
            get
            {
                return _sizePerFile;
            }
            set
            {
                if (_sizePerFile != value)
                {
                    DIATraceConfigObject.SizePerFile = value;
                    Set(ref _sizePerFile, value);
                    OnValueChanged();
                }
            }
        }

        #region SizePerFileToolTip
        public string SizePerFileToolTip
        {
            get
            {
                return string.Format(Resources.Resource.TRACE_AUTO_SAVE_VALID_RANGE, MinSizePerFile, MaxSizePerFile);
            }
        }

        [PropertyValidate(nameof(SizePerFile))]
        public string ValidateSizePerFile(uint value)
        {
            // Checked only while auto-save is on and size-per-file mode is selected, which is the
            // opposite mode to ValidateSamplePerFile.
            if (!IsAutoSave || IsSamperPerFile)
            {
                return string.Empty;
            }

            // The range is inclusive, 10 to 800. For example, 9 fails and 10 passes.
            if (value > MaxSizePerFile || value < MinSizePerFile)
            {
                return string.Format(Resources.Resource.ERR_OUT_RANGE, MinSizePerFile, MaxSizePerFile);
            }

            return string.Empty;
        }

        public uint MaxSizePerFile
        {
            get
            {
                return 800;
            }
        }

        public uint MinSizePerFile
        {
            get
            {
                return 10;
            }
        }

        public string MaxSizePerFileComment
        {
            get
            {
                return string.Format(Resources.Resource.TRACE_AUTO_SAVE_SAMPLE_PER_FILE_MAX,
                    MinSizePerFile,
                    MaxSizePerFile
                    );
            }
        }
        #endregion

        public System.Windows.Input.ICommand BrowseCommand
        {
            get
            {
                // A new RelayCommand is created on every read of the property.
                return new RelayCommand(OnBrowseClicked);
            }
        }

        /// <summary>
        /// Gets or sets the free size limit.
        /// </summary>
        /// <value>
        /// The free size limit.
        /// </value>
        public string FreeSizeLimit
        {
            get
            {
                return _freeSizeLimit;
            }

            set
            {
                if (_freeSizeLimit != value)
                {
                    // Blank input is stored as null and the config object is not touched, so it
                    // keeps its previous numeric limit.
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        Set(ref _freeSizeLimit, null);
                        OnValueChanged();
                    }
                    else
                    {
                        Set(ref _freeSizeLimit, value);

                        double freeSizeLimit;
                        // Unparsable text such as "abc" stays in the field for validation, but the
                        // config object is not updated and ValueChanged is not raised.
                        if (double.TryParse(value, out freeSizeLimit))
                        {
                            DIATraceConfigObject.FreeSizeLimit = freeSizeLimit;
                            OnValueChanged();
                        }
                    }

                    // Raised whether or not the value parsed.
                    RaisePropertyChanged(nameof(MaxFreeSizeLimit));
                }
            }
        }

        #region FreeSizeLimitToolTip
        public string FreeSizeLimitToolTip
        {
            get
            {
                return string.Format(Trace.Resources.Resource.TRACE_AUTO_SAVE_VALID_RANGE,
                    MinFreeSizeLimit,
                    MaxFreeSizeLimit
                    );
            }
        }

        [PropertyValidate(nameof(FreeSizeLimit))]
        public string ValidateFreeSizeLimit(string value)
        {
            if (!IsAutoSave)
            {
                return string.Empty;
            }

            double iValue;
            // Null, empty or non-numeric text fails with the range message.
            if (string.IsNullOrEmpty(value) || !double.TryParse(value, out iValue))
            {
                return string.Format(Resources.Resource.ERR_OUT_RANGE, MinFreeSizeLimit, MaxFreeSizeLimit);
            }

            //disk free space
            double freeSpace;
            // Reads free space from _outputPath, so a limit larger than the disk's current free
            // space fails. For example, "60" fails when 50 GB is free.
            if (TryGetTotalFreeSize(_outputPath, out freeSpace))
            {
                if (iValue > freeSpace)
                {
                    return string.Format(Resources.Resource.ERR_OUT_RANGE, MinFreeSizeLimit, MaxFreeSizeLimit);
                }
            }

            // Inclusive range check. For example, with 50 GB free the maximum is 50, so "0.5"
            // fails here and "50" passes.
            if (iValue <= MaxFreeSizeLimit && iValue >= MinFreeSizeLimit)
            {
                return string.Empty;
            }

            return string.Format(Resources.Resource.ERR_OUT_RANGE, MinFreeSizeLimit, MaxFreeSizeLimit);
        }

        public double MaxFreeSizeLimit
        {
            get
            {
                // Falls back to 10 when there is no path, when free space cannot be read, or when
                // it is below 1. Example: with 0.4 GB free the maximum is 10, but a limit of 5
                // still fails the free-space test in ValidateFreeSizeLimit.
                if (string.IsNullOrWhiteSpace(OutputPath))
                {
                    return 10;
                }

                double freeSpace;
                if (!TryGetTotalFreeSize(OutputPath, out freeSpace))
                {
                    return 10;
                }

                if (freeSpace >= 1)
                {
                    return freeSpace;
                }

                return 10;
            }
        }

        public double MinFreeSizeLimit
        {
            get
            {
                return 1;
            }
        }

        public string FreeSizeLimitComment
        {
            get
            {
                // The second format argument is either empty or a nested message that carries the
                // current free space from TotalFreeSpaceGB.
                return string.Format(Resources.Resource.TRACE_AUTO_SAVE_DISK_FREE_SIZE_COMMENT,
                    MinFreeSizeLimit,
                    string.IsNullOrWhiteSpace(TotalFreeSpaceGB) ? string.Empty : string.Format(Resources.Resource.TRACE_AUTO_SAVE_DISK_CURRENT_FREE_SIZE_COMMENT,
                    TotalFreeSpaceGB)
                    );
            }
        }
        #endregion

        public bool StopSaving
        {
            get
            {
                // Always the inverse of IsOverwrite, so the two options act as a pair.
                return !_isOverwrite;
            }
        }

        public bool IsOverwrite
        {
            get
            {
                return _isOverwrite;
            }

            set
            {
                if (_isOverwrite != value)
                {
                    DIATraceConfigObject.IsOverWrite = value;
                    Set(ref _isOverwrite, value);
                    RaisePropertyChanged(nameof(StopSaving));
                    OnValueChanged();
                }
            }
        }

        public bool IsValid
        {
            get
            {
                // Always true while auto-save is off. Otherwise the path, the per-file limit for
                // the active mode and the free-size limit must all pass. It calls the validators
                // directly, so each read queries the disk again.
                return IsAutoSave ? string.IsNullOrWhiteSpace(ValidateOutputPath(OutputPath)) && (IsSamperPerFile ? string.IsNullOrWhiteSpace(ValidateSamplePerFile(SamplePerFile)) : string.IsNullOrWhiteSpace(ValidateSizePerFile(SizePerFile))) && string.IsNullOrWhiteSpace(ValidateFreeSizeLimit(FreeSizeLimit)) : true;
            }
        }
        #endregion


        internal void SetCDSAdvancedTraceSetting(string label, string value, string comment)
        {
            if (DIATraceConfigObject == null)
            {
                return;
            }
            // Removes '&' from the label before storing it, and each entry is stored as a
            // three-element array of label, value and comment. Add needs an existing list;
            // ClearCDSAdvancedTraceSetting creates one when it is null, so calling that first
            // guarantees the list exists.
            DIATraceConfigObject.CDSAdvancedTraceSettings.Add(new string[] { label.Replace("&", ""), value, comment });
        }

        Guid TraceGuid { get; }

        internal void ClearCDSAdvancedTraceSetting()
        {
            if (DIATraceConfigObject == null)
            {
                return;
            }

            // A missing list is replaced with an empty one, and an existing list is emptied in
            // place.
            if (DIATraceConfigObject.CDSAdvancedTraceSettings == null)
            {
                DIATraceConfigObject.CDSAdvancedTraceSettings = new List<string[]>();
            }
            else
            {
                DIATraceConfigObject.CDSAdvancedTraceSettings.Clear();
            }
        }

        /// <summary>
        /// Saves the configuration.
        /// </summary>
        public void SaveConfig()
        {
            try
            {
                // Returns silently when there is no working copy, and every exception in this
                // method is swallowed, so a caller never learns whether the save happened.
                if (DIATraceConfigObject == null)
                {
                    return;
                }

                // Should re-Get interface object, or else a interface which has been deleted will be used, an NullReferenceException would be thrown
                PelreLin.FenlaRex.Trace.Itf.IAutoSaveTraceConfigObject objectForModify = GetAutoSaveTraceConfigObject(DIATraceConfigObject.TraceObjectGuid, false);
                // The stored object is fetched again without creating it. If it no longer exists,
                // nothing is saved.
                if (objectForModify == null)
                {
                    return;
                }

                var projectHandle = objectForModify.MetaObject.ProjectHandle;

                // The callback copies every working-copy field onto the meta object's config.
                SetObject(projectHandle, objectForModify.MetaObject.ObjectGuid, metaObjToModify =>
                {
                    var config = metaObjToModify.Object as PelreLin.FenlaRex.Trace.Itf.IAutoSaveTraceConfigObject;
                    config.TraceObjectGuid = DIATraceConfigObject.TraceObjectGuid;
                    config.InstanceId = DIATraceConfigObject.InstanceId;

                    config.IsAutoSave = DIATraceConfigObject.IsAutoSave;

                    config.OutputPath = DIATraceConfigObject.OutputPath;

                    config.IsSamperPerFile = DIATraceConfigObject.IsSamperPerFile;

                    config.SamplePerFile = DIATraceConfigObject.SamplePerFile;

                    config.SizePerFile = DIATraceConfigObject.SizePerFile;

                    config.FreeSizeLimit = DIATraceConfigObject.FreeSizeLimit;

                    config.IsOverWrite = DIATraceConfigObject.IsOverWrite;

                    // The list is assigned by reference, so after saving, the stored object and
                    // the working copy share the same list instance.
                    config.CDSAdvancedTraceSettings = DIATraceConfigObject.CDSAdvancedTraceSettings;
                }
                        );
            }
            catch (Exception)
            {
            }
        }

        protected virtual void SetObject(int projectHandle, Guid metaObjectGuid, Action<PELTELOR.ElreVia.Core.Objects.IMetaObject> callback)
		{
            // Virtual wrapper, so the write-back can be replaced without changing SaveConfig.
            Utility.SetObject(projectHandle, metaObjectGuid, callback);
        }

        /// <summary>
        /// Fires when value changed event.
        /// </summary>
        private void OnValueChanged()
        {
            // Raised by each setter after a change is accepted. A blank FreeSizeLimit also raises
            // it, while unparsable text does not.
            ValueChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Gets the automatic save trace configuration object.
        /// </summary>
        /// <param name="traceGuid">The trace unique.</param>
        /// <returns>plain object</returns>
        protected virtual IAutoSaveTraceConfigObject GetAutoSaveTraceConfigObject(Guid traceGuid)
        {
            // Looks up without creating, so a trace that has no stored config yields null.
            var retVal = GetAutoSaveTraceConfigObject(traceGuid, false);
            if (retVal == null)
            {
                return null;
            }

            // Returns a detached copy so that edits stay out of the stored object until
            // SaveConfig. The settings list is copied into a new list, but its string arrays are
            // shared.
            return new AutoSaveTraceConfigObject()
            {
                TraceObjectGuid = retVal.TraceObjectGuid,
                InstanceId = retVal.InstanceId,
                IsAutoSave = retVal.IsAutoSave,
                OutputPath = retVal.OutputPath,
                SamplePerFile = retVal.SamplePerFile,
                FreeSizeLimit = retVal.FreeSizeLimit,
                IsSamperPerFile = retVal.IsSamperPerFile,
                SizePerFile = retVal.SizePerFile,
                IsOverWrite = retVal.IsOverWrite,
                CDSAdvancedTraceSettings = retVal.CDSAdvancedTraceSettings == null ? null : new List<string[]>(retVal.CDSAdvancedTraceSettings)
            };
        }
        /// <summary>
        /// Gets the automatic save trace configuration object.
        /// </summary>
        /// <param name="traceObjGuid">The trace object unique.</param>
        /// <param name="createIfNotFound">if set to <c>true</c> specify create a new one.</param>
        /// <returns>The automatic save trace configuration object.</returns>
        protected virtual IAutoSaveTraceConfigObject GetAutoSaveTraceConfigObject(Guid traceObjGuid, bool createIfNotFound)
        {
            // Virtual so the lookup can be replaced; both overloads end here.
            return Utility.GetAutoSaveTraceConfigObject(traceObjGuid, createIfNotFound);
        }
        /// <summary>
        /// Gets the default output path.
        /// </summary>
        protected virtual string DefaultOutputPath
        {
            get
            {
                // The Personal special folder is the user's documents folder.
                return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
        }

        /// <summary>
        /// Initializes the configuration values.
        /// </summary>
        private void InitConfigValues()
        {
            // Fills the backing fields directly instead of using the setters, so loading writes
            // nothing back and raises no ValueChanged.
            if (DIATraceConfigObject == null)
            {
                return;
            }
            _isAutoSave = DIATraceConfigObject.IsAutoSave;
            _outputPath = DIATraceConfigObject.OutputPath;
            _isSamperPerFile = DIATraceConfigObject.IsSamperPerFile;
            _samplePerFile = DIATraceConfigObject.SamplePerFile;
            _sizePerFile = DIATraceConfigObject.SizePerFile;
            // Converted with the current culture, and the FreeSizeLimit setter parses with the
            // current culture as well.
            _freeSizeLimit = DIATraceConfigObject.FreeSizeLimit.ToString();
            _isOverwrite = DIATraceConfigObject.IsOverWrite;
        }

        /// <summary>
        /// Validates the values.
        /// </summary>
        private void ValidateValues()
        {
            // Each value is validated and then announced, so bound controls pick up both the value
            // and its error state.
            ValidateProperty(nameof(OutputPath), _outputPath);
            RaisePropertyChanged(nameof(OutputPath));

            ValidateProperty(nameof(SamplePerFile), _samplePerFile);
            RaisePropertyChanged(nameof(SamplePerFile));

            ValidateProperty(nameof(SizePerFile), _sizePerFile);
            RaisePropertyChanged(nameof(SizePerFile));

            ValidateProperty(nameof(FreeSizeLimit), _freeSizeLimit);
            RaisePropertyChanged(nameof(FreeSizeLimit));

            // The comment depends on free space at the loaded path, so it is refreshed along with
            // the values.
            RaisePropertyChanged(nameof(FreeSizeLimitComment));
        }

        /// <summary>
        /// Called when [browse clicked].
        /// </summary>
        private void OnBrowseClicked()
        {
            // Only an existing directory is preselected in the dialog.
            if (!string.IsNullOrWhiteSpace(_outputPath) && IsDirectoryExists(_outputPath))
            {
                FolderBrowserDialog.SelectedPath = _outputPath;
            }

            if (FolderBrowserDialog.ShowDialog().Equals(DialogResult.OK))
            {
                if (IsDirectoryExists(FolderBrowserDialog.SelectedPath))
                {
                    // Assigned through the property so the config object, the dependent free-size
                    // values and ValueChanged are all updated.
                    OutputPath = FolderBrowserDialog.SelectedPath;
                }
            }
        }

        protected virtual bool IsDirectoryExists(string directory)
        {
            // Virtual, so every directory existence check in this class can be replaced in one
            // place.
            return Directory.Exists(directory);
        }
    }
}
