/*
 * Turns an SdkConsole into the resource key of the Style set on the DependencyObject of its
 * selected tree item, for one-way binding. Convert reads that style, and FindNameFromResource
 * finds its key in the application's merged resource dictionaries.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Fenvato.Smartpoint.Plugin.Controls;

namespace Fenvato.Smartpoint.Plugin.Common
{
    internal class DependencyObjectStyleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            SdkConsole sdkConsole = value as SdkConsole;
            if (value != null && sdkConsole != null)
            {
                // With no tree item selected there is no style to show.
                var treeItem = sdkConsole.treeElements.SelectedItem as TreeViewDependencyItem;
                var style = treeItem?.DependencyObject.GetValue(FrameworkElement.StyleProperty) as Style;
                if (style != null)
                {
                    return FindNameFromResource(style);
                }
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Compares by reference, so only the same Style instance matches. It searches only the
        /// dictionaries merged directly into Application.Current.Resources, and returns null when
        /// no key matches, which Convert passes on.
        /// </summary>
        public static string FindNameFromResource(object resourceItem)
        {
            foreach (ResourceDictionary rd in Application.Current.Resources.MergedDictionaries)
            {
                foreach (var key in rd.Keys)
                {
                    // An entry that throws when read is skipped, and the search goes on.
                    try
                    {
                        if (rd[key] == resourceItem)
                        {
                            return key.ToString();
                        }
                    }
                    catch { }
                }
            }
            return null;
        }
    }
}
