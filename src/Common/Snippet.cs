namespace Fenvato.Smartpoint.Plugin.Common
{
    /// <summary>
    /// Plugin snippet
    /// </summary>
    public class Snippet
    {
        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description
        {
            // Free text shown to the user when a snippet is picked.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the source.
        /// </summary>
        /// <value>
        /// The source.
        /// </value>
        public string Source
        {
            // Code text inserted into the console for this snippet.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the category.
        /// </summary>
        /// <value>
        /// The category.
        /// </value>
        public string Category
        {
            // Holds a category Id (such as AVAIL or PNR) for grouping snippets.
            get;
            set;
        }
    }
}
