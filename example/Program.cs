// The host's part: makes the pin map service, the simulated device and the library's configurations as InstrumentStudio would,
// then reads one command a line from standard input and prints what came back.
// Start: dotnet run --project example -- <device> <port>[,<port>...] [<pin map file>]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NationalInstruments.InstrumentFramework;
using NationalInstruments.InstrumentFramework.RF;
using NationalInstruments.InstrumentFramework.RF.Calibration;
using NationalInstruments.InstrumentFramework.RF.Deembedding;
using Simulation;

// The first argument becomes the source string that every query and configure call receives. The
// second is split on commas into the simulated device's ports, so "A,,B" yields an empty port name
// between "A" and "B". When no third argument is given, the pin map service gets null.
if (args.Length < 2)
{
    Console.WriteLine("usage: <device> <port>[,<port>...] [<pin map file>]");
    return 1;
}

string source = args[0];
var device = new SimulatedRFDevice(args[1].Split(','));
var pinMapService = new PinMapService(args.Length > 2 ? args[2] : null);
var instrument = new Instrument();
var portConfiguration = new PortConfiguration(pinMapService);
var deembeddingConfiguration = new DeembeddingConfiguration(device);
var selfCalConfiguration = new SelfCalConfiguration(device, UpdateBehavior.DriverImmediate);
// The "port" command writes its text through this view model attribute and not through the port
// attribute directly.
var portViewModelAttribute = portConfiguration.CreatePortViewModelAttribute(instrument, null);
// A read-only enum attribute whose only entry is the source itself. The "load" command hands it to
// the file selection view model.
var sourceAttribute = AttributeFactory.CreateEnumAttribute(AttributeAccessBehavior.AlwaysReadOnly, UpdateBehavior.NoAction, new HelpSource(),
    EnumAttribute<string>.ConvertEnumStringPairsToInformationPairs(new Dictionary<string, string> { { source, source } }), source);

