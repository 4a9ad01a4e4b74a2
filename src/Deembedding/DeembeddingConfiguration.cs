/*
 * Keeps five attribute objects that describe deembedding for one port, and moves their values to
 * and from an IDeembeddingOperations backend. Configure sends the backend only the SelectedTable
 * and DeembeddingType values that changed. Query reads the table names, the selected table and the
 * type back, then works out the three read-only attributes from them. ApplyDeembeddingForPort
 * selects the port's configured table if the backend already has it, or otherwise loads that table
 * from the port's pin-map file. Both constructors create the attributes and then gather them into
 * the list that CollectSynchronizedAttributes returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using NationalInstruments.InstrumentFramework.RF.Resources;


namespace NationalInstruments.InstrumentFramework.RF.Deembedding
{
    /// <summary>
    /// Exposes configuration attributes for deembedding.
    /// </summary>
    public class DeembeddingConfiguration : IDeembeddingConfiguration, IConfigurationExchange
    {
        /// <summary>
        /// Placeholder name. It is the initial value of SelectedTable, and it becomes the only
        /// option and the selected value when the backend reports no tables.
        /// </summary>
        private const string DefaultTable = "DefaultTable";
        /// <summary>
        /// Passed as the interpolation-support flag in every DeembeddingParameters built when a
        /// table is loaded from file.
        /// </summary>
        private const bool DefaultInterpolationTypeSupport = true;
        
        /// <summary>
        /// Backs DeembeddingAvailable. When it reports no support, Query returns early and every
        /// attribute keeps its previous value.
        /// </summary>
        private readonly IDeembeddingCapabilities _deembeddingCapabilities;
        /// <summary>
        /// Built once per instance, after all five attributes exist, and returned unchanged by
        /// CollectSynchronizedAttributes.
        /// </summary>
        private readonly IEnumerable<IAttribute> _configurationAttributes;

        /// <summary>
        /// Constructor.
        /// </summary>
        public DeembeddingConfiguration(IDeembeddingCapabilities deembeddingCapabilities)
        {
            _deembeddingCapabilities = deembeddingCapabilities;

            // create all attributes
            SelectedTable = CreateSelectedTableAttribute();
            DeembeddingType = CreateDeembeddingTypeAttribute();
            TableLoaded = CreateTableLoadedAttribute();
            FilePathFromPinmap = CreateFilePathFromPinmapAttribute();
            // Last attribute created. CollectConfigurationAttributes reads all five properties, so
            // every creation must come first or the list would hold null entries.
            DeembeddingApplied = CreateDeembeddingAppliedAttribute();

            // gather attributes for configuration synchronization
            _configurationAttributes = CollectConfigurationAttributes();
        }

        /// <summary>
        /// Copy constructor behind Duplicate. Each attribute is replaced by its own Duplicate()
        /// result, and the synchronized list is rebuilt from those, so it points at the new
        /// attributes and not at the source's.
        /// </summary>
        private DeembeddingConfiguration(DeembeddingConfiguration clone)
        {
            _deembeddingCapabilities = clone._deembeddingCapabilities; // it's okay to do a shallow copy here because device support won't change

            // duplicate all attributes
            SelectedTable = clone.SelectedTable.Duplicate();
            DeembeddingType = clone.DeembeddingType.Duplicate();
            TableLoaded = clone.TableLoaded.Duplicate();
            FilePathFromPinmap = clone.FilePathFromPinmap.Duplicate();
            DeembeddingApplied = clone.DeembeddingApplied.Duplicate();

            // gather attributes for configuration synchronization
            _configurationAttributes = CollectConfigurationAttributes();
        }

        /// <inheritdoc cref="IDeembeddingConfiguration.SelectedTable"/>
        public IEnumAttribute<string> SelectedTable { get; }

        /// <inheritdoc cref="IDeembeddingConfiguration.DeembeddingType"/>
        public IEnumAttribute<DeembeddingType> DeembeddingType { get; }

        /// <inheritdoc cref="IDeembeddingConfiguration.TableLoaded"/>
        public IBooleanAttribute TableLoaded { get; }

        /// <inheritdoc cref="IDeembeddingConfiguration.FilePathFromPinmap"/>
        public IStringAttribute FilePathFromPinmap { get; }

        /// <inheritdoc cref="IDeembeddingConfiguration.DeembeddingApplied"/>
        public IBooleanAttribute DeembeddingApplied { get; }

        /// <inheritdoc cref="IDeembeddingConfiguration.DeembeddingAvailable"/>
        public bool DeembeddingAvailable => _deembeddingCapabilities.DeembeddingSupported;

        /// <inheritdoc cref="IDeembeddingConfiguration.Duplicate"/>
        public IDeembeddingConfiguration Duplicate() => new DeembeddingConfiguration(this);

        /// <inheritdoc cref="IConfigurationExchange.ExchangeConfiguration(IConfigurationLexicon, JContainer, bool)"/>
        public void ExchangeConfiguration(IConfigurationLexicon lexicon, JContainer container, bool export)
        {
        }

        /// <inheritdoc cref="IDeembeddingConfiguration.GetAttributesCausingLayoutChange"/>
        public IEnumerable<IAttribute> GetAttributesCausingLayoutChange()
        {
            // A change to SelectedTable is the only change reported as altering the layout. The
            // type and the read-only attributes are not reported.
            return new[] { SelectedTable };
        }

        /// <inheritdoc cref="IDeembeddingConfiguration.CollectSynchronizedAttributes"/>
        public IEnumerable<IAttribute> CollectSynchronizedAttributes()
        {
            // Returns the same list on every call, in this order: SelectedTable, DeembeddingType,
            // TableLoaded, FilePathFromPinmap, DeembeddingApplied.
            return _configurationAttributes;
        }

        /// <inheritdoc cref="IDeembeddingConfiguration.Configure"/>
        public void Configure(IDeembeddingOperations deembeddingOperations, string source, Port selectedPort, IEnumerable<IAttribute> changedAttributes)
        {
            // Only configure SelectedTable and DeembeddingType when they changed.
            if (changedAttributes.Contains(SelectedTable))
            {
                // The port's PortName is the backend key. Contains compares the attribute
                // references, so an attribute missing from changedAttributes causes no backend
                // call.
                deembeddingOperations.SetDeembeddingSelectedTable(source, selectedPort.PortName, SelectedTable.CurrentValue);
            }

            // The two checks are independent, so when both values changed the table is set before
            // the type.
            if (changedAttributes.Contains(DeembeddingType))
            {
                deembeddingOperations.SetDeembeddingType(source, selectedPort.PortName, DeembeddingType.CurrentValue);
            }
        }

        /// <inheritdoc cref="IDeembeddingConfiguration.Query"/>
        public void Query(IDeembeddingOperations deembeddingOperations, string source, Port selectedPort, bool queryDesired)
        {
            if (!DeembeddingAvailable)
            {
                return;
            }

            // Read once and used for both the SelectedTable options and TableLoaded, so the two
            // are derived from the same backend answer.
            IEnumerable<string> tables = deembeddingOperations.GetDeembeddingTableNames(source, selectedPort.PortName, queryDesired);
            // Order matters here: DeembeddingApplied is computed last because it reads the values
            // just written to DeembeddingType and TableLoaded.
            QuerySelectedTableAttribute(deembeddingOperations, tables, source, selectedPort, queryDesired); 
            DeembeddingType.CurrentValue = deembeddingOperations.GetDeembeddingType(source, selectedPort.PortName, queryDesired);
            // Reflects the backend's list, not the placeholder added for SelectedTable. An empty
            // list gives false even though SelectedTable then shows DefaultTable.
            TableLoaded.CurrentValue = tables.Any();
            // A null or empty path shows the localized NoFileSpecified text instead.
            FilePathFromPinmap.CurrentValue = string.IsNullOrEmpty(selectedPort.DeembeddingFilePath) ? Strings.NoFileSpecified : selectedPort.DeembeddingFilePath;
            // Example: type Scalar with one table loaded gives true, while type None, or an empty
            // table list, gives false.
            DeembeddingApplied.CurrentValue = DeembeddingType.CurrentValue != NationalInstruments.InstrumentFramework.RF.Deembedding.DeembeddingType.None && TableLoaded.CurrentValue;
        }

        /// <summary>
        /// Applies the deembedding type for a port.
        /// </summary>
        /// <param name="deembeddingOperations">Deembdding Operations</param>
        /// <param name="source">Our application context source.</param>
        /// <param name="selectedPort">The selected port.</param>
        /// <param name="pinMapService">The pin map service.</param>
        public void ApplyDeembeddingForPort(IDeembeddingOperations deembeddingOperations, string source, Port selectedPort, IPinMapService pinMapService)
        {
            // Names are compared ignoring case, so a backend table "tablea" matches a port setting
            // of "TableA". The names are read with queryDesired set to false.
            var loadedTables = deembeddingOperations.GetDeembeddingTableNames(source, selectedPort.PortName, false).Where(table => table.Equals(selectedPort.DeembeddingTableName, StringComparison.OrdinalIgnoreCase));
            if (loadedTables.Any())
            {
                // Selects the table using the port's own spelling of the name, not the backend's.
                deembeddingOperations.SetDeembeddingSelectedTable(source, selectedPort.PortName, selectedPort.DeembeddingTableName);
            }
            else
            {
                // When no loaded table matches, the table is loaded from the port's file instead.
                // This path does not select the table.
                LoadDeembeddingTableFromFileForPort(deembeddingOperations, source, selectedPort, pinMapService);
            }
        }

        private static void LoadDeembeddingTableFromFileForPort(
            IDeembeddingOperations deembeddingOperations, 
            string source,
            Port port, 
            IPinMapService pinMapService)
        {
            // A port with no file path gets nothing loaded and nothing selected.
            if (string.IsNullOrEmpty(port.DeembeddingFilePath))
            {
                return;
            }

            // The stored path is resolved to a full path through the pin map service.
            // Interpolation is fixed to Nearest with the RealAndImaginary format, and the
            // orientation comes from the port.
            var parameters = new DeembeddingParameters(PinSiteUtility.GetDeembeddingFullFilePath(port.DeembeddingFilePath, pinMapService),
                port.PortName, string.Empty, port.DeembeddingTableName, DefaultInterpolationTypeSupport, port.DeembeddingOrientation, InterpolationType.Nearest, LinearInterpolationFormat.RealAndImaginary);
            deembeddingOperations.LoadDeembeddingTableFromFile(parameters, source);
        }

        private IEnumerable<IAttribute> CollectConfigurationAttributes()
        {
            // Creates a new array on each call, holding the current property references. It must
            // run only after all five properties are assigned.
            return new IAttribute[]
            {
                SelectedTable,
                DeembeddingType,
                TableLoaded,
                FilePathFromPinmap,
                DeembeddingApplied
            };
        }

        /// <summary>
        /// Rebuilds SelectedTable's options and value from the backend's table names and its
        /// current selection.
        /// </summary>
        private void QuerySelectedTableAttribute(IDeembeddingOperations deembeddingOperations, IEnumerable<string> tableNames, string source, Port selectedPort, bool queryDesired)
        {
            // Copied into a list so the placeholder or the current selection can be added without
            // touching the caller's sequence.
            var tables = tableNames.ToList(); 
            string currentTable = deembeddingOperations.GetDeembeddingSelectedTable(source, selectedPort.PortName, queryDesired);

            // If there aren't any deembedding tables, then add the DefaultTable as an option for deembedding tables and current table.
            if (!tables.Any())
            {
                // Example: an empty backend list with backend selection "X" gives options
                // {DefaultTable} with DefaultTable selected, so the backend's selection is not
                // shown.
                tables.Add(DefaultTable);
                currentTable = DefaultTable;
            }
            else if (!string.IsNullOrEmpty(currentTable) && !tables.Contains(currentTable))
            {
                // Keeps a selection the backend reports but does not list. Names {A,B} with
                // selection C gives options {A,B,C} with C selected. An empty selection with a
                // non-empty list adds nothing and is passed through as it is.
                tables.Add(currentTable);
            }

            // Each table name is used as both its key and its display text.
            var enumValuePairs = new Dictionary<string, string>();
            tables.ForEach(
                (table) => enumValuePairs.AddRangeIfNew(
                    new Dictionary<string, string>
                        {
                            { table, table }
                        }
                )
            );
            // Replaces the supported values and the current value in one call.
            SelectedTable.UpdateSupportedEnumValuePairsAndValue(enumValuePairs, currentTable);
        }

        private IEnumAttribute<string> CreateSelectedTableAttribute()
        {
            // Starts with only the placeholder option, so the attribute has a valid value before
            // the first Query.
            IDictionary<string, IEnumValueInformation> enums = EnumAttribute<string>.ConvertEnumStringPairsToInformationPairs(new Dictionary<string, string>
                    {
                        { DefaultTable, DefaultTable },
                    });
            var selectedTable = AttributeFactory.CreateEnumAttribute(
                        AttributeAccessBehavior.MonitorModeOrInactiveInControllerModeReadOnly,
                        UpdateBehavior.NoAction,
                        new HelpSource("RF.Deembedding.SelectedTable"),
                        enums,
                        DefaultTable);
            selectedTable.Label = Strings.SelectedTable;
            // Cleared after the label is set, so the new attribute starts in the clean state.
            selectedTable.MarkClean();

            return selectedTable;
        }

        private IEnumAttribute<DeembeddingType> CreateDeembeddingTypeAttribute()
        {
            // Display texts come from the localized Strings. The default is Scalar, not None, so
            // the type reads Scalar until the first Query.
            var deembeddingTypes = EnumAttribute<DeembeddingType>.ConvertEnumStringPairsToInformationPairs(new Dictionary<DeembeddingType, string>
                {
                    { NationalInstruments.InstrumentFramework.RF.Deembedding.DeembeddingType.None, Strings.DeembeddingTypeNone },
                    { NationalInstruments.InstrumentFramework.RF.Deembedding.DeembeddingType.Scalar, Strings.DeembeddingTypeScalar},
                    { NationalInstruments.InstrumentFramework.RF.Deembedding.DeembeddingType.Vector, Strings.DeembeddingTypeVector},
                });
            return AttributeFactory.CreateEnumAttribute<DeembeddingType>(
                        AttributeAccessBehavior.MonitorModeOrInactiveInControllerModeReadOnly,
                        UpdateBehavior.NoAction,
                        new HelpSource("RF.Deembedding.Type"),
                        deembeddingTypes,
                        NationalInstruments.InstrumentFramework.RF.Deembedding.DeembeddingType.Scalar);
        }

        private IBooleanAttribute CreateTableLoadedAttribute()
        {
            // Read-only and starts false. The two localized strings are its display texts.
            return AttributeFactory.CreateBooleanAttribute(
                        AttributeAccessBehavior.AlwaysReadOnly,
                        UpdateBehavior.NoAction,
                        new HelpSource("RF.Deembedding.TableLoaded"),
                        false, Strings.DeembeddingTableLoaded, Strings.DeembeddingNoTableLoaded);
        }

        private IStringAttribute CreateFilePathFromPinmapAttribute()
        {
            // Starts as NoFileSpecified, the same text Query writes when the port has no path.
            return AttributeFactory.CreateStringAttribute(
                        AttributeAccessBehavior.AlwaysReadOnly,
                        UpdateBehavior.NoAction,
                        new HelpSource("RF.Deembedding.FileFromPinmap"),
                        Strings.NoFileSpecified);
        }

        private IBooleanAttribute CreateDeembeddingAppliedAttribute()
        {
            // Has no help topic and no display strings, unlike TableLoaded. It stays false until
            // Query derives it.
            return AttributeFactory.CreateBooleanAttribute(
                        AttributeAccessBehavior.AlwaysReadOnly,
                        UpdateBehavior.NoAction,
                        new HelpSource(),
                        false);
        }
    }
}
