/*
 * Backs the dialog that loads a de-embedding table from an S2P file. It holds the file path and
 * the chosen S-parameter orientation, interpolation and linear format, and exposes dictionaries of
 * display text for each choice. Browse fills FilePath from a file dialog. OK splits the active
 * table name into calibration plane and table name, builds a DeembeddingParameters value, passes
 * it to the injected load action with the source attribute's current value, or an empty string
 * when no attribute was given, and then raises RequestClose. Cancel only raises RequestClose,
 * which the view handles by closing itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Strings = NationalInstruments.InstrumentFramework.RF.Resources.Strings;

namespace NationalInstruments.InstrumentFramework.RF.Deembedding
{
    /// <summary>
    /// View model for the deembedding file selection view.
    /// </summary>
    public class DeembeddingFileSelectionViewModel : BaseViewModel
    {

        #region Members

        /// <summary>
        /// Invoked once per OK press. If it throws, the exception leaves OkCommandHandler before
        /// RequestClose is raised, so the dialog stays open.
        /// </summary>
        private readonly Action<DeembeddingParameters, string> _loadDeembeddingTableFromFile;

        /// <summary>
        /// Optional. When null, OK passes an empty string as the source.
        /// </summary>
        private readonly IEnumAttribute<string> _sourceAttribute;

        /// <summary>
        /// Starts empty rather than null. OK sends whatever this holds, including the initial empty
        /// value if Browse was never used.
        /// </summary>
        private string _filePath;

        private SParameterOrientation _selectedSParameterOrientation;

        private InterpolationType _selectedInterpolation;

        private LinearInterpolationFormat _selectedLinearInterpolationFormat;

        /// <summary>
        /// Separates the calibration plane name from the table name in the active table name, as in
        /// "PlaneA/Table1".
        /// </summary>
        private const char TableDelimiter = '/';

        #endregion

        #region  Constructor

        /// <summary>
        /// <see cref="DeembeddingFileSelectionViewModel"/> Constructor.
        /// </summary>
        /// <param name="loadDeembeddingTableFromFile">Function to load an s2p file.</param>
        /// <param name="selectedPort">Port selected from the s2p file.</param>
        /// <param name="activeTableName">Active table name concatenated calibrationPlaneName and table name.</param>
        /// <param name="isInterpolationTypeSupported">If this attribute is supported.</param>
        /// <param name="sourceAttribute">Attribute value to distinguish source for different actions.</param>
        public DeembeddingFileSelectionViewModel(Action<DeembeddingParameters, string> loadDeembeddingTableFromFile, string selectedPort, string activeTableName, bool isInterpolationTypeSupported, IEnumAttribute<string> sourceAttribute = null)
        {
            _loadDeembeddingTableFromFile = loadDeembeddingTableFromFile;
            _sourceAttribute = sourceAttribute;
            // All three dictionaries are filled before any command or binding can read them.
            SParameterDictionary = CreateSParameterOrientationDictionary();
            SelectedPort = selectedPort;
            SelectedActiveTableName = activeTableName;
            LinearInterpolationDictionary = CreateLinearInterpolationDictionary();
            InterpolationDictionary = CreateInterpolationDictionary();
            _filePath = string.Empty;
            // These defaults (Port2TowardsDUT, Linear, RealAndImaginary) are all keys of the
            // dictionaries built above, so the initial selections have display text.
            _selectedSParameterOrientation = SParameterOrientation.Port2TowardsDUT;
            _selectedInterpolation = InterpolationType.Linear;
            _selectedLinearInterpolationFormat = LinearInterpolationFormat.RealAndImaginary;
            IsInterpolationTypeSupported = isInterpolationTypeSupported;

            // All three commands can always execute, so OK is enabled even before a file has been
            // chosen.
            BrowseCommand = new RelayCommand(BrowseCommandHandler, o => true);
            OkCommand = new RelayCommand(OkCommandHandler, o => true);
            CancelCommand = new RelayCommand(OnRequestClose, o => true);
        }
        #endregion

        #region Private Properties

        /// <summary> Selected port The port selected from the s2p file.</summary>
        private string SelectedPort { get; }

        /// <summary> The active table name </summary>
        private string SelectedActiveTableName { get; }

        #endregion

        #region Events

        /// <summary>Event used to notify the view that the view model is ready to be closed.</summary>
        public event EventHandler RequestClose;

        #endregion

        #region Commands

        /// <summary> The BrowseCommand </summary>
        public ICommand BrowseCommand { get; set; }

        /// <summary> Gets the OkCommand </summary>
        public ICommand OkCommand { get; private set; }

        /// <summary> Gets the CancelCommand </summary>
        public ICommand CancelCommand { get; private set; }

        #endregion

        #region Labels

        /// <summary> Gets the FilePathLabel </summary>
        public string FilePathLabel => Strings.FilePath;

        /// <summary> Gets the SParameterOrientationLabel </summary>
        public string SParameterOrientationLabel => Strings.DeembeddingSParameterOrientation;

        /// <summary> Gets the InterpolationLabel </summary>
        public string InterpolationLabel => Strings.DeembeddingTableInterpolation;

        /// <summary> Gets the LinearInterpolationFormatLabel </summary>
        public string LinearInterpolationFormatLabel => Strings.DeembeddingTableLinearInterpolationFormat;

        #endregion

        #region Dictionaries

        /// <summary> Gets the SParameterDictionary </summary>
        public Dictionary<SParameterOrientation, string> SParameterDictionary { get; }

        /// <summary> Gets the InterpolationDictionary </summary>
        public Dictionary<InterpolationType, string> InterpolationDictionary { get; }

        /// <summary> Gets the LinearInterpolationDictionary </summary>
        public Dictionary<LinearInterpolationFormat, string> LinearInterpolationDictionary { get; }

        #endregion

        #region Properties

        /// <summary> Gets or sets the FilePath </summary>
        public string FilePath
        {
            get => _filePath;
            set
            {
                // Notifies only on a real change, while the other setters below notify on every
                // assignment.
                if (_filePath != value)
                {
                    _filePath = value;
                    NotifyPropertyChanged(nameof(FilePath));
                }
            }
        }

        /// <summary>Gets or sets the SelectedSParameterOrientation.</summary>
        public SParameterOrientation SelectedSParameterOrientation
        {
            get => _selectedSParameterOrientation;
            set
            {
                _selectedSParameterOrientation = value;
                NotifyPropertyChanged(nameof(SelectedSParameterOrientation));
            }
        }

        /// <summary>Gets or sets the SelectedInterpolation.</summary>
        public InterpolationType SelectedInterpolation
        {
            get => _selectedInterpolation;
            set
            {
                _selectedInterpolation = value;
                NotifyPropertyChanged(nameof(SelectedInterpolation));
                // The interpolation choice decides whether the format selector shows, so
                // InterpolationFormatVisibility has to be announced too.
                NotifyPropertyChanged(nameof(InterpolationFormatVisibility));
            }
        }

        /// <summary>Gets or sets the SelectedLinearInterpolationFormat.</summary>
        public LinearInterpolationFormat SelectedLinearInterpolationFormat
        {
            get => _selectedLinearInterpolationFormat;
            set
            {
                _selectedLinearInterpolationFormat = value;
                NotifyPropertyChanged(nameof(SelectedLinearInterpolationFormat));
            }
        }
        #endregion

        #region  Visibility

        /// <summary> Determines if linear interpolation format is visible or not</summary>
        public bool IsInterpolationTypeSupported { get; }

        /// <summary> Gets the InterpolationFormatVisibility </summary>
        public bool InterpolationFormatVisibility => CalculateInterpolationFormatVisibility();

        #endregion

        #region Visibility Helper

        /// <summary>
        /// Linear with support yields true. Nearest or Spline, or any choice without support,
        /// yields false.
        /// </summary>
        private bool CalculateInterpolationFormatVisibility() => IsInterpolationTypeSupported && _selectedInterpolation == InterpolationType.Linear;

        #endregion

        #region Helper Functions

        private Dictionary<SParameterOrientation, string> CreateSParameterOrientationDictionary()
        {
            // The port numbers are inserted into the PortTowardsDUT format, giving one entry per
            // orientation value.
            return new Dictionary<SParameterOrientation, string>
            {
                { SParameterOrientation.Port1TowardsDUT, string.Format(Strings.PortTowardsDUT, "1") },
                { SParameterOrientation.Port2TowardsDUT, string.Format(Strings.PortTowardsDUT, "2") }
            };
        }

        private Dictionary<InterpolationType, string> CreateInterpolationDictionary()
        {
            return new Dictionary<InterpolationType, string>
            {
                { InterpolationType.Nearest, Strings.InterpolationTypeNearest },
                { InterpolationType.Linear, Strings.InterpolationTypeLinear },
                { InterpolationType.Spline, Strings.InterpolationTypeSpline }
            };
        }

        private Dictionary<LinearInterpolationFormat, string> CreateLinearInterpolationDictionary()
        {
            return new Dictionary<LinearInterpolationFormat, string>
            {
                { LinearInterpolationFormat.RealAndImaginary, Strings.RealAndImaginary },
                { LinearInterpolationFormat.MagnitudeAndPhase, Strings.MagnitudeAndPhase },
                { LinearInterpolationFormat.Magnitude_dB_AndPhase, Strings.MagnitudeDbAndPhase }
            };
        }

        #endregion

        #region Commands Helpers

        private void BrowseCommandHandler(object param)
        {
            string dialogTitle = InstrumentFramework.Resources.Strings.ChooseFile;
            Dictionary<string, string> filter = new Dictionary<string, string>();
            filter.Add(Strings.S2PFiles, Constants.FileTypeExtensions.S2PFileExtension);
            filter.Add(Strings.AllFiles, "*.*");
            // The filter maps display names to patterns. Passing an empty string leaves the
            // starting folder up to the dialog helper.
            string fileName = DialogUtilities.BrowseForFile(dialogTitle, string.Empty, filter);

            // A cancelled dialog gives null or empty, and FilePath keeps its previous value.
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }

            FilePath = fileName;
        }

        private void OkCommandHandler(object param)
        {
            string calibrationPlaneName = string.Empty;
            string tableName = string.Empty;
            // Both names start empty, so an active table name that cannot be parsed sends empty
            // strings.
            ExtractCalibrationPlaneNameAndTableNameFromActiveTableName(SelectedActiveTableName, ref calibrationPlaneName, ref tableName);

            // The selected interpolation and linear format are always sent, even when the format
            // selector is hidden.
            var deembeddingParameters = new DeembeddingParameters(FilePath, SelectedPort, calibrationPlaneName, tableName, IsInterpolationTypeSupported, SelectedSParameterOrientation, SelectedInterpolation, SelectedLinearInterpolationFormat);

            var source = _sourceAttribute == null ? string.Empty : _sourceAttribute.CurrentValue;
            _loadDeembeddingTableFromFile.Invoke(deembeddingParameters, source);
            // The dialog closes only after the load action returns without throwing.
            OnRequestClose(param);
        }

        private void ExtractCalibrationPlaneNameAndTableNameFromActiveTableName(string selectedActiveTableName, ref string calibrationPlaneName, ref string tableName)
        {
            // A null or empty name leaves both outputs empty.
            if (string.IsNullOrEmpty(selectedActiveTableName))
            {
                return;
            }

            // With no delimiter the whole text is the table name. For example "Table1" gives
            // tableName "Table1", and the split below then yields one element and changes nothing.
            if (!selectedActiveTableName.Contains(TableDelimiter.ToString()))
            {
                tableName = selectedActiveTableName;
            }

            var tableContent = selectedActiveTableName.Split(TableDelimiter);

            // Only exactly two parts are accepted. "PlaneA/Table1" gives plane "PlaneA" and table
            // "Table1", while "a/b/c" yields three parts and leaves both names empty.
            if (tableContent.Length == 2)
            {
                calibrationPlaneName = tableContent[0];
                tableName = tableContent[1];
            }
        }

        private void OnRequestClose(object obj)
        {
            // The null-conditional call means raising the event with no subscriber does nothing.
            RequestClose?.Invoke(this, EventArgs.Empty);
        }

        #endregion
    }
}
