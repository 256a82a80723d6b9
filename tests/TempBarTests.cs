using System.Drawing;
using Xunit;

public class TempBarTests
{
    static Bitmap Paint(TempBar.TempBar bar)
    {
        var image = new Bitmap(336, 32);
        bar.DrawToBitmap(image, new Rectangle(0, 0, 336, 32));
        return image;
    }

    /// <summary>
    /// The pixels that are not white between columns from and to, inside the border.
    /// </summary>
    static int Ink(Bitmap image, int from, int to)
    {
        int count = 0;
        for (int x = from; x < to; x++)
            for (int y = 6; y < 26; y++)
                if (image.GetPixel(x, y).ToArgb() != Color.White.ToArgb()) count++;
        return count;
    }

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

            // A value at the top of a range of zero width fills the bar in the high colour.
            bar.Value = 0;
            bar.Max = 0;
            bar.DrawToBitmap(image, new Rectangle(0, 0, 336, 32));
            Assert.Equal(Color.Red.ToArgb(), image.GetPixel(60, 6).ToArgb());
        }
    }

    [Fact]
    public void TheValueTextFollowsItsAlignmentAndCastsItsShadow()
    {
        using (var bar = new TempBar.TempBar())
        {
            bar.BackColor = Color.White;
            bar.TextAlign = ContentAlignment.MiddleRight;
            using (Bitmap plain = Paint(bar))
            {
                bar.TextDropShadow = true;
                using (Bitmap shadow = Paint(bar))
                {
                    Assert.Equal(0, Ink(plain, 8, 168));
                    Assert.NotEqual(0, Ink(plain, 168, 330));
                    Assert.True(Ink(shadow, 168, 330) > Ink(plain, 168, 330));
                }
            }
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
