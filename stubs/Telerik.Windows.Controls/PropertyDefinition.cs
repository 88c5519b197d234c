// Stand-in for the property grid library's property definition and its generation event.
using System.ComponentModel;

namespace Telerik.Windows.Controls.Data.PropertyGrid
{
    /// <summary>
    /// Describes a property shown in the grid.
    /// </summary>
    public class PropertyDefinition
    {
        /// <summary>
        /// Gets or sets the name shown for the property.
        /// </summary>
        public string DisplayName { get; set; }
    }

    /// <summary>
    /// Data of the AutoGeneratingPropertyDefinition event; Cancel leaves the property out.
    /// </summary>
    public class AutoGeneratingPropertyDefinitionEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AutoGeneratingPropertyDefinitionEventArgs" /> class.
        /// </summary>
        public AutoGeneratingPropertyDefinitionEventArgs(PropertyDefinition propertyDefinition)
        {
            this.PropertyDefinition = propertyDefinition;
        }

        /// <summary>
        /// Gets the definition of the property.
        /// </summary>
        public PropertyDefinition PropertyDefinition { get; }
    }
}
