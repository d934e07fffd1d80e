/*
 * Wraps a ComboBox so that typing narrows its drop-down list. Each keystroke restarts a 300 ms
 * timer. When it fires, the items that contain the typed text, ignoring case, replace the list and
 * the list opens. _itemsList holds the full source set by Populate or ClearComboBox, and one of
 * them must run before typing, Enter or opening the list, since all three read it. The suppress
 * flags keep programmatic text writes from restarting the filter. SelectedIndexChanged reports the
 * text, with the placeholder mapped to "". DropDownClosed fires only for a real choice.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;


namespace DRAMEVAN.UI.Controls
{
    public class SearchableComboBox : UserControl
    {
        /// <summary>
        /// True from the key-down to the key-up of an arrow or page key, so that stepping through
        /// items does not count as typing.
        /// </summary>
        private bool _isKeyboardNavigating = false;
        /// <summary>
        /// Set when the user commits a pick, and cleared by the next TextChanged, which then skips
        /// one filter pass.
        /// </summary>
        private bool _suppressTextChangedOnSelection = false;
        /// <summary>
        /// Set around the control's own text and list rewrites, so TextChanged and DropDown ignore
        /// them.
        /// </summary>
        private bool _suppressTextChanged = false;
        /// <summary>
        /// Full source list. Filtering always reads this, never the currently displayed Items.
        /// </summary>
        private List<string>? _itemsList;
        private readonly Timer _debounceTimer;
        private ComboBox cbSearchable;

        /// <summary>
        /// Represents action to execute when ComboBox is Closed
        /// </summary>
        public event Action DropDownClosed;
        /// <summary>
        /// Raised without a null check, so a handler must be attached before the index first
        /// changes.
        /// </summary>
        public event Action<string> SelectedIndexChanged;

        /// <summary>
        /// Gets or sets the Current Text in Combobox
        /// </summary>
        public string Text
        {
            get => cbSearchable.Text;
            private set => cbSearchable.Text = value;
        }
        /// <summary>
        /// Placeholder item and text. The events and RemoveCurrentItem treat it as no selection.
        /// </summary>
        private readonly string _comboBoxDefaultText = "--Select--";

        public SearchableComboBox()
        {
            InitializeComponent();
            // Filtering waits for a 300 ms pause in typing.
            _debounceTimer = new Timer
            {
                Interval = 300
            };

            _debounceTimer.Tick += DebounceTimer_Tick;
        }
        private void CbSearchable_KeyDown(object? sender, KeyEventArgs e)
        {
            // Enter accepts the text only if it equals an item in the full list, ignoring case. In
            // either case the list closes and the key is marked handled.
            if (e.KeyCode == Keys.Enter)
            {
                var selectedText = cbSearchable.Text;

                if (!_itemsList.Contains(selectedText, StringComparer.OrdinalIgnoreCase))
                {
                    MessageBox.Show("Please select a valid Production Order.");
                }
                else
                {
                    cbSearchable.Text = selectedText;
                }

                cbSearchable.DroppedDown = false;
                e.Handled = true;
            }
            if (IsNavigationKey(e.KeyCode))
            {
                _isKeyboardNavigating = true;
            }
        }
        private void CbSearchable_KeyUp(object? sender, KeyEventArgs e)
        {
            // Reset flag when navigation ends
            if (e.KeyCode == Keys.Enter || IsNavigationKey(e.KeyCode))
            {
                _isKeyboardNavigating = false;
            }
        }
        private bool IsNavigationKey(Keys key)
        {
            return key == Keys.Up
                || key == Keys.Down
                || key == Keys.PageUp
                || key == Keys.PageDown;
        }
        private void CbSearchable_SelectionChangeCommitted(object? sender, EventArgs e)
        {
            // Choosing "A12" from the list changes the text. Without this flag, that change would
            // narrow the list to entries containing "A12".
            _suppressTextChangedOnSelection = true;
        }
        private void CbSearchable_SelectedIndexChanged(object? sender, EventArgs e)
        {
            // The placeholder is reported as an empty string.
            var text = cbSearchable.Text == _comboBoxDefaultText ? "" : cbSearchable.Text;
            SelectedIndexChanged.Invoke(text);
        }
        private void CbSearchable_DropDown(object? sender, EventArgs e)
        {
            // Opened by the filter's tick: the filtered list stays.
            if (_suppressTextChanged)
                return;

            // When the user opens the list, Items is rebuilt from the full list, so an earlier
            // filtered view is dropped and the current text is kept.
            Populate(_itemsList, cbSearchable.Text);
        }
        private void CbSearchable_GotFocus(object? sender, EventArgs e)
        {
            // The caret is moved only when a listed item is selected. Typed text that matches
            // nothing keeps its selection as it is.
            if (!(cbSearchable.SelectedIndex >= 0 && cbSearchable.SelectedIndex < cbSearchable.Items.Count))
            {
                return;
            }

            // to remove highlight when focused to show subtle decoartive effect 
            cbSearchable.SelectionLength = 0;

            cbSearchable.SelectionStart = cbSearchable.Text.Length;

        }
        private void CbSearchable_DropDownClosed(object? sender, EventArgs e)
        {
            var currentText = cbSearchable.Text;
            // Typed text that matches no item leaves SelectedIndex at -1, which counts as invalid
            // here.
            bool isValidSelection = cbSearchable.SelectedIndex >= 0 && cbSearchable.SelectedIndex < cbSearchable.Items.Count;

            bool isUserSelectedSomething = !String.IsNullOrEmpty(currentText);

            // For an invalid close, the index is reset to 0 and the placeholder text is restored,
            // so a bad entry never stays in the box.
            if (!isValidSelection || !isUserSelectedSomething)
            {
                MessageBox.Show("Please select a valid Production Order.");
                cbSearchable.SelectedIndex = 0;
                cbSearchable.Text = _comboBoxDefaultText;
                return;
            }

            // Picking the placeholder closes the list quietly, without raising DropDownClosed.
            bool isDefaultTextSelected = currentText.Equals(_comboBoxDefaultText, StringComparison.OrdinalIgnoreCase);
            if (isDefaultTextSelected)
            {
                return;
            }

            DropDownClosed?.Invoke();
        }
        private async void CbSearchable_Click(object? sender, EventArgs e)
        {
            // A click opens the list only when the inner combo already has focus.
            if (cbSearchable.Focused) cbSearchable.DroppedDown = true;
        }
        private void CbSearchable_TextChanged(object? sender, EventArgs e)
        {
            // Ignore when navigating not typing
            if (_isKeyboardNavigating)
                return;

            if (_suppressTextChanged)
                return;

            // If the text changed due to selection, skip search
            if (_suppressTextChangedOnSelection)
            {
                _suppressTextChangedOnSelection = false;
                return;
            }

            // Stop then Start restarts the countdown. Keys pressed at 0, 100 and 200 ms give a
            // single tick at about 500 ms.
            _debounceTimer.Stop();
            _debounceTimer.Start();


            // reset text to default;
            if (string.IsNullOrWhiteSpace(cbSearchable.Text))
            {
                cbSearchable.Items.Clear();
                cbSearchable.Items.AddRange(_itemsList.ToArray());
                return;
            }
        }
        private void DebounceTimer_Tick(object? sender, EventArgs e)
        {
            // Stopping here makes the filter run once per pause rather than every 300 ms.
            _debounceTimer.Stop();

            string currentText = cbSearchable.Text;

            // Substring match that ignores case: "12" matches both "A123" and "x912".
            string[] filteredItems = _itemsList
                .Where(x => x.Contains(currentText, StringComparison.OrdinalIgnoreCase)).ToArray();
            // Keeps the text rewrite and the list opening below from re-triggering TextChanged or
            // DropDown, which would restart the timer or replace the filtered list with the full
            // one.
            _suppressTextChanged = true;
            cbSearchable.BeginUpdate();
            cbSearchable.Items.Clear();

            // When nothing matches, the list holds only the placeholder, so it still opens.
            if (filteredItems.Length == 0)
            {
                cbSearchable.Items.Add(_comboBoxDefaultText);
            }
            else
            {
                cbSearchable.Items.AddRange(filteredItems);
            }
            cbSearchable.EndUpdate();

            // Puts the typed text back and places the caret at its end after the item list is
            // replaced.
            cbSearchable.Text = currentText;
            cbSearchable.SelectionStart = currentText.Length;

            if (cbSearchable.Focused)
            {
                cbSearchable.DroppedDown = true;
            }

            _suppressTextChanged = false;
        }
        public void SetDefaultText()
        {
            _suppressTextChanged = true;
            cbSearchable.Text = _comboBoxDefaultText;
            _suppressTextChanged = false;
        }
        /// <summary>
        /// Only the source list is reset, to the placeholder alone. The displayed Items stay until
        /// the next Populate, filter pass or list opening.
        /// </summary>
        public void ClearComboBox()
        {
            _itemsList = new List<string> { _comboBoxDefaultText };
            SetDefaultText();
        }
        /// <summary>
        /// Populates ComboBox with given distinct List<string> of data
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="text">default -> "--Select--"</param>
        public void Populate(List<string> dataSource, string? text = null)
        {
            // Keeps a reference to the caller's list, so later changes the caller makes to it show
            // up in filtering.
            _itemsList = dataSource;

            // Save selection state
            int currentStart = cbSearchable.SelectionStart;

            cbSearchable.BeginUpdate();
            cbSearchable.Items.Clear();
            cbSearchable.Items.AddRange(_itemsList.ToArray());
            cbSearchable.EndUpdate();

            _suppressTextChanged = true;
            // A null text shows the placeholder.
            cbSearchable.Text = text ?? _comboBoxDefaultText;
            cbSearchable.SelectionStart = currentStart;
            _suppressTextChanged = false;

            // to remove highlight when focused to show subtle decoartive effect 
            cbSearchable.SelectionLength = 0;
        }
        /// <summary>
        /// Removes currently selected item from Source
        /// </summary>
        public void RemoveCurrentItem()
        {
            // Skip this if the default text is selected
            if (Text == _comboBoxDefaultText)
                return;

            // remove the selected item from the list
            var items = _itemsList.Where(x => !x.Equals(Text, StringComparison.OrdinalIgnoreCase)).ToList();

            // Every entry equal to the current text, ignoring case, is removed. For
            // ["A1","a1","B2"] with Text "A1", the list becomes ["B2"] and the box shows the
            // placeholder.
            Populate(items);
        }

        #region Auto Generated Code

        private void InitializeComponent()
        {
            cbSearchable = new ComboBox();
            cbSearchable.BackColor = Color.White;
            cbSearchable.DropDownStyle = ComboBoxStyle.DropDown;
            cbSearchable.DropDownHeight = 400;
            cbSearchable.Dock = DockStyle.Fill;
            cbSearchable.Font = new Font("Segoe UI", 15F, FontStyle.Regular, GraphicsUnit.Point);
            cbSearchable.ForeColor = Color.FromArgb(68, 88, 112);
            cbSearchable.SelectionChangeCommitted += CbSearchable_SelectionChangeCommitted;
            cbSearchable.SelectedIndexChanged += CbSearchable_SelectedIndexChanged;
            cbSearchable.DropDown += CbSearchable_DropDown;
            cbSearchable.DropDownClosed += CbSearchable_DropDownClosed;
            cbSearchable.TextChanged += CbSearchable_TextChanged;
            cbSearchable.KeyDown += CbSearchable_KeyDown;
            cbSearchable.KeyUp += CbSearchable_KeyUp;
            cbSearchable.GotFocus += CbSearchable_GotFocus;
            cbSearchable.Click += CbSearchable_Click;

            // Not scaled to the form's font: MainForm places the fetch button beside this
            // control's designed size, and a scaled control would cover it.
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(cbSearchable);
            Size = new Size(300, 38);
        }

        #endregion
    }
}
