/*
 * Connects one de-embedding configuration to the instrument panel UI through three pieces: a
 * shortcut toolbar button whose style follows whether de-embedding is applied, a tier-two list
 * item whose delegate builds attribute view models on demand, and a button that opens the S2P file
 * selection dialog. AddTierTwoViewModelAttributes is the shared path: the list item delegate and
 * outside builders both call it, and it adds nothing when de-embedding is unavailable. The button
 * style only refreshes if the action list from CreateViewModelAttributeActionLists is registered,
 * because that list raises PropertyChanged for DeembeddingButtonStyle when DeembeddingApplied
 * changes.
 */
using NationalInstruments.InstrumentFramework.Controls;
using NationalInstruments.InstrumentFramework.RF.Resources;
using NationalInstruments.Shell;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using NationalInstruments.Controls.Shell;
using Strings = NationalInstruments.InstrumentFramework.RF.Resources.Strings;

namespace NationalInstruments.InstrumentFramework.RF.Deembedding
{
    /// <summary>View model for the de-embedding configuration view.</summary>
    public class DeembeddingConfigurationViewModel : BaseViewModel
    {
        #region Members

        private readonly IDeembeddingConfiguration _deembeddingConfiguration;

        private readonly Action<DeembeddingParameters, string> _loadDeembeddingTableFromFile;

        private readonly IInstrumentViewModel _instrumentViewModel;

        private readonly IEnumAttribute<string> _sourceAttribute;

        /// <summary>
        /// Set on the first read of DeembeddingButton and reused after that, so every caller gets
        /// the same button instance.
        /// </summary>
        private ShellToolBarButton _deembeddingTierTwoButton;

        /// <summary>
        /// Read each time the port-specific rows are built. When it is active, a read-only row with
        /// the pin map file path comes first.
        /// </summary>
        private readonly IPinMapService _pinMapService;

        #endregion

        #region Constants

        /// <summary>
        /// These values are read once for the type from the shared panel resources and cast
        /// directly, so those resources must hold a double and a GridLength.
        /// </summary>
        private static readonly double _controlHeight = (double)InstrumentPanelsResources.Instance["ControlHeight"];

        private static readonly double _tierTwoControlWidth = (double)InstrumentPanelsResources.Instance["TierTwoControlWidth"];

        private static readonly GridLength _tierTwoRowHeight = (GridLength)InstrumentPanelsResources.Instance["TierTwoRowHeight"];

        /// <summary>
        /// Passed as the interpolation-support flag to every file selection dialog opened here.
        /// Because it is true, that dialog shows its linear format choice whenever Linear
        /// interpolation is selected.
        /// </summary>
        private const bool DefaultInterpolationTypeSupport = true;

        #endregion

        #region Constructor

        /// <summary>Initializes a new instance.</summary>
        /// <param name="deembeddingConfiguration">The DeembeddingConfiguration configuration for this model.</param>
        /// <param name="loadDeembeddingTableFromFile">Function to execute when loading a deembedding file.</param>
        /// <param name="instrumentViewModel">The parent instrument view model.</param>
        /// <param name="sourceAttribute">Attribute value to distinguish source for different actions.</param>
        /// <param name="pinMapService">The pinmap service used to query for s2p files</param>
        public DeembeddingConfigurationViewModel(IDeembeddingConfiguration deembeddingConfiguration, Action<DeembeddingParameters, string> loadDeembeddingTableFromFile, IInstrumentViewModel instrumentViewModel,
            IEnumAttribute<string> sourceAttribute, IPinMapService pinMapService)
        {
            _deembeddingConfiguration = deembeddingConfiguration;
            _loadDeembeddingTableFromFile = loadDeembeddingTableFromFile;
            _instrumentViewModel = instrumentViewModel;
            _sourceAttribute = sourceAttribute;
            _pinMapService = pinMapService;
        }

        #endregion

        #region DeembeddingButton

        /// <summary>
        /// Gets the shell tool bar button that opens the DeembeddingConfigurationView.
        /// </summary>
        public ShellToolBarButton DeembeddingButton => _deembeddingTierTwoButton ?? (_deembeddingTierTwoButton = CreateDeembeddingButton());

        /// <summary> The style of the DeembeddingButton </summary>
        public Style DeembeddingButtonStyle => _deembeddingConfiguration.DeembeddingApplied.CurrentValue
            ? (Style)RFResources.Instance["DeembeddingAppliedShortcutButtonStyle"]
            : (Style)RFResources.Instance["DeembeddingNotAppliedShortcutButtonStyle"];

