using NationalInstruments.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.InstrumentFramework.RF.Calibration
{
    /// <summary>
    /// The <see cref="ISelfCalConfiguration"/> interface defines the configuration used to perform a selfcalibration operation.
    /// </summary>
    public class SelfCalConfiguration : ISelfCalConfiguration, IObservableConfiguration
    {
        #region Private members

        /// <summary>
        /// Outcome of the most recent operation. It is always read-only and always DriverImmediate,
        /// whatever update behavior the configuration was given.
        /// </summary>
        private readonly IBooleanAttribute _configurationSuccess;

        private readonly IStringAttribute _exceptionMessage;

        /// <summary>
        /// Built on the first call to CollectSynchronizedAttributes and reused after that. A copy
        /// starts with this field null, so it builds its own list from its own duplicated
        /// attributes.
        /// </summary>
        private List<IAttribute> _synchronizedAttributes;
        
        #endregion

        #region Constructor

        /// <summary>
        /// Creates an instance of the <see cref="SelfCalConfiguration" />.
        /// </summary>
        /// <param name="selfCalCapabilities">The self calibration capabilities.</param>
        /// <param name="updateBehavior">The update behavior to use.</param>
        public SelfCalConfiguration(ISelfCalCapabilities selfCalCapabilities, UpdateBehavior updateBehavior)
        {
            // The range and step parameters take their initial values from the device
            // capabilities.
            UpdateBehavior = updateBehavior;
            SelfCalRangeParameters = new SelfCalRangeParameters(selfCalCapabilities);
            SelfCalStepsToOmitParameters = new SelfCalStepsToOmitParameters(selfCalCapabilities.SelfCalStepsToOmitCapabilities);
            ShouldPerformSelfCal = CreateShouldPerformSelfCalAttribute(updateBehavior);
            ShouldPerformSelfCalRange = CreateShouldPerformSelfCalRangeAttribute(updateBehavior);
            _configurationSuccess = CreateConfigurationSuccessAttribute();
            _exceptionMessage = CreateExceptionMessageAttribute();
            // Must come after both trigger attributes are assigned, because the list reads the
            // ShouldPerform properties. Moving it earlier would store nulls.
            AttributesCausingConfiguration = CollectAttributesCausingConfiguration();
        }

        /// <summary>
        /// Every attribute is duplicated, so changing the copy never affects the original.
        /// </summary>
        private SelfCalConfiguration(SelfCalConfiguration clone)
        {
            UpdateBehavior = clone.UpdateBehavior;
            SelfCalRangeParameters = clone.SelfCalRangeParameters.Duplicate();
            SelfCalStepsToOmitParameters = clone.SelfCalStepsToOmitParameters.Duplicate();
            ShouldPerformSelfCal = clone.ShouldPerformSelfCal.Duplicate();
            ShouldPerformSelfCalRange = clone.ShouldPerformSelfCalRange.Duplicate();
            _configurationSuccess = clone._configurationSuccess.Duplicate();
            _exceptionMessage = clone._exceptionMessage.Duplicate();
            // Collected again from the copy's own triggers. Copying the original's list would
            // point at the original's attributes.
            AttributesCausingConfiguration = CollectAttributesCausingConfiguration();
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets an IBooleanAttribute that determines if we should perform self-calibration.
        /// </summary>
        public IBooleanAttribute ShouldPerformSelfCal { get; }

        /// <summary>
        /// Gets an IBooleanAttribute that determines if we should perform self-calibration range.
        /// </summary>
        public IBooleanAttribute ShouldPerformSelfCalRange { get; }

        /// <summary>
        /// Gets the SelfCalRange parameter.
        /// </summary>
        public SelfCalRangeParameters SelfCalRangeParameters { get; }

        /// <summary>
        /// Gets the SelfCalStepsToOmit parameters.
        /// </summary>
        public SelfCalStepsToOmitParameters SelfCalStepsToOmitParameters { get; }

        /// <summary>
        /// Gets the update behavior this configuration uses.
        /// </summary>
        public UpdateBehavior UpdateBehavior { get; }

        /// <summary>
        /// Gets the list of attributes that cause the self-calibration configuration to be used.
        /// </summary>
        public IEnumerable<IAttribute> AttributesCausingConfiguration { get; }

        /// <summary>
        /// Gets a boolean value that determines whether the self-calibration configuration was successful.
        /// </summary>
        public bool ConfigurationSuccess => _configurationSuccess.CurrentValue;
        
        /// <summary>
        /// Gets a string value that contains the exception message received when attempting to configure self-calibration. Will contain
        /// string.Empty if successful.
        /// </summary>
        public string ExceptionMessage => _exceptionMessage.CurrentValue;

        /// <summary>
        /// Creates a duplicate instance of this configuration.
        /// </summary>
        /// <returns>The instantiated object.</returns>
        public ISelfCalConfiguration Duplicate()
        {
            return new SelfCalConfiguration(this);
        }
        #endregion

        #region IObservableConfiguration implementation

        /// <summary>
        /// Collects the synchronized attributes. In this case, we just need the child objects attributes.
        /// </summary>
        /// <returns>The synchronized attributes.</returns>
        public IEnumerable<IAttribute> CollectSynchronizedAttributes()
        {
            // Later calls return the same list instance. The attributes can't be replaced, because
            // the properties are get-only and the fields readonly.
            if (_synchronizedAttributes == null)
            {
                _synchronizedAttributes = new List<IAttribute>();
                _synchronizedAttributes.AddRange(SelfCalRangeParameters.CollectSynchronizedAttributes());
                _synchronizedAttributes.AddRange(SelfCalStepsToOmitParameters.CollectSynchronizedAttributes());
                _synchronizedAttributes.Add(ShouldPerformSelfCal);
                _synchronizedAttributes.Add(ShouldPerformSelfCalRange);
                _synchronizedAttributes.Add(_configurationSuccess);
                _synchronizedAttributes.Add(_exceptionMessage);
            }
            return _synchronizedAttributes;
        }

        /// <summary>
        /// Configures the device based on the current value of the attributes.
        /// </summary>
        /// <param name="selfCalOperations">The self cal interface object.</param>
        /// <param name="source">Specifies the source of the selfcal configuration</param>
        /// <param name="changedAttributes">An enumeration of the attributes that changed.</param>
        public void Configure(ISelfCalOperations selfCalOperations, string source, IEnumerable<IAttribute> changedAttributes)
        {
            // A trigger acts only when it is in the changed set and also true. Setting it to false
            // is ignored. If both triggers fire in one call, the plain self-calibration runs
            // before the range one.
            if (changedAttributes.Contains(ShouldPerformSelfCal) && ShouldPerformSelfCal.CurrentValue)
            {
                // The trigger is reset before the operation runs, so it reads false afterwards
                // even if the operation throws. Each request runs at most once.
                ShouldPerformSelfCal.CurrentValue = false;
                PerformSelfCalOperation(selfCalOperations,  source, SelfCalibrate);
            }
            if (changedAttributes.Contains(ShouldPerformSelfCalRange) && ShouldPerformSelfCalRange.CurrentValue)
            {
                // Reset before running, as with the plain trigger, so a failed range operation is
                // not repeated.
                ShouldPerformSelfCalRange.CurrentValue = false;
                PerformSelfCalOperation(selfCalOperations, source, SelfCalibrateRange);
            }
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Writes the result into the read-only status attributes. Success sets true and an empty
        /// message; a caught exception sets false and its message. Exceptions rejected by the
        /// filter propagate and leave the previous status unchanged. When both operations run, the
        /// second result overwrites the first.
        /// </summary>
        private void PerformSelfCalOperation(ISelfCalOperations selfCalOperations, string source, Action<ISelfCalOperations, string> selfCalOperation)
        {
            try
            {
                selfCalOperation(selfCalOperations, source);
                _configurationSuccess.CurrentValue = true;
                _exceptionMessage.CurrentValue = string.Empty;
            }
            catch (Exception e) when (ExceptionHelper.ShouldExceptionBeCaught(e))
            {
                _configurationSuccess.CurrentValue = false;
                _exceptionMessage.CurrentValue = e.Message;
            }
        }

        /// <summary>
        /// Adapts the driver call to the shared delegate shape so both operations use one
        /// try/catch. It passes the live step parameters, not a copy.
        /// </summary>
        private void SelfCalibrate(ISelfCalOperations selfCalOperations, string source)
        {
            selfCalOperations.SelfCalibrate(source, SelfCalStepsToOmitParameters);
        }

        private void SelfCalibrateRange(ISelfCalOperations selfCalOperations, string source)
        {
            // Uses the step parameters and range parameters as they stand when the trigger fires.
            selfCalOperations.SelfCalibrateRange(source, SelfCalStepsToOmitParameters, SelfCalRangeParameters);
        }

        /// <summary>
        /// Only these two triggers cause Configure to run. Range and step attributes are
        /// synchronized, but changing them alone does not start an operation.
        /// </summary>
        private IEnumerable<IAttribute> CollectAttributesCausingConfiguration()
        {
            return new List<IAttribute>
            {
                ShouldPerformSelfCal,
                ShouldPerformSelfCalRange
            };
        }
        #endregion

        #region Attribute Helpers
        private static IBooleanAttribute CreateShouldPerformSelfCalAttribute(UpdateBehavior updateBehavior)
        {
            // Starts false, so no self-calibration runs until a true value arrives.
            return AttributeFactory.CreateBooleanAttribute(AttributeAccessBehavior.MonitorModeReadOnly, updateBehavior, new HelpSource(), false);
        }

        private static IBooleanAttribute CreateShouldPerformSelfCalRangeAttribute(UpdateBehavior updateBehavior)
        {
            return AttributeFactory.CreateBooleanAttribute(AttributeAccessBehavior.MonitorModeReadOnly, updateBehavior, new HelpSource(), false);
        }

        private static IBooleanAttribute CreateConfigurationSuccessAttribute()
        {
            // Starts false, so ConfigurationSuccess reads false before any operation has run.
            return AttributeFactory.CreateBooleanAttribute(AttributeAccessBehavior.AlwaysReadOnly, UpdateBehavior.DriverImmediate, new HelpSource(),false);
        }

        private static IStringAttribute CreateExceptionMessageAttribute()
        {
            // Starts empty, which is the same value a successful operation leaves.
            return AttributeFactory.CreateStringAttribute(AttributeAccessBehavior.AlwaysReadOnly, UpdateBehavior.DriverImmediate, new HelpSource(), string.Empty);
        }
        #endregion
    }
}
