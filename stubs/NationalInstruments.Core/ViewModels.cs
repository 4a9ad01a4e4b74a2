// Stand-in for InstrumentStudio's view model framework (NI framework, not part of this library): the base view model, the relay
// command and the view model attributes that let a caller choose a value as a control would.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using NationalInstruments.ViewModel;

namespace NationalInstruments.InstrumentFramework
{
    /// <summary>The base of view models.</summary>
    public abstract class BaseViewModel : INotifyPropertyChanged
    {
        /// <inheritdoc />
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Tells the bindings that a property changed.</summary>
        /// <param name="propertyName">The property name.</param>
        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>A command that runs a delegate.</summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        /// <summary>Initializes a new instance of the <see cref="RelayCommand" /> class.</summary>
        /// <param name="execute">What the command does.</param>
        /// <param name="canExecute">Whether the command can run; null when it always can.</param>
        public RelayCommand(Action<object> execute, Predicate<object> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        /// <inheritdoc />
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        /// <inheritdoc />
        public bool CanExecute(object parameter) => _canExecute?.Invoke(parameter) ?? true;

        /// <inheritdoc />
        public void Execute(object parameter) => _execute(parameter);
    }

    /// <summary>The view model of an attribute: what a control binds to.</summary>
    public interface IViewModelAttribute
    {
        /// <summary>Gets the label.</summary>
        string Label { get; }

        /// <summary>Chooses a value as a control would: the update action runs through the update strategy.</summary>
        /// <param name="value">The value.</param>
        void UpdateValue(object value);
    }

    /// <summary>A group of view model attributes.</summary>
    public interface IGroupViewModelAttribute : IViewModelAttribute
    {
        /// <summary>Gets or sets the members of the group.</summary>
        IList<IViewModelAttribute> Children { get; set; }
    }

    /// <summary>The string controls a view model attribute may show as.</summary>
    public enum StringControlType
    {
        /// <summary>A label that wraps.</summary>
        WrappedLabel
    }

    /// <summary>How the value of an enum view model attribute is shown and chosen.</summary>
    public interface IEnumViewModelAttributeStrategy
    {
        /// <summary>Gets the string of the value.</summary>
        string CurrentValueAsString { get; }

        /// <summary>Gets the state the control shows.</summary>
        AttributeStateNotification State { get; }

        /// <summary>Gets the supported values.</summary>
        IEnumerable<IEnumValueInformation> SupportedValuesAndInformation { get; }
    }

    /// <summary>Creates the view model attributes of attributes.</summary>
    public static class ViewModelAttributeExtensions
    {
        /// <summary>Creates the view model attribute of an enum attribute.</summary>
        /// <typeparam name="T">The type of the value.</typeparam>
        /// <param name="attribute">The attribute.</param>
        /// <param name="updateStrategy">Runs the update actions.</param>
        /// <param name="parent">The parent group.</param>
        /// <param name="label">The label.</param>
        /// <param name="strategy">Chooses the value; when null, the attribute does.</param>
        /// <returns>The view model attribute.</returns>
        public static IViewModelAttribute CreateEnumViewModelAttribute<T>(this IEnumAttribute<T> attribute, IAttributeUpdateStrategy updateStrategy, IGroupViewModelAttribute parent, string label, IEnumViewModelAttributeStrategy strategy = null)
        {
            return new ViewModelAttribute(attribute, updateStrategy, parent, label, strategy as IUpdateActionFactory ?? attribute);
        }

        /// <summary>Creates the read-only view model attribute of a string attribute.</summary>
        /// <param name="attribute">The attribute.</param>
        /// <param name="updateStrategy">Runs the update actions.</param>
        /// <param name="parent">The parent group.</param>
        /// <param name="label">The label.</param>
        /// <param name="controlType">The control to show.</param>
        /// <returns>The view model attribute.</returns>
        public static IViewModelAttribute CreateReadOnlyStringViewModelAttribute(this IStringAttribute attribute, IAttributeUpdateStrategy updateStrategy, IGroupViewModelAttribute parent, string label, StringControlType controlType)
        {
            return new ViewModelAttribute(attribute, updateStrategy, parent, label, null);
        }