string line;
while ((line = Console.ReadLine()) != null)
{
    // Runs of spaces collapse, so "type   x" gives ["type", "x"], and a blank or all-space line is
    // skipped.
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
    {
        continue;
    }

    // A bad number, an unknown enum name or a missing word is caught here and printed. So is any
    // exception the library or device throws. The loop then reads the next line. For example,
    // "type" alone fails on words[1].
    try
    {
        switch (words[0])
        {
            case "ports":
                // Query refreshes the port attribute from the device before its entries are
                // printed. The entry equal to the current value gets "*".
                portConfiguration.Query(device, source, false);
                Console.WriteLine(portConfiguration.Port.Label);
                foreach (var pair in portConfiguration.Port.SupportedEnumValueInformationPairs)
                {
                    string mark = pair.Key == portConfiguration.Port.CurrentValue ? "*" : " ";
                    Console.WriteLine($"{mark} {pair.Key.PortName}: {pair.Value.ValueAsString}");
                }
                break;
            case "port":
                portConfiguration.Query(device, source, false);
                // The name comes from the raw line, so inner spaces survive. "  port RF out "
                // trims to "port RF out", loses "port" and trims again to "RF out". A bare "port"
                // yields an empty string.
                portViewModelAttribute.UpdateValue(line.Trim().Substring("port".Length).Trim());
                // Configure applies the port first and only then notifies the instrument's
                // observers. The deembedding configuration is passed along with the port.
                Configure(portConfiguration.Port, () => portConfiguration.Configure(device, source, new IAttribute[] { portConfiguration.Port }, deembeddingConfiguration));
                string table = device.GetDeembeddingSelectedTable(source, device.SelectedPort, false);
                Console.WriteLine($"device port: {device.SelectedPort}, selected table: {table}");
                // An empty table name means the device reports no selected table, so no table is
                // looked up.
                if (table.Length > 0)
                {
                    var loaded = device.GetDeembeddingTable(device.SelectedPort, table);
                    Console.WriteLine($"table {table} loaded from {loaded.S2pFilePath} ({loaded.SParameterOrientation})");
                }
                break;
            case "deembedding":
                PrintDeembedding();
                break;
            case "type":
                // The name is parsed ignoring case. Configuring prints the refreshed deembedding
                // state afterwards.
                deembeddingConfiguration.DeembeddingType.CurrentValue = Enum.Parse<DeembeddingType>(words[1], true);
                ConfigureDeembedding(deembeddingConfiguration.DeembeddingType);
                break;
            case "table":
                deembeddingConfiguration.SelectedTable.CurrentValue = words[1];
                ConfigureDeembedding(deembeddingConfiguration.SelectedTable);
                break;
            case "load":
                // The query comes first so the port and selected table reflect the device before
                // their values seed the view model.
                QueryDeembedding();
                var fileSelection = new DeembeddingFileSelectionViewModel(device.LoadDeembeddingTableFromFile, portConfiguration.Port.CurrentValue.PortName,
                    deembeddingConfiguration.SelectedTable.CurrentValueAsString, true, sourceAttribute);
                // The second word optionally sets the S-parameter orientation and the third the
                // interpolation, both parsed ignoring case. A missing word leaves the view model's
                // own value.
                if (words.Length > 1)
                {
                    fileSelection.SelectedSParameterOrientation = Enum.Parse<SParameterOrientation>(words[1], true);
                }

                if (words.Length > 2)
                {
                    fileSelection.SelectedInterpolation = Enum.Parse<InterpolationType>(words[2], true);
                }

                // Browse runs before OK, as a user would click them. The device's
                // LoadDeembeddingTableFromFile is the delegate the view model was given.
                fileSelection.BrowseCommand.Execute(null);
                fileSelection.OkCommand.Execute(null);
                PrintDeembedding();
                break;
            case "steps":
                // Each "steps" command builds a new view model.
                var stepsToOmit = new SelfCalStepsToOmitViewModel(instrument, device.SelfCalStepsToOmitCapabilities);
                // Single throws unless the view model exposes exactly one attribute, and the cast
                // expects that attribute to be a group.
                var steps = ((IGroupViewModelAttribute)stepsToOmit.StepsToOmitViewModelAttributes.Single()).Children;
                Console.WriteLine("supported steps: " + string.Join(", ", steps.Select(step => step.Label)));
                // Each named step is marked. An unknown name throws at that point, so steps named
                // before it stay marked in this view model.
                foreach (string name in words.Skip(1))
                {
                    (steps.FirstOrDefault(step => NamesStep(name, step.Label)) ?? throw new ArgumentException("the device has no step " + name)).UpdateValue(true);
                }

                // Reads back which steps the parameters now hold as omitted, showing what the view
                // model's updates produced.
                Console.WriteLine("omitted: " + string.Join(", ", OmittedSteps(stepsToOmit.SelfCalStepsToOmitParameters)));
                break;
            case "selfcal":
                // The omissions must be set before calibration starts, because configuring reads
                // them.
                SetStepsToOmit(words.Skip(1));
                SelfCalibrate(selfCalConfiguration.ShouldPerformSelfCal);
                break;
            case "selfcalrange":
                var range = selfCalConfiguration.SelfCalRangeParameters;
                // Parsed with the invariant culture, so "2.4e9" works in any locale. Words from
                // the sixth on name steps to omit, as in "selfcalrange 1e9 6e9 -40 10 DCoffset".
                range.MinimumFrequency.CurrentValue = double.Parse(words[1], CultureInfo.InvariantCulture);
                range.MaximumFrequency.CurrentValue = double.Parse(words[2], CultureInfo.InvariantCulture);
                range.MinimumReferenceLevel.CurrentValue = double.Parse(words[3], CultureInfo.InvariantCulture);
                range.MaximumReferenceLevel.CurrentValue = double.Parse(words[4], CultureInfo.InvariantCulture);
                SetStepsToOmit(words.Skip(5));
                SelfCalibrate(selfCalConfiguration.ShouldPerformSelfCalRange);
                break;
            default:
                Console.WriteLine("commands: ports, port, deembedding, type, table, load, steps, selfcal, selfcalrange");
                break;
        }
    }
    catch (Exception e)
    {
        Console.WriteLine("error: " + e.Message);
    }
}

