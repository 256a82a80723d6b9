/*
 * A WinForms user control that paints a horizontal temperature bar: a filled part proportional to
 * Value within Min..Max, coloured by blending from the low colour to the medium colour to the high
 * colour, with the value and unit drawn as text and a border drawn last. Designer-visible
 * properties hold all state. The Value, Min, Max and TextAlign setters repaint at once through
 * Draw, which creates a Graphics and calls OnPaint directly. The other setters only store their
 * value until the next paint. With AutoScale on, the Value, Min and Max setters stretch the range
 * so that Value stays inside it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace TempBar
{
    /// <summary>
    /// Bar control that displays a temperature value.
    /// </summary>
    [Description("Temperature Bar")]
    public class TempBar : System.Windows.Forms.UserControl
    {
        #region Properties
        /// <summary>
        /// Defaults of the three bar colours. paint_Bar blends low into medium over the lower half
        /// of the range and medium into high over the upper half.
        /// </summary>
        private Color _BorderColor = Color.Black;
        private Color _ColorLow = Color.Blue;
        private Color _ColorMedium = Color.Green;
        private Color _ColorHigh = Color.Red;
        private int _BorderSize = 4;
        private bool _TextDropShadow;
        private string _Text;
        /// <summary>
        /// Value, Max and Min are only kept in order while AutoScale is on. Otherwise any
        /// combination can be set, and paint_Bar clamps the fill ratio.
        /// </summary>
        private float _Value;
        private float _Max;
        private float _Min;
        private bool _Auto;
        /// <summary>
        /// Holds the unit suffix as text, "C" by default from the enum name. Any string is accepted
        /// and appended after the degree sign.
        /// </summary>
        private string _Degree = DEGREE.C.ToString();

        private ContentAlignment _TextAlign = ContentAlignment.MiddleLeft;

        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Plain string property with no validation and no repaint. A new unit shows on the next
        /// paint.
        /// </summary>
        [TypeConverter(typeof(DEGREE))]
        [Browsable(true)]
        [Category("Appearance")]
        [Description("Temperature Unit")]
        [RefreshProperties(RefreshProperties.All)]
        public String Units
        {
            get
            {
                return _Degree;
            }
            set
            {
                _Degree = value;
            }
        }

        /// <summary>
        /// Only changes how later Value, Min and Max assignments behave. Turning it on does not
        /// adjust an existing range that already excludes Value.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)]
        [Category("Settings")]
        [Description("Auto scale")]
        public bool AutoScale
        {
            get
            {
                return _Auto;
            }
            set
            {
                _Auto = value;
            }
        }
        /// <summary>
        /// The border pen is twice this width and is centred on the control's outline, so about
        /// this many pixels show inside the edges.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)]
        [Category("Appearance")]
        [Description("Border size")]
        public int Border_Size
        {
            get
            {
                return _BorderSize;
            }
            set
            {
                _BorderSize = value;
            }
        }
        /// <summary>
        /// Repaints immediately so the text moves to the new position computed by
        /// Calculate_LeftEdgeTopEdge.
        /// </summary>
        [Description("Align Text")]
        [Category("Appearance")]
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)]
        public ContentAlignment TextAlign
        {
            get
            {
                return this._TextAlign;
            }
            set
            {
                this._TextAlign = value;
                Draw();
            }
        }
        /// <summary>
        /// With AutoScale, Max is not allowed below the current Value. For example, setting Max 50
        /// while Value is 80 leaves Max at 80.
        /// </summary>
        [Category("Settings")]
        [RefreshProperties(RefreshProperties.All), Browsable(true)]
        [Description("Max Value")]
        public float Max
        {
            get { return _Max; }
            set
            {
                _Max = value;
                if (_Max < _Value && _Auto == true)
                {
                    _Max = _Value;
                }
                Draw();
            }
        }
        /// <summary>
        /// With AutoScale, a value above Max becomes the new Max, and a value below Min becomes the
        /// new Min. Only one bound moves per assignment because of the else-if.
        /// </summary>
        [Category("Settings")]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.All)]
        [Description("Value")]
        public float Value
        {
            get
            {
                return _Value;
            }
            set
            {
                _Value = value;

                // Without AutoScale the value is stored as given. paint_Bar then shows an empty or
                // full bar for out-of-range values.
                if (_Auto == true)
                {
                    if (_Value > _Max)
                    {
                        _Max = this.Value;
                    }
                    else if (_Value < _Min)
                    {
                        _Min = _Value;
                    }
                }
                Draw();
            }
        }
        /// <summary>
        /// Mirror of Max: with AutoScale, Min is not allowed above the current Value.
        /// </summary>
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.All)]
        [Category("Settings")]
        [Description("Min Value")]
        public float Min
        {
            get
            {
                return _Min;
            }
            set
            {
                _Min = value;
                if (_Min > _Value && _Auto == true)
                {
                    _Min = _Value;
                }
                Draw();
            }
        }

        /// <summary>
        /// When true, paint_Text draws five faint black copies of the text offset down and right
        /// before the foreground text.
        /// </summary>
        [Category("Appearance")]
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)]
        [Description("enables the text to cast a shadow")]
        public bool TextDropShadow
        {
            get
            {
                return _TextDropShadow;
            }
            set
            {
                this._TextDropShadow = value;
            }
        }

        /// <summary>
        /// Stored only. paint_Text builds its string from Value and Units rather than from this
        /// field.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)]
        [Category("Appearance")]
        [Description("Text Displayed")]
        public string Bar_Text
        {
            get
            {
                return _Text;
            }

            set
            {
                _Text = value;
            }
        }

        /// <summary>
        /// Stored only. paint_Border reads it on the next paint.
        /// </summary>
        [Description("Color of the border around the button")]
        [Category("Appearance")]
        [RefreshProperties(RefreshProperties.All), Browsable(true)]
        public Color BorderColor
        {
            get
            {
                return this._BorderColor;
            }
            set
            {
                this._BorderColor = value;
            }
        }
        /// <summary>
        /// Colour at ratio 0, and the start of the lower-half blend.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Category("Appearance")]
        [Description("Color at low temp")]
        [Browsable(true)]
        public Color ColorLow
        {
            get
            {
                return this._ColorLow;
            }
            set
            {
                this._ColorLow = value;
            }
        }
        /// <summary>
        /// Colour at ratio 0.5, where the lower-half blend ends and the upper-half blend begins.
        /// </summary>
        [Category("Appearance")]
        [Description("Color at meduim temp")]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.All)]
        public Color ColorMeduim
        {
            get
            {
                return _ColorMedium;
            }
            set
            {
                _ColorMedium = value;
            }
        }
        /// <summary>
        /// Colour reached when the ratio is 1.
        /// </summary>
        [Description("Color at high temp")]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.All)]
        [Category("Appearance")]
        public Color ColorHigh
        {
            get { return _ColorHigh; }
            set { _ColorHigh = value; }
        }
        #endregion

        /// <summary>
        /// Sets Max 100, Min 0 and a 336 by 32 size, so a new bar starts empty.
        /// </summary>
        public TempBar()
        {
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on explicit disposal, not from a finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._BorderSize = 4;
            this._Max = 100;
            this._Min = 0;
            this._Value = 0;
            this._Text = "";
            this.Name = "TempBar";
            this.Size = new System.Drawing.Size(336, 32);
        }

        #endregion

        #region onPaint Event
        /// <summary>
        /// Control's Paint override to draw the background and progress bar
        /// </summary>
        /// <param name="e">PaintEventArgs for the event</param>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            // Each step paints over the previous one: background first, then the fill, then the
            // text, and the border last so it covers the edges of the fill and of any text.
            paint_Background(e);
            paint_Bar(e);
            paint_Text(e);
            paint_Border(e);
          
        }
        #endregion
        #region Paint Methods
        /// <summary>
        /// Fills the whole control with BackColor. Draw calls OnPaint without a background erase,
        /// so this fill is what clears the old fill when the bar shrinks.
        /// </summary>
        private void paint_Background(System.Windows.Forms.PaintEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            if (e.Graphics == null)
            {
                return;
            }
            Graphics graph = e.Graphics;
            Rectangle rect = new Rectangle(0, 0, this.Size.Width, this.Size.Height);
             
            SolidBrush b = new SolidBrush(this.BackColor);
            graph.FillRectangle(b, rect);
            b.Dispose();
        }
        private void paint_Bar(System.Windows.Forms.PaintEventArgs e)
        {

           
            if (e == null)
            {
                return;
            }
            if (e.Graphics == null)
            {
                return;
            }
            // Ratio from 0 to 1 that sets both the fill width and the colour.
            float ratio;
            Graphics graph = e.Graphics;
             if (_Value >= _Max)
            { 
                ratio = 1;
            }
            else if (_Value < _Min)
            {
                ratio = 0;
            }
            else
            {
                // Maps Value linearly into 0..1 within Min..Max, for example Min 0, Max 100, Value
                // 25 gives 0.25. Values outside the range were clamped above, so an out-of-range
                // value shows an empty or full bar. A value at Max was taken above as well, so a
                // range of zero width never reaches this division.
                ratio = (_Value - _Min) / (_Max - _Min);
            }
            // The width is truncated to whole pixels. For example, a 336-pixel control at ratio
            // 0.25 fills 84 pixels from the left edge.
            Rectangle rect = new Rectangle(0, 0, (int)(this.Size.Width * ratio), this.Size.Height); // Draw Percent Filled Portion

            Color DisplayedColor;

            // Lower half: ratio*200 gives 0 to 99 percent of the way from low to medium. For
            // example, 0.25 gives 50, so Blue (0,0,255) and Green (0,128,0) blend to (0,64,128).
            if (ratio < 0.5)
            {
                DisplayedColor = Blend(_ColorLow, _ColorMedium, (int)(ratio * 200f));
            }
            else
            {
                // Upper half: (ratio-0.5)*200 gives 0 to 100 percent from medium to high. For
                // example, 0.75 gives 50, so Green and Red blend to (127,64,0).
                DisplayedColor = Blend(_ColorMedium, _ColorHigh, (int)((ratio - 0.5) * 200));
            }
            SolidBrush b = new SolidBrush(DisplayedColor);
            graph.FillRectangle(b, rect);
            b.Dispose();
        }

        private void paint_Border(System.Windows.Forms.PaintEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            if (e.Graphics == null)
            {
                return;
            }
            // The pen is doubled because DrawRectangle centres the stroke on the outline, and the
            // part lying outside the client area is not shown.
            Pen p = new Pen(this.BorderColor, Border_Size*2);
            Rectangle R = new Rectangle(0, 0, this.Size.Width, this.Size.Height);
            e.Graphics.DrawRectangle(p, R);
            p.Dispose();
        }

        private void paint_Text(System.Windows.Forms.PaintEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            if (e.Graphics == null)
            {
                return;
            }
            // Uses a default StringFormat, so the point passed to DrawString is the text's
            // top-left corner, which Calculate_LeftEdgeTopEdge computes.
            StringFormat drawFormat = new StringFormat();
            Rectangle bounds = new Rectangle(0, 0, this.Width, this.Height);
            // The displayed text is the numeric value followed by a degree sign and the Units
            // string. It is measured for the alignment, and the shadow layers repeat it.
            string text = _Value.ToString() + " °" + _Degree;
            // The measured size feeds the alignment maths, so text drawn from a different string
            // than the one measured would be placed wrong.
            SizeF stringSize = txt_Size(e.Graphics, text, this.Font);

            Point DrawPoint = Calculate_LeftEdgeTopEdge(this._TextAlign, bounds, (int)stringSize.Width, (int)stringSize.Height);

            if (this.TextDropShadow == true)
            {
                // Two darker layers (alpha 50) sit one pixel below and one pixel right. Three
                // lighter layers (alpha 20) sit diagonally and two pixels out, softening the
                // shadow's edge.
                Brush brush = new SolidBrush(Color.FromArgb(50,Color.Black));
                Brush brush1 = new SolidBrush(Color.FromArgb(20, Color.Black));

                Point offset = new Point(DrawPoint.X, DrawPoint.Y + 1);
                e.Graphics.DrawString(text, this.Font, brush, offset, drawFormat);
                offset = new Point(DrawPoint.X + 1, DrawPoint.Y);
                e.Graphics.DrawString(text, this.Font, brush, offset, drawFormat);
                offset = new Point(DrawPoint.X + 1, DrawPoint.Y + 1);
                e.Graphics.DrawString(text, this.Font, brush1, offset, drawFormat);
                offset = new Point(DrawPoint.X, DrawPoint.Y + 2);
                e.Graphics.DrawString(text, this.Font, brush1, offset, drawFormat);
                offset = new Point(DrawPoint.X + 2, DrawPoint.Y);
                e.Graphics.DrawString(text, this.Font, brush1, offset, drawFormat);
                brush.Dispose();
                brush1.Dispose();

            }
            // The text itself is drawn in ForeColor.
            Brush forebrush = new SolidBrush(this.ForeColor);
            // Drawn after the shadow layers so the foreground text stays on top.
            e.Graphics.DrawString(text, this.Font, forebrush, DrawPoint, drawFormat);
            forebrush.Dispose();
            drawFormat.Dispose();
        }
        #endregion

        #region helper functions
        /// <summary>
        /// Returns the top-left point that places a box of nWidth by nHeight inside rect for the
        /// given alignment. For example, a 336 by 32 rect with 60 by 15 text at MiddleCenter gives
        /// (138, 8). Text wider than rect gives a negative X for centre and right alignments.
        /// </summary>
        private Point Calculate_LeftEdgeTopEdge(ContentAlignment Alignment, Rectangle rect, int nWidth, int nHeight)
        {
            Point origin = new Point(0, 0);
           
            switch (Alignment)
            {
                case ContentAlignment.BottomCenter:
                    origin.X = (rect.Width - nWidth) / 2;
                    origin.Y = (rect.Height - nHeight);
                    break;

                case ContentAlignment.BottomLeft:
                    origin.X = (0);
                    origin.Y = (rect.Height - nHeight);
                    break;

                case ContentAlignment.BottomRight:
                    origin.X = (rect.Width - nWidth);
                    origin.Y = (rect.Height - nHeight);
                    break;

                case ContentAlignment.MiddleCenter:
                    origin.X = (rect.Width - nWidth) / 2;
                    origin.Y = (rect.Height - nHeight) / 2;
                    break;

                case ContentAlignment.MiddleLeft:
                    origin.X = (0);
                    origin.Y = (rect.Height - nHeight) / 2;
                    break;

                case ContentAlignment.MiddleRight:
                    origin.X = (rect.Width - nWidth);
                    origin.Y = (rect.Height - nHeight) / 2;
                    break;

                case ContentAlignment.TopCenter:
                    origin.X = (rect.Width - nWidth) / 2;
                    origin.Y = (0);
                    break;

                case ContentAlignment.TopLeft:
                    origin.X = (0);
                    origin.Y = (0);
                    break;

                case ContentAlignment.TopRight:
                    origin.X = (rect.Width - nWidth);
                    origin.Y = (0);
                    break;
            }
            // Shifts the point from rect-relative to control coordinates. paint_Text passes a rect
            // at the origin, so nothing moves there.
            origin.X += rect.Left;
            origin.Y += rect.Top;
            return origin;
        }

      
        /// <summary>
        /// Paints synchronously on a temporary Graphics instead of invalidating, so setters that
        /// call it update the screen before returning.
        /// </summary>
        private void Draw()
        {
            using (Graphics g = this.CreateGraphics())
            {
                // The clip rectangle is built from Location, which is in the parent's coordinates,
                // and OnPaint's paint steps ignore it.
                OnPaint(new PaintEventArgs(g, new Rectangle(this.Location, this.Size)));
            }
        }

        /// <summary>
        /// Measures with the same Graphics and Font that DrawString later uses, so the alignment
        /// matches the rendered text.
        /// </summary>
        private SizeF txt_Size(Graphics g, string strText, Font font)
        {
            return g.MeasureString(strText, font);
        }


        /// <summary>
        /// Adds signed offsets to each channel, clamps each to 0..255, and returns an opaque
        /// colour. For example, (250,10,0) shaded by (+20,-20,0) gives (255,0,0).
        /// </summary>
        private static Color Shade(Color SColor, int RED, int GREEN, int BLUE)
        {
            int R = SColor.R;
            int G = SColor.G;
            int B = SColor.B;

            R += RED;
            if (R > 255)
            {
                R = 255;
            }
            if (R < 0)
            {
                R = 0;
            }
            G += GREEN;
            if (G > 255)
            {
                G = 255;
            }
            if (G < 0)
            {
                G = 0;
            }
            B += BLUE;
            if (B > 255)
            {
                B = 255;
            }
            if (B < 0)
            {
                B = 0;
            }

            return Color.FromArgb(R, G, B);
        }
        /// <summary>
        /// Linear interpolation per channel: 0 percent returns SColor and 100 returns DColor.
        /// Integer division truncates toward zero, which is why Blue to Green at 50 gives blue 128.
        /// The result is always opaque, and percentages outside 0..100 can push channels beyond the
        /// byte range.
        /// </summary>
        private static Color Blend(Color SColor, Color DColor, int Percentage)
        {
            int R = SColor.R + (((DColor.R - SColor.R) * Percentage) / 100);
            int G = SColor.G + (((DColor.G - SColor.G) * Percentage) / 100);
            int B = SColor.B + (((DColor.B - SColor.B) * Percentage) / 100);
            return Color.FromArgb(R, G, B);
        }



        #endregion
        #region on things
        /// <summary>
        /// Captures the mouse so the release still arrives if the pointer leaves the control, then
        /// queues a normal repaint.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            this.Capture = true;
            base.Invalidate();
        }

        /// <summary>
        /// Releases the capture taken in OnMouseDown and queues a repaint.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            base.Invalidate();
            this.Capture = false;
            base.Invalidate();
        }

        /// <summary>
        /// Pass-through overrides that keep the base control's default behaviour.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
        }
        #endregion
    }
    
    /// <summary>
    /// Its names supply the default Units text, and the Units property refers to this type in its
    /// attribute.
    /// </summary>
    enum DEGREE { C, F };
}