        /// <summary>Creates a IInstrumentPanelsTierTwoListItem for de-embedding.</summary>
        /// <param name="selectedPort">The selected Port for which to create a de-embedding IInstrumentPanelsTierTwoListItem.</param>
        /// <returns>The IInstrumentPanelsTierTwoListItem.</returns>
        public IInstrumentPanelsTierTwoListItem CreateDeembeddingTierTwoListItem(IEnumAttribute<Port> selectedPort)
        {
            // No attributes are built yet. The delegate builds a fresh set each time it is
            // invoked, under the same window identifier that
            // CollectDeembeddingTierTwoCommandSources pairs with the toolbar button.
            return InstrumentPanelsTierTwoListItemFactory.CreateInstrumentPanelsTierTwoListItem(
                Constants.DeembeddingSettingsTierTwoWindowsIdentifier,
                CreateDeembeddingAttributeListCreatorDelegate(selectedPort));
        }

        /// <summary>Adds attribute ViewModels to the specified ITierTwoViewModelAttributeBuilder.</summary>
        /// <param name="builder">The ITierTwoViewModelAttributeBuilder.</param>
        /// <param name="selectedPort">The Port to which the de-embedding should refer to.</param>
        public void AddTierTwoViewModelAttributes(ITierTwoViewModelAttributeBuilder builder, IEnumAttribute<Port> selectedPort)
        {
            // When de-embedding is unavailable the builder is left untouched, so not even an empty
            // group appears.
            if (!_deembeddingConfiguration.DeembeddingAvailable)
            {
                return;
            }

            string label;
            // With more than one supported port, the group label is the DeembeddingFor format
            // filled with the current port text, so the user can tell which port is shown. With
            // one port the generic Deembedding label is used instead.
            if (selectedPort.SupportedEnumValueInformationPairs.Count > 1)
            {
                label = string.Format(Strings.DeembeddingFor, selectedPort.CurrentValueAsString);
                // Disposing the returned scope closes the group, so only items added inside this
                // using block belong to it.
                using (builder.AddGroup(label))
                {
                    AddPortSpecificViewModelAttributes(builder, selectedPort);
                }
            }
            else
            {
                using (builder.AddGroup(Strings.Deembedding))
                {
                    AddPortSpecificViewModelAttributes(builder, selectedPort);
                }
            }
        }

        /// <summary>Creates and returns IViewModelAttributeActionListS to be used to update the value of the ViewModel attributes.</summary>
        /// <returns>The IViewModelAttributeActionListS.</returns>
        public IEnumerable<IViewModelAttributeActionList> CreateViewModelAttributeActionLists()
        {
            // Changes raise PropertyChanged on this view model. The caller must register the
            // returned list, otherwise DeembeddingButtonStyle is never re-read.
            IViewModelAttributeActionList deembeddingButtonActionList = AttributeActionListFactory.CreateViewModelAttributeActionList(this.NotifyPropertyChanged);
            // When DeembeddingApplied changes, DeembeddingButtonStyle is announced again, and the
            // Style binding set in CreateDeembeddingButton picks up the other style.
            deembeddingButtonActionList.Add(_deembeddingConfiguration.DeembeddingApplied, () => this.DeembeddingButtonStyle);
            return deembeddingButtonActionList.ToEnumerable();
        }

        /// <summary>Collect the de-embedding tier two command sources for the configuration view.</summary> 
        /// <returns>The collected ICommandSources for the de-embedding configuration.</returns>
        public IEnumerable<InstrumentPanelsAuxiliaryTierTwoCommandSource> CollectDeembeddingTierTwoCommandSources()
        {
            // Reading DeembeddingButton here creates the button if it does not exist yet. The
            // button is paired with the same window identifier used by
            // CreateDeembeddingTierTwoListItem.
            var deembeddingAuxiliaryTierTwoCommandSource = new InstrumentPanelsAuxiliaryTierTwoCommandSource(DeembeddingButton, Constants.DeembeddingSettingsTierTwoWindowsIdentifier, "De-embedding Settings");
            return new List<InstrumentPanelsAuxiliaryTierTwoCommandSource> { deembeddingAuxiliaryTierTwoCommandSource };
        }

        #endregion

        #region Helper Functions