return 0;

// Configures as the host does, then tells the instrument's observers which attribute changed.
void Configure(IAttribute changedAttribute, Action configure)
{
    configure();
    instrument.ChangeAttributes(new[] { changedAttribute });
}

void QueryDeembedding()
{
    // The port is queried first because the deembedding query takes the port's current value.
    portConfiguration.Query(device, source, false);
    deembeddingConfiguration.Query(device, source, portConfiguration.Port.CurrentValue, false);
}

void PrintDeembedding()
{
    QueryDeembedding();
    Console.WriteLine("tables: " + string.Join(", ", deembeddingConfiguration.SelectedTable.SupportedEnumValueInformationPairs.Keys));
    Console.WriteLine("selected table: " + deembeddingConfiguration.SelectedTable.CurrentValue);
    Console.WriteLine("type: " + deembeddingConfiguration.DeembeddingType.CurrentValue);
    Console.WriteLine("table loaded: " + deembeddingConfiguration.TableLoaded.CurrentValue);
    Console.WriteLine("file from pin map: " + deembeddingConfiguration.FilePathFromPinmap.CurrentValue);
    Console.WriteLine("applied: " + deembeddingConfiguration.DeembeddingApplied.CurrentValue);
}

void ConfigureDeembedding(IAttribute changedAttribute)
{
    // Only the changed attribute is passed to the configuration, and the state is printed after
    // observers are notified.
    Configure(changedAttribute, () => deembeddingConfiguration.Configure(device, source, portConfiguration.Port.CurrentValue, new[] { changedAttribute }));
    PrintDeembedding();
}

// A step is named by its label without spaces, in any case: "DCoffset", "gainreference".
bool NamesStep(string name, string label) => string.Equals(name, label.Replace(" ", string.Empty), StringComparison.OrdinalIgnoreCase);

// A step counts as omitted when its boolean attribute is true. The result is the labels of those
// steps.
IEnumerable<string> OmittedSteps(SelfCalStepsToOmitParameters parameters) =>
    parameters.CollectSynchronizedAttributes().OfType<IBooleanAttribute>().Where(step => step.CurrentValue).Select(step => step.Label);

void SetStepsToOmit(IEnumerable<string> names)
{
    // Every name is checked against the available steps before any value changes, so one bad name
    // leaves all omissions as they were.
    var available = selfCalConfiguration.SelfCalStepsToOmitParameters.CollectSynchronizedAttributes().OfType<IBooleanAttribute>().Where(step => step.Available).ToList();
    var unknown = names.Where(name => !available.Any(step => NamesStep(name, step.Label))).ToList();
    if (unknown.Any())
    {
        throw new ArgumentException("the device has no step " + string.Join(", ", unknown));
    }

    // Every available step is rewritten. Named steps become true and all others false, so an empty
    // list clears every omission.
    available.ForEach(step => step.CurrentValue = names.Any(name => NamesStep(name, step.Label)));
}

void SelfCalibrate(IBooleanAttribute shouldPerform)
{
    // Setting the flag true makes Configure perform the calibration. The device's record count is
    // noted first so that only entries added by this run are printed.
    shouldPerform.CurrentValue = true;
    int selfCalibrations = device.SelfCalibrations.Count;
    Configure(shouldPerform, () => selfCalConfiguration.Configure(device, source, new[] { shouldPerform }));
    // On failure the configuration's exception message is printed, not an exception.
    Console.WriteLine(selfCalConfiguration.ConfigurationSuccess ? "success" : "failure: " + selfCalConfiguration.ExceptionMessage);
    device.SelfCalibrations.Skip(selfCalibrations).ToList().ForEach(Console.WriteLine);
}
