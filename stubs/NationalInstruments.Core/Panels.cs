// Stand-in for InstrumentStudio's instrument panels (the host's renderer and resources, not part of this library): the resources
// the panels look up, the tier-two list items and builder, a plain renderer of view model attributes and the file dialog.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using NationalInstruments.Controls.Design;

namespace NationalInstruments.InstrumentFramework
{
    /// <summary>Creates the attribute view models of a tier-two list item.</summary>
    /// <returns>The view model attributes.</returns>
    public delegate IEnumerable<IViewModelAttribute> ViewModelAttributeListCreatorDelegate();

    /// <summary>An item of the tier-two list.</summary>
    public interface IInstrumentPanelsTierTwoListItem
    {
        /// <summary>Gets the name.</summary>
        string Name { get; }

        /// <summary>Gets what creates the view model attributes of the item.</summary>
        ViewModelAttributeListCreatorDelegate CreateViewModelAttributes { get; }
    }

    /// <summary>Creates tier-two list items.</summary>
    public static class InstrumentPanelsTierTwoListItemFactory
    {
        /// <summary>Creates a tier-two list item.</summary>
        /// <param name="name">The name.</param>
        /// <param name="createViewModelAttributes">Creates the view model attributes of the item.</param>
        /// <returns>The item.</returns>
        public static IInstrumentPanelsTierTwoListItem CreateInstrumentPanelsTierTwoListItem(string name, ViewModelAttributeListCreatorDelegate createViewModelAttributes)
        {
            return new TierTwoListItem(name, createViewModelAttributes);
        }

        private sealed class TierTwoListItem : IInstrumentPanelsTierTwoListItem
        {
            public TierTwoListItem(string name, ViewModelAttributeListCreatorDelegate createViewModelAttributes)
            {
                Name = name;
                CreateViewModelAttributes = createViewModelAttributes;
            }

            public string Name { get; }

            public ViewModelAttributeListCreatorDelegate CreateViewModelAttributes { get; }
        }
    }

    /// <summary>A view model attribute that shows a visual of its own.</summary>
    public class CustomVisualFactory : IViewModelAttribute
    {
        private readonly Func<FrameworkElement> _createVisual;

        /// <summary>Initializes a new instance of the <see cref="CustomVisualFactory" /> class.</summary>
        /// <param name="createVisual">Creates the visual.</param>
        public CustomVisualFactory(Func<FrameworkElement> createVisual)
        {
            _createVisual = createVisual;
        }

        /// <inheritdoc />
        public string Label => string.Empty;

        /// <summary>Creates the visual.</summary>
        /// <returns>The visual.</returns>
        public FrameworkElement CreateVisual() => _createVisual();

        /// <inheritdoc />
        public void UpdateValue(object value) => throw new NotSupportedException("A custom visual holds no value.");
    }

    /// <summary>Builds the view model attributes of a tier-two panel.</summary>
    public interface ITierTwoViewModelAttributeBuilder
    {
        /// <summary>Gets the group that items are added to; null outside a group.</summary>
        IGroupViewModelAttribute Parent { get; }

        /// <summary>Adds a group; items go into it until the result is disposed.</summary>
        /// <param name="label">The label.</param>
        /// <returns>What ends the group.</returns>
        IDisposable AddGroup(string label);

        /// <summary>Adds an item.</summary>
        /// <param name="item">The item.</param>
        void AddItem(IViewModelAttribute item);

        /// <summary>Adds an item that shows a visual of its own.</summary>
        /// <param name="factory">Creates the visual.</param>
        /// <param name="rowHeight">The height of its row.</param>
        void AddCustomItem(CustomVisualFactory factory, GridLength rowHeight);
    }

    /// <summary>Builds the view model attributes of a tier-two panel.</summary>
    public class TierTwoViewModelAttributeBuilder : ITierTwoViewModelAttributeBuilder
    {
        private readonly List<IViewModelAttribute> _viewModelAttributes = new List<IViewModelAttribute>();

        /// <summary>Initializes a new instance of the <see cref="TierTwoViewModelAttributeBuilder" /> class.</summary>
        /// <param name="instrument">The instrument.</param>
        public TierTwoViewModelAttributeBuilder(IInstrument instrument)
        {
        }

