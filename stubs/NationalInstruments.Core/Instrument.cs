// Stand-in for InstrumentStudio's instrument (the host, not part of this library): it runs update actions, keeps the observers of
// its attributes and tells them which attributes changed.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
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
        /// <summary>Gets or sets the command that closes the dialog.</summary>
        ICommand CloseCommand { get; set; }

        /// <summary>Gets or sets the message.</summary>
        string Message { get; set; }

        /// <summary>Gets or sets the title.</summary>
        string Title { get; set; }

        /// <summary>Gets or sets the header.</summary>
        string Header { get; set; }

        /// <summary>Gets or sets the image of the process status.</summary>
        FrameworkElement ProcessStatusImage { get; set; }

        /// <summary>Gets a value indicating whether the custom control is shown.</summary>
        bool ShowCustomControl { get; }

        /// <summary>Gets or sets the background of the process status.</summary>
        Brush ProcessStatusBackgroundBrush { get; set; }

        /// <summary>Gets or sets the stage of the process.</summary>
        ProcessDialogState ProcessDialogState { get; set; }

        /// <summary>Gets the command of the next step.</summary>
        ICommand NextStepCommand { get; }

        /// <summary>Gets or sets the command that runs the process.</summary>
        ICommand ProcessCommand { get; set; }

        /// <summary>Gets the custom control.</summary>
        FrameworkElement CustomControl { get; }

        /// <summary>Gets or sets the message shown on success.</summary>
        string SuccessMessage { get; set; }

        /// <summary>Gets or sets the header shown on failure.</summary>
        string FailureHeader { get; set; }

        /// <summary>Gets or sets the handler called when the dialog is to close.</summary>
        System.EventHandler RequestClose { get; set; }

        /// <summary>Shows the outcome of the configuration.</summary>
        void OnConfigurationChanged();
    }
}
