// Stand-in for the property grid library's RadPropertyGrid: lists an item's public properties, each with its value.
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using Telerik.Windows.Controls.Data.PropertyGrid;

[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// Shows the public properties of an item, a row each.
    /// </summary>
    public class RadPropertyGrid : ListBox
    {
        private object item;

        /// <summary>
        /// Raised for each property before its row is made; a cancelled property gets none.
        /// </summary>
        public event EventHandler<AutoGeneratingPropertyDefinitionEventArgs> AutoGeneratingPropertyDefinition;

        /// <summary>
        /// Gets or sets the selector of the template that shows a property's value.
        /// </summary>
        public DataTemplateSelector EditorTemplateSelector { get; set; }

        /// <summary>
        /// Gets or sets the item whose properties are shown.
        /// </summary>
        public object Item
        {
            get
            {
                return this.item;
            }

            set
            {
                this.item = value;
                this.Items.Clear();

                if (value == null)
                {
                    return;
                }

                foreach (PropertyInfo property in value.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0))
                {
                    var args = new AutoGeneratingPropertyDefinitionEventArgs(new PropertyDefinition { DisplayName = property.Name });
                    this.AutoGeneratingPropertyDefinition?.Invoke(this, args);

                    if (!args.Cancel)
                    {
                        this.Items.Add(this.CreateRow(args.PropertyDefinition, property));
                    }
                }
            }
        }

        /// <summary>
        /// Makes the row of a property: its name, then its value through the selected template, else as text.
        /// </summary>
        private DockPanel CreateRow(PropertyDefinition definition, PropertyInfo property)
        {
            object value;

            try
            {
                value = property.GetValue(this.item);
            }
            catch (TargetInvocationException exception)
            {
                value = exception.InnerException.Message;
            }

            var template = this.EditorTemplateSelector?.SelectTemplate(definition, this);
            var row = new DockPanel();
            var name = new TextBlock { Text = definition.DisplayName, Width = 150 };
            DockPanel.SetDock(name, Dock.Left);
            row.Children.Add(name);
            row.Children.Add(new ContentPresenter { Content = template == null ? Convert.ToString(value) : value, ContentTemplate = template });
            return row;
        }
    }
}
