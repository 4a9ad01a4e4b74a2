using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace NationalInstruments.InstrumentFramework.RF.Internal
{
    internal sealed class PortEnumViewModelAttributeStrategy : IEnumViewModelAttributeStrategy, IUpdateActionFactory
    {
        private readonly IEnumAttribute<Port> _attribute;

        public PortEnumViewModelAttributeStrategy(IEnumAttribute<Port> attribute)
        {
            this._attribute = attribute;
        }

        /// <inheritdoc cref="IEnumViewModelAttributeStrategy.CurrentValueAsString"/>
        public string CurrentValueAsString => _attribute.CurrentValueAsString;

        /// <inheritdoc cref="IEnumViewModelAttributeStrategy.State"/>
        public AttributeStateNotification State => _attribute.State;

        /// <inheritdoc cref="IEnumViewModelAttributeStrategy.SupportedValuesAndInformation"/>
        public IEnumerable<IEnumValueInformation> SupportedValuesAndInformation
        {
            // Each read builds a new collection, so callers get a snapshot of the supported values
            // at that moment.
            get => new ObservableCollection<IEnumValueInformation>(_attribute.SupportedEnumValueInformationPairs.Values);
        }

        /// <inheritdoc cref="IUpdateActionFactory.CreateUpdateAction(object, Action)"/>
        public IUpdateAction CreateUpdateAction(object value, Action completion)
        {
            // The port is resolved once, when the action is created, not when it runs. The value
            // must be a string or null; any other type throws InvalidCastException.
            var port = FindPort((string)value);
            return new UpdateAction(() => { _attribute.CurrentValue = port; }, completion, UpdateBehavior.NoAction);
        }

        /// <inheritdoc cref="IUpdateActionFactory.CreateRestoreValueUpdateAction(Action)"/>
        public IUpdateAction CreateRestoreValueUpdateAction(Action completion)
        {
            return _attribute.CreateRestoreValueUpdateAction(completion);
        }

        /// <summary>
        /// Finds the port corresponding to the given value. The given string can either be the port name (which may have spaces), the value as 
        /// string, or the attribute value as string.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private Port FindPort(string value)
        {
            // Look for port by value as string first (e.g. Port1)
            KeyValuePair<Port, IEnumValueInformation> kvp = _attribute.SupportedEnumValueInformationPairs.FirstOrDefault(
                kvp => string.Equals(value, kvp.Value.ValueAsString, StringComparison.OrdinalIgnoreCase));
            // FirstOrDefault returns the default pair when nothing matches, so equality with the
            // default pair means no match.
            if (!kvp.Equals(default(KeyValuePair<Port, IEnumValueInformation>)))
            {
                return kvp.Key;
            }

            // Look for port by value's current port name, which can contain spaces (e.g. Port 1)
            kvp = _attribute.SupportedEnumValueInformationPairs.FirstOrDefault(
                kvp => string.Equals(value, kvp.Key.PortName, StringComparison.OrdinalIgnoreCase));
            if (!kvp.Equals(default(KeyValuePair<Port, IEnumValueInformation>)))
            {
                return kvp.Key;
            }

            // Text that matches neither a value string nor a port name, case-insensitively,
            // becomes a new Port. The result may therefore lie outside the supported values.
            return new Port(value);
        }
    }
}
