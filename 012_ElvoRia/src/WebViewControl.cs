/*
 * Hosts an editable HTML document in a browser control and keeps the host informed of its editing
 * state through bindable properties. Markup set through Html is converted by
 * HtmlFormatter.ToWysiwyg, written to a file under WorkingDirectory and shown by refreshing the
 * browser; Commit and DraftHtml convert the live DOM back. AfterInitialize must run before Html
 * takes effect. Reload pumps messages until Browser_ProgressChanged reports completion, reattaches
 * the DOM handlers and clears the reloading flag. DOM events feed QueryState. Drops either insert
 * text, or, for dragged nodes, open a menu that builds a table at the drop point.
 */
using DrasaFen;
using MelvitoData;
using MinoFen;
using MSHTML;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace ElvoRia
{
    public partial class WebViewControl : UserControl, INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Serves as the initial value of isReadOnly and as the designer default of ReadOnly, so a
        /// new control starts non-editable.
        /// </summary>
        private const bool DefaultReadOnly = true;
        private string selectedText;
        /// <summary>
        /// Backing fields for the bindable editing-state properties, which QueryState and
        /// browser_SelectionChange keep current.
        /// </summary>
        private bool canHaveHtmlState, undoEnabled, redoEnabled;
        private bool boldState, italicState;
        private bool boldEnabled, italicEnabled;
        private string workingDirectory;
        private ElementWrapper element;
        private TableWrapper table;
        /// <summary>
        /// The doctype split off by HtmlFormatter.ToWysiwyg in UpdateHtml; it is handed back to
        /// FromWysiwyg when markup is read out of the browser.
        /// </summary>
        private string docType;
        /// <summary>
        /// The last markup applied or committed. UpdateHtml compares against it so that unchanged
        /// content is neither rewritten nor reloaded.
        /// </summary>
        private string html;
        /// <summary>
        /// Markup held until AfterInitialize sets loaded and applies it through Html.
        /// </summary>
        private string loadHtml = Resources.DefaultHtml;
        /// <summary>
        /// reloading stays true while Reload pumps messages. Browser_ProgressChanged, or disposal
        /// of the control, clears it to end that loop.
        /// </summary>
        private bool isReadOnly = DefaultReadOnly, reloading;
        /// <summary>
        /// Set by browser_Drop for a resolved node and cleared after a menu choice, so each drop
        /// allows one table insert.
        /// </summary>
        private InsertContext insertContext;
        private bool loaded;
        /// <summary>
        /// The file the browser displays. It is set in AfterInitialize from WorkingDirectory and
        /// rewritten by every UpdateHtml call that changes the markup.
        /// </summary>
        private string documentPath;
        private Uri documentUri;

        #endregion Fields

        #region Public Constructors

        public WebViewControl()
        {
            InitializeComponent();
        }

        #endregion Public Constructors

        #region Public Events

        public event EventHandler BeforeReload;

        public event EventHandler AfterReload;

        public event ViewDropEventHandler ViewDrop;

        public event TextDropEventHandler TextDrop;

        #endregion Public Events

        #region Public Properties

        /// <summary>
        /// Changing the value immediately toggles the body's contentEditable and recomputes which
        /// commands are enabled.
        /// </summary>
        [DefaultValue(DefaultReadOnly)]
        public bool ReadOnly
        {
            get => isReadOnly;
            set
            {
                if (isReadOnly == value)
                    return;
                isReadOnly = value;
                ReflectReadOnly();
            }
        }

        private void ReflectReadOnly()
        {
            ReflectContentEditable();
            QueryState();
        }

        /// <summary>
        /// Like the other state properties, this raises PropertyChanged only when the value
        /// actually changes. browser_SelectionChange assigns it from the text range.
        /// </summary>
        public string SelectedText
        {
            get => selectedText;
            set
            {
                if (selectedText == value)
                    return;
                selectedText = value;
                OnPropertyChanged();
            }
        }

        public bool CanHaveHTMLState
        {
            get => canHaveHtmlState;
            set
            {
                if (canHaveHtmlState == value)
                    return;
                canHaveHtmlState = value;
                OnPropertyChanged();
            }
        }

        public bool UndoEnabled
        {
            get => undoEnabled;
            set
            {
                if (undoEnabled == value)
                    return;
                undoEnabled = value;
                OnPropertyChanged();
            }
        }

        public bool RedoEnabled
        {
            get => redoEnabled;
            set
            {
                if (redoEnabled == value)
                    return;
                redoEnabled = value;
                OnPropertyChanged();
            }
        }

        public bool BoldState
        {
            get => boldState;
            set
            {
                if (boldState == value)
                    return;
                boldState = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Executes on the DOM document with no value argument, then refreshes UndoEnabled and
        /// RedoEnabled.
        /// </summary>
        internal void Undo()
        {
            ((IHTMLDocument2)browser.Document.DomDocument).execCommand(Commands.Undo, false, Type.Missing);
            QueryState();
        }

        internal void Redo()
        {
            ((IHTMLDocument2)browser.Document.DomDocument).execCommand(Commands.Redo, false, Type.Missing);
            QueryState();
        }

        public bool ItalicState
        {
            get => italicState;
            set
            {
                if (italicState == value)
                    return;
                italicState = value;
                OnPropertyChanged();
            }
        }

        public bool BoldEnabled
        {
            get => boldEnabled;
            set
            {
                if (boldEnabled == value)
                    return;
                boldEnabled = value;
                OnPropertyChanged();
            }
        }

        public bool ItalicEnabled
        {
            get => italicEnabled;
            set
            {
                if (italicEnabled == value)
                    return;
                italicEnabled = value;
                OnPropertyChanged();
            }
        }

        public string WorkingDirectory
        {
            get => workingDirectory;
            set
            {
                if (workingDirectory == value)
                    return;
                workingDirectory = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set only by browser_SelectionChange, which creates a new wrapper each time.
        /// ElementWrapper has no equality override, so every assignment raises PropertyChanged.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DefaultValue(null)]
        public ElementWrapper Element
        {
            get => element;
            private set
            {
                if (element == value)
                    return;
                element = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set only for control selections: a table yields a wrapper and any other element yields
        /// null. Text selections leave it unchanged.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DefaultValue(null)]
        public TableWrapper Table
        {
            get => table;
            private set
            {
                if (table == value)
                    return;
                table = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Reads the live document on every access without storing it, unlike Commit, which also
        /// updates Html.
        /// </summary>
        public string DraftHtml => GetHtmlFromBrowser();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false), DefaultValue(null)]
        public string Html
        {
            get => html;
            set
            {
                // Before AfterInitialize the value is only remembered, because documentPath is not
                // set yet.
                if (!loaded)
                {
                    loadHtml = value;
                    return;
                }
                // Blank input falls back to the default document. If the result equals the current
                // markup, UpdateHtml returns false and no reload happens; for example,
                // AfterInitialize's Html = loadHtml with the default text does nothing, since the
                // default was already written.
                if (string.IsNullOrWhiteSpace(value))
                    value = Resources.DefaultHtml;
                if (!UpdateHtml(value))
                    return;
                Reload();
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Re-reads the written file synchronously. Handlers are detached first so no DOM events
        /// fire during the refresh; messages are then pumped until Browser_ProgressChanged
        /// reattaches them and clears reloading. A call made while a reload is running returns at
        /// once.
        /// </summary>
        public void Reload()
        {
            // Lets the wait loop end if the control is disposed before the browser reports
            // completion.
            void DisposedWhileReloading(object sender, EventArgs e)
            {
                reloading = false;
            }

            if (this.reloading)
                return;
            DetachBrowserEventHandlers();
            this.reloading = true;
            Disposed += DisposedWhileReloading;
            try
            {
                BeforeReload?.Invoke(this, EventArgs.Empty);
                try
                {
                    browser.Refresh(WebBrowserRefreshOption.Completely);
                    while (reloading)
                        Application.DoEvents();
                }
                finally
                {
                    // AfterReload is raised even when the refresh or the wait throws, so a host
                    // that pairs it with BeforeReload sees both.
                    AfterReload?.Invoke(this, EventArgs.Empty);
                }
            }
            finally
            {
                this.Disposed -= DisposedWhileReloading;
            }
        }

        /// <summary>
        /// Mirrors AttachBrowserEventHandlers. It returns early when the document is absent, and
        /// skips the body handlers when there is no body.
        /// </summary>
        private void DetachBrowserEventHandlers()
        {
            var doc = browser.Document;
            if (doc == null)
                return;
            doc.DetachEventHandler(HtmlEvents.OnSelectionChange, browser_SelectionChange);
            doc.DetachEventHandler(HtmlEvents.OnDblClick, browser_DblClick);
            var body = doc.Body;
            if (body == null)
                return;
            body.DetachEventHandler(HtmlEvents.OnDrop, browser_Drop);
            foreach (string eventName in HtmlEvents.ChangeEvents)
                body.DetachEventHandler(eventName, browser_Input);
        }

        #endregion Public Methods

        #region Internal Methods

        /// <summary>
        /// Focuses the hosting control and then the DOM body, so that keyboard input reaches the
        /// editable content.
        /// </summary>
        internal void FocusBrowser()
        {
            browser.Focus();
            var doc2 = browser?.Document?.DomDocument as IHTMLDocument2;
            if (doc2 == null)
                return;
            var body2 = doc2.body as IHTMLElement2;
            if (body2 == null)
                return;
            body2.focus();
        }

        /// <summary>
        /// The body's contentEditable is switched to inherit while outerHTML is read, then restored
        /// by ReflectContentEditable so the read-only setting survives the read. The result is
        /// converted back with the docType saved by UpdateHtml. Returns an empty string when there
        /// is no DOM document.
        /// </summary>
        private string GetHtmlFromBrowser()
        {
            var doc2 = browser?.Document?.DomDocument as IHTMLDocument2;
            if (doc2 == null)
                return string.Empty;
            var doc3 = doc2 as IHTMLDocument3;
            ((IHTMLElement3)doc2.body).contentEditable = "inherit";
            string html = doc3.documentElement.outerHTML;
            ReflectContentEditable();
            html = HtmlFormatter.FromWysiwyg(new WysiwygHtml(docType, html));
            return html;
        }

        /// <summary>
        /// Stores the edited DOM as Html and rewrites the document file, but does not reload the
        /// browser.
        /// </summary>
        internal void Commit()
        {
            UpdateHtml(GetHtmlFromBrowser());
        }

        /// <summary>
        /// Read-only maps to inherit and editable maps to true. Nothing happens while no document
        /// or body exists.
        /// </summary>
        private void ReflectContentEditable()
        {
            var doc2 = browser?.Document?.DomDocument as IHTMLDocument2;
            if (doc2 == null)
                return;
            var body3 = doc2.body as IHTMLElement3;
            if (body3 == null)
                return;
            body3.contentEditable = isReadOnly ? "inherit" : "true";
        }

        /// <summary>
        /// Shared handler for every entry in HtmlEvents.ChangeEvents.
        /// </summary>
        private void browser_Input(object sender, EventArgs e)
        {
            QueryState();
        }

        /// <summary>
        /// Cancels the browser's own drop handling and reads the dragged text. The insertion point
        /// is the current selection; if that is not a text range, nothing is inserted.
        /// </summary>
        private void browser_Drop(object sender, EventArgs e)
        {
            var win2 = browser.Document.Window.DomWindow as IHTMLWindow2;
            if (win2 == null)
                return;
            var eventObj = win2.@event;
            if (eventObj == null)
                return;
            eventObj.returnValue = false;
            var evt2 = eventObj as IHTMLEventObj2;
            if (evt2 == null)
                return;
            var dataTransfer = evt2.dataTransfer;
            string dropped = (string)dataTransfer.getData("text");
            IHTMLTxtRange range = GetTextRange();
            if (range == null)
                return;
            // A dragged node is resolved by the host through ViewDrop. Only when Resolved is set
            // does the insert menu open at the drop's screen position, and the choice made there
            // finishes the insert.
            if (DataMarker.IsNode(dropped))
            {
                string view = DataMarker.UnwrapNode(dropped);
                ViewDropEventArgs args = new ViewDropEventArgs { View = view };
                ViewDrop?.Invoke(this, args);
                if (args.Resolved != null)
                {
                    insertContext = new InsertContext { Range = range, Node = args.Resolved };
                    this.insertContextMenu.Show(eventObj.screenX, eventObj.screenY);
                }
                return;
            }
            // Plain text and fields are inserted after the drop event has returned, via the
            // message queue. Field markers are rewrapped with FieldMarker.Wrap; other text goes
            // through TextDrop, where the host may cancel or replace it.
            this.BeginInvoke(new Action(() =>
            {
                if (DataMarker.IsField(dropped))
                {
                    dropped = FieldMarker.Wrap(DataMarker.UnwrapField(dropped));
                }
                else
                {
                    TextDropEventArgs args = new TextDropEventArgs(dropped);
                    TextDrop?.Invoke(this, args);
                    if (args.Cancel)
                        return;
                    dropped = args.Value;
                }
                RangeInsertText(dropped, range);
            }));
        }

        /// <summary>
        /// Builds the node's table, with children included when recursive is true, at the range
        /// saved on drop. insertContext is cleared even if building or inserting throws, so a later
        /// menu click does nothing until the next drop.
        /// </summary>
        private void ContinueNodeInsert(bool recursive)
        {
            if (insertContext == null)
                return;
            if (insertContext.Node == null)
                return;
            try
            {
                WebViewTable table = insertContext.Node.MakeTable(recursive);
                RangeInsertHtml(table, insertContext.Range);
            }
            finally
            {
                insertContext = null;
            }
        }

        internal void InsertTable(NodeModel table)
        {
            // Always builds the node's table with children included.
            InsertHtml(table.MakeTable(true));
        }

        internal void InsertTable(int w, int h)
        {
            InsertHtml(WebViewTable.MakeTable(w, h));
        }

        internal void InsertTable(IEnumerable<IWebViewValue> columns, IEnumerable<WebViewTableRow> rows)
        {
            // Produces one head from columns and a single body that holds all the rows.
            InsertHtml(new WebViewTable(new WebViewTableHead(columns),
                                           new[] { new WebViewTableBody(rows, null) }));
        }

        /// <summary>
        /// Extends a double-click selection to a whole field marker. The range grows by two
        /// characters on each side, and it is selected only if the wider text equals
        /// FieldMarker.Wrap of the original text; otherwise the original selection stays.
        /// </summary>
        private void browser_DblClick(object sender, EventArgs e)
        {
            var selection = ((IHTMLDocument2)browser.Document.DomDocument).selection;
            if (selection != null)
            {
                object range;
                try
                {
                    range = selection.createRange();
                }
                catch (COMException ex)
                {
                    // E_FAIL from createRange is treated as having no selection; any other COM
                    // error propagates.
                    if (ex.HResult != HResults.E_FAIL)
                        throw;
                    return;
                }
                var txtRange = range as IHTMLTxtRange;
                if (txtRange != null)
                {
                    string text = txtRange.text;
                    txtRange.moveStart("character", -2);
                    txtRange.moveEnd("character", 2);
                    if (txtRange.text == FieldMarker.Wrap(text))
                    {
                        txtRange.select();
                    }
                }
            }
        }

        /// <summary>
        /// Publishes what is selected. A control range (an object selection) sets Table and Element
        /// from its common parent; a text range sets SelectedText and Element from its parent.
        /// State is requeried afterwards even when there is no selection object.
        /// </summary>
        private void browser_SelectionChange(object sender, EventArgs e)
        {
            var selection = ((IHTMLDocument2)browser.Document.DomDocument).selection;
            if (selection != null)
            {
                object range;
                try
                {
                    range = selection.createRange();
                }
                catch (COMException ex)
                {
                    if (ex.HResult != HResults.E_FAIL)
                        throw;
                    return;
                }
                IHTMLControlRange rangeControl = range as IHTMLControlRange;
                if (rangeControl != null)
                {
                    IHTMLElement element;
                    try
                    {
                        element = rangeControl.commonParentElement();
                    }
                    catch (COMException ex)
                    {
                        if (ex.HResult != HResults.E_FAIL)
                            throw;
                        // After E_FAIL, Element wraps null, and its DataSourceContext is then
                        // null.
                        element = null;
                    }
                    var tableEl = element as IHTMLTable;
                    if (tableEl != null)
                    {
                        this.Table = new TableWrapper(tableEl);
                    }
                    else
                    {
                        this.Table = null;
                    }
                    this.Element = new ElementWrapper(element);
                }
                var txtRange = range as IHTMLTxtRange;
                if (txtRange != null)
                {
                    this.SelectedText = txtRange.text;
                    this.Element = new ElementWrapper(txtRange.parentElement());
                }
            }
            QueryState();
        }

        /// <summary>
        /// A selection of type None passes null, which clears the bold, italic and CanHaveHTMLState
        /// values. A missing selection object skips the update entirely.
        /// </summary>
        private void QueryState()
        {
            var doc2 = browser?.Document?.DomDocument as IHTMLDocument2;
            if (doc2 == null)
                return;
            var selection = doc2.selection;
            if (selection != null)
            {
                object range = selection.type == "None" ? null : selection.createRange();
                QueryState(range);
            }
        }

        /// <summary>
        /// In read-only mode every Enabled flag and CanHaveHTMLState are cleared, while BoldState
        /// and ItalicState keep their last values. Otherwise undo and redo come from the document
        /// and formatting comes from the text range; a control range counts as having no text
        /// range.
        /// </summary>
        private void QueryState(object rangeObj)
        {
            if (isReadOnly)
            {
                this.UndoEnabled = false;
                this.RedoEnabled = false;
                this.BoldEnabled = false;
                this.ItalicEnabled = false;
                this.CanHaveHTMLState = false;
                return;
            }
            var doc2 = browser.Document.DomDocument as IHTMLDocument2;
            this.UndoEnabled = doc2.queryCommandEnabled(Commands.Undo);
            this.RedoEnabled = doc2.queryCommandEnabled(Commands.Redo);
            var txtRange = rangeObj as IHTMLTxtRange;
            if (txtRange != null)
            {
                this.BoldState = TryQueryState(txtRange, Commands.Bold);
                this.ItalicState = TryQueryState(txtRange, Commands.Italic);
                this.BoldEnabled = TryQueryEnabled(txtRange, Commands.Bold);
                this.ItalicEnabled = TryQueryEnabled(txtRange, Commands.Italic);
                var rangeParent = txtRange.parentElement() as IHTMLElement3;
                // False when the parent element does not expose IHTMLElement3.
                this.CanHaveHTMLState = rangeParent != null ? rangeParent.canHaveHTML : false;
            }
            else
            {
                this.BoldState = false;
                this.BoldEnabled = false;
                this.ItalicState = false;
                this.ItalicEnabled = false;
                this.CanHaveHTMLState = false;
            }
        }

        /// <summary>
        /// Any exception from the range query reports the command as unavailable instead of
        /// propagating.
        /// </summary>
        private bool TryQueryEnabled(IHTMLTxtRange txtrange, string cmd)
        {
            try
            {
                return txtrange.queryCommandEnabled(cmd);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Works like TryQueryEnabled but returns the on/off state; a failure reads as off.
        /// </summary>
        private bool TryQueryState(IHTMLTxtRange txtrange, string cmd)
        {
            try
            {
                return txtrange.queryCommandState(cmd);
            }
            catch
            {
                return false;
            }
        }

        #endregion Internal Methods

        #region Private Classes

        public class ElementWrapper
        {
            #region Private Fields

            private readonly IHTMLElement el;

            #endregion Private Fields
            #region Public Constructors

            public ElementWrapper(IHTMLElement el)
            {
                this.el = el;
            }

            #endregion Public Constructors

            #region Public Properties

            public string DataSourceContext => DataSourceContextGet();

            #endregion Public Properties

            #region Private Methods

            /// <summary>
            /// Walks from the element up through its ancestors and returns the first non-blank Node
            /// parsed from a class attribute, so the nearest one wins. Returns null once it passes
            /// the root or when it wraps null.
            /// </summary>
            private string DataSourceContextGet()
            {
                IHTMLElement current = el;
                while (current != null)
                {
                    var classes = FahClasses.Parse(current.className);
                    if (!string.IsNullOrWhiteSpace(classes.Node))
                        return classes.Node;
                    current = current.parentElement;
                }
                return null;
            }

            #endregion Private Methods
        }

        public class TableWrapper
        {
            #region Private Fields

            private readonly IHTMLTable table;

            #endregion Private Fields
            #region Public Constructors

            public TableWrapper(IHTMLTable table)
            {
                this.table = table;
            }

            #endregion Public Constructors

            #region Public Properties

            public string DataSource => DataSourceGet();

            #endregion Public Properties

            #region Private Methods

            /// <summary>
            /// Unlike ElementWrapper, this reads only the table's own class, does not walk
            /// ancestors and applies no blank check.
            /// </summary>
            private string DataSourceGet()
            {
                string className = ((IHTMLElement)table).className;
                var classes = FahClasses.Parse(className);
                string node = classes.Node;
                return node;
            }

            #endregion Private Methods
        }

        #endregion Private Classes

        #region Public Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Public Events

        #region Private Methods

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so the setters call it with no
        /// argument.
        /// </summary>
        private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// No dialog opens when there is no text range. The range is taken before the dialog is
        /// shown, and on OK the image markup is inserted there.
        /// </summary>
        internal void InsertImage()
        {
            IHTMLTxtRange range = GetTextRange();
            if (range == null)
                return;
            using (var dlg = new InsertImageForm())
            {
                if (dlg.ShowDialog() != DialogResult.OK)
                    return;
                WebViewHtmlImage image = new WebViewHtmlImage
                {
                    Source = dlg.Source,
                    AlternateText = dlg.AlternateText,
                };
                RangeInsertHtml(image, range);
                QueryState();
            }
        }

        /// <summary>
        /// Goes through the WinForms HtmlDocument wrapper, then refreshes BoldState and the related
        /// flags.
        /// </summary>
        internal void ToggleBold()
        {
            browser.Document.ExecCommand(Commands.Bold, false, true);
            QueryState();
        }

        internal void ToggleItalic()
        {
            browser.Document.ExecCommand(Commands.Italic, false, true);
            QueryState();
        }

        internal void InsertButton()
        {
            InsertHtml(WebViewValue.FromHtml("<input type=\"button\"/>"));
        }

        internal void InsertTextArea()
        {
            InsertHtml(WebViewValue.FromHtml("<textarea/>"));
        }

        /// <summary>
        /// Replaces the range's content with the text and collapses to its end so the caret follows
        /// the insert. The caret is shown only if the parent element can hold HTML.
        /// </summary>
        private void RangeInsertText(string text, IHTMLTxtRange range)
        {
            if (range == null)
                return;
            range.text = text;
            range.collapse(false);
            var editRange = range.parentElement() as IHTMLElement3;
            if (editRange != null && editRange.canHaveHTML)
            {
                range.select();
            }
            QueryState();
        }

        /// <summary>
        /// Inserts at the current selection; a non-text selection gives a null range, and then
        /// nothing happens.
        /// </summary>
        private void InsertHtml(IWebViewValue value)
        {
            IHTMLTxtRange range = GetTextRange();
            RangeInsertHtml(value, range);
        }

        private IHTMLTxtRange GetTextRange()
        {
            object range = ((IHTMLDocument2)browser.Document.DomDocument).selection.createRange();
            return range as IHTMLTxtRange;
        }

        /// <summary>
        /// Pastes only where the parent element can hold HTML. If pasteHTML fails with E_FAIL, the
        /// range is collapsed to its end and pasted once more; a second failure of any kind is
        /// traced and swallowed. State is refreshed whether or not anything was pasted.
        /// </summary>
        private void RangeInsertHtml(IWebViewValue value, IHTMLTxtRange range)
        {
            if (range == null)
                return;
            var editRange = range.parentElement() as IHTMLElement3;
            if (editRange != null && editRange.canHaveHTML)
            {
                try
                {
                    range.pasteHTML(value.Html);
                }
                catch (COMException ex)
                {
                    if (ex.HResult != HResults.E_FAIL)
                        throw;

                    // insert at end

                    range.collapse(false);
                    try
                    {
                        range.pasteHTML(value.Html);
                    }
                    catch (Exception retryEx)
                    {
                        Trace.TraceError(retryEx.ToString());
                    }
                }
                range.select();
            }
            QueryState();
        }

        internal void InsertCheckBox()
        {
            InsertHtml(WebViewValue.FromHtml("<input type=\"checkbox\"/>"));
        }

        /// <summary>
        /// Does not call the base method; browser setup runs in AfterInitialize instead.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
        }

        /// <summary>
        /// WorkingDirectory must be set first, because it names the folder of the document file.
        /// Writes the default document, navigates to it when the browser is uninitialized, and
        /// pumps messages until the browser is at least Interactive. Only then does it mark the
        /// control loaded and apply any Html set earlier.
        /// </summary>
        public void AfterInitialize()
        {
            browser.ProgressChanged += Browser_ProgressChanged;
            documentPath = Path.Combine(WorkingDirectory, "_bpa_fah_document.html");
            documentUri = new Uri(documentPath);
            UpdateHtml(Resources.DefaultHtml);
            if (browser.ReadyState == WebBrowserReadyState.Uninitialized)
                browser.Navigate(documentUri);
            while (browser.ReadyState < WebBrowserReadyState.Interactive)
                Application.DoEvents();
            // Keeps documents dropped onto the browser from being opened in it.
            browser.AllowWebBrowserDrop = false;
            while (browser.ReadyState < WebBrowserReadyState.Interactive)
                Application.DoEvents();
            browser.ScriptErrorsSuppressed = true;
            loaded = true;
            Html = loadHtml;
        }

        /// <summary>
        /// Returns false and does nothing when the markup is unchanged. Otherwise it stores the
        /// markup, keeps the converted document's doctype for the reverse conversion, writes the
        /// converted markup as UTF-8 to documentPath and raises PropertyChanged for Html. The
        /// caller decides whether to reload.
        /// </summary>
        private bool UpdateHtml(string html)
        {
            if (this.html == html)
                return false;
            this.html = html;
            WysiwygHtml wysiwyg = HtmlFormatter.ToWysiwyg(html);
            docType = wysiwyg.DocType;
            File.WriteAllText(documentPath, wysiwyg.Value, Encoding.UTF8);
            OnPropertyChanged(nameof(Html));
            return true;
        }

        /// <summary>
        /// Ignores progress while the browser is busy, and every other report reapplies read-only.
        /// A report of progress 0 of 0 marks a finished load; the DOM handlers are then attached
        /// and a waiting Reload is released.
        /// </summary>
        private void Browser_ProgressChanged(object sender, WebBrowserProgressChangedEventArgs e)
        {
            if (browser.IsBusy)
                return;
            ReflectReadOnly();
            if (e.CurrentProgress == 0 && e.MaximumProgress == 0)
            {
                AttachBrowserEventHandlers();
                reloading = false;
            }
        }

        private void AttachBrowserEventHandlers()
        {
            var doc = browser.Document;
            if (doc == null)
                return;
            doc.AttachEventHandler(HtmlEvents.OnSelectionChange, browser_SelectionChange);
            doc.AttachEventHandler(HtmlEvents.OnDblClick, browser_DblClick);
            var body = doc.Body;
            if (body == null)
                return;
            body.AttachEventHandler(HtmlEvents.OnDrop, browser_Drop);
            foreach (string eventName in HtmlEvents.ChangeEvents)
                body.AttachEventHandler(eventName, browser_Input);
        }

        /// <summary>
        /// Ctrl with A, B, C, I, V, X, Y or Z keeps normal handling. Any other Ctrl combination,
        /// and Enter, is marked as an input key so the control receives it instead of the form's
        /// key processing; for example, Ctrl+S is marked and Ctrl+B is not.
        /// </summary>
        private void browser_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.Control)
            {
                switch (e.KeyCode)
                {
                    case Keys.A:
                    case Keys.B:
                    case Keys.C:
                    case Keys.I:
                    case Keys.V:
                    case Keys.X:
                    case Keys.Y:
                    case Keys.Z:
                        break;
                    default:
                        e.IsInputKey = true;
                        return;
                }
            }
            if (e.KeyCode == Keys.Return)
                e.IsInputKey = true;
        }

        private void TableToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ContinueNodeInsert(false);
        }

        private void TableWithChildrenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ContinueNodeInsert(true);
        }

        /// <summary>
        /// Rebuilds the menu for the pending drop: Table needs a data source, Table with Children
        /// needs children, and Flat Table needs both. For example, a node with a data source and no
        /// children shows only Table. The menu is cancelled when nothing applies or no drop is
        /// pending.
        /// </summary>
        private void InsertContextMenu_Opening(object sender, CancelEventArgs e)
        {
            if (insertContext == null)
            {
                e.Cancel = true;
                return;
            }
            insertContextMenu.Items.Clear();
            if (insertContext.HasTable)
                insertContextMenu.Items.Add(tableToolStripMenuItem);
            if (insertContext.HasChildren)
                insertContextMenu.Items.Add(tableWithChildrenToolStripMenuItem);
            if (insertContext.HasTable && insertContext.HasChildren)
                insertContextMenu.Items.Add(flatTableToolStripMenuItem);
            e.Cancel = insertContextMenu.Items.Count == 0;
        }

        private void FlatTableToolStripMenuItem_Click(object sender, EventArgs e)
        {
            InsertFlatTable();
        }

        /// <summary>
        /// Follows the same flow as ContinueNodeInsert but uses the node's flat table; the context
        /// is consumed either way.
        /// </summary>
        private void InsertFlatTable()
        {
            if (insertContext == null)
                return;
            if (insertContext.Node == null)
                return;
            try
            {
                WebViewTable table = insertContext.Node.MakeFlatTable();
                RangeInsertHtml(table, insertContext.Range);
            }
            finally
            {
                insertContext = null;
            }
        }

        #endregion Private Methods
    }
}