        /// <summary>Gets the view model attributes built.</summary>
        public IEnumerable<IViewModelAttribute> ViewModelAttributes => _viewModelAttributes;

        /// <inheritdoc />
        public IGroupViewModelAttribute Parent { get; private set; }

        /// <inheritdoc />
        public IDisposable AddGroup(string label)
        {
            var group = ViewModelAttributeFactory.CreateGroupViewModelAttribute(label, true, true, Parent, new HelpSource());
            AddItem(group);
            return new GroupScope(this, Parent, group);
        }

        /// <inheritdoc />
        public void AddItem(IViewModelAttribute item)
        {
            (Parent?.Children ?? _viewModelAttributes).Add(item);
        }

        /// <inheritdoc />
        public void AddCustomItem(CustomVisualFactory factory, GridLength rowHeight) => AddItem(factory);

        private sealed class GroupScope : IDisposable
        {
            private readonly TierTwoViewModelAttributeBuilder _builder;
            private readonly IGroupViewModelAttribute _outerGroup;

            public GroupScope(TierTwoViewModelAttributeBuilder builder, IGroupViewModelAttribute outerGroup, IGroupViewModelAttribute group)
            {
                _builder = builder;
                _outerGroup = outerGroup;
                builder.Parent = group;
            }

            public void Dispose() => _builder.Parent = _outerGroup;
        }
    }

    /// <summary>Updates view model properties when attributes change.</summary>
    public interface IViewModelAttributeActionList
    {
        /// <summary>Adds a property to notify when an attribute changes.</summary>
        /// <typeparam name="T">The property type.</typeparam>
        /// <param name="attribute">The attribute.</param>
        /// <param name="property">The property, as an expression.</param>
        void Add<T>(IAttribute attribute, Expression<Func<T>> property);

        /// <summary>Notifies the properties of the changed attributes.</summary>
        /// <param name="changedAttributes">The changed attributes.</param>
        void OnAttributesChanged(IEnumerable<IAttribute> changedAttributes);
    }

    /// <summary>Creates attribute action lists.</summary>
    public static class AttributeActionListFactory
    {
        /// <summary>Creates an attribute action list.</summary>
        /// <param name="notifyPropertyChanged">Notifies a property by name.</param>
        /// <returns>The list.</returns>
        public static IViewModelAttributeActionList CreateViewModelAttributeActionList(Action<string> notifyPropertyChanged)
        {
            return new ViewModelAttributeActionList(notifyPropertyChanged);
        }

        private sealed class ViewModelAttributeActionList : IViewModelAttributeActionList
        {
            private readonly Action<string> _notifyPropertyChanged;
            private readonly List<KeyValuePair<IAttribute, string>> _properties = new List<KeyValuePair<IAttribute, string>>();

            public ViewModelAttributeActionList(Action<string> notifyPropertyChanged)
            {
                _notifyPropertyChanged = notifyPropertyChanged;
            }

            public void Add<T>(IAttribute attribute, Expression<Func<T>> property)
            {
                _properties.Add(new KeyValuePair<IAttribute, string>(attribute, ((MemberExpression)property.Body).Member.Name));
            }

            public void OnAttributesChanged(IEnumerable<IAttribute> changedAttributes)
            {
                foreach (var property in _properties.Where(pair => changedAttributes.Contains(pair.Key)))
                {
                    _notifyPropertyChanged(property.Value);
                }
            }
        }
    }

    /// <summary>A command source of the auxiliary tier-two panel.</summary>
    public class InstrumentPanelsAuxiliaryTierTwoCommandSource
    {
        /// <summary>Initializes a new instance of the <see cref="InstrumentPanelsAuxiliaryTierTwoCommandSource" /> class.</summary>
        /// <param name="commandSource">The control that opens the panel.</param>
        /// <param name="name">The panel's name.</param>
        /// <param name="toolTip">The tool tip.</param>
        public InstrumentPanelsAuxiliaryTierTwoCommandSource(ICommandSource commandSource, string name, string toolTip)
        {
            CommandSource = commandSource;
            Name = name;
            ToolTip = toolTip;
        }