        private void AddPortSpecificViewModelAttributes(ITierTwoViewModelAttributeBuilder builder, IEnumAttribute<Port> selectedPort)
        {
            if (_pinMapService.IsActive)
            {
                // Added ahead of the editable rows, and only while the pin map service is active.
                builder.AddItem(_deembeddingConfiguration.FilePathFromPinmap.CreateReadOnlyStringViewModelAttribute(_instrumentViewModel.Instrument, builder.Parent, Strings.FileSpecifiedInPinmap, StringControlType.WrappedLabel));
            }

            builder.AddItem(_deembeddingConfiguration.DeembeddingType.CreateEnumViewModelAttribute(_instrumentViewModel.Instrument, builder.Parent, Strings.DeembeddingType));

            builder.AddItem(_deembeddingConfiguration.TableLoaded.CreateReadOnlyBooleanViewModelAttribute(_instrumentViewModel.Instrument, builder.Parent, Strings.DeembeddingTableLoadedStatus));

            IEnumAttribute<string> selectedTable = _deembeddingConfiguration.SelectedTable;
            // The table selector appears only when there is more than one table to choose from.
            // The dialog still receives the current table text either way.
            if (selectedTable.SupportedEnumValueInformationPairs.Count > 1)
            {
                builder.AddItem(selectedTable.CreateEnumViewModelAttribute(_instrumentViewModel.Instrument, builder.Parent, selectedTable.Label));
            }

            // The factory delegate builds a new button each time it runs, and that button captures
            // selectedPort. Its row height comes from the shared panel resources.
            builder.AddCustomItem(new CustomVisualFactory(() => CreateLoadS2PFileButton(selectedPort)), _tierTwoRowHeight);
        }

        private FrameworkElement CreateLoadS2PFileButton(IEnumAttribute<Port> selectedPort)
        {
            // The command re-checks CanLoadS2PFile, which disables the button in simulation
            // monitor mode or when no instrument memento can be reached.
            RelayCommand command = new RelayCommand(o => this.LoadS2PFile(selectedPort), o => this.CanLoadS2PFile());
            return new ShellButton { Height = _controlHeight, Width = _tierTwoControlWidth, HorizontalAlignment = HorizontalAlignment.Right, Content = Strings.LoadTableFromS2PFile, Command = command };
        }

        private void LoadS2PFile(IEnumAttribute<Port> selectedPort)
        {
            // The selected table text is passed as the active table name. On OK,
            // DeembeddingFileSelectionViewModel splits it at '/' into calibration plane name and
            // table name.
            var window = new DeembeddingFileSelectionView(new DeembeddingFileSelectionViewModel(_loadDeembeddingTableFromFile, selectedPort.CurrentValue.PortName, _deembeddingConfiguration.SelectedTable.CurrentValueAsString, DefaultInterpolationTypeSupport, _sourceAttribute));
            window.Owner = Application.Current.MainWindow;
            // This call blocks until the dialog closes. The dialog closes itself when its view
            // model raises RequestClose.
            window.ShowDialog();
        }

        private bool CanLoadS2PFile()
        {
            var instrumentMemento = _instrumentViewModel?.Instrument?.Memento;
            // The null-conditional chain yields false if the instrument view model, the instrument
            // or the memento is null, so loading is never allowed without a memento.
            return instrumentMemento != null && instrumentMemento.MonitorMode.CurrentValue != InstrumentFramework.Converters.MonitorMode.Simulation;
        }

        private ViewModelAttributeListCreatorDelegate CreateDeembeddingAttributeListCreatorDelegate(IEnumAttribute<Port> selectedPort)
        {
            return () => 
                {
                    // A new builder is made on every invocation, so each list reflects the current
                    // availability, pin map state and table count.
                    var tierTwoViewModelAttributeBuilder = new TierTwoViewModelAttributeBuilder(_instrumentViewModel.Instrument);
                    this.AddTierTwoViewModelAttributes(tierTwoViewModelAttributeBuilder, selectedPort);
                    return tierTwoViewModelAttributeBuilder.ViewModelAttributes;
                };
        }

        private ShellToolBarButton CreateDeembeddingButton()
        {
            var shortcutButton = new ShellToolBarButton
            {
                DataContext = this
            };
            // The binding path is resolved against DataContext, which is this view model, so the
            // button follows DeembeddingButtonStyle.
            shortcutButton.SetBinding(FrameworkElement.StyleProperty, new Binding(nameof(DeembeddingButtonStyle)));
            return shortcutButton;
        }

        #endregion

    }
}
