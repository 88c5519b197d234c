// Stand-in for the code editor library's C# editor: a plain text box that reports the text typed into it.
using System.IO;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Highlighting;

namespace ICSharpCode.CodeCompletion
{
    /// <summary>
    /// Edits C# code.
    /// </summary>
    public class CodeTextEditor : TextBox
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CodeTextEditor" /> class.
        /// </summary>
        public CodeTextEditor()
        {
            this.AcceptsReturn = true;
            this.AcceptsTab = true;
            this.FontFamily = new FontFamily("Consolas");
            this.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            this.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        }

        /// <summary>
        /// Gets or sets the code completion.
        /// </summary>
        public CSharpCompletion Completion { get; set; }

        /// <summary>
        /// Gets or sets the highlighting of the code.
        /// </summary>
        public HighlightingDefinition SyntaxHighlighting { get; set; }

        /// <summary>
        /// Gets the text area, which reports the text typed.
        /// </summary>
        public TextArea TextArea { get; } = new TextArea();

        /// <summary>
        /// Shows the file's text.
        /// </summary>
        /// <param name="fileName">The file's path.</param>
        public void OpenFile(string fileName)
        {
            this.Text = File.ReadAllText(fileName);
        }

        /// <inheritdoc />
        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            base.OnTextInput(e);
            this.TextArea.OnTextEntered(e);
        }
    }
}
