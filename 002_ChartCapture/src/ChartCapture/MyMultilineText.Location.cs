using System.Drawing;

namespace ChartCapture
{
    public partial class MyMultilineText
    {
        /// <summary>
        /// The text box's top-left corner in screen coordinates.
        /// </summary>
        Point GetTextBoxScreenLocation()
        {
            return this.PointToScreen(this.textBox1.Location);
        }
    }
}
