/*
 * Builds a small fixed dialog in code: a list with OK and Cancel buttons. The caller shows it
 * modally and reads SelectedItemText after OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ChartCapture
{
    /// <summary>
    /// Asks the user to pick one of the given items (the days of the chart view). OK closes with
    /// DialogResult.OK; Cancel, Esc or closing the window cancels.
    /// </summary>
    internal class MyDatePicker : Form
    {
        private readonly ListBox listBox;

        public MyDatePicker(string[] items, int selectedIndex)
        {
            this.listBox = new ListBox() { Location = new Point(8, 8), Size = new Size(184, 160) };
            this.listBox.Items.AddRange(items);
            // Must be between -1 and items.Length - 1, or the ListBox throws. -1 leaves nothing
            // selected.
            this.listBox.SelectedIndex = selectedIndex;
            // Setting DialogResult closes the modal form, so a double click acts like OK.
            this.listBox.DoubleClick += (sender, e) => this.DialogResult = DialogResult.OK;
            var buttonOK = new Button() { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(8, 176), Size = new Size(88, 28) };
            var buttonCancel = new Button() { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(104, 176), Size = new Size(88, 28) };
            this.Controls.AddRange(new Control[] { this.listBox, buttonOK, buttonCancel });
            this.AcceptButton = buttonOK;
            this.CancelButton = buttonCancel;
            this.ClientSize = new Size(200, 212);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Date";
            this.TopMost = true;
        }

        public string SelectedItemText
        {
            // Null when no item is selected. The cast holds because only strings are added.
            get { return (string)this.listBox.SelectedItem; }
        }
    }
}
