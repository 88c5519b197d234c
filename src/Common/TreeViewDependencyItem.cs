/*
 * Node in a tree of WPF objects, holding a DependencyObject, its display name and its child nodes.
 */
using System.Collections.ObjectModel;
using System.Windows;

namespace Fenvato.Smartpoint.Plugin.Common
{
    internal class TreeViewDependencyItem
    {
        internal TreeViewDependencyItem()
        {
            // Starts empty so children can be added without a null check.
            Children = new ObservableCollection<TreeViewDependencyItem>();
        }

        public DependencyObject DependencyObject
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public ObservableCollection<TreeViewDependencyItem> Children
        {
            get;
            set;
        }
    }
}
