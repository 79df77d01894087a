using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace MathProcessor
{
    /// <summary>
    /// The plot window. Each curve is drawn as lines joining its points, in a colour of its own,
    /// over axes that span the range of all its curves.
    /// </summary>
    public class GraphForm : Form
    {
        private static Color[] colors = { Color.Blue, Color.Red, Color.Green, Color.DarkOrange, Color.Purple, Color.Brown };
        private List<double[]> xValues = new List<double[]>();
        private List<double[]> yValues = new List<double[]>();
        internal List<string> labels = new List<string>();
        double minX, maxX, minY, maxY;
        /// <summary>
        /// The plot area, inside a margin that holds the axes' values.
        /// </summary>
        internal Canvas canvas = new Canvas(Point.Empty, Size.Empty);

        public GraphForm()
        {
            Text = "Plot";
            BackColor = Color.White;
            DoubleBuffered = true;
            ResizeRedraw = true;
            ClientSize = new Size(640, 480);
        }

        public bool addCurve(double[] x, double[] y)
        {
            return addCurve(x, y, "");
        }

        /// <summary>
        /// Returns false when the arrays differ in length or are empty.
        /// </summary>
        public bool addCurve(double[] x, double[] y, string label)
        {
            if (x.Length != y.Length || x.Length == 0)
                return false;
            xValues.Add(x);
            yValues.Add(y);
            labels.Add(label);
            minX = xValues.SelectMany(v => v).Min();
            maxX = xValues.SelectMany(v => v).Max();
            minY = yValues.SelectMany(v => v).Min();
            maxY = yValues.SelectMany(v => v).Max();
            return true;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            canvas.Bounds = Rectangle.Inflate(ClientRectangle, -60, -30);
        }

        /// <summary>
        /// Scales the data's range onto the canvas: the smallest x lands on its Left, the largest
        /// y on its Top. A range of one value is taken as one wide.
        /// </summary>
        internal Point scale(double x, double y)
        {
            double spanX = maxX > minX ? maxX - minX : 1;
            double spanY = maxY > minY ? maxY - minY : 1;
            return new Point(canvas.Left + (int)Math.Round((x - minX) / spanX * canvas.Width),
                canvas.Bottom - (int)Math.Round((y - minY) / spanY * canvas.Height));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            StringFormat far = new StringFormat { Alignment = StringAlignment.Far };
            g.DrawLine(Pens.Black, canvas.Left, canvas.Top, canvas.Left, canvas.Bottom);
            g.DrawLine(Pens.Black, canvas.Left, canvas.Bottom, canvas.Right, canvas.Bottom);
            g.DrawString(minX.ToString("G4"), Font, Brushes.Black, canvas.Left, canvas.Bottom + 4);
            g.DrawString(maxX.ToString("G4"), Font, Brushes.Black, canvas.Right, canvas.Bottom + 4, far);
            g.DrawString(minY.ToString("G4"), Font, Brushes.Black, canvas.Left - 4, canvas.Bottom - Font.Height, far);
            g.DrawString(maxY.ToString("G4"), Font, Brushes.Black, canvas.Left - 4, canvas.Top, far);
            for (int i = 0; i < xValues.Count; i++)
            {
                Color color = colors[i % colors.Length];
                Point[] points = xValues[i].Select((x, j) => scale(x, yValues[i][j])).ToArray();
                using (Pen pen = new Pen(color))
                    if (points.Length > 1)
                        g.DrawLines(pen, points);
                using (Brush brush = new SolidBrush(color))
                    g.DrawString(labels[i], Font, brush, canvas.Right, canvas.Top + i * Font.Height, far);
            }
            far.Dispose();
        }
    }
}
