using System;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.Data.PropertyGrid;

namespace Fenvato.Smartpoint.Plugin.Common
{
    /// <summary>
    /// DataTemplate selector for the property grid. 
    /// </summary>
    public class FieldTemplateSelector : DataTemplateSelector
    {
        #region Ctor

        /// <summary>
        /// Constructor.
        /// </summary>
        public FieldTemplateSelector()
        {
            Console.WriteLine("Test constructor");
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Gets the DataTemplate based on item properties.
        /// </summary>
        /// <param name="item">Current property grid item.</param>
        /// <param name="container">Container.</param>
        /// <returns>Returns properly configured DataTemplate.</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Assumes every item is a PropertyDefinition; any other item makes prop null and the
            // next line throws.
            PropertyDefinition prop = item as PropertyDefinition;

            // Only a property whose display name is exactly "Style" gets the style-name template;
            // all others fall back to the default selection.
            if (prop.DisplayName == "Style")
            {
                return StyleNameDataTemplate;
            }

            return base.SelectTemplate(item, container);
        }

        /// <summary>
        /// Gets or sets the StringDataTemplate.
        /// </summary>
        public DataTemplate StringDataTemplate { get; set; }

        /// <summary>
        /// Gets or sets the StyleNameDataTemplate.
        /// </summary>
        public DataTemplate StyleNameDataTemplate { get; set; }

        #endregion
    }
}
