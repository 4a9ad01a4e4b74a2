// Stand-in for InstrumentStudio's instrument (the host, not part of this library): it runs update actions, keeps the observers of
// its attributes and tells them which attributes changed.
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.InstrumentFramework.Converters;
using NationalInstruments.InstrumentFramework.Document;

namespace NationalInstruments.InstrumentFramework
{
    /// <summary>An instrument that InstrumentStudio shows.</summary>
    public interface IInstrument : IAttributeUpdateStrategy
    {
        /// <summary>Gets the saved state of the instrument.</summary>
        InstrumentMemento Memento { get; }

        /// <summary>Adds an observer of the attributes.</summary>
        /// <param name="observer">The observer.</param>
        void AddAttributeObserver(IInstrumentAttributeObserver observer);

        /// <summary>Removes an observer of the attributes.</summary>
        /// <param name="observer">The observer.</param>
        void RemoveAttributeObserver(IInstrumentAttributeObserver observer);

        /// <summary>Tells the observers that attributes changed.</summary>
        /// <param name="attributes">The changed attributes.</param>
        void ChangeAttributes(IReadOnlyCollection<IAttribute> attributes);
    }

    /// <summary>The view model of an instrument.</summary>
    public interface IInstrumentViewModel
    {
        /// <summary>Gets the instrument.</summary>
        IInstrument Instrument { get; }
    }

    /// <summary>The saved state of an instrument.</summary>
    public class InstrumentMemento
    {
        /// <summary>Gets the mode the instrument is in.</summary>
        public IAttribute<MonitorMode> MonitorMode { get; } = new Attribute<MonitorMode>(AttributeAccessBehavior.AlwaysReadOnly, UpdateBehavior.NoAction, new HelpSource(), Converters.MonitorMode.Controller);
    }

    /// <summary>The instrument: it runs update actions and tells its observers of changed attributes.</summary>
    public class Instrument : IInstrument
    {
        private readonly List<IInstrumentAttributeObserver> _observers = new List<IInstrumentAttributeObserver>();

        /// <inheritdoc />
        public InstrumentMemento Memento { get; } = new InstrumentMemento();

        /// <inheritdoc />
        public void AddAttributeObserver(IInstrumentAttributeObserver observer) => _observers.Add(observer);

        /// <inheritdoc />
        public void RemoveAttributeObserver(IInstrumentAttributeObserver observer) => _observers.Remove(observer);

        /// <inheritdoc />
        public void ChangeAttributes(IReadOnlyCollection<IAttribute> attributes)
        {
            foreach (var observer in _observers.ToList())
            {
                observer.OnChangeAttributes(this, attributes);
            }
        }

        /// <inheritdoc />
        public void Update(IUpdateAction updateAction) => updateAction.Execute();
    }
}

namespace NationalInstruments.InstrumentFramework.Converters
{
    /// <summary>The mode of an instrument.</summary>
    public enum MonitorMode
    {
        /// <summary>The instrument controls the device.</summary>
        Controller,

        /// <summary>The instrument monitors the device.</summary>
        Monitor,

        /// <summary>The instrument is simulated.</summary>
        Simulation
    }
}

namespace NationalInstruments.InstrumentFramework.Document
{
    /// <summary>Observes the attributes of an instrument.</summary>
    public interface IInstrumentAttributeObserver
    {
        /// <summary>Called when attributes of the instrument changed.</summary>
        /// <param name="instrument">The instrument.</param>
        /// <param name="attributes">The changed attributes.</param>
        void OnChangeAttributes(IInstrument instrument, IReadOnlyCollection<IAttribute> attributes);
    }

    /// <summary>The stage of a process dialog.</summary>
    public enum ProcessDialogState
    {
        /// <summary>The process runs.</summary>
        Started,

        /// <summary>The process ended.</summary>
        Completed
    }

    /// <summary>The view model that InstrumentStudio's process dialog binds to.</summary>
    public interface IProcessDialogViewModel
    {
    }
}