        /// <summary>Gets the control that opens the panel.</summary>
        public ICommandSource CommandSource { get; }

        /// <summary>Gets the panel's name.</summary>
        public string Name { get; }

        /// <summary>Gets the tool tip.</summary>
        public string ToolTip { get; }
    }

    /// <summary>The host's file dialog; here it asks on the console.</summary>
    public static class DialogUtilities
    {
        /// <summary>Prints the title and filters, and reads the chosen path from standard input; an empty line cancels.</summary>
        /// <param name="title">The title.</param>
        /// <param name="initialDirectory">The directory to start in.</param>
        /// <param name="filters">The filters: their names with their patterns.</param>
        /// <returns>The chosen path; empty when cancelled.</returns>
        public static string BrowseForFile(string title, string initialDirectory, IDictionary<string, string> filters)
        {
            Console.WriteLine(title + " (" + string.Join(", ", filters.Select(filter => filter.Key + " " + filter.Value)) + "):");
            return Console.ReadLine() ?? string.Empty;
        }
    }
}

namespace NationalInstruments.InstrumentFramework.Controls
{
    /// <summary>The resources of the instrument panels.</summary>
    public class InstrumentPanelsResources : ResourceDictionary
    {
        private InstrumentPanelsResources()
        {
            Add("ControlHeight", 24.0);
            Add("TierTwoControlWidth", 200.0);
            Add("TierTwoRowHeight", new GridLength(32));
            Add("ProcessDialogInProgressImageSize", 48.0);
            Add("ProcessDialogDefaultBackgroundBrush", Brushes.SteelBlue);
            Add("ProcessDialogSuccessBackgroundBrush", Brushes.SeaGreen);
            Add("ProcessDialogWarningBackgroundBrush", Brushes.DarkOrange);
        }

        /// <summary>Gets the instance.</summary>
        public static InstrumentPanelsResources Instance { get; } = new InstrumentPanelsResources();
    }
}

namespace NationalInstruments.InstrumentFramework.Document.Design
{
    /// <summary>Renders view model attributes.</summary>
    public static class InstrumentPanelsViewContentConverter
    {
        /// <summary>Renders view model attributes as tier-two content: a label each, a group's members below it, custom visuals as made.</summary>
        /// <param name="attributes">The view model attributes.</param>
        /// <returns>The content.</returns>
        public static FrameworkElement CreateTierTwoControlContent(IEnumerable<IViewModelAttribute> attributes)
        {
            var panel = new StackPanel();
            foreach (var attribute in attributes)
            {
                panel.Children.Add(attribute is CustomVisualFactory custom ? custom.CreateVisual() : new TextBlock { Text = attribute.Label });
                if (attribute is IGroupViewModelAttribute group)
                {
                    panel.Children.Add(CreateTierTwoControlContent(group.Children));
                }
            }

            return panel;
        }
    }
}

namespace NationalInstruments.InstrumentFramework.Resources
{
    /// <summary>The framework's strings.</summary>
    public static class Strings
    {
        /// <summary>Gets the title of the file dialog.</summary>
        public static string ChooseFile => "Choose File";

        /// <summary>Gets the header of a success.</summary>
        public static string Success => "Success";
    }

    /// <summary>The framework's images: blank placeholders here.</summary>
    public static class Images
    {
        /// <summary>Gets the image of a success.</summary>
        public static BitmapImage ProcessDialogSuccess { get; } = new BitmapImage();

        /// <summary>Gets the image of a warning.</summary>
        public static BitmapImage ProcessDialogWarning { get; } = new BitmapImage();
    }
}

namespace NationalInstruments.Controls
{
    /// <summary>How a waiting image spins.</summary>
    public enum SpinningImageState
    {
        /// <summary>It does not spin.</summary>
        Stopped,

        /// <summary>It spins from right to left.</summary>
        SpinRightToLeft
    }

    /// <summary>A spinning image shown while waiting.</summary>
    public class WaitingImageControl : Control
    {
        /// <summary>Gets or sets how the image spins.</summary>
        public SpinningImageState SpinningImageState { get; set; }

        /// <summary>Gets or sets a value indicating whether the background is dark.</summary>
        public bool IsDarkBackground { get; set; }
    }
}