        /// <summary>Creates the read-only view model attribute of a boolean attribute.</summary>
        /// <param name="attribute">The attribute.</param>
        /// <param name="updateStrategy">Runs the update actions.</param>
        /// <param name="parent">The parent group.</param>
        /// <param name="label">The label.</param>
        /// <returns>The view model attribute.</returns>
        public static IViewModelAttribute CreateReadOnlyBooleanViewModelAttribute(this IBooleanAttribute attribute, IAttributeUpdateStrategy updateStrategy, IGroupViewModelAttribute parent, string label)
        {
            return new ViewModelAttribute(attribute, updateStrategy, parent, label, null);
        }
    }
}

namespace NationalInstruments.ViewModel
{
    using NationalInstruments.InstrumentFramework;

    /// <summary>The view model of an attribute.</summary>
    public class ViewModelAttribute : IViewModelAttribute
    {
        private readonly IAttributeUpdateStrategy _updateStrategy;
        private readonly IUpdateActionFactory _updateActionFactory;

        /// <summary>Initializes a new instance of the <see cref="ViewModelAttribute" /> class.</summary>
        /// <param name="attribute">The attribute.</param>
        /// <param name="updateStrategy">Runs the update actions.</param>
        /// <param name="parent">The parent group.</param>
        /// <param name="label">The label.</param>
        /// <param name="updateActionFactory">Creates the update actions; null when the attribute is read-only.</param>
        public ViewModelAttribute(IAttribute attribute, IAttributeUpdateStrategy updateStrategy, IGroupViewModelAttribute parent, string label, IUpdateActionFactory updateActionFactory)
        {
            Attribute = attribute;
            Parent = parent;
            Label = label;
            _updateStrategy = updateStrategy;
            _updateActionFactory = updateActionFactory;
        }

        /// <summary>Gets the attribute.</summary>
        public IAttribute Attribute { get; }

        /// <summary>Gets the parent group.</summary>
        public IGroupViewModelAttribute Parent { get; }

        /// <inheritdoc />
        public string Label { get; }

        /// <inheritdoc />
        public void UpdateValue(object value)
        {
            if (_updateActionFactory == null)
            {
                throw new InvalidOperationException(Label + " is read-only.");
            }

            _updateStrategy.Update(_updateActionFactory.CreateUpdateAction(value, null));
        }
    }

    /// <summary>A group of view model attributes.</summary>
    public class GroupViewModelAttribute : IGroupViewModelAttribute
    {
        /// <summary>Initializes a new instance of the <see cref="GroupViewModelAttribute" /> class.</summary>
        /// <param name="label">The label.</param>
        public GroupViewModelAttribute(string label)
        {
            Label = label;
        }

        /// <inheritdoc />
        public string Label { get; }

        /// <inheritdoc />
        public IList<IViewModelAttribute> Children { get; set; } = new List<IViewModelAttribute>();

        /// <inheritdoc />
        public void UpdateValue(object value) => throw new NotSupportedException("A group holds no value.");
    }
}

namespace NationalInstruments.Controls.Design
{
    using NationalInstruments.InstrumentFramework;
    using NationalInstruments.ViewModel;

    /// <summary>Creates view model attributes.</summary>
    public static class ViewModelAttributeFactory
    {
        /// <summary>Creates a group.</summary>
        /// <param name="label">The label.</param>
        /// <param name="isExpandable">Whether the group can be collapsed.</param>
        /// <param name="isExpanded">Whether the group starts expanded.</param>
        /// <param name="parent">The parent group.</param>
        /// <param name="helpSource">The help topic.</param>
        /// <returns>The group.</returns>
        public static IGroupViewModelAttribute CreateGroupViewModelAttribute(string label, bool isExpandable, bool isExpanded, IGroupViewModelAttribute parent, HelpSource helpSource)
        {
            return new GroupViewModelAttribute(label);
        }

        /// <summary>Creates the view model attribute of an attribute, labelled with its label.</summary>
        /// <param name="attribute">The attribute.</param>
        /// <param name="updateStrategy">Runs the update actions.</param>
        /// <param name="parent">The parent group.</param>
        /// <returns>The view model attribute.</returns>
        public static IViewModelAttribute CreateViewModelAttribute(this IAttribute attribute, IAttributeUpdateStrategy updateStrategy, IGroupViewModelAttribute parent)
        {
            return new ViewModelAttribute(attribute, updateStrategy, parent, attribute.Label, attribute);
        }
    }
}
