using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace TestHelpers
{
    /// <summary>
    /// Answers the dialogs that the code under test shows modally. A WinForms timer, which ticks in
    /// the dialog's own message loop, records the text of each new form (the message of a Mono
    /// message box) and gives it the next answer.
    /// </summary>
    internal sealed class DialogAnswerer : IDisposable
    {
        private readonly Timer timer = new Timer { Interval = 50 };
        private readonly Queue<Action<Form>> answers;
        private readonly HashSet<Form> seen = new HashSet<Form>(Application.OpenForms.Cast<Form>());

        public List<string> Texts { get; } = new List<string>();

        public DialogAnswerer(params Action<Form>[] answers)
        {
            this.answers = new Queue<Action<Form>>(answers);
            this.timer.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (!form.Visible || !this.seen.Add(form))
                    {
                        continue;
                    }
                    FieldInfo message = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    this.Texts.Add(message != null ? (string)message.GetValue(form) : form.Text);
                    if (this.answers.Count > 0)
                    {
                        this.answers.Dequeue()(form);
                    }
                }
            };
            this.timer.Start();
        }

        public static Action<Form> Press(DialogResult result)
        {
            return form => form.DialogResult = result;
        }

        /// <summary>
        /// Puts the text into the focused control (a file dialog's file name) and presses the
        /// dialog's accept button.
        /// </summary>
        public static Action<Form> Enter(string text)
        {
            return form =>
            {
                Descendants(form).First(c => c.Focused).Text = text;
                ((IButtonControl)form.AcceptButton).PerformClick();
            };
        }

        private static IEnumerable<Control> Descendants(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }

        public void Dispose()
        {
            this.timer.Dispose();
        }
    }
}
