// Stand-in for the types of the editor beneath the code editor library that the console uses.
using System.Windows.Input;

namespace ICSharpCode.AvalonEdit.Editing
{
    /// <summary>
    /// The editing area of an editor.
    /// </summary>
    public class TextArea
    {
        /// <summary>
        /// Raised after text is typed.
        /// </summary>
        public event TextCompositionEventHandler TextEntered;

        /// <summary>
        /// Raises TextEntered.
        /// </summary>
        internal void OnTextEntered(TextCompositionEventArgs e)
        {
            this.TextEntered?.Invoke(this, e);
        }
    }
}

namespace ICSharpCode.AvalonEdit.Highlighting
{
    /// <summary>
    /// A highlighting of a language, by its name.
    /// </summary>
    public class HighlightingDefinition
    {
        /// <summary>
        /// Gets or sets the language's name.
        /// </summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// Hands out the highlightings.
    /// </summary>
    public class HighlightingManager
    {
        /// <summary>
        /// Gets the single instance.
        /// </summary>
        public static HighlightingManager Instance { get; } = new HighlightingManager();

        /// <summary>
        /// Gets the highlighting of a language.
        /// </summary>
        public HighlightingDefinition GetDefinition(string name)
        {
            return new HighlightingDefinition { Name = name };
        }
    }
}

namespace ICSharpCode.AvalonEdit.Indentation
{
    /// <summary>
    /// Indents the lines of an editor.
    /// </summary>
    public interface IIndentationStrategy
    {
    }
}
