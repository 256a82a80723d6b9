using System.Drawing;
using Xunit;

public class TempBarTests
{
    [Fact]
    public void TheBarFillsInItsColoursUpToTheValue()
    {
        using (var bar = new TempBar.TempBar())
        using (var image = new Bitmap(336, 32))
        {
            bar.BackColor = Color.White;
            bar.Value = 25;
            bar.DrawToBitmap(image, new Rectangle(0, 0, 336, 32));
            // A quarter of the range is half way from the low colour (blue) to the medium (green).
            Assert.Equal(Color.FromArgb(0, 64, 128).ToArgb(), image.GetPixel(60, 6).ToArgb());
            Assert.Equal(Color.White.ToArgb(), image.GetPixel(200, 6).ToArgb());
        }
    }

    [Fact]
    public void AutoScaleWidensTheRangeThroughValueMaxAndMin()
    {
        using (var bar = new TempBar.TempBar())
        {
            bar.Value = 150;
            Assert.Equal(100f, bar.Max);
            bar.AutoScale = true;
            bar.Value = 150;
            Assert.Equal(150f, bar.Max);
            bar.Value = -10;
            Assert.Equal(-10f, bar.Min);
            Assert.Equal(150f, bar.Max);
            bar.Value = 40;
            bar.Max = 20;
            Assert.Equal(40f, bar.Max);
            bar.Max = 150;
            bar.Min = 60;
            Assert.Equal(40f, bar.Min);
        }
    }
}
