/*
 * Hosts a developer console with three tools: a C# snippet editor whose text is preprocessed and
 * run by SmartpointCompiler, a PowerShell pane run in its own runspace, and a visual-tree
 * inspector that highlights elements with adorners. Snippets come from an XML endpoint, either an
 * HTTP(S) URL downloaded asynchronously or a file read synchronously, and are merged with the
 * user's own snippets file and filtered by category. Selecting a snippet loads its source into the
 * editor, and edits flow back into that Snippet object until Save writes the user's snippets out.
 * The '#using', '#load' and '#LoadAssembly' directives are parsed into the completion engine's
 * lists when a snippet is selected or text ending in ';' is typed, and CustomPreprocess copies
 * those lists into the compiler context, so parsing must happen before Execute for a directive to
 * take effect. Trace output reaches the log pane through a trace listener and a collection-changed
 * handler that marshals onto the dispatcher.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Host;
using System.Management.Automation.Runspaces;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Linq;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Indentation;
using ICSharpCode.CodeCompletion;
using Telerik.Windows.Controls.Data.PropertyGrid;
using Fenvato.Smartpoint.Common;
using Fenvato.Smartpoint.Helpers.Compiler;
using Fenvato.Smartpoint.Helpers.Core;
using Fenvato.Smartpoint.Helpers.UI;
using Fenvato.Smartpoint.Plugin.Common;
using Fenvato.Smartpoint.Plugin.Properties;
using Application = System.Windows.Application;
using Control = System.Windows.Controls.Control;
using WpfDataGridCell = System.Windows.Controls.DataGridCell;
using ExecutionContext = Fenvato.Smartpoint.Helpers.Compiler.ExecutionContext;
using Image = System.Windows.Controls.Image;
using Keyboard = System.Windows.Input.Keyboard;
using Key = System.Windows.Input.Key;
using MessageBox = System.Windows.MessageBox;
using Pipeline = System.Management.Automation.Runspaces.Pipeline;
using UserControl = System.Windows.Controls.UserControl;

namespace Fenvato.Smartpoint.Plugin.Controls
{
    /// <summary>
    ///     SmartTerminal Development Tool.
    /// </summary>
    [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
    [SuppressMessage("ReSharper", "UnusedMember.Local")]
    [SuppressMessage("ReSharper", "UnusedParameter.Local")]
    [SuppressMessage("Microsoft.Performance", "CS0252")]
    [SuppressMessage("Microsoft.Performance", "CS1998")]
    public partial class SdkConsole : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Shared by the editor and the directive parser: SetCustomDirectives writes CodeUsings and
        /// CodeAssemblies into it, and CustomPreprocess later reads them back for the compiler, so
        /// it is where the parsed directives are kept between typing and running.
        /// </summary>
        private CSharpCompletion completion;

        /// <summary>
        /// Matches three directive forms in multiline mode: '#using X;' captures X in 'usings', and
        /// '#load X' or '#LoadAssembly X' up to the end of a line captures X in 'assemblies', with
        /// an optional trailing carriage return left out of the capture. For '#using System.Xml;'
        /// followed by a line '#load C:\a.dll', usings is 'System.Xml' and assemblies is
        /// 'C:\a.dll'. Matching is case sensitive, so '#Using' stays in the code.
        /// </summary>
        private readonly Regex customProcessingRegex = new Regex(
            @"((?<preUsings>\#using (?<usings>.*?);)|(?<preassemblies>\#load (?<assemblies>.*?)\r?$)|(?<preassemblies>\#LoadAssembly (?<assemblies>.*?)\r?$))",
            RegexOptions.Multiline);

        /// <summary>
        /// Created in the constructor and placed in EditorPlaceHolder; its text is the single
        /// source for directive parsing, preprocessing and the selected snippet's Source.
        /// </summary>
        private CodeTextEditor editor;

        private readonly RoutedCommand addCommand = new RoutedCommand("addCommand", typeof(SdkConsole));

        private readonly RoutedCommand clearCommand = new RoutedCommand("clearCommand", typeof(SdkConsole));

        private readonly RoutedCommand executeCommand = new RoutedCommand("executeCommand", typeof(SdkConsole));

        /// <summary>
        /// Filled by the trace listener registered in the constructor; LogCollectionChanged mirrors
        /// every change into LogViewer.
        /// </summary>
        private readonly ObservableCollection<string> log = new ObservableCollection<string>();

        private readonly RoutedCommand refreshCommand = new RoutedCommand("refreshCommand", typeof(SdkConsole));

        private readonly RoutedCommand removeCommand = new RoutedCommand("removeCommand", typeof(SdkConsole));

        private readonly RoutedCommand saveCommand = new RoutedCommand("saveCommand", typeof(SdkConsole));

        private List<Category> categories;

        /// <summary>
        /// Either the same instance as SnippetList (category ALL) or a filtered copy, so additions
        /// and removals on SnippetList show here only in the ALL case.
        /// </summary>
        private ObservableCollection<Snippet> displayableSnippetList;

        private string endpoint;

        private bool isBusy;

        /// <summary>
        /// Replaced by a new runspace on every PowerShell run in PsRunScript.
        /// </summary>
        private Runspace runspace;

        private Category selectedCategory;

        private Snippet selectedSnippet;

        /// <summary>
        /// Full list from the last load, user snippets included; Add, Remove and Save all work on
        /// this list rather than on the filtered view.
        /// </summary>
        private ObservableCollection<Snippet> snippetList;

        /// <summary>
        /// Re-entrancy guard for MainWindow_MouseMove, set while an element is being highlighted so
        /// mouse moves raised during that work are ignored.
        /// </summary>
        private bool isInProgressToHighlightElement;

        /// <summary>
        /// Root of the last tree built by DisplayVisualTree; only its Children are bound to the
        /// tree view, so the inspected window itself has no node.
        /// </summary>
        private TreeViewDependencyItem RootTreeViewDependencyItem { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SdkConsole" /> class.
        /// </summary>
        public SdkConsole()
        {
            this.InitializeComponent();
            // XAML bindings resolve against this control's own properties such as SnippetList,
            // SelectedSnippet and IsBusy.
            this.DataContext = this;
            this.Endpoint = Settings.Default.Endpoint;

            // The completion engine is seeded with the compiler's assembly references before the
            // editor is created, so suggestions cover the same assemblies the executed code can
            // use.
            this.completion = new CSharpCompletion(new ScriptProvider());
            this.LoadAssembliesForCodeCompletion(this.completion);
            this.editor = new CodeTextEditor { Completion = this.completion };
            // Both handlers read this.editor, so they are attached only after it exists; typed
            // text drives directive refresh and any text change is copied into the selected
            // snippet.
            this.editor.TextArea.TextEntered += this.TextAreaOnTextEntered;
            this.editor.TextChanged += this.EditorOnTextChanged;
            this.EditorPlaceHolder.Content = this.editor;

            // Each routed command exposed below is bound to its handler here, so XAML elements
            // using these commands reach these methods.
            this.CommandBindings.Add(new CommandBinding(this.AddCommand, this.AddExecute));
            this.CommandBindings.Add(new CommandBinding(this.ClearCommand, this.ClearExecute));
            this.CommandBindings.Add(new CommandBinding(this.ExecuteCommand, this.Execute));
            this.CommandBindings.Add(new CommandBinding(this.RefreshCommand, this.RefreshExecute));
            this.CommandBindings.Add(new CommandBinding(this.RemoveCommand, this.RemoveExecute));
            this.CommandBindings.Add(new CommandBinding(this.SaveCommand, this.SaveExecute));

            // The handler is attached before the listener is added, so no trace line written from
            // this point on is missed by LogViewer.
            this.log.CollectionChanged += this.LogCollectionChanged;
            Trace.Listeners.Add(new SDKConsoleTraceListener(this.log));
        }

        private string hoveredUIelement;

        public string HoveredUIelement
        {
            get
            {
                return hoveredUIelement;
            }

            set
            {
                hoveredUIelement = value;
                OnPropertyChanged("HoveredUIelement");
            }
        }

        private void SmartTerminalWindowMouseMove(object sender, MouseEventArgs e)
        {
            var dependencyObject = e.OriginalSource as DependencyObject;

            if (dependencyObject != null)
            {
                var style = dependencyObject.GetValue(FrameworkElement.StyleProperty) as Style;

                if (style != null)
                {
                    ICollection keys = style.Resources.Keys;

                    if (keys.Count > 0)
                    {
                        var visual = keys.OfType<object>().ToList();
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the selected snippet's source in step with the editor, so Save writes the edits.
        /// </summary>
        private void EditorOnTextChanged(object sender, EventArgs e)
        {
            if (this.SelectedSnippet != null)
            {
                this.SelectedSnippet.Source = this.editor.Text;
            }
        }

        /// <summary>
        /// Typing ';' re-parses all directives, e.g. completing '#using System.Xml;' adds
        /// System.Xml to the completion usings; '#load' lines carry no ';' of their own, so they
        /// are picked up at the next ';' typed anywhere or when a snippet is selected.
        /// </summary>
        private void TextAreaOnTextEntered(object sender, TextCompositionEventArgs textCompositionEventArgs)
        {
            if (textCompositionEventArgs.Text.EndsWith(";", StringComparison.InvariantCulture))
            {
                this.SetCustomDirectives();
            }
        }

        /// <summary>
        /// Rebuilds both lists from the whole editor text each time rather than appending, so a
        /// deleted directive drops out on the next parse.
        /// </summary>
        private void SetCustomDirectives()
        {
            // The "usings" and "assemblies" captures of every match become the completion's using
            // list and assembly list.
            MatchCollection matches = this.customProcessingRegex.Matches(this.editor.Text);

            //// List of Using Statements.
            this.completion.CodeUsings =
                (from Match directive in matches from Capture match in directive.Groups["usings"].Captures select match.Value).ToList();

            //// List of assemblies to load
            this.completion.CodeAssemblies =
                (from Match directive in matches from Capture match in directive.Groups["assemblies"].Captures
                 select match.Value.Replace("LoadAssembly ", string.Empty)).ToList();

            // AddAssembly is called in list order; a missing file stops the loop there, leaving
            // earlier assemblies added and later ones not, and its message replaces the Response
            // pane in red.
            try
            {
                //// Loade the assemblies convered by #LoadAssembly preprocessing directive
                this.completion.CodeAssemblies.ForEach(asm => this.completion.AddAssembly(asm));
            }
            catch (FileNotFoundException fileNotFoundException)
            {
                this.Response.Content = new TextBlock(new Run(fileNotFoundException.Message))
                {
                    TextWrapping = TextWrapping.Wrap,
                    Foreground = Brushes.Red
                };
            }
        }

        /// <summary>
        /// Registers every compiler reference with the given completion engine; called once from
        /// the constructor.
        /// </summary>
        private void LoadAssembliesForCodeCompletion(CSharpCompletion completion)
        {
            foreach (string assembly in SmartpointCompiler.AssemblyReferences)
            {
                completion.AddAssembly(assembly);
            }
        }

        /// <inheritdoc />
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        ///     Gets the Add command.
        /// </summary>
        /// <value>The add command.</value>
        public RoutedCommand AddCommand
        {
            get { return this.addCommand; }
        }

        /// <summary>
        /// Replaced by GetSnippetsFromXml each time snippets are parsed, with the synthetic ALL
        /// entry at index 0.
        /// </summary>
        public List<Category> Categories
        {
            get
            {
                return this.categories;
            }

            set
            {
                this.categories = value;
                this.OnPropertyChanged("Categories");
            }
        }

        /// <summary>
        ///     Gets the Clear command.
        /// </summary>
        /// <value>The clear command.</value>
        public RoutedCommand ClearCommand
        {
            get { return this.clearCommand; }
        }

        public ObservableCollection<Snippet> DisplayableSnippetList
        {
            get
            {
                return this.displayableSnippetList;
            }

            set
            {
                this.displayableSnippetList = value;
                this.OnPropertyChanged("DisplayableSnippetList");
            }
        }

        /// <summary>
        ///     URL or path of the snippet storage.
        /// </summary>
        /// <value>The endpoint.</value>
        public string Endpoint
        {
            get
            {
                return this.endpoint;
            }

            set
            {
                // Setting it does not reload anything; the new value is used by the next refresh,
                // save or load.
                this.endpoint = value;

                this.OnPropertyChanged("Endpoint");
            }
        }

        /// <summary>
        ///     Gets the ExecuteCommand.
        /// </summary>
        /// <value>The execute command.</value>
        public RoutedCommand ExecuteCommand
        {
            get { return this.executeCommand; }
        }

        /// <summary>
        /// Raised around snippet loading and downloading and cleared at the end of LoadSnippetList
        /// and DownloadCompleted.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return this.isBusy;
            }

            set
            {
                this.isBusy = value;

                this.OnPropertyChanged("IsBusy");
            }
        }

        public Snippet MySelectedSnippet { get; set; }

        /// <summary>
        ///     Contains all the code snippets.
        /// </summary>
        /// <value>The code snippet list.</value>
        public ObservableCollection<Snippet> MySnippetList { get; set; }

        /// <summary>
        ///     Gets the RefreshCodeSnippets command.
        /// </summary>
        /// <value>The refresh code snippets command.</value>
        public RoutedCommand RefreshCommand
        {
            get { return this.refreshCommand; }
        }

        /// <summary>
        ///     Gets the RemoveCommand command.
        /// </summary>
        /// <value>The remove command.</value>
        public RoutedCommand RemoveCommand
        {
            get { return this.removeCommand; }
        }

        /// <summary>
        ///     Gets the Save command.
        /// </summary>
        /// <value>The save command.</value>
        public RoutedCommand SaveCommand
        {
            get { return this.saveCommand; }
        }

        public Category SelectedCategory
        {
            get
            {
                return this.selectedCategory;
            }

            set
            {
                this.selectedCategory = value;

                this.OnPropertyChanged("SelectedCategory");

                // A null value only clears the selection; filtering, which also changes
                // SelectedSnippet, runs only for a real category.
                if (value != null)
                {
                    this.FilterCodeSnippetsByCategory(value);
                }
            }
        }

        /// <summary>
        ///     Gets or sets the selected code snippet.
        /// </summary>
        /// <value>The selected code snippet.</value>
        public Snippet SelectedSnippet
        {
            get
            {
                return this.selectedSnippet;
            }

            set
            {
                // The field is assigned before the editor is loaded, so any TextChanged raised
                // while the file is opened writes into this snippet rather than the one being
                // left.
                this.selectedSnippet = value;

                if (value != null)
                {
                    string text = this.selectedSnippet.Source;
                    // The source goes through a fixed temp file named template.csx, so the editor
                    // opens a .csx path; each selection overwrites the same file.
                    string tempFile = Path.GetTempPath() + "template.csx";

                    File.WriteAllText(tempFile, text);

                    this.editor.OpenFile(tempFile);

                    // Set after OpenFile, so the editor uses C# highlighting whatever it chose for
                    // the file.
                    this.editor.SyntaxHighlighting = HighlightingManager.Instance.GetDefinition("C#");

                    // Runs after the text is loaded because SetCustomDirectives reads
                    // this.editor.Text; before it the directive lists still describe the previous
                    // snippet.
                    this.SetCustomDirectives();
                }

                // Raised for null as well, so a bound selection clears too.
                this.OnPropertyChanged("SelectedSnippet");
            }
        }

        /// <summary>
        ///     Contains all the code snippets read from the storage.
        /// </summary>
        /// <value>The code snippet list.</value>
        public ObservableCollection<Snippet> SnippetList
        {
            get
            {
                return this.snippetList;
            }

            set
            {
                this.snippetList = value;

                this.OnPropertyChanged("SnippetList");
            }
        }

        /// <summary>
        ///     Called when [property changed].
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        ///     Adds the execute.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs" /> instance containing the event data.</param>
        private void AddExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // The new snippet goes into SnippetList, so it appears in DisplayableSnippetList only
            // when the ALL category shares that instance; selecting it loads its Source into the
            // editor.
            var newSnippet = new Snippet();

            this.SnippetList.Add(newSnippet);
            this.SelectedSnippet = newSnippet;
        }

        /// <summary>
        ///     Clears the execute.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs" /> instance containing the event data.</param>
        private void ClearExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // The Reset notification this raises has no NewItems, which LogCollectionChanged
            // treats as the cue to clear LogViewer.
            this.log.Clear();
        }

        /// <summary>
        ///     Downloads the completed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="T:System.Net.DownloadStringCompletedEventArgs" /> instance containing the event data.</param>
        private void DownloadCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                UIHelper.Instance.ShowMessageBox("Operation was cancelled due to: " + e.Error.Message);
                return;
            }
            else
            {
                try
                {
                    // WebClient raises this through the synchronization context captured when the
                    // download started, here the UI thread, so properties are set directly.
                    // Parsing, extraction and merging share one try, so a malformed document or a
                    // Snippet element missing an attribute lands in the message below and
                    // SnippetList keeps its previous content.
                    XDocument xml = XDocument.Parse(e.Result);

                    List<Snippet> snippets = this.GetSnippetsFromXml(xml).ToList();

                    this.SnippetList = new ObservableCollection<Snippet>(this.MergeWithMySnippets(snippets));
                    // The first snippet of the merged, category-sorted list is selected, which
                    // loads it into the editor; null when the list is empty.
                    this.SelectedSnippet = this.SnippetList.FirstOrDefault();
                }
                catch (Exception exc)
                {
                    UIHelper.Instance.ShowMessageBox(
                        "Not a valid code snippet file, or file doesn't exists." + Environment.NewLine + exc.Message,
                        MessageBoxButton.OK);
                }
            }

            this.IsBusy = false;
        }

        /// <summary>
        ///     Execute the SmartTerminal command.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs" /> instance containing the event data.</param>
        private void Execute(object sender, ExecutedRoutedEventArgs e)
        {
            // Tab 0 is the C# editor; any other tab runs the PowerShell editor text.
            if (this.TabControl.SelectedIndex == 0)
            {
                try
                {
                    SmartpointCompiler.Context.MultiLine = true;

                    SmartpointCompiler.Reset();

                    // CustomPreprocess runs as the argument is built: it pushes the parsed usings
                    // and assemblies into the compiler context and returns the code with directive
                    // text removed.
                    object result = SmartpointCompiler.Interpret(this.CustomPreprocess());

                    if (result == null)
                    {
                        this.Response.Content = "Response was null.";
                    }
                    else
                    {
                        // The raw result goes to the property grid for inspection, while
                        // ShowResults renders a display form of it in Response.
                        this.PropertyGrid.Item = result;

                        this.ShowResults(result);
                    }
                }
                catch (TargetInvocationException targetInvocationException)
                {
                    // Reflection-based invocation wraps exceptions thrown inside the invoked code,
                    // so the inner message is shown instead of the wrapper's.
                    this.Response.Content = new TextBlock(new Run(targetInvocationException.InnerException.Message))
                    {
                        TextWrapping = TextWrapping.Wrap,
                        Foreground = Brushes.Red
                    };
                }
                catch (Exception exc)
                {
                    // Any other exception type shows its own message the same way.
                    this.Response.Content = new TextBlock(new Run(exc.Message))
                    {
                        TextWrapping = TextWrapping.Wrap,
                        Foreground = Brushes.Red
                    };
                }
            }
            else
            {
                // The PowerShell result arrives later through PipelineStateChanged; this call only
                // starts the run.
                var script = this.PsEditor.Text;

                this.PsRunScript(script);
            }
        }

        /// <summary>
        /// ExecutionContext.Assemblies and the compiler's UsingStatements are set through the types
        /// rather than an instance, so the lists from the last SetCustomDirectives call apply to
        /// this and later runs until parsed again. Each using gets its ';' back, e.g. 'System.Xml'
        /// becomes 'System.Xml;', and each whole match is deleted from the code, leaving the line
        /// break after a directive in place.
        /// </summary>
        private string CustomPreprocess()
        {
            ExecutionContext.Assemblies = this.completion.CodeAssemblies;

            SmartpointCompiler.Context.UsingStatements = this.completion.CodeUsings.Select(p => p + ";").ToList();
            return this.customProcessingRegex.Replace(this.editor.Text, string.Empty);
        }

        /// <summary>
        /// Category ALL shares the SnippetList instance itself; any other Id builds a new
        /// collection of snippets whose Category equals it exactly, e.g. Id 'Files' matches
        /// Category 'Files' but not 'files', and never the user's own snippets, whose Category is
        /// null.
        /// </summary>
        private void FilterCodeSnippetsByCategory(Category category)
        {
            if (category.Id.Equals("ALL"))
            {
                this.DisplayableSnippetList = this.SnippetList;
            }
            else
            {
                this.DisplayableSnippetList =
                    new ObservableCollection<Snippet>(this.SnippetList.Where(p => category.Id.Equals(p.Category)));
            }

            // An empty result selects a fresh Snippet that belongs to no list, so the editor
            // empties and edits to it stay out of SnippetList and are not saved.
            if (this.DisplayableSnippetList != null && this.DisplayableSnippetList.Any())
            {
                this.SelectedSnippet = this.DisplayableSnippetList.FirstOrDefault();
            }
            else
            {
                this.SelectedSnippet = new Snippet();
            }
        }

        /// <summary>
        /// Categories are built at once as a side effect, but the returned snippet query is
        /// deferred, so its attribute reads, and any NullReferenceException from a missing
        /// Description or Category attribute, happen when the caller enumerates it; both callers
        /// call ToList inside their try. Source is the element's text, which includes CDATA content
        /// as SaveXml writes it.
        /// </summary>
        private IEnumerable<Snippet> GetSnippetsFromXml(XDocument doc)
        {
            this.Categories = (from item in doc.Descendants("Category")
                select new Category
                {
                    Description = item.Attribute("Description").Value,
                    Id = item.Attribute("Id").Value
                }).ToList();

            // The synthetic ALL category is always first, which is the entry SdkConsole_Loaded
            // selects.
            this.Categories.Insert(
                0,
                new Category
                {
                    Id = "ALL",
                    Description = "All"
                });

            return from item in doc.Descendants("Snippet")
                   select
                       new Snippet
                       {
                           Description = item.Attribute("Description").Value,
                           Category = item.Attribute("Category").Value,
                           Source = item.Value
                       };
        }

        /// <summary>
        /// A null or empty path does nothing. On a load or parse failure the list stays empty, so
        /// the user's own snippets are still merged in and shown.
        /// </summary>
        private void LoadSnippetList(string file)
        {
            if (string.IsNullOrEmpty(file))
            {
                return;
            }

            var snippets = new List<Snippet>();

            this.IsBusy = true;

            // DoEvents is called between raising IsBusy and the synchronous XDocument.Load, which
            // blocks the UI thread until the file is read.
            CoreHelper.Instance.DoEvents();

            try
            {
                XDocument xmlFile = XDocument.Load(file);

                snippets = this.GetSnippetsFromXml(xmlFile).ToList();
            }
            catch (Exception)
            {
                MessageBox.Show("Error loading snippets file.");
            }

            this.SnippetList = new ObservableCollection<Snippet>(this.MergeWithMySnippets(snippets));

            // Selection changes only when the list has something; an empty result keeps the
            // previous SelectedSnippet.
            var firstSnippet = this.SnippetList.FirstOrDefault();

            if (firstSnippet != null)
            {
                this.SelectedSnippet = firstSnippet;
            }

            this.IsBusy = false;
        }

        /// <summary>
        /// Trace listeners may write from any thread, so every change is queued onto the dispatcher
        /// instead of touching LogViewer here. An Add appends each new line; a notification without
        /// NewItems, such as the Reset from ClearExecute, clears the viewer.
        /// </summary>
        private void LogCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (string newItem in e.NewItems)
                {
                    // Each queued lambda captures its own newItem, since the foreach variable is
                    // fresh per iteration.
                    this.Dispatcher.BeginInvoke(
                        DispatcherPriority.Normal,
                        new Action(() => { this.LogViewer.AppendText(newItem + Environment.NewLine); }));
                }
            }
            else
            {
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => { this.LogViewer.Clear(); }));
            }

            // Queued after the appends at the same priority, so it runs after them and scrolls to
            // the newest line.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => { this.LogViewer.ScrollToEnd(); }));
        }

        /// <summary>
        /// User snippets carry only Description and Source, so their Category is null, and sorting
        /// by Category with the default string comparer puts them first, then the rest grouped by
        /// Category. The query's attribute reads run inside AddRange, within the try, so a user
        /// Snippet element without Description is caught here too; if the user file does not exist,
        /// the incoming list is only sorted.
        /// </summary>
        private List<Snippet> MergeWithMySnippets(List<Snippet> snippetList)
        {
            //// Merge with user's own snippets
            if (File.Exists(Settings.Default.MySnippetsFileLocation))
            {
                try
                {
                    IEnumerable<Snippet> mySnippets =
                        from item in XDocument.Load(Settings.Default.MySnippetsFileLocation).Descendants("Snippet")
                        select
                            new Snippet
                            {
                                Description = item.Attribute("Description").Value,
                                Source = item.Value
                            };

                    if (snippetList != null)
                    {
                        snippetList.AddRange(mySnippets);
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("Error loading snippets file.");
                }
            }

            return snippetList.OrderBy(p => p.Category).ToList();
        }

        /// <summary>
        ///     Handles the AutoGeneratingPropertyDefinition event of the PropertyGrid control.
        ///     Removes the SourceID and the VendorID if incorporated
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="AutoGeneratingPropertyDefinitionEventArgs" /> instance containing the event data.</param>
        private void PropertyGrid_AutoGeneratingPropertyDefinition(
            object sender,
            AutoGeneratingPropertyDefinitionEventArgs e)
        {
            // Names are upper-cased before comparing, so 'SourceId', 'SourceID' and 'sourceid' are
            // all hidden.
            if (e.PropertyDefinition.DisplayName.ToUpper() == "SOURCEID"
                || e.PropertyDefinition.DisplayName.ToUpper() == "VENDORID")
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Each call opens a fresh runspace, so variables and functions defined by earlier scripts
        /// are gone; the script sees the two helper singletons as $UIHelper and $CoreHelper.
        /// </summary>
        private void PsRunScript(string script)
        {
            CoreHelper.Instance.DoEvents();

            // create Powershell runspace
            this.runspace = RunspaceFactory.CreateRunspace();

            // open it
            this.runspace.Open();

            // pass parameters to runspace
            this.runspace.SessionStateProxy.SetVariable("UIHelper", UIHelper.Instance);
            this.runspace.SessionStateProxy.SetVariable("CoreHelper", CoreHelper.Instance);

            // create a pipeline and feed it the script text
            Pipeline pipeline = this.runspace.CreatePipeline(script);

            // Out-String at the end of the pipeline turns all output into formatted text, so
            // PipelineStateChanged only needs the first output object.
            pipeline.Commands.Add("Out-String");

            // subscribe to Pipeline State Changed
            pipeline.StateChanged += this.PipelineStateChanged;

            // execute the script
            try
            {
                // InvokeAsync returns at once; only errors raised while starting the pipeline are
                // caught here, and script errors arrive through the Failed state. The handler is
                // attached before this call so no state change is missed.
                pipeline.InvokeAsync();
            }
            catch (Exception exc)
            {
                this.PsResponse.Text = exc.Message;
            }
        }

        /// <summary>
        ///     Refreshes the code snippets.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs" /> instance containing the event data.</param>
        private void RefreshExecute(object sender, ExecutedRoutedEventArgs e)
        {
            //// Is HTTP or HTTPs
            if (this.Endpoint.ToUpper().StartsWith("HTTP://") || this.Endpoint.ToUpper().StartsWith("HTTPS://"))
            {
                this.UpdateCodeSnippets();
            }
            else
            {
                //// File
                this.LoadSnippetList(this.Endpoint);
            }
        }

        /// <summary>
        ///     Removes the execute.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs" /> instance containing the event data.</param>
        private void RemoveExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // The dialog's default result is No, so pressing Enter keeps the snippet.
            if (
                MessageBox.Show(
                    "Are you sure you want to delete this snippet?",
                    "You are about to delete this snippet",
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Warning,
                    MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                // Removal is from SnippetList; a filtered DisplayableSnippetList copy still holds
                // the snippet until the category is filtered again. The first snippet of the full
                // list is selected next, not the neighbour in view.
                this.SnippetList.Remove(this.SelectedSnippet);
                this.SelectedSnippet = this.SnippetList.FirstOrDefault();
            }
        }

        /// <summary>
        ///     Saves this instance.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs" /> instance containing the event data.</param>
        private void SaveExecute(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Any failure while writing or reloading, such as a missing attribute or an
                // unwritable settings path, is reported here.
                this.SaveXml();
            }
            catch (Exception)
            {
                MessageBox.Show("Error loading snippets file.");
            }
        }

        /// <summary>
        /// Writes the user's own snippets, those with no Category, as Description plus CDATA source,
        /// so downloaded snippets are not merged in again on reload.
        /// </summary>
        private void SaveXml()
        {
            IEnumerable<XElement> snippets =
                from i in this.SnippetList
                where i.Category == null
                select
                    new XElement(
                        "Snippet",
                        new XAttribute("Description", i.Description),
                        new XCData(i.Source));

            // The file is rewritten whole from the current list, so removed user snippets
            // disappear from it.
            new XElement("Snippets", snippets).Save(Settings.Default.MySnippetsFileLocation);

            Snippet lastSelected = this.SelectedSnippet;

            // Reloading re-reads the endpoint and merges the file just written, which replaces
            // every Snippet object in SnippetList.
            this.LoadSnippetList(this.Endpoint);

            // The old object is reselected, so the editor keeps showing the same source even
            // though it is no longer an item of the reloaded list.
            this.SelectedSnippet = lastSelected;
        }

        /// <summary>
        /// Checks run in order: a Control is rendered to a bitmap snapshot, a string is shown as
        /// large wrapped text, any other IEnumerable is joined one item per line, and anything else
        /// is handed to the ContentControl as is. String is tested before IEnumerable because a
        /// string is itself enumerable and would otherwise print one character per line.
        /// </summary>
        private void ShowResults(object result)
        {
            if (result is Control)
            {
                var image = new Image();

                // The cast to UIElement holds because every Control is one; ToBitmapSource comes
                // from the helper libraries.
                image.Source = ((UIElement)result).ToBitmapSource(1d);
                this.Response.Content = image;
                return;
            }

            if (result is string)
            {
                this.Response.Content = new TextBlock(new Run(result as string))
                {
                    TextWrapping = TextWrapping.Wrap,
                    FontSize = 24
                };

                return;
            }

            if (result is IEnumerable)
            {
                var collection = result as IEnumerable;
                var sb = new StringBuilder("");

                int count = 0;

                IEnumerator iterator = collection.GetEnumerator();

                while (iterator.MoveNext())
                {
                    sb.Append(iterator.Current);
                    sb.Append(Environment.NewLine);
                    count++;
                }

                //// Removes the last Environment.NewLine inserted above
                if (count > 0)
                {
                    // For items 1, 2, 3 the builder holds '1', newline, '2', newline, '3',
                    // newline, and only the last separator is cut; with no items count stays 0 and
                    // nothing is removed, which keeps Remove from getting a negative start.
                    sb.Remove(sb.Length - Environment.NewLine.Length, Environment.NewLine.Length);
                }

                //// A List is returned
                this.Response.Content = sb.ToString();

                return;
            }

            this.Response.Content = result;
        }

        private void UpdateCodeSnippets()
        {
            // Starts an asynchronous download and returns; IsBusy stays raised until
            // DownloadCompleted handles the result.
            this.IsBusy = true;

            CoreHelper.Instance.DoEvents();

            var webClient = new WebClient();

            webClient.DownloadStringCompleted += this.DownloadCompleted;

            webClient.DownloadStringAsync(new Uri(this.Endpoint));
        }

        // asynchronously receive output
        private void PipelineStateChanged(object sender, PipelineStateEventArgs e)
        {
            // PowerShell raises this on a pipeline thread, so UI updates go through
            // Dispatcher.Invoke, which blocks that thread until the UI thread has run them.
            var pipeline = sender as Pipeline;
            var formattedResponse = string.Empty;

            switch (e.PipelineStateInfo.State)
            {
                case PipelineState.Completed:

                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
                        {
                            if (pipeline != null)
                            {
                                // Out-String made the output a single string object; its
                                // BaseObject is that string.
                                this.PsResponse.Text = pipeline.Output.ReadToEnd().FirstOrDefault().BaseObject
                                    .ToString();
                            }

                            CoreHelper.Instance.DoEvents();
                        }));
                    break;

                case PipelineState.Failed:
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
                        {
                            if (pipeline != null)
                            {
                                // Non-terminating errors sit in the Error stream and the first one
                                // is shown; without any, the terminating exception in
                                // PipelineStateInfo.Reason supplies the message.
                                if (pipeline.Error.Count > 0)
                                {
                                    var error = pipeline.Error.ReadToEnd();
                                    formattedResponse = error.FirstOrDefault().ToString();
                                }
                                else
                                {
                                    formattedResponse = pipeline.PipelineStateInfo.Reason.Message;
                                }

                                this.PsResponse.Text = formattedResponse;
                            }

                            CoreHelper.Instance.DoEvents();
                        }));
                    break;
            }

            // States other than Completed, Failed and Running, such as Stopped, update nothing.
            if (e.PipelineStateInfo.State == PipelineState.Running)
            {
                this.Dispatcher.Invoke(
                    DispatcherPriority.Normal,
                    new Action(
                        delegate
                            {
                                CoreHelper.Instance.DoEvents();
                            }));
            }
        }

        /// <summary>
        /// Rebuilds the tree from scratch on each call; the bound ItemsSource is the new root's
        /// Children.
        /// </summary>
        private void ShowVisualTree(DependencyObject element)
        {
            this.DisplayVisualTree(element, null);
            this.treeElements.ItemsSource = this.RootTreeViewDependencyItem.Children;
        }

        /// <summary>
        /// Recurses depth-first over visual children. A null parentItem marks the root call,
        /// whose item becomes RootTreeViewDependencyItem.
        /// </summary>
        private void DisplayVisualTree(DependencyObject element, TreeViewDependencyItem parentItem)
        {
            // Example: a window holding a Grid with two Buttons yields a root item for the window,
            // one child for the Grid and two grandchildren for the Buttons, each with its own
            // template children below it.
            var item = new TreeViewDependencyItem
            {
                DependencyObject = element,
                Name = element.GetType().Name
            };

            if (parentItem == null)
            {
                this.RootTreeViewDependencyItem = item;
            }
            else
            {
                parentItem.Children.Add(item);
            }

            for (int index = 0; index < VisualTreeHelper.GetChildrenCount(element); index++)
            {
                this.DisplayVisualTree(VisualTreeHelper.GetChild(element, index), item);
            }
        }

        private void TreeElements_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Any DependencyObject is shown in TargetObjectPropertyGrid, but a snapshot and
            // highlight need a UIElement, so other visuals stop after the grid.
            var selectedItem = this.treeElements.SelectedItem as TreeViewDependencyItem;

            if (selectedItem == null)
            {
                return;
            }

            this.TargetObjectPropertyGrid.Item = selectedItem.DependencyObject;

            var element = selectedItem.DependencyObject as UIElement;

            if (element == null)
            {
                return;
            }

            this.VisualResponse.Source = element.ToBitmapSource(1d, false);

            // Only UIElementAdorner instances are removed from the element left behind, so
            // adorners placed on it by other code stay.
            var previousItem = e.OldValue as TreeViewDependencyItem;
            UIElement previousElement = previousItem != null ? previousItem.DependencyObject as UIElement : null;

            if (previousElement != null)
            {
                AdornerLayer previousLayer = AdornerLayer.GetAdornerLayer(previousElement);

                if (previousLayer != null)
                {
                    Adorner[] adorners = previousLayer.GetAdorners(previousElement);

                    if (adorners != null)
                    {
                        foreach (Adorner adorner in adorners)
                        {
                            if (adorner is UIElementAdorner)
                            {
                                previousLayer.Remove(adorner);
                            }
                        }
                    }
                }
            }

            // GetAdornerLayer returns null when no layer sits above the element, in which case no
            // highlight is drawn.
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(element);

            if (adornerLayer != null)
            {
                adornerLayer.Add(new UIElementAdorner(element));
            }
        }

        private void SdkConsole_Loaded(object sender, RoutedEventArgs e)
        {
            // Loading is synchronous here, so Categories is already filled when it is checked
            // below.
            this.LoadSnippetList(this.Endpoint);

            if (this.Categories != null && this.Categories.Any())
            {
                // The first category is the synthetic ALL entry, so every snippet is listed at
                // start.
                this.SelectedCategory = this.Categories.FirstOrDefault();
                this.FilterCodeSnippetsByCategory(this.SelectedCategory);

                if (this.DisplayableSnippetList != null && this.DisplayableSnippetList.Any())
                {
                    this.SelectedSnippet = this.DisplayableSnippetList.FirstOrDefault();
                }
            }

            // The mouse handlers are attached on Loaded and detached on Unloaded, so the
            // Ctrl+Shift hover highlight works only while the console is loaded.
            UIHelper.Instance.MainWindow.MouseMove += this.MainWindow_MouseMove;

            foreach (ISmartTerminalWindow smartTerminalWindow in UIHelper.Instance.SmartTerminalWindows)
            {
                ((ISmartpointWindow)smartTerminalWindow).MouseMove += this.SmartTerminalWindowMouseMove;
            }
        }

        private void SdkConsole_Unloaded(object sender, RoutedEventArgs e)
        {
            // Highlights are cleared from the whole first terminal window before unsubscribing, so
            // no adorner is left behind once the console unloads.
            this.ClearUIElementHighlightedAdorner((DependencyObject)UIHelper.Instance.SmartTerminalWindows.First());

            UIHelper.Instance.MainWindow.MouseMove -= this.MainWindow_MouseMove;

            foreach (ISmartTerminalWindow smartTerminalWindow in UIHelper.Instance.SmartTerminalWindows)
            {
                ((ISmartpointWindow)smartTerminalWindow).MouseMove -= this.SmartTerminalWindowMouseMove;
            }
        }

        private void MainWindow_MouseMove(object sender, MouseEventArgs e)
        {
            // Hovering with both left Shift and left Ctrl held highlights the element under the
            // mouse and selects it in the tree view, if the tree was built and contains it. The
            // original source is the element hit; a UIElementAdorner hit is ignored so a highlight
            // is never highlighted itself.
            var dependencyObject = e.OriginalSource as DependencyObject;

            if (dependencyObject == null)
            {
                return;
            }

            if (Keyboard.IsKeyDown(Key.LeftShift) && Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                if (this.isInProgressToHighlightElement || dependencyObject is UIElementAdorner)
                {
                    return;
                }

                try
                {
                    this.isInProgressToHighlightElement = true;

                    // A hit source that is not a UIElement, such as a text Run, fails this cast;
                    // the catch below drops it, and finally always releases the guard.
                    var element = (UIElement)dependencyObject;
                    AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(element);

                    if (adornerLayer != null)
                    {
                        // Every earlier highlight in the first terminal window's tree is cleared
                        // first, so within that window only the newest element stays adorned.
                        this.ClearUIElementHighlightedAdorner(
                            UIHelper.Instance.SmartTerminalWindows.First() as DependencyObject);
                        adornerLayer.Add(new UIElementAdorner(element));
                        ExpandAndSelectItem(this.treeElements, dependencyObject);
                    }
                }
                catch
                {
                }
                finally
                {
                    this.isInProgressToHighlightElement = false;
                }
            }
        }

        private void ButtonRefreshPropertyViewer_OnClick(object sender, RoutedEventArgs e)
        {
            // The inspector builds its tree from the first window in SmartTerminalWindows.
            this.ShowVisualTree(UIHelper.Instance.SmartTerminalWindows.First() as DependencyObject);
        }

        private static bool ExpandAndSelectItem(ItemsControl parentContainer, object itemToSelect)
        {
            // Searches level by level: first a direct match among this container's items, then a
            // descent into each child that has items. Items whose containers are not generated yet
            // get null from ContainerFromItem and are skipped, and every item must be a
            // TreeViewDependencyItem. Returns true only when the item was selected synchronously.
            foreach (TreeViewDependencyItem item in parentContainer.Items)
            {
                var container = parentContainer.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;

                if (item.DependencyObject == itemToSelect && container != null)
                {
                    container.IsSelected = true;
                    container.BringIntoView();
                    container.Focus();
                    return true;
                }
            }

            foreach (TreeViewDependencyItem item in parentContainer.Items)
            {
                var currentContainer = parentContainer.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;

                if (currentContainer != null && currentContainer.Items.Count > 0)
                {
                    bool wasExpanded = currentContainer.IsExpanded;
                    // Expanding makes the child containers be generated; when that has not
                    // finished, the search continues in a StatusChanged handler that collapses the
                    // node again if nothing was found and unhooks itself once generation
                    // completes.
                    currentContainer.IsExpanded = true;

                    if (currentContainer.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                    {
                        EventHandler statusChangedHandler = null;
                        statusChangedHandler = (generator, args) =>
                        {
                            if (currentContainer.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                            {
                                if (!ExpandAndSelectItem(currentContainer, itemToSelect))
                                {
                                    currentContainer.IsExpanded = false;
                                }

                                currentContainer.ItemContainerGenerator.StatusChanged -= statusChangedHandler;
                            }
                        };

                        currentContainer.ItemContainerGenerator.StatusChanged += statusChangedHandler;
                    }
                    else if (!ExpandAndSelectItem(currentContainer, itemToSelect))
                    {
                        // A node searched without a match goes back to its earlier expanded state,
                        // so the tree keeps its layout.
                        currentContainer.IsExpanded = wasExpanded;
                    }
                    else
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private void ClearUIElementHighlightedAdorner(DependencyObject elementDependencyObject)
        {
            // Walks the whole visual subtree below the given object, removing UIElementAdorner
            // instances from each UIElement's layer; visuals that are not UIElements are not
            // cleared themselves, but their children still are.
            var element = elementDependencyObject as UIElement;

            if (element != null)
            {
                AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(element);

                if (adornerLayer != null)
                {
                    Adorner[] adorners = adornerLayer.GetAdorners(element);

                    if (adorners != null)
                    {
                        foreach (Adorner adorner in adorners)
                        {
                            if (adorner is UIElementAdorner)
                            {
                                adornerLayer.Remove(adorner);
                            }
                        }
                    }
                }
            }

            for (int index = 0; index < VisualTreeHelper.GetChildrenCount(elementDependencyObject); index++)
            {
                this.ClearUIElementHighlightedAdorner(VisualTreeHelper.GetChild(elementDependencyObject, index));
            }
        }
    }
}
