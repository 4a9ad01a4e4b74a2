/*
 * View model for a dialog that shows a spinning progress image while a configuration runs, then a
 * success or warning result. At construction it registers itself as an attribute observer on the
 * instrument. When a set of changed attributes overlaps the configuration's
 * AttributesCausingConfiguration, it moves to Completed. It then fills the header, message, image
 * and background from ConfigurationSuccess or ExceptionMessage. Closing raises RequestClose and
 * removes the observer. Each bound property setter raises a change notification, so the view
 * follows every step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using NationalInstruments.Controls;
using NationalInstruments.InstrumentFramework.Controls;
using NationalInstruments.InstrumentFramework.Resources;
using NationalInstruments.InstrumentFramework.RF.Resources;
using Image = System.Windows.Controls.Image;
using Strings = NationalInstruments.InstrumentFramework.RF.Resources.Strings;
using NationalInstruments.InstrumentFramework.Document;

namespace NationalInstruments.InstrumentFramework.RF
{
    /// <summary> View model to configure retest controls.</summary>
    public class ProcessDialogViewModel : BaseViewModel, IProcessDialogViewModel, IInstrumentAttributeObserver
    {
        #region Constructors

        /// <summary>Instantiates an instance of the Process Dialog view model. The Process Dialog displays a message if a process succeeds or fails.</summary>
        /// <param name="instrument">The instrument.</param>
        /// <param name="observableConfiguration">The observable configuration.</param>
        public ProcessDialogViewModel(IInstrument instrument, IObservableConfiguration observableConfiguration)
        {
            _instrument = instrument;
            _observableConfiguration = observableConfiguration;
            // ProcessCommand does nothing by default; its public setter lets the owner put in a
            // real command.
            CloseCommand = new RelayCommand(OnRequestClose);
            ProcessCommand = new RelayCommand(o => { });

            // The resource is cast to double, so it must hold a double; any other type throws
            // InvalidCastException here.
            var progressImageSize = (double)InstrumentPanelsResources.Instance["ProcessDialogInProgressImageSize"];
            ProcessStatusImage = new WaitingImageControl { Height = progressImageSize, Width = progressImageSize, SpinningImageState = SpinningImageState.SpinRightToLeft, IsDarkBackground = true };
            ProcessStatusBackgroundBrush =
                (Brush)InstrumentPanelsResources.Instance["ProcessDialogDefaultBackgroundBrush"];
            Title = string.Empty;
            Header = Strings.ProcessDialogHeader;
            Message = Strings.ProcessDialogMessage;
            SuccessMessage = Strings.ProcessDialogSuccessMessage;
            FailureHeader = Strings.ProcessDialogFailureHeader;
            // The dialog starts in Started with the spinner shown; only OnConfigurationChanged
            // moves it on.
            ProcessDialogState = ProcessDialogState.Started;
            // Registration happens after all fields are set and lasts until OnRequestClose removes
            // it.
            _instrument.AddAttributeObserver(this);
        }

        #endregion

        #region IProcessDialogViewModel Properties

        /// <inheritdoc />
        public ICommand CloseCommand
        {
            get => _closeCommand;
            set
            {
                _closeCommand = value;
                NotifyPropertyChanged(nameof(CloseCommand));
            }
        }

        /// <inheritdoc />
        public string Message
        {
            get => _message;
            set
            {
                _message = value;
                NotifyPropertyChanged(nameof(Message));
            }
        }

        /// <inheritdoc />
        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                NotifyPropertyChanged(nameof(Title));
            }
        }

        /// <inheritdoc />
        public string Header
        {
            get => _header;
            set
            {
                _header = value;
                NotifyPropertyChanged(nameof(Header));
            }
        }

        /// <inheritdoc />
        public FrameworkElement ProcessStatusImage
        {
            get => _processStatusImage;
            set
            {
                _processStatusImage = value;
                NotifyPropertyChanged(nameof(ProcessStatusImage));
            }
        }

        /// <inheritdoc />
        public bool ShowCustomControl { get; private set; } = false;

        /// <inheritdoc />
        public Brush ProcessStatusBackgroundBrush
        {
            get => _processStatusBackgroundBrush;
            set
            {
                _processStatusBackgroundBrush = value;
                NotifyPropertyChanged(nameof(ProcessStatusBackgroundBrush));
            }
        }

        /// <inheritdoc />
        public ProcessDialogState ProcessDialogState
        {
            get => _processDialogState;
            set
            {
                _processDialogState = value;
                NotifyPropertyChanged(nameof(ProcessDialogState));
            }
        }

        /// <inheritdoc />
        public ICommand NextStepCommand { get; } = new RelayCommand((obj) => { });

        /// <inheritdoc />
        public ICommand ProcessCommand
        {
            get => _processCommand;
            set
            {
                _processCommand = value;
                NotifyPropertyChanged(nameof(ProcessCommand));
            }
        }

        /// <inheritdoc />
        public FrameworkElement CustomControl { get; } = new FrameworkElement();

        /// <inheritdoc />
        public string SuccessMessage { get; set; }

        /// <inheritdoc />
        public string FailureHeader { get; set; }

        /// <inheritdoc />
        public EventHandler RequestClose { get; set; }

        #endregion

        #region Public Functions

        /// <inheritdoc/>
        public void OnChangeAttributes(IInstrument instrument, IReadOnlyCollection<IAttribute> attributes)
        {
            // Any overlap is enough; for example, changed attributes Port and Frequency against
            // causing attributes Port completes the dialog.
            var intersectingAttributes = _observableConfiguration.AttributesCausingConfiguration.Intersect(attributes);
            if (intersectingAttributes.Any())
            {
                OnConfigurationChanged();
            }
        }

        /// <inheritdoc />
        public void OnConfigurationChanged()
        {
            // Completed is set before the results, whether the configuration succeeded or failed.
            ProcessDialogState = ProcessDialogState.Completed;
            if (_observableConfiguration.ConfigurationSuccess)
            {
                // SuccessMessage is set in the constructor, but its public setter lets the owner
                // replace it before completion.
                SetResults(NationalInstruments.InstrumentFramework.Resources.Strings.Success, SuccessMessage, Images.ProcessDialogSuccess, (Brush)InstrumentPanelsResources.Instance["ProcessDialogSuccessBackgroundBrush"]);
            }
            else
            {
                // On failure the body shows the configuration's exception message under
                // FailureHeader.
                SetResults(FailureHeader, _observableConfiguration.ExceptionMessage, Images.ProcessDialogWarning, (Brush)InstrumentPanelsResources.Instance["ProcessDialogWarningBackgroundBrush"]);
            }
        }

        #endregion

        #region Private Functions

        private void OnRequestClose(object obj)
        {
            // The handler runs first, then the observer is removed, so no later attribute change
            // can update a closed dialog.
            RequestClose?.Invoke(this, EventArgs.Empty);
            _instrument.RemoveAttributeObserver(this);
        }

        private void SetResults(string header, string message, BitmapImage resultImage, Brush backgroundColor)
        {
            Header = header;
            Message = message;
            // The shared Image gets the result bitmap and then takes the spinner's place as
            // ProcessStatusImage.
            _image.Source = resultImage;
            ProcessStatusImage = _image;
            ProcessStatusBackgroundBrush = backgroundColor;
        }
        #endregion

        #region Private Fields

        private readonly IInstrument _instrument;

        private readonly IObservableConfiguration _observableConfiguration;

        private ICommand _processCommand;

        private ICommand _closeCommand;

        private string _message;

        private string _title;

        private string _header;

        private FrameworkElement _processStatusImage;

        private Brush _processStatusBackgroundBrush;

        private ProcessDialogState _processDialogState;

        /// <summary>
        /// One Image instance serves both the success and the warning result.
        /// </summary>
        private readonly Image _image = new Image();

        #endregion
    }
}
