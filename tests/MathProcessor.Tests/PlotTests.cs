/*
 * Tests plot through the evaluator and GraphForm's scaling directly. A plot that succeeds must
 * open exactly one GraphForm with its labels, and a rejected plot must open none. Each test closes
 * any form it opens, so the next test's Single and Empty checks hold.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MathProcessor;
using Xunit;

namespace MathProcessor.Tests
{
    public class PlotTests
    {
        [Fact]
        public void plotOpensGraphFormWithTheCurve()
        {
            // plot returns an Unknown token, so run prints nothing.
            Assert.Equal("", EvaluatorTests.run("plot(vector(0, 1, 4), vector(0, 2, 8), \"label\")"));
            GraphForm graph = Application.OpenForms.OfType<GraphForm>().Single();
            Assert.Equal(new[] { "label" }, graph.labels);
            graph.Close();
        }

        [Theory]
        [InlineData("plot(array(1, 2), array(1, 2, 3))")]
        [InlineData("plot(extract(sqrt(-1)), extract(sqrt(-1)))")]
        [InlineData("plot(array(1, 2), array(1, 2), array(1, 2))")]
        public void plotRejectsMismatchedCurves(string command)
        {
            Assert.Equal("plot rejected its arguments", EvaluatorTests.run(command));
            Assert.Empty(Application.OpenForms.OfType<GraphForm>());
        }

        [Fact]
        public void scalingPutsDataCornersOnCanvasCorners()
        {
            GraphForm graph = new GraphForm();
            // The range across both curves is x from 1 to 3 and y from -1 to 5. So (1, 5) lands on
            // the top-left corner and (3, -1) on the bottom-right. For (2, 2), x is (2-1)/2 = 0.5
            // of the width and y is (2+1)/6 = 0.5 of the height, which is the centre.
            graph.addCurve(new double[] { 1, 2 }, new double[] { 5, -1 });
            graph.addCurve(new double[] { 3 }, new double[] { 4 }, "point");
            Canvas canvas = graph.canvas;
            Assert.Equal(new Point(canvas.Left, canvas.Top), graph.scale(1, 5));
            Assert.Equal(new Point(canvas.Right, canvas.Bottom), graph.scale(3, -1));
            Assert.Equal(new Point(canvas.Left + canvas.Width / 2, canvas.Top + canvas.Height / 2), graph.scale(2, 2));
        }
    }
}
