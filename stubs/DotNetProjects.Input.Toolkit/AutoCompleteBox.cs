// Stand-in for the AutoCompleteBox of the DotNetProjects.WpfToolkit.Input package, which no
// registry here serves. It holds only what the windows use: an editable box whose drop-down
// offers the items that contain the typed text, case-insensitively.
using System.Windows.Controls.Primitives;

namespace System.Windows.Controls
{
    public enum AutoCompleteFilterMode
    {
        None,
        Contains
    }

    public class AutoCompleteBox : ComboBox
    {
        public AutoCompleteFilterMode FilterMode { get; set; }

        public AutoCompleteBox()
        {
            IsEditable = true;
            IsTextSearchEnabled = false;
            StaysOpenOnEdit = true;
            AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler(OnTextChanged));
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (FilterMode != AutoCompleteFilterMode.Contains)
                return;
            string typed = Text ?? string.Empty;
            Items.Filter = item => item != null && item.ToString().Contains(typed, StringComparison.OrdinalIgnoreCase);
            if (IsKeyboardFocusWithin && typed.Length > 0 && !Items.IsEmpty)
                IsDropDownOpen = true;
        }
    }
}
