/*
 * Exercises EagleChart.Chart on a fresh chart of fixed size from Make in each test: scope-mode
 * wrapping, interleaved block data, auto scaling, the rules that keep Y and X ranges valid, X-Y
 * plots, and mouse zoom, unzoom and pan. Besides public properties the tests check state the chart
 * keeps under names such as _size, _databuffer and _minx, so renaming those breaks them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EagleChart;
using Xunit;

public class ChartTests
{
    // A plot area of 500 x 500 pixels inside the default margins (left 50, right 15, top and
    // bottom 20): over the default range 0..100 a unit is five pixels.
    static Chart Make(int channels)
    {
        var chart = new Chart(channels);
        // 565 = 50 + 500 + 15 and 540 = 20 + 500 + 20, giving the 500 by 500 plot area that the
        // pixel numbers in the mouse test rely on.
        chart.Size = new System.Drawing.Size(565, 540);
        return chart;
    }

    static float Sample(Chart chart, int channel, int index)
    {
        object data = Ui.Get<Array>(chart, "_databuffer").GetValue(channel);
        // Each element of _databuffer is an object with a public buffer field holding one
        // channel's floats; index counts from the start of that buffer.
        return ((float[])data.GetType().GetField("buffer").GetValue(data))[index];
    }

    static void Mouse(Chart chart, string what, MouseButtons button, int x, int y) =>
        Ui.Call(chart, what, new MouseEventArgs(button, 1, x, y, 0));

    [Fact]
    public void LiveDataInScopeModeRestartsWhenTheWindowIsFull()
    {
        using (var chart = Make(2))
        {
            chart.Mode = MODE.Scope;
            chart.ChartWidth = 10;
            for (int i = 0; i < 10; i++) chart.AddData(new float[] { i, -i });
            Assert.Equal(10, Ui.Get<int>(chart, "_size"));
            Assert.Equal(-9f, Sample(chart, 1, 9));
            Bitmap frame = Ui.Get<Bitmap>(chart, "_lines");
            Graphics screen = Ui.Get<Graphics>(chart, "_chartgraphic");
            chart.AddData(new float[] { 42, 43 });
            // With ChartWidth 10 the tenth sample fills the window, so the eleventh starts it over
            // at index 0 and _size falls to 1.
            Assert.Equal(1, Ui.Get<int>(chart, "_size"));
            Assert.Equal(43f, Sample(chart, 1, 0));
            // Each redraw releases the last frame and the graphics it was drawn with.
            Assert.Throws<ArgumentException>(() => frame.Width);
            Assert.Throws<ArgumentException>(() => screen.DpiX);
        }
    }

    [Fact]
    public void BlockDataIsInterleavedAndTheScopeWindowSlidesToTheNewestSample()
    {
        using (var chart = Make(2))
        {
            chart.Mode = MODE.Scope;
            chart.ChartWidth = 10;
            var data = new float[30];
            for (int i = 0; i < 15; i++) { data[2 * i] = i; data[2 * i + 1] = 50 + i; }
            chart.AddData(data, 15);
            Assert.Equal(15, Ui.Get<int>(chart, "_size"));
            // Sample i of channel c sits at data[2 * i + c]; the last sample's channel 1 is 50 +
            // 14 = 64.
            Assert.Equal(64f, Sample(chart, 1, 14));
            Assert.Equal(5, chart.MinX);
            // Fifteen samples in a window 10 wide put the view at 15 - 10 = 5 through 15.
            Assert.Equal(15, chart.MaxX);
        }
    }

    [Fact]
    public void AutoScaleWidensToTheIntegerPartPlusOrMinusFive()
    {
        using (var chart = Make(2))
        {
            chart.AutoScale = true;
            chart.AddData(new float[] { 50, 60 });
            Assert.Equal(100f, chart.Max);
            Assert.Equal(0f, chart.Min);
            chart.AddData(new float[] { 123.7f, -7.2f });
            // 123.7 has integer part 123, plus 5 gives 128; -7.2 gives -7 minus 5 = -12. The first
            // pair, 50 and 60, lies inside 0..100 and changes nothing.
            Assert.Equal(128f, chart.Max);
            Assert.Equal(-12f, chart.Min);
        }
    }

    [Fact]
    public void RangeRules()
    {
        using (var chart = Make(1))
        {
            chart.Max = -5;
            // A Max below Min (0) is raised to Min + 1; likewise a Min above Max becomes Max - 1 =
            // 99.
            Assert.Equal(1f, chart.Max);
            chart.Max = 100;
            chart.Min = 150;
            Assert.Equal(99f, chart.Min);

            chart.MinX = 1000;
            chart.ChartWidth = 3000;
            // MaxX follows MinX + ChartWidth = 4000; moving MaxX to 5000 keeps the width and
            // shifts MinX to 2000, while with AutoScaleWidth MaxX 6000 keeps MinX and widens the
            // width to 4000.
            Assert.Equal(4000, chart.MaxX);
            chart.MaxX = 5000;
            Assert.Equal(2000, chart.MinX);
            Assert.Equal(3000, chart.ChartWidth);
            chart.AutoScaleWidth = true;
            chart.MaxX = 6000;
            Assert.Equal(2000, chart.MinX);
            Assert.Equal(4000, chart.ChartWidth);
        }
    }

    [Fact]
    public void XYPlotTakesTheXRangeFromTheXValues()
    {
        using (var chart = Make(2))
        {
            chart.AutoScaleWidth = true;
            chart.AddData(new double[] { 1, 2, 3, 4, 5, 6 }, new double[] { 10, 20, 30 }, 3);
            Assert.Equal(MODE.XScope, chart.Mode);
            Assert.Equal(10, chart.MinX);
            Assert.Equal(30, chart.MaxX);
            Assert.Equal(3, Ui.Get<int>(chart, "_size"));
            Assert.Equal(20.0, Ui.Get<double[]>(chart, "_Xvalue")[1]);
            // Y values are interleaved per point as in block data, so point 2 of channel 1 is
            // element 2 * 2 + 1 = 5, value 6.
            Assert.Equal(6f, Sample(chart, 1, 2));

            // Auto scale over samples that are all alike still leaves a range to draw in.
            chart.AutoScale = true;
            chart.AddData(new double[] { 5, 5, 5, 5 }, new double[] { 10, 20 }, 2);
            Assert.Equal(5f, chart.Max);
            Assert.Equal(4f, chart.Min);
        }
    }

    [Fact]
    public void LeftDragZoomsUpLeftRestoresAndRightDragPans()
    {
        using (var chart = Make(1))
        {
            // From (20, 80) down and right to (70, 20) in data units.
            Mouse(chart, "OnMouseDown", MouseButtons.Left, 150, 120);
            Mouse(chart, "OnMouseUp", MouseButtons.Left, 400, 420);
            // Pixels map as x = 50 + 5 * unit and y = 20 + 5 * (100 - unit), so (150, 120) is (20,
            // 80) and (400, 420) is (70, 20).
            Assert.Equal(20, Ui.Get<int>(chart, "_minx"));
            Assert.Equal(70, Ui.Get<int>(chart, "_maxx"));
            Assert.Equal(80f, Ui.Get<float>(chart, "_maxy"), 3);
            Assert.Equal(20f, Ui.Get<float>(chart, "_miny"), 3);

            // While zoomed a new configured range leaves the view alone.
            chart.MinX = 10;
            Assert.Equal(20, Ui.Get<int>(chart, "_minx"));

            Mouse(chart, "OnMouseDown", MouseButtons.Left, 400, 420);
            Mouse(chart, "OnMouseUp", MouseButtons.Left, 150, 120);
            Assert.Equal(10, Ui.Get<int>(chart, "_minx"));
            // Unzooming brings back the configured range, now MinX 10 with a width of 50, so
            // 10..60, and Y 0..100.
            Assert.Equal(60, Ui.Get<int>(chart, "_maxx"));
            Assert.Equal(100f, Ui.Get<float>(chart, "_maxy"));

            // Dragging 10 units to the right moves the view 10 units to the left.
            Mouse(chart, "OnMouseDown", MouseButtons.Right, 150, 270);
            Mouse(chart, "OnMouseMove", MouseButtons.Right, 250, 270);
            Mouse(chart, "OnMouseUp", MouseButtons.Right, 250, 270);
            Assert.Equal(0, Ui.Get<int>(chart, "_minx"));
            // With 50 units over 500 pixels a unit is 10 pixels, so the 100-pixel drag shifts
            // 10..60 to 0..50.
            Assert.Equal(50, Ui.Get<int>(chart, "_maxx"));
        }
    }
}
