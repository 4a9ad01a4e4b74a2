using NationalInstruments.InstrumentFramework.Document.Design;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace NationalInstruments.InstrumentFramework.RF.Converters
{
    /// <summary>Converts IViewModelAttributes to TierTwo display control content.</summary>
    [ValueConversion(typeof(IEnumerable<IViewModelAttribute>), typeof(FrameworkElement))]
    public class ViewModelAttributesToTierTwoContentConverter : MarkupExtension, IValueConverter
    {
        #region IValueConverter

        /// <summary>Converts the specified value.</summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>The converted value.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            FrameworkElement element = null;
            var attributes = value as IEnumerable<IViewModelAttribute>;
            // A null value, a value of another type or an empty sequence all leave the element
            // null, so the bound content shows nothing.
            if (attributes != null && attributes.Any())
            {
                element = InstrumentPanelsViewContentConverter.CreateTierTwoControlContent(attributes);
            }
            return element;
        }

        /// <summary>Converts the back.</summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>The converted back value.</returns>
        /// <exception cref="NotSupportedException"></exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings can use this converter; a binding that pushes a value back
            // will throw.
            throw new NotSupportedException();
        }

        #endregion

        #region MarkupExtension

        /// <summary>Provides the value for this instance of ViewModelAttributesToTierTwoContentConverter to use in a Binding object.</summary>
        /// <param name="serviceProvider">The service provider.</param>
        /// <returns>The created instance of this.</returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returning this lets XAML use the converter inline as a markup extension, with no
            // resource declared.
            return this;
        }

        #endregion
    }
}
