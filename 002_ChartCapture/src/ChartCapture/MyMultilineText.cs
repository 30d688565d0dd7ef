/*
 * A topmost, slightly transparent tool window for editing multiline text, with buttons to pick the
 * font, the text colour and the background colour. Closing it with OK turns the text box into a
 * bitmap, exposed as RenderedImage. ShowDialog first pulls the window inside the target screen and
 * then shows it modally. Draw instead renders without user input: it shows the form far
 * off-screen, captures the image, records where the text box was, then closes the form. The OK,
 * Cancel and Delete buttons close the dialog through their DialogResult values, Ctrl+Enter and
 * Escape do the same from the keyboard, and the form can be dragged by its background.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Text;
using System.Runtime.ExceptionServices;

namespace ChartCapture
{
    public partial class MyMultilineText : Form
    {
        // Public Interface.
        public MyMultilineText(Font font, string text, Color backgroundColor, Color textColor, TextAnchor textBoxAnchor, Screen targetScreen)
            : base()
        {
            // If any setup step throws, the half-built form is disposed before the exception is
            // rethrown, because the caller never gets a reference it could dispose.
            try
            {
                InitializeComponent();

                this.textBoxAnchor = textBoxAnchor;

                textBox1.Font = font;
                textBox1.Text = text;
                textBox1.BackColor = backgroundColor;
                textBox1.ForeColor = textColor;

                this.targetScreen = targetScreen;

                this.Update();
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }

        public string UserTextBase64
        {
            get
            {
                // The text is encoded as UTF-8 and then as Base64, e.g. "Hi" becomes "SGk=".
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(textBox1.Text));
            }
        }

        public Font UserFont
        {
            get
            {
                return textBox1.Font;
            }
        }

        Bitmap image;
        /// <summary>
        /// Stays null until an OK close or a call to Draw stores a bitmap.
        /// </summary>
        public Bitmap RenderedImage
        {
            get
            {
                return this.image;
            }
        }

        public Point TextBoxScreenLocation
        {
            get
            {
                // Once disposed, the text box can no longer be queried, so the location saved by
                // Draw is returned; without Draw it is (0,0).
                if (this.IsDisposed)
                    return this.lastTextBoxScreenLocation;

                return GetTextBoxScreenLocation();
            }
        }

        public Size TextBoxSize
        {
            get
            {
                return textBox1.Size;
            }

            set
            {
                // The form grows by the change in text-box width plus one scroll-bar width, e.g. a
                // 212-wide form with a 196 text box asked for 150 becomes 212-196+150+17 = 183
                // with a 17 px bar.
                int oldTextBoxWidth = textBox1.Width;
                int newTextBoxWidth = value.Width;
                int newFormWidth = Width - oldTextBoxWidth + newTextBoxWidth;
                this.Width = SystemInformation.VerticalScrollBarWidth + newFormWidth;

                int oldTextBoxHeight = textBox1.Height;
                // The height outside the text box (button row and frame) is kept, e.g. a form 150
                // high with a 101 box asked for 80 becomes 129.
                int extraHeight = Height - oldTextBoxHeight;
                Height = value.Height + extraHeight;
            }
        }

        TextAnchor textBoxAnchor;
        Screen targetScreen;
        public TextAnchor TextBoxAnchor
        {
            get
            {
                return this.textBoxAnchor;
            }
        }

        public int TextBoxTextColor
        {
            get
            {
                // ToArgb packs alpha, red, green and blue into one int, so opaque white is -1.
                return textBox1.ForeColor.ToArgb();
            }
        }

        public int TextBoxBackColor
        {
            get
            {
                return textBox1.BackColor.ToArgb();
            }
        }

        /// <summary>
        /// Buttons are 24x24 in a row at the top, and the text box starts below them at y=24,
        /// anchored on all sides so it follows the form size. KeyPreview lets the form see keys
        /// before its controls.
        /// </summary>
        void InitializeComponent()
        {
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonFont = new System.Windows.Forms.Button();
            this.buttonTextColor = new System.Windows.Forms.Button();
            this.buttonBackColor = new System.Windows.Forms.Button();
            this.buttonFit = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox1.Location = new System.Drawing.Point(0, 24);
            this.textBox1.Margin = new System.Windows.Forms.Padding(0);
            this.textBox1.MaxLength = 16384;
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox1.Size = new System.Drawing.Size(196, 101);
            this.textBox1.TabIndex = 0;
            this.textBox1.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.textBox1_PreviewKeyDown);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.BackColor = System.Drawing.Color.Green;
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Font = new System.Drawing.Font("Arial", 8F);
            this.buttonOK.ForeColor = System.Drawing.Color.White;
            this.buttonOK.Location = new System.Drawing.Point(107, 0);
            this.buttonOK.Margin = new System.Windows.Forms.Padding(0);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(24, 24);
            this.buttonOK.TabIndex = 5;
            this.buttonOK.Text = "✔";
            this.buttonOK.UseVisualStyleBackColor = false;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.BackColor = System.Drawing.Color.DimGray;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Font = new System.Drawing.Font("Arial", 8F);
            this.buttonCancel.ForeColor = System.Drawing.Color.LightGray;
            this.buttonCancel.Location = new System.Drawing.Point(131, 0);
            this.buttonCancel.Margin = new System.Windows.Forms.Padding(0);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(24, 24);
            this.buttonCancel.TabIndex = 6;
            this.buttonCancel.Text = "✖";
            this.buttonCancel.UseVisualStyleBackColor = false;
            // 
            // buttonFont
            // 
            this.buttonFont.Font = new System.Drawing.Font("Comic Sans MS", 10F);
            this.buttonFont.Location = new System.Drawing.Point(0, 0);
            this.buttonFont.Margin = new System.Windows.Forms.Padding(0);
            this.buttonFont.Name = "buttonFont";
            this.buttonFont.Size = new System.Drawing.Size(24, 24);
            this.buttonFont.TabIndex = 1;
            this.buttonFont.Text = "A";
            this.buttonFont.UseVisualStyleBackColor = true;
            this.buttonFont.Click += new System.EventHandler(this.buttonFont_Click);
            // 
            // buttonTextColor
            // 
            this.buttonTextColor.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonTextColor.ForeColor = System.Drawing.Color.Fuchsia;
            this.buttonTextColor.Location = new System.Drawing.Point(24, 0);
            this.buttonTextColor.Margin = new System.Windows.Forms.Padding(0);
            this.buttonTextColor.Name = "buttonTextColor";
            this.buttonTextColor.Size = new System.Drawing.Size(24, 24);
            this.buttonTextColor.TabIndex = 2;
            this.buttonTextColor.Text = "A";
            this.buttonTextColor.UseVisualStyleBackColor = true;
            this.buttonTextColor.Click += new System.EventHandler(this.buttonTextColor_Click);
            // 
            // buttonBackColor
            // 
            this.buttonBackColor.BackColor = System.Drawing.Color.Fuchsia;
            this.buttonBackColor.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonBackColor.ForeColor = System.Drawing.SystemColors.ControlText;
            this.buttonBackColor.Location = new System.Drawing.Point(48, 0);
            this.buttonBackColor.Margin = new System.Windows.Forms.Padding(0);
            this.buttonBackColor.Name = "buttonBackColor";
            this.buttonBackColor.Size = new System.Drawing.Size(24, 24);
            this.buttonBackColor.TabIndex = 3;
            this.buttonBackColor.Text = "A";
            this.buttonBackColor.UseVisualStyleBackColor = false;
            this.buttonBackColor.Click += new System.EventHandler(this.buttonBackColor_Click);
            // 
            // buttonFit
            // 
            this.buttonFit.Font = new System.Drawing.Font("Meiryo UI", 9F);
            this.buttonFit.Location = new System.Drawing.Point(72, 0);
            this.buttonFit.Margin = new System.Windows.Forms.Padding(0);
            this.buttonFit.Name = "buttonFit";
            this.buttonFit.Size = new System.Drawing.Size(24, 24);
            this.buttonFit.TabIndex = 4;
            this.buttonFit.Text = "□";
            this.buttonFit.UseVisualStyleBackColor = true;
            this.buttonFit.Click += new System.EventHandler(this.buttonFit_Click);
            // 
            // buttonDelete
            // 
            this.buttonDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonDelete.BackColor = System.Drawing.Color.CadetBlue;
            this.buttonDelete.DialogResult = System.Windows.Forms.DialogResult.Abort;
            this.buttonDelete.Font = new System.Drawing.Font("Segoe UI Symbol", 10F);
            this.buttonDelete.ForeColor = System.Drawing.Color.White;
            this.buttonDelete.Location = new System.Drawing.Point(172, 0);
            this.buttonDelete.Margin = new System.Windows.Forms.Padding(0);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new System.Drawing.Size(24, 24);
            this.buttonDelete.TabIndex = 6;
            this.buttonDelete.Text = "\uE107";
            this.buttonDelete.UseVisualStyleBackColor = false;
            // 
            // MyMultilineText
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Silver;
            this.ClientSize = new System.Drawing.Size(196, 125);
            this.ControlBox = false;
            this.Controls.Add(this.buttonDelete);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonBackColor);
            this.Controls.Add(this.buttonFit);
            this.Controls.Add(this.buttonTextColor);
            this.Controls.Add(this.buttonFont);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.textBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.KeyPreview = true;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MinimumSize = new System.Drawing.Size(212, 50);
            this.Name = "MyMultilineText";
            this.Opacity = 0.9D;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MyMultilineText_FormClosing);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MyMultilineText_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MyMultilineText_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MyMultilineText_MouseUp);
            this.PreviewKeyDown += MyMultilineText_PreviewKeyDown;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void MyMultilineText_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Only an OK close renders an image; any other result closes as is.
                if (this.DialogResult != DialogResult.OK)
                    return;

                // Empty text turns OK into Abort, the same result as the delete button, and no
                // image is made.
                if (this.textBox1.Text.Length < 1)
                {
                    DialogResult =
                        DialogResult.Abort;
                    return;
                }

                this.image = DrawImageCore();
            }
            finally
            {
                // Runs on every close path, including the early returns.
                this.TopMost = false;
            }
        }

        Bitmap DrawImageCore()
        {
            // Podświetlenie przycisku
            this.buttonOK.Select();

            // Repaints before capturing so the bitmap shows the current text and colours.
            this.Update();

            // Z niewiadomych przyczyn podawana szerokość jest zbyt duża o pasek przewijania
            int textBoxWidth =
                Math.Max(textBox1.Width - SystemInformation.VerticalScrollBarWidth, 1);
            
            int textBoxHeight =
                Math.Max(this.textBox1.Height, 1);

            if (0 < textBoxWidth && 0 < textBoxHeight)
            {
                Rectangle targetRect = new Rectangle(
                    0, 0,
                    textBox1.Width - SystemInformation.VerticalScrollBarWidth, textBox1.Height);

                // The capture is a 24-bit RGB bitmap one scroll-bar width narrower than the text
                // box, e.g. a 196x101 box with a 17 px bar gives 179x101.
                Bitmap result = new Bitmap(textBox1.Width - SystemInformation.VerticalScrollBarWidth, textBox1.Height, PixelFormat.Format24bppRgb);
                
                textBox1.DrawToBitmap(result, targetRect);
                
                return result;
            }

            return null;
        }

        public DialogResult Draw()
        {
            Point formOldPosition = this.Location;
            this.WindowState = FormWindowState.Normal;

            // Moving the form 30000 px up and left lets it be shown and painted without appearing
            // where the user can see it.
            this.Left -= 30000;
            this.Top -= 30000;
            this.Show();
            this.Update();
            // Saved before Close, since closing a form opened with Show disposes it, and
            // TextBoxScreenLocation falls back to this value afterwards.
            this.lastTextBoxScreenLocation =
                this.GetTextBoxScreenLocation();
            
            this.image =
                DrawImageCore();

            // Close raises FormClosing, which leaves the image alone unless DialogResult is OK;
            // afterwards the saved location is put back.
            this.Close();
            this.Location = formOldPosition;
            if (this.image == null)
                return DialogResult.No;
            return DialogResult.OK;
        }

        /// <summary>
        /// Hides Form.ShowDialog, so this clamping runs only when called through a MyMultilineText
        /// reference.
        /// </summary>
        public new DialogResult ShowDialog()
        {
            Rectangle screenRect = targetScreen.Bounds;
            if (this.Left < screenRect.Left)
                this.Left = screenRect.Left;
            if (this.Top < screenRect.Top)
                this.Top = screenRect.Top;
            // Right and bottom overflow shrink the form instead of moving it, e.g. Left 1800 on a
            // screen ending at 1920 asks for width 120, though the 212x50 MinimumSize can keep it
            // larger.
            if (this.Right > screenRect.Right)
                this.Width = screenRect.Right - this.Left;
            if (this.Bottom > screenRect.Bottom)
                this.Height = screenRect.Bottom - this.Top;
            return base.ShowDialog();
        }

        /// <summary>
        /// Cursor screen position and window location captured at mouse-down, used as the base for
        /// dragging.
        /// </summary>
        Point dragOrigin;
        Point dragWindowOrigin;
        void MyMultilineText_MouseDown(
            object sender,
            MouseEventArgs e)
        {
            this.dragOrigin = PointToScreen(e.Location);
            this.dragWindowOrigin = this.Location;
            // Capturing the mouse keeps move events coming even when the cursor leaves the form.
            Capture = true;
        }

        void MyMultilineText_MouseUp(
            object sender,
            MouseEventArgs e)
        {
            Capture = false;
        }

        void MyMultilineText_MouseMove(
            object sender,
            MouseEventArgs e)
        {
            if (this.Capture)
            {
                Point cursor = PointToScreen(e.Location);
                // The window moves by the cursor's offset from the drag start, e.g. a window at
                // (400,250) grabbed at (500,300) goes to (420,260) when the cursor reaches
                // (520,310).
                Left = this.dragWindowOrigin.X + cursor.X - this.dragOrigin.X;
                Top = this.dragWindowOrigin.Y + cursor.Y - this.dragOrigin.Y;
            }
        }

        void buttonFont_Click(object sender, EventArgs e)
        {
            // Each picker opens with the current value and changes the text box only on OK; the
            // using block disposes the dialog.
            using (FontDialog f = new FontDialog())
            {
                f.Font = this.textBox1.Font;
                if (f.ShowDialog() == DialogResult.OK)
                {
                    this.textBox1.Font = f.Font;
                }
            }
        }

        void buttonTextColor_Click(object sender, EventArgs e)
        {
            using (ColorDialog f = new ColorDialog())
            {
                f.Color = textBox1.ForeColor;
                if (f.ShowDialog() == DialogResult.OK)
                {
                    this.textBox1.ForeColor = f.Color;
                }
            }
        }

        void buttonBackColor_Click(object sender, EventArgs e)
        {
            using (ColorDialog f = new ColorDialog())
            {
                f.Color = textBox1.BackColor;
                if (f.ShowDialog() == DialogResult.OK)
                {
                    this.textBox1.BackColor = f.Color;
                }
            }
        }

        void buttonFit_Click(object sender, EventArgs e)
        {
            using (Graphics g = this.textBox1.CreateGraphics())
            {
                // Measures the text against the current client size with 1000 px of extra height,
                // then resizes the form through TextBoxSize; NoPrefix keeps '&' from being read as
                // a mnemonic.
                Size proposedSize = this.textBox1.ClientSize + new Size(0, 1000);
                Size preferredSize = TextRenderer.MeasureText(g, this.textBox1.Text, this.textBox1.Font, proposedSize,
                    TextFormatFlags.NoPrefix | TextFormatFlags.TextBoxControl);
                TextBoxSize = preferredSize;
            }
        }

        void MyMultilineText_PreviewKeyDown(
            object sender,
            PreviewKeyDownEventArgs e)
        {
            // Escape with no modifiers cancels, and Ctrl+Enter without Shift or Alt accepts;
            // setting DialogResult closes a modal form.
            if (e.KeyCode == Keys.Escape &&
                !e.Control && !e.Shift && !e.Alt)
            {
                DialogResult = DialogResult.Cancel;
            }
            else
            if (e.KeyCode == Keys.Return &&
                !e.Shift && !e.Alt &&
                e.Control)
            {
                DialogResult = DialogResult.OK;
            }
        }

        void textBox1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Forwards keys from the text box so the shortcuts also work while typing.
            MyMultilineText_PreviewKeyDown(this, e);
        }

        [HandleProcessCorruptedStateExceptionsAttribute]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The finally block makes base disposal run even if disposing the components
                // throws.
                try
                {
                    DisposeComponents();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
        private void DisposeComponents()
        {
            if (components != null)
            {
                components.Dispose();
            }
        }

        // Designer stuff
        TextBox textBox1;
        Button buttonOK;
        Button buttonCancel;
        Button buttonFont;
        Button buttonTextColor;
        Button buttonBackColor;
        Button buttonFit;
        Button buttonDelete;
        /// <summary>
        /// Set by Draw before the form is closed and disposed.
        /// </summary>
        Point lastTextBoxScreenLocation;

        private System.ComponentModel.Container components;
    }
}
