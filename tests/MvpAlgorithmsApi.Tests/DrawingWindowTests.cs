/*
 * Tests the interactive shape editor by scripting its mouse input. Each test loads a circle, an
 * axis-aligned rectangle or a rotated rectangle over a gray image, opens the window with a call
 * that blocks until editing ends, and then reads the edited shape back. WhileShown starts a timer
 * before that blocking call, because the timer's ticks are the only code that runs while the
 * window is open. The expected numbers show that the mouse X coordinate is taken as a row and Y as
 * a column.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.ToolInterface;
using MvpAlgorithmsApi.Windows;
using Xunit;

namespace MvpAlgorithmsApi.Tests
{
    /// <summary>
    /// Drives the real editor window under Xvfb: a WinForms timer, ticking inside ShowWindow's
    /// modal loop, raises the window's mouse events and ends editing with a right-click.
    /// </summary>
    public class DrawingWindowTests
    {
        /// <summary>
        /// Each pixel's value is twice its column, so column 0 is black; the transparency test
        /// samples that black edge.
        /// </summary>
        private static readonly MvpImage Image = TestImages.Gray(120, 100, (r, c) => (byte)(c * 2));

        /// <summary>
        /// Each tuple holds a button, an X, a Y and whether to raise a move rather than a press. A
        /// right press at (1, 1) is always appended so that editing ends and show returns.
        /// </summary>
        private static void WhileShown(Action show, params (MouseButtons button, int x, int y, bool move)[] mouse)
        {
            var timer = new Timer { Interval = 50 };
            bool done = false;
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.OfType<DrawingWindow>().FirstOrDefault();
                // done is set before the timer stops, so a tick that is already queued returns at
                // once and the script plays only once.
                if (form == null || !form.Visible || done) return;
                done = true;
                timer.Stop();
                foreach (var m in mouse.Concat(new[] { (MouseButtons.Right, 1, 1, false) }))
                {
                    // The handlers are protected members of Control, so they are reached by
                    // reflection; invoked on the form, they dispatch to the window's own
                    // overrides.
                    string handler = m.Item4 ? "OnMouseMove" : "OnMouseDown";
                    typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(form, new object[] { new MouseEventArgs(m.Item1, 1, m.Item2, m.Item3, 0) });
                }
            };
            timer.Start();
            show();
            timer.Dispose();
            Assert.True(done);
        }

        [Fact]
        public void CirclePressesSetRadiusThenMoveCentre()
        {
            var window = new DrawingWindow();
            window.SetCircleMod(Image, 50, 40, 10, 0);
            // The first press lands 30 rows from the centre at row 50, column 40, so it sets the
            // radius to 30. The second press falls inside the circle and moves the centre to (55,
            // 45).
            WhileShown(window.ShowWindow, (MouseButtons.Left, 80, 40, false), (MouseButtons.Left, 55, 45, false));
            float row = 0, column = 0, radius = 0;
            window.GetFinalCircle(ref row, ref column, ref radius);
            Assert.Equal(new[] { 55f, 45f, 30f }, new[] { row, column, radius });
        }

        [Fact]
        public void BlackImagePixelsAreNotTransparent()
        {
            var window = new DrawingWindow();
            window.SetCircleMod(Image, 50, 40, 10, 0);
            WhileShown(window.ShowWindow);
            // Image pixel (0, 0) is black, so black image content must not match the window's
            // transparency key.
            Assert.NotEqual(((System.Drawing.Bitmap)window.BackgroundImage).GetPixel(0, 0).ToArgb(), window.TransparencyKey.ToArgb());
        }

        [Fact]
        public void Rectangle1CornerDragResizes()
        {
            var window = new DrawingWindow();
            window.SetRectangle1Mod(Image, 10, 20, 70, 60, 1);
            // The press at (12, 22) grabs the corner at (10, 20), and the move drags that corner
            // to (4, 12).
            WhileShown(window.ShowWindow, (MouseButtons.Left, 12, 22, false), (MouseButtons.Left, 4, 12, true));
            float r1 = 0, c1 = 0, r2 = 0, c2 = 0;
            window.GetFinalRectangle1Mod(ref r1, ref c1, ref r2, ref c2);
            Assert.Equal(new[] { 4f, 12f, 70f, 60f }, new[] { r1, c1, r2, c2 });
        }

        [Fact]
        public void Rectangle2RotateHandleTurnsAndWidens()
        {
            var window = new DrawingWindow();
            window.SetRectangle2Mod(Image, 60, 50, 0, 40, 20, 2);
            // The press sits 24 rows and 6 columns from the centre, so the expected angle is
            // atan2(6, 24), about 14.04 degrees.
            WhileShown(window.ShowWindow, (MouseButtons.Left, 84, 56, false));
            float row = 0, column = 0, phi = 0, length1 = 0, length2 = 0;
            window.GetFinalRectangle2Mod(ref row, ref column, ref phi, ref length1, ref length2);
            Assert.Equal(60f, row);
            Assert.Equal(50f, column);
            Assert.Equal(Math.Atan2(6, 24) * 180 / Math.PI, phi, 3);
            Assert.Equal(48f, length1, 3);
            Assert.Equal(20f, length2);
        }

        [Fact]
        public void Rectangle2ShorterFirstLengthKeepsItsDirection()
        {
            var window = new DrawingWindow();
            window.SetRectangle2Mod(Image, 60, 50, 0, 20, 40, 2);
            WhileShown(window.ShowWindow);
            float row = 0, column = 0, phi = 0, length1 = 0, length2 = 0;
            window.GetFinalRectangle2Mod(ref row, ref column, ref phi, ref length1, ref length2);
            // length1 starts as the shorter half, so the editor is expected to swap the two
            // lengths and turn phi by 90 degrees.
            Assert.Equal(new[] { 90f, 40f, 20f }, new[] { phi, length1, length2 });
        }

        [Fact]
        public void ToolInterfaceOpensTheEditor()
        {
            var tool = new ToolInterfaceTool();
            float row = 0, column = 0, radius = 0;
            // The press is 30 columns from the centre at (50, 40), so only the radius changes.
            WhileShown(() => tool.mvpDrawCircleMod(Image, 50, 40, 10, ref row, ref column, ref radius), (MouseButtons.Left, 50, 70, false));
            Assert.Equal(new[] { 50f, 40f, 30f }, new[] { row, column, radius });

            float r1 = 0, c1 = 0, r2 = 0, c2 = 0;
            WhileShown(() => tool.mvpDrawRectangle1Mod(Image, 10, 20, 70, 60, ref r1, ref c1, ref r2, ref c2), (MouseButtons.Left, 68, 58, false));
            Assert.Equal(new[] { 10f, 20f, 68f, 58f }, new[] { r1, c1, r2, c2 });

            float phi = 0, length1 = 0, length2 = 0;
            // A press near the centre moves it to (62, 51). The row and column values left by the
            // circle call are simply overwritten.
            WhileShown(() => tool.mvpDrawRectangle2Mod(Image, 60, 50, 0, 40, 20, ref row, ref column, ref phi, ref length1, ref length2), (MouseButtons.Left, 62, 51, false));
            Assert.Equal(new[] { 62f, 51f, 0f, 40f, 20f }, new[] { row, column, phi, length1, length2 });
        }
    }
}
