/*
 * Tests how SelfCalConfiguration runs self-calibration on a simulated single-port device with
 * driver-immediate updates. Configure runs a request only when its attribute is in the changed
 * list and true, and then clears it. Omitted steps are reported in the device's own step order. A
 * failed run sets ConfigurationSuccess to false and stores the driver's message until a later run
 * succeeds. The step and range parameters start from the device's values, and Duplicate snapshots
 * the values they hold.
 */
using System.Linq;
using NationalInstruments.InstrumentFramework;
using NationalInstruments.InstrumentFramework.RF.Calibration;
using Simulation;
using Xunit;

namespace RF.Tests
{
    /// <summary>Jobs 6 and 7: self-calibration with steps to omit.</summary>
    public class SelfCalTests
    {
        private const string Source = "VST1";
        private readonly SimulatedRFDevice _device = new SimulatedRFDevice("if0");
        private readonly SelfCalConfiguration _configuration;

        public SelfCalTests()
        {
            _configuration = new SelfCalConfiguration(_device, UpdateBehavior.DriverImmediate);
        }

        [Fact]
        public void SelfCalibrationOmitsTheChosenStepsAndAFailureKeepsTheDriversMessageUntilASuccess()
        {
            _configuration.SelfCalStepsToOmitParameters.DCOffset.CurrentValue = true;
            _configuration.SelfCalStepsToOmitParameters.GainReference.CurrentValue = true;
            _configuration.ShouldPerformSelfCal.CurrentValue = true;
            // Only ShouldPerformSelfCal is passed as changed, so only the full self-calibration
            // runs.
            _configuration.Configure(_device, Source, new[] { _configuration.ShouldPerformSelfCal });

            Assert.True(_configuration.ConfigurationSuccess);
            // The omitted steps appear in the order of the device's step list, with Gain reference
            // before DC offset, not in the order they were ticked.
            Assert.Equal("Self-calibration of VST1; omitted: Gain reference, DC offset", _device.SelfCalibrations.Single());

            _configuration.SelfCalRangeParameters.MinimumFrequency.CurrentValue = 2e9;
            // A minimum of 2e9 above a maximum of 1e9 makes the driver refuse the range
            // calibration.
            _configuration.SelfCalRangeParameters.MaximumFrequency.CurrentValue = 1e9;
            _configuration.ShouldPerformSelfCalRange.CurrentValue = true;
            _configuration.Configure(_device, Source, new[] { _configuration.ShouldPerformSelfCalRange });

            Assert.False(_configuration.ConfigurationSuccess);
            Assert.Contains("minimum of a self-calibration range is above its maximum", _configuration.ExceptionMessage);
            // The refused range run adds no calibration record.
            Assert.Single(_device.SelfCalibrations);

            _configuration.ShouldPerformSelfCal.CurrentValue = true;
            // A successful run afterwards clears the stored message.
            _configuration.Configure(_device, Source, new[] { _configuration.ShouldPerformSelfCal });

            Assert.True(_configuration.ConfigurationSuccess);
            Assert.Equal(string.Empty, _configuration.ExceptionMessage);
        }

        [Fact]
        public void OnlySupportedStepsAreListedAndTheTickedOnesAreOmitted()
        {
            var viewModel = new SelfCalStepsToOmitViewModel(new Instrument(), _device);
            // The view model exposes a single group attribute, and its children are the steps this
            // device supports.
            var steps = ((IGroupViewModelAttribute)viewModel.StepsToOmitViewModelAttributes.Single()).Children;

            // PreselectorAlignment is missing here because this device reports it as unavailable.
            Assert.Equal(
                new[] { "Gain reference", "IF gain flatness", "Digitizer", "LO feedthrough", "Amplitude accuracy", "Residual LO power", "Image suppression", "DC offset" },
                steps.Select(step => step.Label));

            steps.Single(step => step.Label == "Digitizer").UpdateValue(true);
            steps.Single(step => step.Label == "Image suppression").UpdateValue(true);

            // Ticking the view model children sets the matching boolean attributes in its
            // parameters.
            var omitted = viewModel.SelfCalStepsToOmitParameters.CollectSynchronizedAttributes().OfType<IBooleanAttribute>().Where(step => step.CurrentValue);
            Assert.Equal(new[] { "Digitizer", "Image suppression" }, omitted.Select(step => step.Label));
        }

        [Fact]
        public void ConfigureRunsOnlyAChangedRequestThatIsTrueAndClearsIt()
        {
            _configuration.ShouldPerformSelfCal.CurrentValue = true;
            // The request is true, but with no changed attributes nothing runs.
            _configuration.Configure(_device, Source, new IAttribute[0]);
            Assert.Empty(_device.SelfCalibrations);

            _configuration.ShouldPerformSelfCalRange.CurrentValue = false;
            // A changed request that is false runs nothing.
            _configuration.Configure(_device, Source, new[] { _configuration.ShouldPerformSelfCalRange });
            Assert.Empty(_device.SelfCalibrations);

            _configuration.Configure(_device, Source, new[] { _configuration.ShouldPerformSelfCal });
            Assert.Single(_device.SelfCalibrations);
            // Running the request sets it back to false, so a second Configure would not repeat
            // it.
            Assert.False(_configuration.ShouldPerformSelfCal.CurrentValue);
        }

        [Fact]
        public void ParametersStartFromTheDeviceAndDuplicatesKeepTheirValues()
        {
            var steps = _configuration.SelfCalStepsToOmitParameters;
            var range = _configuration.SelfCalRangeParameters;
            Assert.False(steps.PreselectorAlignment.Available);
            Assert.True(steps.DCOffset.Available);
            // The four range limits start from the simulated device's values, in the order that
            // CollectSynchronizedAttributes returns them.
            Assert.Equal(new[] { 65e6, 6e9, -130, 30 }, range.CollectSynchronizedAttributes().Cast<IDoubleAttribute>().Select(limit => limit.CurrentValue));

            steps.LOSelfCal.CurrentValue = true;
            range.MaximumFrequency.CurrentValue = 3e9;
            // The duplicate keeps the values held at this point. The later changes to the original
            // reach neither its step flags nor its range, and availability is copied as well.
            var duplicate = (SelfCalConfiguration)_configuration.Duplicate();
            steps.LOSelfCal.CurrentValue = false;
            range.MaximumFrequency.CurrentValue = 4e9;

            Assert.True(duplicate.SelfCalStepsToOmitParameters.LOSelfCal.CurrentValue);
            Assert.False(duplicate.SelfCalStepsToOmitParameters.PreselectorAlignment.Available);
            Assert.Equal(3e9, duplicate.SelfCalRangeParameters.MaximumFrequency.CurrentValue);
        }
    }
}
