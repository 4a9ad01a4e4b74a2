// Stand-in for InstrumentStudio's attribute model (NI framework, not part of this library): attributes that hold their values,
// their update actions and the configuration exchange interfaces.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace NationalInstruments.InstrumentFramework
{
    /// <summary>When an attribute is read-only.</summary>
    public enum AttributeAccessBehavior
    {
        /// <summary>Always read-only.</summary>
        AlwaysReadOnly,

        /// <summary>Read-only in monitor mode.</summary>
        MonitorModeReadOnly,

        /// <summary>Read-only in monitor mode, or when inactive in controller mode.</summary>
        MonitorModeOrInactiveInControllerModeReadOnly
    }

    /// <summary>How a change of an attribute reaches the driver.</summary>
    public enum UpdateBehavior
    {
        /// <summary>Nothing is done.</summary>
        NoAction,

        /// <summary>The driver is configured at once.</summary>
        DriverImmediate,

        /// <summary>The property is set, or cached.</summary>
        SetPropertyOrPropertyCached,

        /// <summary>The value is taken when the configuration is fetched.</summary>
        UpdateOnFetch
    }

    /// <summary>The state of an attribute that a control shows.</summary>
    public enum AttributeStateNotification
    {
        /// <summary>The attribute is available.</summary>
        Available,

        /// <summary>The attribute is not available.</summary>
        NotAvailable
    }

    /// <summary>The help topic of an attribute.</summary>
    public class HelpSource
    {
        /// <summary>Initializes a new instance of the <see cref="HelpSource" /> class.</summary>
        /// <param name="topic">The help topic.</param>
        public HelpSource(string topic = "")
        {
            Topic = topic;
        }

        /// <summary>Gets the help topic.</summary>
        public string Topic { get; }
    }

    /// <summary>An action that updates an attribute.</summary>
    public interface IUpdateAction
    {
        /// <summary>Runs the update, then its completion.</summary>
        void Execute();
    }

    /// <summary>Creates the actions that update an attribute.</summary>
    public interface IUpdateActionFactory
    {
        /// <summary>Creates the action that sets a value.</summary>
        /// <param name="value">The value a control chose.</param>
        /// <param name="completion">Runs when the update is done.</param>
        /// <returns>The action.</returns>
        IUpdateAction CreateUpdateAction(object value, Action completion);

        /// <summary>Creates the action that restores the value the attribute has now.</summary>
        /// <param name="completion">Runs when the update is done.</param>
        /// <returns>The action.</returns>
        IUpdateAction CreateRestoreValueUpdateAction(Action completion);
    }

    /// <summary>Runs update actions: the instrument.</summary>
    public interface IAttributeUpdateStrategy
    {
        /// <summary>Runs an update action.</summary>
        /// <param name="updateAction">The action.</param>
        void Update(IUpdateAction updateAction);
    }

    /// <summary>An update action made of delegates.</summary>
    public class UpdateAction : IUpdateAction
    {
        private readonly Action _update;
        private readonly Action _completion;

        /// <summary>Initializes a new instance of the <see cref="UpdateAction" /> class.</summary>
        /// <param name="update">The update.</param>
        /// <param name="completion">Runs after the update; may be null.</param>
        /// <param name="updateBehavior">How the update reaches the driver.</param>
        public UpdateAction(Action update, Action completion, UpdateBehavior updateBehavior)
        {
            _update = update;
            _completion = completion;
            UpdateBehavior = updateBehavior;
        }

        /// <summary>Gets how the update reaches the driver.</summary>
        public UpdateBehavior UpdateBehavior { get; }

        /// <inheritdoc />
        public void Execute()
        {
            _update();
            _completion?.Invoke();
        }
    }

    /// <summary>An attribute of a configuration.</summary>
    public interface IAttribute : IUpdateActionFactory
    {
        /// <summary>Gets or sets the label.</summary>
        string Label { get; set; }

        /// <summary>Gets a value indicating whether the attribute is available.</summary>
        bool Available { get; }

        /// <summary>Gets a value indicating whether the attribute was marked dirty since it was last marked clean.</summary>
        bool IsDirty { get; }

        /// <summary>Gets the state a control shows.</summary>
        AttributeStateNotification State { get; }

        /// <summary>Marks the attribute available.</summary>
        void MarkAvailable();

        /// <summary>Marks the attribute not available.</summary>
        void MarkNotAvailable();

        /// <summary>Marks the attribute dirty: its value is to be configured.</summary>
        void MarkDirty();

        /// <summary>Marks the attribute clean.</summary>
        void MarkClean();
    }

    /// <summary>An attribute holding a value.</summary>
    /// <typeparam name="T">The type of the value.</typeparam>
    public interface IAttribute<T> : IAttribute
    {
        /// <summary>Gets or sets the value.</summary>
        T CurrentValue { get; set; }
    }

    /// <summary>A boolean attribute.</summary>
    public interface IBooleanAttribute : IAttribute<bool>
    {
        /// <summary>Creates a copy of the attribute.</summary>
        /// <returns>The copy.</returns>
        IBooleanAttribute Duplicate();
    }

    /// <summary>A string attribute.</summary>
    public interface IStringAttribute : IAttribute<string>
    {
        /// <summary>Creates a copy of the attribute.</summary>
        /// <returns>The copy.</returns>
        IStringAttribute Duplicate();
    }

    /// <summary>A numeric attribute.</summary>
    public interface IDoubleAttribute : IAttribute<double>
    {
        /// <summary>Creates a copy of the attribute.</summary>
        /// <returns>The copy.</returns>
        IDoubleAttribute Duplicate();
    }

    /// <summary>The string that goes with a supported value.</summary>
    public interface IEnumValueInformation
    {
        /// <summary>Gets the string that goes with the value.</summary>
        string ValueAsString { get; }
    }

    /// <summary>An attribute whose value is one of its supported values.</summary>
    /// <typeparam name="T">The type of the value.</typeparam>
    public interface IEnumAttribute<T> : IAttribute<T>
    {
        /// <summary>Gets the supported values with their strings.</summary>
        IDictionary<T, IEnumValueInformation> SupportedEnumValueInformationPairs { get; }

        /// <summary>Gets the string that goes with the value.</summary>
        string CurrentValueAsString { get; }

        /// <summary>Creates a copy of the attribute.</summary>
        /// <returns>The copy.</returns>
        IEnumAttribute<T> Duplicate();

        /// <summary>Replaces the supported values and sets the value.</summary>
        /// <param name="enumValuePairs">The supported values with their strings.</param>
        /// <param name="value">The value.</param>
        void UpdateSupportedEnumValuePairsAndValue(IDictionary<T, string> enumValuePairs, T value);
    }

    /// <summary>An attribute holding a value.</summary>
    /// <typeparam name="T">The type of the value.</typeparam>
    public class Attribute<T> : IAttribute<T>
    {
        /// <summary>Initializes a new instance of the <see cref="Attribute{T}" /> class.</summary>
        /// <param name="accessBehavior">When the attribute is read-only.</param>
        /// <param name="updateBehavior">How a change reaches the driver.</param>
        /// <param name="helpSource">The help topic.</param>
        /// <param name="value">The value.</param>
        public Attribute(AttributeAccessBehavior accessBehavior, UpdateBehavior updateBehavior, HelpSource helpSource, T value)
        {
            AccessBehavior = accessBehavior;
            UpdateBehavior = updateBehavior;
            HelpSource = helpSource;
            CurrentValue = value;
        }

        /// <summary>Gets when the attribute is read-only.</summary>
        public AttributeAccessBehavior AccessBehavior { get; }

        /// <summary>Gets how a change reaches the driver.</summary>
        public UpdateBehavior UpdateBehavior { get; }

        /// <summary>Gets the help topic.</summary>
        public HelpSource HelpSource { get; }

        /// <inheritdoc />
        public T CurrentValue { get; set; }

        /// <inheritdoc />
        public string Label { get; set; }

        /// <inheritdoc />
        public bool Available { get; private set; } = true;

        /// <inheritdoc />
        public bool IsDirty { get; private set; }

        /// <inheritdoc />
        public AttributeStateNotification State => Available ? AttributeStateNotification.Available : AttributeStateNotification.NotAvailable;

        /// <inheritdoc />
        public void MarkAvailable() => Available = true;

        /// <inheritdoc />
        public void MarkNotAvailable() => Available = false;

        /// <inheritdoc />
        public void MarkDirty() => IsDirty = true;

        /// <inheritdoc />
        public void MarkClean() => IsDirty = false;

        /// <inheritdoc />
        public IUpdateAction CreateUpdateAction(object value, Action completion)
        {
            return new UpdateAction(() => CurrentValue = (T)value, completion, UpdateBehavior);
        }

        /// <inheritdoc />
        public IUpdateAction CreateRestoreValueUpdateAction(Action completion)
        {
            T value = CurrentValue;
            return new UpdateAction(() => CurrentValue = value, completion, UpdateBehavior.NoAction);
        }
    }

    /// <summary>A boolean attribute.</summary>
    public class BooleanAttribute : Attribute<bool>, IBooleanAttribute
    {
        /// <inheritdoc />
        public BooleanAttribute(AttributeAccessBehavior accessBehavior, UpdateBehavior updateBehavior, HelpSource helpSource, bool value)
            : base(accessBehavior, updateBehavior, helpSource, value)
        {
        }

        /// <inheritdoc />
        public IBooleanAttribute Duplicate() => (IBooleanAttribute)MemberwiseClone();
    }

    /// <summary>A string attribute.</summary>
    public class StringAttribute : Attribute<string>, IStringAttribute
    {
        /// <inheritdoc />
        public StringAttribute(AttributeAccessBehavior accessBehavior, UpdateBehavior updateBehavior, HelpSource helpSource, string value)
            : base(accessBehavior, updateBehavior, helpSource, value)
        {
        }

        /// <inheritdoc />
        public IStringAttribute Duplicate() => (IStringAttribute)MemberwiseClone();
    }

    /// <summary>A numeric attribute.</summary>
    public class DoubleAttribute : Attribute<double>, IDoubleAttribute
    {
        /// <inheritdoc />
        public DoubleAttribute(AttributeAccessBehavior accessBehavior, UpdateBehavior updateBehavior, HelpSource helpSource, double value)
            : base(accessBehavior, updateBehavior, helpSource, value)
        {
        }

        /// <inheritdoc />
        public IDoubleAttribute Duplicate() => (IDoubleAttribute)MemberwiseClone();
    }

    /// <summary>An attribute whose value is one of its supported values.</summary>
    /// <typeparam name="T">The type of the value.</typeparam>
    public class EnumAttribute<T> : Attribute<T>, IEnumAttribute<T>
    {
        /// <summary>Initializes a new instance of the <see cref="EnumAttribute{T}" /> class.</summary>
        /// <param name="accessBehavior">When the attribute is read-only.</param>
        /// <param name="updateBehavior">How a change reaches the driver.</param>
        /// <param name="helpSource">The help topic.</param>
        /// <param name="supportedValues">The supported values with their strings.</param>
        /// <param name="value">The value.</param>
        /// <param name="supportedValuesChange">Whether the supported values change as the driver is queried.</param>
        public EnumAttribute(AttributeAccessBehavior accessBehavior, UpdateBehavior updateBehavior, HelpSource helpSource, IDictionary<T, IEnumValueInformation> supportedValues, T value, bool supportedValuesChange = false)
            : base(accessBehavior, updateBehavior, helpSource, value)
        {
            SupportedEnumValueInformationPairs = supportedValues;
        }

        /// <inheritdoc />
        public IDictionary<T, IEnumValueInformation> SupportedEnumValueInformationPairs { get; private set; }

        /// <inheritdoc />
        public string CurrentValueAsString => SupportedEnumValueInformationPairs.TryGetValue(CurrentValue, out var information)
            ? information.ValueAsString
            : CurrentValue?.ToString();

        /// <summary>Pairs each value with the information holding its string.</summary>
        /// <param name="enumStringPairs">The values with their strings.</param>
        /// <returns>The values with their information.</returns>
        public static IDictionary<T, IEnumValueInformation> ConvertEnumStringPairsToInformationPairs(IDictionary<T, string> enumStringPairs)
        {
            return enumStringPairs.ToDictionary(pair => pair.Key, pair => (IEnumValueInformation)new EnumValueInformation(pair.Value));
        }

        /// <inheritdoc />
        public IEnumAttribute<T> Duplicate() => (IEnumAttribute<T>)MemberwiseClone();

        /// <inheritdoc />
        public void UpdateSupportedEnumValuePairsAndValue(IDictionary<T, string> enumValuePairs, T value)
        {
            SupportedEnumValueInformationPairs = ConvertEnumStringPairsToInformationPairs(enumValuePairs);
            CurrentValue = value;
        }

        private sealed class EnumValueInformation : IEnumValueInformation
        {
            public EnumValueInformation(string valueAsString)
            {
                ValueAsString = valueAsString;
            }

            public string ValueAsString { get; }
        }
    }

    /// <summary>Creates attributes.</summary>
    public static class AttributeFactory
    {
        /// <summary>Creates an enum attribute.</summary>
        /// <typeparam name="T">The type of the value.</typeparam>
        /// <param name="accessBehavior">When the attribute is read-only.</param>
        /// <param name="updateBehavior">How a change reaches the driver.</param>
        /// <param name="helpSource">The help topic.</param>
        /// <param name="supportedValues">The supported values with their strings.</param>
        /// <param name="value">The value.</param>
        /// <returns>The attribute.</returns>
        public static IEnumAttribute<T> CreateEnumAttribute<T>(AttributeAccessBehavior accessBehavior, UpdateBehavior updateBehavior, HelpSource helpSource, IDictionary<T, IEnumValueInformation> supportedValues, T value)
        {
            return new EnumAttribute<T>(accessBehavior, updateBehavior, helpSource, supportedValues, value);
        }

        /// <summary>Creates a boolean attribute.</summary>
        /// <param name="accessBehavior">When the attribute is read-only.</param>
        /// <param name="updateBehavior">How a change reaches the driver.</param>
        /// <param name="helpSource">The help topic.</param>
        /// <param name="value">The value.</param>
        /// <param name="trueLabel">What a control shows for true.</param>
        /// <param name="falseLabel">What a control shows for false.</param>
        /// <returns>The attribute.</returns>
        public static IBooleanAttribute CreateBooleanAttribute(AttributeAccessBehavior accessBehavior, UpdateBehavior updateBehavior, HelpSource helpSource, bool value, string trueLabel = null, string falseLabel = null)
        {
            return new BooleanAttribute(accessBehavior, updateBehavior, helpSource, value);
        }

        /// <summary>Creates a string attribute.</summary>
        /// <param name="accessBehavior">When the attribute is read-only.</param>
        /// <param name="updateBehavior">How a change reaches the driver.</param>
        /// <param name="helpSource">The help topic.</param>
        /// <param name="value">The value.</param>
        /// <returns>The attribute.</returns>
        public static IStringAttribute CreateStringAttribute(AttributeAccessBehavior accessBehavior, UpdateBehavior updateBehavior, HelpSource helpSource, string value)
        {
            return new StringAttribute(accessBehavior, updateBehavior, helpSource, value);
        }

        /// <summary>Creates a numeric attribute.</summary>
        /// <param name="accessBehavior">When the attribute is read-only.</param>
        /// <param name="updateBehavior">How a change reaches the driver.</param>
        /// <param name="helpSource">The help topic.</param>
        /// <param name="value">The value.</param>
        /// <returns>The attribute.</returns>
        public static IDoubleAttribute CreateDoubleAttribute(AttributeAccessBehavior accessBehavior, UpdateBehavior updateBehavior, HelpSource helpSource, double value)
        {
            return new DoubleAttribute(accessBehavior, updateBehavior, helpSource, value);
        }
    }

    /// <summary>The lexicon that names the attributes in an exported configuration.</summary>
    public interface IConfigurationLexicon
    {
    }

    /// <summary>A configuration that imports and exports its attributes.</summary>
    public interface IConfigurationExchange
    {
        /// <summary>Imports or exports the configuration.</summary>
        /// <param name="lexicon">The lexicon.</param>
        /// <param name="container">The JSON container.</param>
        /// <param name="export">True to export, false to import.</param>
        void ExchangeConfiguration(IConfigurationLexicon lexicon, JContainer container, bool export);
    }
}
