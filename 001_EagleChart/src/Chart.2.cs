/*
 * Plots several channels of samples as lines in a WinForms control, with margins that hold a
 * title, axis labels and captions. The AddData overloads write samples into per-channel buffers of
 * FIFOMAX floats, tracked by _head, _tail and _size, adjust the ranges, then call Draw, which
 * copies the grid bitmap into _lines, plots the traces and puts them on screen. DrawOuter runs on
 * resize, on paint, on mouse release and when a range changes; it recomputes the scale with
 * UpdateChart, rebuilds the grid bitmap and paints the margins. Each range is held twice: in
 * _setup as configured, and in _minx, _maxx, _miny and _maxy as displayed, and the two differ
 * after a mouse zoom or pan. DrawOuter must have run before Draw, because paint_Graph clones the
 * grid bitmap that DrawOuter makes. Save and Print route the control's screen pixels through the
 * clipboard.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Text;
using System.Diagnostics;
using System.Globalization;

namespace EagleChart
{
	/// <summary>
	/// Inherits from System.Windows.Forms.UserControl
	/// </summary>
	public class Chart : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Capacity of each channel buffer and of _Xvalue; the float AddData overloads restart the
		/// buffer once _size reaches it.
		/// </summary>
		private const int FIFOMAX=100000;

		/// <summary>
		/// One CHANNELDATA per channel; its buffer holds that channel's samples by sample index.
		/// </summary>
		private CHANNELDATA[] _databuffer=null;
		/// <summary>
		/// X position of each sample, used only in XScope mode and filled by the double AddData
		/// overload.
		/// </summary>
		private double[] _Xvalue=null;
		/// <summary>
		/// Plot area in pixels after the margins are removed, set by UpdateChart.
		/// </summary>
		private double _width, _height;
		private CHART _setup;
		/// <summary>
		/// _head is the next write index, _tail is the read start used by paint_Graph, and _size is
		/// the sample count. Nothing here advances _tail, so samples occupy indices 0 to _size-1
		/// and _head always equals _size.
		/// </summary>
		private int _head=0, _tail=0,_size=0;
		/// <summary>
		/// Pixels per data unit on each axis, derived in UpdateChart from the plot size and the
		/// displayed range.
		/// </summary>
		private double _xdiv=1, _ydiv=1;
		/// <summary>
		/// Press and release points of a mouse zoom or pan, stored in data units rather than
		/// pixels.
		/// </summary>
		private int _zoomstartx=0, _zoomstopx=0;
		private float _zoomstarty=0, _zoomstopy=0;
		/// <summary>
		/// Set by any left or right press; while it is true, the MinX and MaxX setters leave the
		/// displayed X range alone.
		/// </summary>
		private bool _zoom=false;
		/// <summary>
		/// Displayed range, which the constructor overwrites with the configured one.
		/// </summary>
		private int _minx=1000, _maxx=4000;
		private float _miny=700, _maxy=1000;
		private bool _drag=false;
		private int _mousepos=0;
		/// <summary>
		/// _backImage holds the grid only, _lines holds the grid plus traces, and _chartgraphic is
		/// a screen Graphics shifted to the plot origin.
		/// </summary>
		private Bitmap _backImage=null;
		private System.Drawing.Printing.PrintDocument printDocument;
		private System.ComponentModel.Container components = null;
		private bool _draw=true;
		private Graphics _chartgraphic=null;
		private Bitmap _lines=null;

		/// <summary>
		/// Creates a chart for num channels, at most 32, the size of the colour and visibility
		/// arrays.
		/// </summary>
		/// <param name="num">number of channels</param>
		public Chart(int num)
		{
			_setup=new CHART(num);
			_databuffer=new CHANNELDATA[num];
			// Each channel gets its own buffer sized to FIFOMAX, so memory grows linearly with
			// num.
			for(int i=0;i<num;i++)_databuffer[i]=new CHANNELDATA(FIFOMAX);
			_Xvalue=new double[FIFOMAX];
			// The visible range starts at the configured one.
			_minx=_setup.minx;
			_maxx=_setup.maxx;
			_miny=_setup.miny;
			_maxy=_setup.maxy;
			// Last, since its Size change paints, which needs _setup.
			InitializeComponent();
		}

		/// <summary>
		/// when user move
		/// </summary>
		protected override void OnMove(EventArgs e)
		{
			_draw=false;
			base.OnMove(e);
		}
		/// <summary>
		/// When user end move
		/// </summary>
		public void MoveDone(bool d)
		{
			_draw=true;
		}
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
				// The cached screen Graphics and both bitmaps are owned by this control and
				// released here together with the print document.
				if(_chartgraphic!=null)_chartgraphic.Dispose();
				if(_lines!=null)_lines.Dispose();
				if(_backImage!=null)_backImage.Dispose();
				printDocument.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.printDocument = new System.Drawing.Printing.PrintDocument();
			this.printDocument.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument_PrintPage);
			// 
			// Chart
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Name = "Chart";
			this.Size = new System.Drawing.Size(520, 288);

		}

		/// <summary>
		/// Save Bitmap to file
		/// </summary>
		public void Save()
		{
			// Saving goes through the clipboard: CaptureToClipboard places a copy of the screen
			// pixels there, and after the dialog the same bitmap is read back and written to the
			// chosen file. The clipboard contents are replaced as a side effect, and any
			// exception, including one from the capture, becomes the error box.
			SaveFileDialog	saveFileDialog=new SaveFileDialog();
			try
			{
				CaptureToClipboard();
				// Starts the dialog in a subfolder of the user's application data folder.
				saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\WV2";
				saveFileDialog.Filter="Bitmap|*.bmp";
				saveFileDialog.DefaultExt="bmp";
				if(saveFileDialog.ShowDialog()==DialogResult.OK)
				{
					Bitmap image=(Bitmap)Clipboard.GetDataObject().GetData("Bitmap");
					image.Save(saveFileDialog.FileName);
					image.Dispose();		
				}
			} 
			catch
			{
				MessageBox.Show(this,"Fail to save image","Error", MessageBoxButtons.OK,MessageBoxIcon.Error);				
			}
			finally
			{
				saveFileDialog.Dispose();
			}
		}
		/// <summary>
		/// Print Bitmap
		/// </summary>
		public void Print()
		{
			PrintDialog printDialog = new PrintDialog();
			try
			{
				// The capture is taken before the dialog opens, so the printout shows the control
				// as it looked when Print was called.
				CaptureToClipboard();
				printDocument.DefaultPageSettings.Landscape=true;	
				printDialog.Document = printDocument;
				if(printDialog.ShowDialog()==DialogResult.OK)
				{
					// Printing raises PrintPage, which reads the captured bitmap back from the
					// clipboard.
					printDocument.Print();
				}
			} 
			catch
			{
				MessageBox.Show(this,"Fail to print image","Error", MessageBoxButtons.OK,MessageBoxIcon.Error);				
			}
			finally
			{
				printDialog.Dispose();
			}
		}
		/// <summary>
		/// Print Preview Bitmap
		/// </summary>
		public void PrintPreview()
		{
			PrintPreviewDialog printPreviewDialog = new PrintPreviewDialog();
			try
			{
				CaptureToClipboard();
				printDocument.DefaultPageSettings.Landscape=true;	
				printPreviewDialog.Document = printDocument;
				// The preview renders its pages by raising PrintPage, so it also depends on the
				// bitmap captured just above.
				printPreviewDialog.ShowDialog();
			} 
			catch
			{
				MessageBox.Show(this,"Fail to print image","Error", MessageBoxButtons.OK,MessageBoxIcon.Error);				
			}
			finally
			{
				printPreviewDialog.Dispose();
			}
		}


		/// <summary>
		/// capture screen region to clipboard
		/// </summary>
		private void CaptureToClipboard()
		{
			// Copies the control's on-screen pixels into a new bitmap with BitBlt and SRCCOPY and
			// places the bitmap on the clipboard. The catch block releases the same three objects
			// and rethrows, so the caller's error box still appears.
			Graphics srcGraphics = this.CreateGraphics();
			Bitmap image = new Bitmap(this.Width, this.Height);
			Graphics destGraphics = Graphics.FromImage(image);
			try
			{
				IntPtr src_hdc = srcGraphics.GetHdc();
				IntPtr dest_hdc = destGraphics.GetHdc();

				Win32Support.BitBlt(dest_hdc, 0, 0, this.Width, this.Height, src_hdc, 0, 0,
					Win32Support.TernaryRasterOperations.SRCCOPY);
				// Both device contexts are released before the bitmap is handed to the clipboard
				// and disposed.
				srcGraphics.ReleaseHdc(src_hdc);
				destGraphics.ReleaseHdc(dest_hdc);
				// The second argument asks the clipboard to keep the data after the application
				// exits.
				Clipboard.SetDataObject(image,true);
				image.Dispose();
				srcGraphics.Dispose();
				destGraphics.Dispose();
			} 
			catch
			{
				image.Dispose();
				srcGraphics.Dispose();
				destGraphics.Dispose();
				throw;
			}
		}

		/// <summary>
		/// Print bitmap
		/// </summary>
		private void printDocument_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
		{
			// Reads back the bitmap that CaptureToClipboard stored and draws it at the page origin
			// at its own size.
			Bitmap printImage=(Bitmap)Clipboard.GetDataObject().GetData("Bitmap");
			try
			{
				e.Graphics.DrawImage(printImage,0,0);
				printImage.Dispose();
			} 
			catch
			{
				printImage.Dispose();
				throw;
			}
		}

//Chart Display Properties

		/// <summary>
		/// Chart Display Max.
		/// </summary>
		[Category("Appearance"),
		Browsable(true),
		RefreshProperties(RefreshProperties.All),
		Description("Chart display Max")]
		public float Max
		{
			// The setters here only store values; nothing repaints until the next resize, paint,
			// data add or mouse release.
			get{return _setup.maxy;}
			set
			{
				// Max cannot fall to Min or below. Such a value becomes Min+1, so the range never
				// reaches zero or goes negative.
				if(value<=_setup.miny)_setup.maxy=_setup.miny+1f;
				else _setup.maxy=value;
				// Example: with Min at 700, setting Max to 650 stores 701. The displayed top edge
				// is replaced as well, even while zoomed.
				_maxy=_setup.maxy;
			}
		}
		/// <summary>
		/// Chart Display Min.
		/// </summary>
		[Category("Appearance"),
		Browsable(true),
		RefreshProperties(RefreshProperties.All),
		Description("Chart display Min")]
		public float Min
		{
			get{return _setup.miny;}
			set
			{
				// Min cannot reach Max. Such a value becomes Max-1.
				if(value>=_setup.maxy)_setup.miny=_setup.maxy-1f;
				else _setup.miny=value;
				// Example: with Max at 1000, setting Min to 1200 stores 999.
				_miny=_setup.miny;
			}
		}

		/// <summary>
		/// Chart Display Width.
		/// </summary>
		[Category("Appearance"),
		Browsable(true),
		RefreshProperties(RefreshProperties.All),
		Description("Chart display Width")]
		public int ChartWidth
		{
			get{return _setup.chartwidth;}
			set
			{
				// Keeps minx and moves maxx: with minx 1000, a width of 3000 gives maxx 4000. The
				// displayed X range follows even while zoomed.
				_setup.chartwidth=value;
				_setup.maxx=_setup.minx+value;
				_maxx=_setup.maxx;
			}
		}
		/// <summary>
		/// Chart Display MaxX.
		/// </summary>
		[Category("Appearance"),
		Browsable(true),
		RefreshProperties(RefreshProperties.All),
		Description("Chart display MaxX")]
		public int MaxX
		{
			get{return _setup.maxx;}
			set
			{
				// With autosizewidth set, the width stretches to fit; otherwise the window slides
				// and keeps its width. For example, with width 3000, setting MaxX to 5000 moves
				// minx to 2000.
				_setup.maxx=value;
				if(_setup.autosizewidth)_setup.chartwidth=_setup.maxx-_setup.minx;
				else _setup.minx=_setup.maxx-_setup.chartwidth;
				// While zoomed, the displayed range stays put, so a Scope-mode scroll from AddData
				// does not undo the user's zoom.
				if(!_zoom)
				{
					_maxx=_setup.maxx;
					_minx=_setup.minx;
				}
			}
		}
		/// <summary>
		/// Chart Display MinX.
		/// </summary>
		[Category("Appearance"),
		Browsable(true),
		RefreshProperties(RefreshProperties.All),
		Description("Chart display MinX")]
		public int MinX
		{
			get{return _setup.minx;}
			set
			{
				// Mirrors MaxX: with autosizewidth off and width 3000, setting MinX to 0 moves
				// maxx to 3000.
				_setup.minx=value;
				if(_setup.autosizewidth)_setup.chartwidth=_setup.maxx-_setup.minx;
				else _setup.maxx=_setup.minx+_setup.chartwidth;
				if(!_zoom)
				{
					_minx=_setup.minx;
					_maxx=_setup.maxx;
				}
			}
		}
		/// <summary>
		/// Chart Caption.
		/// </summary>
		[Category("Appearance"),
		Browsable(true),
		RefreshProperties(RefreshProperties.All),
		Description("Chart Caption")]
		public string Caption
		{
			get{return _setup.title;}
			set{_setup.title=value;}
		}
		/// <summary>
		/// Chart X-Caption.
		/// </summary>
		[Category("Appearance"),
		Browsable(true),
		RefreshProperties(RefreshProperties.All),
		Description("Chart X-Caption")]
		public string XCaption
		{
			get{return _setup.XCaption;}
			set{_setup.XCaption=value;}
		}
		/// <summary>
		/// Chart Y-Caption.
		/// </summary>
		[Category("Appearance"),
		Browsable(true),
		RefreshProperties(RefreshProperties.All),
		Description("Chart Y-Caption")]
		public string YCaption
		{
			get{return _setup.YCaption;}
			set{_setup.YCaption=value;}
		}
		/// <summary>
		/// Left Space.
		/// </summary>
		[Category("Appearance"),
		Browsable(true),
		RefreshProperties(RefreshProperties.All),
		Description("Left Space")]
		public int LeftSpace
		{
			get{return _setup.leftspace;}
			set{_setup.leftspace=value;}
		}
		/// <summary>
		/// Bottom Space.
		/// </summary>
		[Category("Appearance"),
		Browsable(true),
		RefreshProperties(RefreshProperties.All),
		Description("Bottom Space")]
		public int BottomSpace
		{
			get{return _setup.bottomspace;}
			set{_setup.bottomspace=value;}
		}
		/// <summary>
		/// Grid Color.
		/// </summary>
		[Category("Appearance"),
		Browsable(true),
		RefreshProperties(RefreshProperties.All),
		Description("Grid Color")]
		public Color GridColor
		{
			// Stored as bordercolor, which RenderBackground uses for the dotted grid lines and the
			// tick marks.
			get{return _setup.bordercolor;}
			set
			{
				_setup.bordercolor=value;
			}
		}
		/// <summary>
		/// Back Color
		/// </summary>
		[Category("Appearance"),
		Browsable(true),
		RefreshProperties(RefreshProperties.All),
		Description("Back Color")]
		public Color Back_Color
		{
			// Fills the four margin strips in paint_Text.
			get{return _setup.backcolor;}
			set{_setup.backcolor=value;}
		}
		/// <summary>
		/// Chart Back Color.
		/// </summary>
		[Category("Appearance"),
		Browsable(true),
		RefreshProperties(RefreshProperties.All),
		Description("Chart Back Color")]
		public Color ChartBackColor
		{
			// Fills the plot area of the grid bitmap in RenderBackground.
			get{return _setup.chartbackcolor;}
			set{_setup.chartbackcolor=value;}
		}
		/// <summary>
		/// Chart display auto scale.
		/// </summary>
		[Category("Appearance"),
		Browsable(true),
		RefreshProperties(RefreshProperties.All),
		Description("Chart display auto scale")]
		public bool AutoScale
		{
			// When true, the AddData overloads widen the Y range to fit incoming samples, with a
			// margin of 5 units.
			get{return _setup.autosize;}
			set{_setup.autosize=value;}
		}
		/// <summary>
		/// Chart auto scale Width
		/// </summary>
		[Category("Appearance"),
		Browsable(true),
		RefreshProperties(RefreshProperties.All),
		Description("Chart display auto scale width")]
		public bool AutoScaleWidth
		{
			// Decides whether setting MinX or MaxX changes the width or keeps it and shifts the
			// other edge.
			get{return _setup.autosizewidth;}
			set{_setup.autosizewidth=value;}
		}
		/// <summary>
		/// Chart Data Update mode.
		/// </summary>
		[Category("Update"),
		Browsable(true),
		RefreshProperties(RefreshProperties.All),
		Description("Chart data update mode")]
		public MODE Mode
		{
			// XScope plots samples against _Xvalue, and any other mode plots them against their
			// index. Scope also scrolls and restarts the window. The double AddData overload
			// forces XScope.
			get{return _setup.mode;}
			set{_setup.mode=value;}
		}

  /// <summary>
  /// When component size was changed
  /// </summary>
  /// <param name="e"></param>
		protected override void OnSizeChanged(EventArgs e)
		{
			// Margins and grid must be rebuilt first, because the new size changes _width and
			// _height and Draw clones the resulting grid bitmap. Draw then makes a new Graphics
			// sized to the control.
			base.OnSizeChanged (e);
			using(Graphics g=this.CreateGraphics())
				DrawOuter(new PaintEventArgs(g,new Rectangle(Location,this.Size)));
			Draw();
		}
		
		private void DrawOuter(PaintEventArgs e)
		{
			// Below 50 pixels in either direction nothing is rendered and the previous bitmaps are
			// kept.
			if(Width<50 || Height<50)return;
			// Must run first, because RenderBackground sizes the grid bitmap from _width and
			// _height.
			UpdateChart();
            paint_Border(e);
			RenderBackground();
            paint_Text(e);
			e.Dispose();
		}

		/// <summary>
		/// Replaces the cached Graphics on each call so it matches the current size. The matrix
		/// moves the origin by leftspace and topspace, so paint_Graph and DrawScreen work with
		/// (0,0) at the top-left of the plot area.
		/// </summary>
		private void Draw()
		{
			if(Width<50 || Height<50)return;
			if(_chartgraphic!=null)_chartgraphic.Dispose();
			_chartgraphic=this.CreateGraphics();
			Matrix m=new Matrix(1,0,0,1,_setup.leftspace,_setup.topspace);
			_chartgraphic.Transform=m;
			m.Dispose();
			paint_Graph(_chartgraphic);
			DrawScreen();
		}

		private void UpdateChart()
		{
			// Example: Width 520, leftspace 60 and rightspace 20 give _width 440; a range of 1000
			// to 4000 then gives _xdiv 440/3000, about 0.147 pixels per unit. The int range width
			// converts to double, so a zero width yields infinity rather than an exception.
			_width=Width-(_setup.leftspace+_setup.rightspace); 
			_height=Height-(_setup.topspace+_setup.bottomspace);			
			_xdiv=_width/(_maxx-_minx); 
			_ydiv=_height/(_maxy-_miny); 			
		}

		/// <summary>
		/// when form redraws
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			// A repaint rebuilds the margins and grid but does not replot; DrawScreen shows the
			// traces last plotted into _lines.
			DrawOuter(e);
			DrawScreen();
		}

		private void RenderBackground()
		{
			int i;
			double div;
			// The grid division count depends on _maxx: below 1000 it is 10, from 1001 to 9999 it
			// is 8, and otherwise it is 7, including exactly 1000. paint_Text uses the same rule,
			// so labels sit on the grid lines.
			if(_maxx<1000)div=10;
			else if(_maxx>1000 && _maxx<10000)div=8;
			else div=7;
			Point p1, p2;
			SolidBrush s=new SolidBrush(_setup.chartbackcolor);
			Pen m1=new Pen(_setup.bordercolor,1);
			if(_backImage!=null)_backImage.Dispose();
			// The bitmap is two pixels larger than the plot, while the fill below covers only
			// _width by _height.
			_backImage=new Bitmap((int)_width+2,(int)_height+2);

			Graphics g=Graphics.FromImage(_backImage);
			g.FillRectangle(s, 0, 0, (int)_width, (int)_height);

			m1.DashStyle=System.Drawing.Drawing2D.DashStyle.Dot;
			// Draws div+1 lines each way, so the last one lands on the far edge. For example,
			// _maxx 4000 gives 8 divisions and 9 lines.
			for(i=0;i<div+1;i++)
			{
				p1=new Point((int)(_width/div*i),0);
				p2=new Point((int)(_width/div*i),(int)_height);
				g.DrawLine(m1,p1,p2);

				p1=new Point(0,(int)(_height/div*i));
				p2=new Point((int)_width,(int)(_height/div*i));
				g.DrawLine(m1,p1,p2);
			}
			m1.DashStyle=System.Drawing.Drawing2D.DashStyle.Solid;
			// 50 short ticks along the horizontal centre line, each reaching 2*(_height/500) above
			// and below it; with _height 250 that is 1 pixel each way.
			for(i=0;i<50;i++)
			{
				p1=new Point((int)(_width/50*i),(int)(_height/2-2*(_height/500)));
				p2=new Point((int)(_width/50*i),(int)(_height/2+2*(_height/500)));
				g.DrawLine(m1,p1,p2);
			}
			for(i=0;i<50;i++)
			{
				p1=new Point((int)(_width/2-2*(_width/500)),(int)(_height/50*i));
				p2=new Point((int)(_width/2+2*(_width/500)),(int)(_height/50*i));
				g.DrawLine(m1,p1,p2);
			}
			m1.Dispose();
			s.Dispose();
			g.Dispose();
		}

		private void paint_Background(Graphics g)
		{
			if (g == null) return;
		}


		private void paint_Graph(Graphics g)
		{
			if(g==null)return;
			int i, j;
			Point p1, p2;
			// A fixed en-US culture keeps the separators the same whatever the user's culture;
			// with no decimals, 1234 prints as "1,234".
			NumberFormatInfo nfi1 = new CultureInfo("en-US", false).NumberFormat;
			nfi1.NumberDecimalDigits=0;
			Point p3;
			StringFormat scc=new StringFormat();
			SolidBrush forebrush=new SolidBrush(this.ForeColor);

			if(_lines!=null)_lines.Dispose();
			// A fresh clone of the grid on every call keeps old traces from piling up; _backImage
			// must already exist from DrawOuter.
			_lines=(Bitmap)_backImage.Clone();
			Graphics gr=Graphics.FromImage(_lines);
			Pen pen=new Pen(Color.Black,1);

			// With one sample, each channel gets a zero-length line at x 0 from its latest value
			// at _head-1. The visible flags are not checked in this case.
			if(_size==1)
			{
				for(j=0;j<_setup.numchan;j++)
				{
					// The Y mapping reduces to (_maxy - value) * _ydiv. With the range 700 to 1000
					// and _ydiv 1, a value of 850 lands at y 150. Values outside the range fall
					// outside the bitmap.
					p1=new Point(0,(int)((_maxy-_miny-(_databuffer[j].buffer[_head-1]-_miny))*_ydiv));
					p2=p1;
					pen.Color=_setup.chancolor[j];
					gr.DrawLine(pen,p1,p2);
				}
			}
			else if(_size>1)
			{
				if(_setup.mode==MODE.XScope)
				{
					for(i=0;i<_size-1;i++)
					{
						for(j=0;j<_setup.numchan;j++)
						{
							if(_setup.visible[j])
							{
								// In XScope mode, each segment joins consecutive samples at their
								// stored X values, offset by _minx and scaled by _xdiv.
								p1=new Point((int)((_Xvalue[i]-_minx)*_xdiv),(int)((_maxy-_miny-(_databuffer[j].buffer[_tail+i]-_miny))*_ydiv));
								p2=new Point((int)((_Xvalue[i+1]-_minx)*_xdiv),(int)((_maxy-_miny-(_databuffer[j].buffer[_tail+i+1]-_miny))*_ydiv));
								pen.Color=_setup.chancolor[j];
								gr.DrawLine(pen,p1,p2);
							}
						}
						p3=new Point(2,2);										
						// Shows the X value at _mousepos at the top-left of the plot, with no
						// decimals.
						gr.DrawString(_Xvalue[_mousepos].ToString("N",nfi1), this.Font, forebrush, p3,scc);	
					}
				}
				else
				{
					// Index mode draws only the samples inside the displayed X window, stopping at
					// whichever ends first, the window or the data. A negative _minx from panning
					// starts the loop at 0, and points keep their offset from _minx. For example,
					// with _minx 1000, sample 1000 is drawn at x 0.
					for(i=_minx;(i<_maxx-1)&&(i<_size-1);i++)
					{
						if(i<0)i=0;
						for(j=0;j<_setup.numchan;j++)
						{
							if(_setup.visible[j])
							{
								p1=new Point((int)((i-_minx)*_xdiv),(int)((_maxy-_miny-(_databuffer[j].buffer[_tail+i]-_miny))*_ydiv));
								p2=new Point((int)(((i+1)-_minx)*_xdiv),(int)((_maxy-_miny-(_databuffer[j].buffer[_tail+i+1]-_miny))*_ydiv));
								pen.Color=_setup.chancolor[j];
								gr.DrawLine(pen,p1,p2);
							}
						}
					}
				}
			}
			scc.Dispose();
			gr.Dispose();
			pen.Dispose();
			forebrush.Dispose();
		}


		private void DrawScreen()
		{
			// If there is no cached Graphics yet, Draw creates one and calls back here. The second
			// check stops the recursion when the control is under 50 pixels and Draw made nothing.
			if(_chartgraphic==null)
				Draw();
			if(_chartgraphic==null)return;
			_chartgraphic.DrawImage(_lines,new Point(0,0));
		}

		private void paint_Border(PaintEventArgs e)
		{
			if(e==null)return;
			if(e.Graphics==null)return;

			Pen p =new Pen(_setup.outerbordercolor,4);
			p.Dispose();

		}
		private void paint_Text(PaintEventArgs e)
		{
			// Paints the right, top, bottom and left margin strips, each built in a temporary
			// bitmap and then drawn onto the control. The left strip is drawn last at (0,0), over
			// the top-left corner.
			int Py=0;
			double div;

			if(_maxx<1000)div=10;
			else if(_maxx>1000 && _maxx<10000)div=8;
			else div=7;
			
			if(e==null)return;
			if(e.Graphics==null)return;

            string ss;
            int i;
            Rectangle rects;
            Graphics g1;
			SolidBrush backbrush=new SolidBrush(_setup.backcolor);
			SolidBrush forebrush=new SolidBrush(ForeColor);
			Font smallfont=new Font(Font.FontFamily,8.0f);
			Bitmap ma;
			NumberFormatInfo nfi = new CultureInfo("en-US", false).NumberFormat;
			Point tPoint;
            StringFormat sf = new StringFormat();
//Right
			ma=new Bitmap(_setup.rightspace,Height);
			g1=Graphics.FromImage(ma);
			rects=new Rectangle(0,0,_setup.rightspace,Height);
			g1.FillRectangle(backbrush,rects);
			// The right and bottom strips are placed two pixels further out than their widths
			// would put them.
			e.Graphics.DrawImage(ma,new Point(Width-(_setup.rightspace-2),0));
//Top
			g1.Dispose();ma.Dispose();
			ma=new Bitmap(Width,_setup.topspace);
			g1=Graphics.FromImage(ma);
			rects=new Rectangle(0,0,Width,_setup.topspace);
			g1.FillRectangle(backbrush,rects);
			SizeF tSize = txt_Size(e.Graphics, _setup.title, Font);
			// Centres the title in the top strip using its measured size.
			tPoint = new Point((int)((Width - tSize.Width) / 2), (int)((_setup.topspace - tSize.Height) / 2));
			g1.DrawString(_setup.title, Font, forebrush, tPoint, sf);
			e.Graphics.DrawImage(ma,new Point(0,0));
//Bottom
			g1.Dispose();ma.Dispose();
			ma=new Bitmap(Width,_setup.bottomspace);
			g1=Graphics.FromImage(ma);
			rects=new Rectangle(0,0,Width,_setup.bottomspace);
			g1.FillRectangle(backbrush,rects);
			nfi.NumberDecimalDigits=0;
			for(i=0;i<=div;i++)
			{
				// Example: with the range 1000 to 4000 and 8 divisions, the step is 375, giving
				// labels 1,000, 1,375 and so on up to 4,000.
				ss=((_maxx-_minx)/div*i+_minx).ToString("n",nfi);
				SizeF xnSize = txt_Size(e.Graphics, ss, smallfont);
				// With no X caption, the labels are centred vertically in the strip; otherwise
				// they sit 3 pixels from the top, leaving room for the caption below.
				if(_setup.XCaption=="")Py=(int)((_setup.bottomspace-xnSize.Height)/2);
				else Py=3;
				// The first label starts at the plot's left edge; the others are centred on their
				// grid lines.
				if(i==0)
					tPoint = new Point(_setup.leftspace, Py);				
				else
					tPoint = new Point((int)(_width * (i / div) + _setup.leftspace - (xnSize.Width / 2.0)), Py);
				g1.DrawString(ss, smallfont, forebrush, tPoint, sf);
			}

			SizeF xctSize = txt_Size(e.Graphics, _setup.XCaption, Font);
			// Places the caption Py pixels above the strip bottom, mirroring the labels' gap from
			// the top.
			tPoint = new Point((int)(_width / 2 + _setup.leftspace - (xctSize.Width / 2.0)), (int)(_setup.bottomspace - (Py + xctSize.Height)));
			g1.DrawString(_setup.XCaption, Font, forebrush, tPoint, sf);
			e.Graphics.DrawImage(ma,new Point(0,Height-(_setup.bottomspace-2)));
//Left
			g1.Dispose();ma.Dispose();
			ma=new Bitmap(_setup.leftspace,Height);
			g1=Graphics.FromImage(ma);
			rects=new Rectangle(0,0,_setup.leftspace,Height);
			g1.FillRectangle(backbrush,rects);
			// The decimal count shrinks as the range widens. For example, the range 700 to 1000
			// (width 300) gets 1 decimal, and the labels run from 1,000.0 down to 700.0 in steps
			// of 30.
			if(_maxy-_miny<0.1f)nfi.NumberDecimalDigits=4;
			else if(_maxy-_miny<1)nfi.NumberDecimalDigits=3;
			else if(_maxy-_miny<2)nfi.NumberDecimalDigits=2;
			else nfi.NumberDecimalDigits=1;
			for(i=0;i<=10;i++)
			{
				// Eleven labels from top to bottom, so i=0 is _maxy and i=10 is _miny.
				ss=(_miny+(_maxy-_miny)/10d*(10-i)).ToString("n",nfi);
				SizeF yxtSize = txt_Size(e.Graphics, ss, smallfont);
				// With no Y caption, the labels are centred in the strip; otherwise they are
				// right-aligned 3 pixels from the plot.
				if(_setup.YCaption=="")Py=(int)((_setup.leftspace-yxtSize.Width)/2);
				else Py=(int)(_setup.leftspace-yxtSize.Width-3);
                tPoint = new Point(Py, (int)(_height * (i / 10.0) + _setup.topspace - (yxtSize.Height / 2.0f)));
				g1.DrawString(ss,smallfont, forebrush, tPoint, sf);
			}
			SizeF yctSize = txt_Size(e.Graphics, _setup.YCaption, Font);
            // The caption is measured as horizontal text, so its width is its length once drawn
            // vertically; subtracting half of it centres the caption on the plot.
            tPoint = new Point(1, (int)(_height / 2 + _setup.topspace - (yctSize.Width / 2.0f)));
            sf.FormatFlags = StringFormatFlags.DirectionVertical;
			g1.DrawString(_setup.YCaption,Font, forebrush,tPoint,sf);
			e.Graphics.DrawImage(ma,new Point(0,0));

			backbrush.Dispose();
			forebrush.Dispose();
			smallfont.Dispose();
			sf.Dispose();
			g1.Dispose();
			ma.Dispose();
		}
		/// <summary>
		/// Set the Chart line color
		/// </summary>
		/// <param name="color">array of color</param>
		public void SetColor(Color[] color)
		{
			if(_setup.numchan>0)
			{
				// Copies the first numchan colours, so the array must hold at least that many.
				for(int i=0;i<_setup.numchan;i++)
				{
					_setup.chancolor[i]=color[i];
				}
			}
		}

		/// <summary>
		/// Turn on/off the Chart line
		/// </summary>
		/// <param name="count">number of lines</param>
		/// <param name="state">visible or invisible</param>
		public void SetVisible(int count,bool state)
		{
			// count is used as the channel index. The line loops in paint_Graph skip hidden
			// channels.
			_setup.visible[count]=state;
		}

		/// <summary>
		/// Clear count and pointers
		/// </summary>
		private void ResetFIFO()
		{
			// Only the indices are reset; old sample values stay in the buffers but lie beyond
			// _size and are not drawn.
			_head=0;
			_tail=0;
			_size=0;
		}
		/// <summary>
		/// Clear chart
		/// </summary>
		public void ClearChart()
		{
			// Replots an empty grid; the margins are not redrawn.
			ResetFIFO();
			UpdateChart();
			Draw();
		}

		/// <summary>
		/// Process and display the double buffer all at once.
		/// </summary>
		/// <param name="data">The data buffer to process</param>
		/// <param name="count">The number of valid entries to process in the buffer</param>
		public void AddData(double[] data, double[] Xvalue, long count)
		{
			// data is interleaved: channel i of sample j sits at i + j*numchan. With 2 channels,
			// channel 1 of sample 3 is at index 7.
			if(_setup.numchan<1)return;
			int i;
			_setup.mode=MODE.XScope;
			if(_setup.autosize)
			{
				// Auto scale starts from the first sample, so the range fits this data set only.
				// Min is clamped below Max, so the range starts at least one wide.
				Max=(int)data[0];
				// Max is clamped against the old Min. Example: old range 700 to 1000 with data[0]
				// 500 gives Max 701, then Min 500. With data[0] 850, Max becomes 850, then Min
				// becomes 849.
				Min=(int)data[0];
			}
			ResetFIFO();
			// These go through the setters, so with autosizewidth off and width 3000, X values
			// from 0 to 100 end at minx -2900 and maxx 100. While zoomed, the displayed range does
			// not move.
			MinX=(int)Xvalue[0];
			MaxX=(int)Xvalue[count-1];
			if(_setup.numchan>0)
			{
				for(int j=0;j<count;j++)
				{
					// After the reset, _head equals j, so element j is copied. count must not
					// exceed FIFOMAX.
					_Xvalue[_head]=Xvalue[_head];
					for(i=0;i<_setup.numchan;i++)
					{
						if(_setup.autosize)
						{
							if(data[i+j*_setup.numchan]>_setup.maxy) 
							{
								// The cast truncates toward zero before the margin is added:
								// 1003.7 gives Max 1008. Each sample can move only one bound.
								Max=(int)data[i+j*_setup.numchan]+5;
							}
							else if(data[i+j*_setup.numchan]<_setup.miny) 
							{
								Min=(int)data[i+j*_setup.numchan]-5;
							}
						}
						_databuffer[i].buffer[_head]=(float)data[i+j*_setup.numchan];
					}
					_size++;
					_head++;
				}
				// Margins and traces are redrawn once, after all samples are stored.
				using(Graphics g=this.CreateGraphics())
					DrawOuter(new PaintEventArgs(g,new Rectangle(Location,this.Size)));
				Draw();
			}
		}
		/// <summary>
		/// Process and display the data all at once.
		/// </summary>
		/// <param name="data">The data buffer to process</param>
		/// <param name="count">The number of data</param>
		public void AddData(float[] data, int count)
		{
			if(_setup.numchan<1)return;
			// Refreshes _xdiv and _ydiv before any drawing in this call.
			UpdateChart();
			// In Scope mode, a window already full at the start of a call is cleared, so the next
			// sweep starts again at index 0.
			if(_setup.mode==MODE.Scope && _size>=_setup.chartwidth)
			{
				ResetFIFO();
			}

			if(_setup.numchan>0)
			{
				for(int j=0;j<count;j++)
				{
					for(int i=0;i<_setup.numchan;i++)
					{
						if(_setup.autosize)
						{
							if(data[i+j*_setup.numchan]>_setup.maxy) 
							{
								// Writes _setup directly, bypassing the Max and Min clamps. The
								// margins are repainted at once, and DrawOuter's UpdateChart also
								// refreshes _ydiv for the new range.
								_setup.maxy=(int)data[i+j*_setup.numchan]+5;
								_maxy=_setup.maxy;
								using(Graphics g=this.CreateGraphics())
									DrawOuter(new PaintEventArgs(g,new Rectangle(Location,this.Size)));
							}
							else if(data[i+j*_setup.numchan]<_setup.miny) 
							{
								_setup.miny=(int)data[i+j*_setup.numchan]-5;
								_miny=_setup.miny;
								using(Graphics g=this.CreateGraphics())
									DrawOuter(new PaintEventArgs(g,new Rectangle(Location,this.Size)));
							}
						}
						_databuffer[i].buffer[_head]=data[i+j*_setup.numchan];
					}
					_size++;
					_head++;
					// At capacity, the buffer restarts at index 0 and MinX is reset to 0, which
					// also moves maxx or the width through the setter.
					if(_size>=FIFOMAX)
					{
						ResetFIFO();
						MinX=0;
					}
					// Within a call, the window scrolls once the data passes the width. For
					// example, with width 3000 and _size 3001, the range becomes 1 to 3001.
					if(_setup.mode==MODE.Scope && _size>_setup.chartwidth)
					{
						MaxX=_size;
						MinX=_size-_setup.chartwidth;
						using(Graphics g=this.CreateGraphics())
							DrawOuter(new PaintEventArgs(g,new Rectangle(Location,this.Size)));
					}
				}
				// Traces are replotted once per call, not once per sample.
				Draw();
			}
		}
		/// <summary>
		/// Process and display the data one point at a time.
		/// </summary>
		/// <param name="data">array of float data</param>
		public void AddData(float[] data)
		{
			// Takes one sample per channel, so data must hold at least numchan values; the steps
			// match the buffered overload.
			if(_setup.numchan<1)return;
			UpdateChart();
			if(_setup.mode==MODE.Scope && _size>=_setup.chartwidth)
			{
				ResetFIFO();
			}
			if(_setup.numchan>0)
			{
				for(int i=0;i<_setup.numchan;i++)
				{
					if(_setup.autosize)
					{
						if(data[i]>_setup.maxy) 
						{
							_setup.maxy=(int)data[i]+5;
							_maxy=_setup.maxy;
							using(Graphics g=this.CreateGraphics())
								DrawOuter(new PaintEventArgs(g,new Rectangle(Location,this.Size)));
						}
						else if(data[i]<_setup.miny) 
						{
							_setup.miny=(int)data[i]-5;
							_miny=_setup.miny;
							using(Graphics g=this.CreateGraphics())
								DrawOuter(new PaintEventArgs(g,new Rectangle(Location,this.Size)));
						}
					}
					_databuffer[i].buffer[_head]=data[i];
				}
				_size++;
				_head++;
				if(_size>=FIFOMAX)
				{
					ResetFIFO();
					MinX=0;
				}
				// Scrolls by one sample each time the window is passed, repainting the X labels
				// each time.
				if(_setup.mode==MODE.Scope && _size>_setup.chartwidth)
				{
					MaxX=_size;
					MinX=_size-_setup.chartwidth;
					using(Graphics g=this.CreateGraphics())
						DrawOuter(new PaintEventArgs(g,new Rectangle(Location,this.Size)));
				}
				Draw();
			}
		}

		private Point Calculate_LeftEdgeTopEdge(ContentAlignment Alignment, Rectangle rect, int nWidth, int nHeight)
		{
			Point pt=new Point(0,0);
			switch(Alignment)
			{
				case ContentAlignment.BottomCenter:
					pt.X=(rect.Width-nWidth)/2;
					pt.Y=rect.Height-nHeight;
					break;
				case ContentAlignment.BottomLeft:
					pt.X=0;
					pt.Y=rect.Height-nHeight;
					break;
				case ContentAlignment.BottomRight:
					pt.X=rect.Width-nWidth;
					pt.Y=rect.Height-nHeight;
					break;
				case ContentAlignment.MiddleCenter:
					pt.X=(rect.Width-nWidth)/2;
					pt.Y=(rect.Height-nHeight)/2;
					break;
				case ContentAlignment.MiddleLeft:
					pt.X=0;
					pt.Y=(rect.Height-nHeight)/2;
					break;
				case ContentAlignment.MiddleRight:
					pt.X=rect.Width-nWidth;
					pt.Y=(rect.Height-nHeight)/2;
					break;
				case ContentAlignment.TopCenter:
					pt.X=(rect.Width-nWidth)/2;
					pt.Y=0;
					break;
				case ContentAlignment.TopLeft:
					pt.X=0;
					pt.Y=0;
					break;
				case ContentAlignment.TopRight:
					pt.X=rect.Width-nWidth;
					pt.Y=0;
					break;
			}
			pt.X+=rect.Left;
			pt.Y+=rect.Top;
			return pt;
		}

		private SizeF txt_Size(Graphics g, string strText, Font font)
		{
			return g.MeasureString(strText,font);
		}

		private static Color Shade(Color SColor, int RED, int GREEN, int BLUE)
		{
			int r=SColor.R;
			int g=SColor.G;
			int b=SColor.B;

			r+=RED;
			if(r>255)r=255;
			if(r<0)r=0;

			g+=GREEN;
			if(g>255)g=255;
			if(g<0)g=0;

			b+=BLUE;
			if(b>255)b=255;
			if(b<0)b=0;

			return Color.FromArgb(r,g,b);
		}

		private static Color Blend(Color SColor, Color DColor, int Percentage)
		{
			int r=SColor.R+(DColor.R-SColor.R)*Percentage/100;
			int g=SColor.G+(DColor.G-SColor.G)*Percentage/100;
			int b=SColor.B+(DColor.B-SColor.B)*Percentage/100;
			return Color.FromArgb(r,g,b);
		}

   /// <summary>
   /// overridden function - handle mouse down messages
   /// </summary>
   /// <param name="e"></param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown (e);
			// Capturing the mouse makes OnMouseUp arrive even if the button is released outside
			// the control.
			this.Capture=true;
			if(e.Button==MouseButtons.Left)
			{
				this.Cursor=Cursors.Cross;
				_zoom=true;
				// Converts the pixel to a data X value. For example, with leftspace 60, a plot
				// width of 440 and a range of 1000 to 4000, e.X 280 gives 220/440*3000 + 1000 =
				// 2500.
				_zoomstartx=(int)((float)(e.X-_setup.leftspace)/(float)(this.Width-(_setup.leftspace+_setup.rightspace))*(_maxx-_minx)+_minx);
				// Y is inverted: the top of the plot is _maxy.
				_zoomstarty=_maxy-(float)(e.Y-_setup.topspace)/(float)(this.Height-(_setup.topspace+_setup.bottomspace))*(_maxy-_miny);
			}
			else if(e.Button==MouseButtons.Right)
			{
				this.Cursor=Cursors.Hand;
				// A right press also sets _zoom, so after a pan the MinX and MaxX setters no
				// longer move the view.
				_zoom=true;
				_drag=true;
				_zoomstartx=(int)((float)(e.X-_setup.leftspace)/(float)(this.Width-(_setup.leftspace+_setup.rightspace))*(_maxx-_minx)+_minx);
				_zoomstarty=_maxy-(float)(e.Y-_setup.topspace)/(float)(this.Height-(_setup.topspace+_setup.bottomspace))*(_maxy-_miny);
			}
		}
   /// <summary>
   /// overridden function - handle mouse up messages
   /// </summary>
   /// <param name="e"></param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp (e);
			if(e.Button==MouseButtons.Left)
			{
				_zoomstopx=(int)((float)(e.X-_setup.leftspace)/(float)(this.Width-(_setup.leftspace+_setup.rightspace))*(_maxx-_minx)+_minx);
				_zoomstopy=_maxy-(float)(e.Y-_setup.topspace)/(float)(this.Height-(_setup.topspace+_setup.bottomspace))*(_maxy-_miny);
				// A drag up and to the left restores the configured range and clears _zoom. A drag
				// down and to the right zooms to the rectangle. Any other direction leaves the
				// range unchanged.
				if(_zoomstopy>_zoomstarty&&_zoomstopx<_zoomstartx)
				{
					_minx=_setup.minx;
					_miny=_setup.miny;
					_maxx=_setup.maxx;
					_maxy=_setup.maxy;
					_zoom=false;
				}
				else if(_zoomstopy<_zoomstarty && _zoomstopx>_zoomstartx)
				{
					// Example: a press at (2000, 950) and release at (2500, 800) show X 2000 to
					// 2500 and Y 800 to 950.
					_minx=_zoomstartx;
					_maxx=_zoomstopx;
					_maxy=_zoomstarty;
					_miny=_zoomstopy;
					// Keeps the zoom at least 10 units wide: a start of 2000 and stop of 2005 give
					// a minimum of 1995.
					if(_maxx-_minx<10)_minx=_maxx-10;
				}
			}
			if(e.Button==MouseButtons.Right)
			{
				// Ends panning, but _zoom stays true.
				_drag=false;
			}
			this.Cursor=Cursors.Default;
			this.Capture=false;
			// Redraws the margins and traces for the new range.
			using(Graphics g=this.CreateGraphics())
				DrawOuter(new PaintEventArgs(g,new Rectangle(Location,Size)));
			Draw();
		}
  /// <summary>
  /// overridden function - handle mouse leave messages
  /// </summary>
  /// <param name="e"></param>
		protected override void OnMouseLeave(EventArgs e)
		{
			// Only the cursor is reset; the zoom and drag state are kept.
			this.Cursor =Cursors.Default	;
			base.OnMouseLeave (e);
		}
   /// <summary>
   /// overridden function - handle mouse move messages
   /// </summary>
   /// <param name="e"></param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if(_drag)
			{
				// Converts through the current range, which each move has already shifted, so the
				// data point under the press stays under the cursor. For example, moving 44 pixels
				// left on a plot 440 pixels wide with a range of 1000 to 4000 gives a new range of
				// 1300 to 4300.
				_zoomstopx=(int)((float)(e.X-_setup.leftspace)/(float)(this.Width-(_setup.leftspace+_setup.rightspace))*(_maxx-_minx)+_minx);
				_zoomstopy=_maxy-(float)(e.Y-_setup.topspace)/(float)(this.Height-(_setup.topspace+_setup.bottomspace))*(_maxy-_miny);
				int movex=_zoomstartx-_zoomstopx;
				float movey=_zoomstarty-_zoomstopy;
				_maxx=_maxx+movex;
				_minx=_minx+movex;
				_maxy=_maxy+movey;
				// Nothing is repainted here; the panned range appears at mouse up.
				_miny=_miny+movey;
			}
			base.OnMouseMove (e);
		}
	}
}
