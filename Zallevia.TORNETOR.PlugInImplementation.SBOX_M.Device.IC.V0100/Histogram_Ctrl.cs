/*
 * Draws a 256-bin histogram of gray levels in a Windows Forms control. SetHistogramImage counts
 * the mean of each pixel's three color bytes into bins and stores the image size.
 * Histogram_Ctrl_Paint then turns the raw counts into bar heights and grid positions for the
 * chosen vertical scale, and draws bars, axes and labels. Scaled values are cached and recomputed
 * only after bHistogramValues_Scaled_Same is cleared, which happens on new data, a scale change,
 * and every size, move, dock or style event. Two flags guarded by lock(this) drop a paint or a
 * count that arrives while another is still running.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100
{
	/// <summary>
	/// Zusammenfassung fï¿½r histogrammControl.
	/// </summary>
	public class Histogram_Ctrl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Selects how bar heights and the five horizontal grid lines are derived in the paint
		/// handler. The three fixed Abs modes map 100, 50 or 10 percent of all pixels to the full
		/// axis height.
		/// </summary>
		public enum eDisplayType_VerticalScale
		{
			Abs_100Percent = 0, // Prozentschritte 100              Braucht vorher wissen, wieviele Pixel insgesamt vorhanden sind
			Abs_50Percent  = 1, // Prozentschritte  50              Braucht vorher wissen, wieviele Pixel insgesamt vorhanden sind
			Abs_10Percent  = 2, // Prozentschritte  10              Braucht vorher wissen, wieviele Pixel insgesamt vorhanden sind
			Abs_AutoPercent= 3, // Prozentschritte sind so gewï¿½hlt, daï¿½ ein max. Anteil die Bildhï¿½he vollstï¿½ndig ausfï¿½llt.
			Rel_Log        = 4  // Prozentschritte so, daï¿½ die Logarithmische Kurve einen Bereich von 1 bis 10000 Pixel anzeigt
		}

		/// <summary>
		/// The logarithmic scale is the starting mode.
		/// </summary>
		protected Histogram_Ctrl.eDisplayType_VerticalScale m_eDisplayType_VerticalScale = Histogram_Ctrl.eDisplayType_VerticalScale.Rel_Log;

		private Color m_oColorAxis = Color.FromKnownColor(KnownColor.Black);
		private Color m_oColorInner = Color.FromKnownColor(KnownColor.White);
		private Color m_oColorValue = Color.FromKnownColor(KnownColor.LightBlue);

		/// <summary>
		/// Number of gray-level bins. A mean of three bytes is at most 255, so 256 bins cover every
		/// value.
		/// </summary>
		private int   m_iHistoArraySize = 256;
		/// <summary>
		/// Raw pixel counts per bin. SetHistogramImage replaces the whole array rather than filling
		/// it in place.
		/// </summary>
		private int[] m_iaHistogramValues = new int[256];
		/// <summary>
		/// Bar heights in pixels, derived from the raw counts by the paint handler. In the log mode
		/// they can be negative.
		/// </summary>
		private int[] m_iaHistogramValues_Scaled = new int[256];
		/// <summary>
		/// Cache flag: while true, the paint handler reuses the scaled heights and grid positions
		/// instead of recomputing them.
		/// </summary>
		private bool    bHistogramValues_Scaled_Same = false;

		private int m_iHistogramValue_Max=0;
		private int m_iHistogramValue_MaxScaled=0;

		/// <summary>
		/// Five grid lines: their pixel offsets above the x-axis, and the percent label drawn
		/// beside each.
		/// </summary>
		private int[]    VerticalScalePos   = new int[5];
		private double[] VerticalScaleValue = new double[5];

		/// <summary>
		/// Set while a paint runs; a paint that starts meanwhile returns at once.
		/// </summary>
		protected bool m_bOnPaintInProgress = false;
		/// <summary>
		/// Image size from the last SetHistogramImage. Their product is the pixel total that turns
		/// counts into percentages, and it is 0 until an image is set.
		/// </summary>
		private int m_iImageWidth = 0;
		private int m_iImageHeight = 0;

		/// <summary>
		/// Set while SetHistogramImage counts pixels, so an overlapping call is dropped.
		/// </summary>
		private bool m_bSetHistogramImage_InProgress = false;






		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;


		public Histogram_Ctrl()
		{
			// Dieser Aufruf ist fï¿½r den Windows.Forms-Designer erforderlich.
			InitializeComponent();
		}





		#region Component Designer generated code
		/// -----------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		/// <param name="disposing">true, wenn verwaltete Ressourcen gelï¿½scht werden sollen; andernfalls false.</param>
		/// -----------------------------------------------------------------------------------------------------------------
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion


		/// -----------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Die InitializeComponent-Methode enthï¿½lt erforderliche Designerkommentare. Dieser Code ist erforderlich fï¿½r die
		/// Designerunterstï¿½tzung
		/// </summary>
		/// -----------------------------------------------------------------------------------------------------------------
		private void InitializeComponent()
		{
			// 
			// histogrammControl
			// 
			this.Name = "Histogram_Ctrl";
			this.Move += new System.EventHandler(this.Histogram_Ctrl_Move);
			this.StyleChanged += new System.EventHandler(this.Histogram_Ctrl_StyleChanged);
			this.DockChanged += new System.EventHandler(this.Histogram_Ctrl_DockChanged);
			this.Resize += new System.EventHandler(this.Histogram_Ctrl_Resize);
			this.Load += new System.EventHandler(this.Histogram_Ctrl_Load);
			this.SizeChanged += new System.EventHandler(this.Histogram_Ctrl_SizeChanged);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.Histogram_Ctrl_Paint);

		}


        /// <summary>
        /// Double buffering with all painting in WM_PAINT avoids flicker, and ResizeRedraw repaints
        /// the whole control whenever it is resized.
        /// </summary>
        private void Histogram_Ctrl_Load(object sender, EventArgs e)
        {
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true); 
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			bHistogramValues_Scaled_Same = false;
        }



        /// <summary>
        /// Only a real change clears the cache and repaints.
        /// </summary>
        public Histogram_Ctrl.eDisplayType_VerticalScale DisplayType_VerticalScale
		{
			get 
            { 
                return m_eDisplayType_VerticalScale; 
            }

			set 
            {
                if (m_eDisplayType_VerticalScale != value)
                {
                    m_eDisplayType_VerticalScale = value;
                    bHistogramValues_Scaled_Same = false;
                    this.Refresh();
                }
            }
        }



        /// <summary>
        /// Colors do not affect scaling, so this setter and the two below only repaint, leaving the
        /// cache valid.
        /// </summary>
        public Color AxisColor
		{
			get 
            { 
                return m_oColorAxis; 
            }
			set
			{
                m_oColorAxis = value;
                this.Refresh();
            }
		}



        public Color InnerColor
		{
			get 
            { 
                return m_oColorInner; 
            }
			
            set 
            { 
                m_oColorInner = value; 
                this.Refresh();
            }
		}



        public Color ValueColor
		{
			get 
            { 
                return m_oColorValue; 
            }
			
            set 
            { 
                m_oColorValue = value; 
                this.Refresh();
            }
		}



		private void Histogram_Ctrl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (this.IsDisposed) { return; }
			if (!this.Visible)   { return; }

			// The flag is cleared in finally, so an exception thrown while drawing cannot block
			// later paints.
			lock(this)
			{
				if (m_bOnPaintInProgress) return;
				m_bOnPaintInProgress = true;
			}
			try
			{
				// The margins leave room for percent labels on the left and bin labels at the
				// bottom.
				int iOuterLeftBoard  = 40;
				int iOuterRightBoard = 20;
				int iOuterTopBoard   = 15;
				int iOuterBottomBoard= 20;
				int iAxisXStart = this.Height - iOuterBottomBoard; // so dass die x-Achse iOuterBottomBoard Pixel über der Bildunterkante liegt
				int iAxisXStop  = this.Width - iOuterLeftBoard - iOuterRightBoard; // Breite des Zeichenbereichs entlang der x-Achse

				// This is the usable plot height. With a Height of 235 it is 235-15-20 = 200
				// pixels. It is forced to at least 1 because it is used as a divisor.
				int iAxisXLength = this.Height - iOuterTopBoard - iOuterBottomBoard;
				if (iAxisXLength <= 0) iAxisXLength = 1;

                //
                // Scaling Berechnungen, falls man die Skalierungswerte (grauer logarithmischer Raster, pixel-Anzahl) nï¿½ndern will.
                // 
				if (!bHistogramValues_Scaled_Same)
				{
					bHistogramValues_Scaled_Same = true;

                    // The pixel total, for example 307200 for a 640x480 image.
                    int PixelCount = m_iImageWidth * m_iImageHeight;

					switch(m_eDisplayType_VerticalScale)
					{
						case Histogram_Ctrl.eDisplayType_VerticalScale.Abs_100Percent:
						{
							// Each MetricValue pixels make one pixel of bar height, so a bin
							// holding every pixel reaches the full axis. Example with 307200
							// pixels and an axis of 200: MetricValue is 1536, and the grid values
							// 0, 25, 50, 75, 100 sit at 0, 50, 100, 150, 200 pixels.
							int MetricValue = PixelCount / iAxisXLength;
							if (MetricValue <= 0) MetricValue = 1;
                            m_iHistogramValue_Max = 100; // 100 Percent is always the max value
							m_iHistogramValue_MaxScaled = m_iHistogramValue_Max / MetricValue;
							for (int i=0; i<VerticalScalePos.Length; i++)
							{
								int Value = m_iHistogramValue_Max/(VerticalScalePos.Length-1)*i;
								VerticalScalePos[i] = iAxisXLength * Value / m_iHistogramValue_Max;
								VerticalScaleValue[i] = Value;
							}
							for (int i=0; i<m_iHistoArraySize; i++)
								if(m_iaHistogramValues[i]<MetricValue) m_iaHistogramValues_Scaled[i] = 0;
								else                                   m_iaHistogramValues_Scaled[i] = m_iaHistogramValues[i] / MetricValue;
							break;
						}
						
						case Histogram_Ctrl.eDisplayType_VerticalScale.Abs_50Percent:
						{
							// Twice as many pixels per pixel of height, so half of all pixels fill
							// the axis. With the same numbers, MetricValue is 768; the integer
							// step 50/4 = 12 gives grid values 0, 12, 24, 36, 48 at 0, 48, 96,
							// 144, 192.
							int MetricValue =  PixelCount / (2 * iAxisXLength);
							if (MetricValue <= 0) MetricValue =1;
							m_iHistogramValue_Max = 50; // 50 Percent is always the max value
							m_iHistogramValue_MaxScaled = m_iHistogramValue_Max / MetricValue;
							for (int i=0; i<VerticalScalePos.Length; i++)
							{
								int Value = m_iHistogramValue_Max/(VerticalScalePos.Length-1)*i;
								VerticalScalePos[i] = iAxisXLength * Value /  m_iHistogramValue_Max;
								VerticalScaleValue[i] = Value;
							}
							for (int i=0; i<m_iHistoArraySize; i++)
								if(m_iaHistogramValues[i]<MetricValue) m_iaHistogramValues_Scaled[i] = 0;
								else                                   m_iaHistogramValues_Scaled[i] = m_iaHistogramValues[i] / MetricValue;
							break;
						}
						
						case Histogram_Ctrl.eDisplayType_VerticalScale.Abs_10Percent:
						{
							// With the same numbers, MetricValue is 153. The integer step 10/4 = 2
							// gives grid values 0, 2, 4, 6, 8 at 0, 40, 80, 120, 160.
							int MetricValue =  PixelCount / (10 * iAxisXLength);
							if (MetricValue <= 0) MetricValue =1;
                            m_iHistogramValue_Max = 10; // 10 Percent is always the max value
							m_iHistogramValue_MaxScaled = m_iHistogramValue_Max / MetricValue;
							for (int i=0; i<VerticalScalePos.Length; i++)
							{
								int Value = m_iHistogramValue_Max/(VerticalScalePos.Length-1)*i;
								VerticalScalePos[i] = iAxisXLength * Value /  m_iHistogramValue_Max;
								VerticalScaleValue[i] = Value;
							}
							for (int i=0; i<m_iHistoArraySize; i++)
								if(m_iaHistogramValues[i]<MetricValue) m_iaHistogramValues_Scaled[i] = 0;
								else                                   m_iaHistogramValues_Scaled[i] = m_iaHistogramValues[i] / MetricValue;
							break;
						}
						
						case Histogram_Ctrl.eDisplayType_VerticalScale.Abs_AutoPercent:
						{
							// Suche maximalen Anteil.
							int MaxElem = 1;
							for (int i=0; i<m_iHistoArraySize; i++) 
								if (MaxElem < m_iaHistogramValues[i]) MaxElem = m_iaHistogramValues[i];

							// Integer percent of the tallest bar. If it is under 1 percent it is
							// raised to 1, since the grid loop below divides by it.
							m_iHistogramValue_Max =  100 * MaxElem / PixelCount;
							if (m_iHistogramValue_Max <= 0) m_iHistogramValue_Max = 1;
							m_iHistogramValue_MaxScaled = iAxisXLength;
							for (int i=0; i<VerticalScalePos.Length; i++)
							{
								double Value = m_iHistogramValue_Max*i/(double)(VerticalScalePos.Length-1);
								VerticalScalePos[i] = (int)(iAxisXLength * Value /  m_iHistogramValue_Max);
								VerticalScaleValue[i] = Value;
							}
						
							// MaxElem hat den Wert der maximalen Pixelzahl einer Graustufe, die im Bild befindlich ist.
							// Damit soll die maximale Graustufe, die das Bild hat, im Diagramm den maximal hohen Balken erhalten, 
							// der den zur Verfï¿½gung stehenden Platz bekommt
							double SkalaFactor = (double)(iAxisXLength*100)/(double)(m_iHistogramValue_Max*PixelCount);
							if (SkalaFactor <= 0) SkalaFactor =1;
							for (int i=0; i<m_iHistoArraySize; i++) m_iaHistogramValues_Scaled[i] = (int)(m_iaHistogramValues[i]*SkalaFactor);
							break;
						}

						case Histogram_Ctrl.eDisplayType_VerticalScale.Rel_Log:
						{
							// Die logarithmische Skala umfasst 4 Zehnerpotenzen: von 0.01% (Achsenursprung) bis 100%.
							// Anteile unter 0.01% ergeben negative Werte und werden unter der x-Achse dargestellt.
							double MetricValue = (double)iAxisXLength/Math.Log10(10000);
							for (int i=0; i<m_iHistoArraySize; i++) 
							{
								if(m_iaHistogramValues[i] <= 0) 
								{
									m_iaHistogramValues_Scaled[i] = 0; // log (0) nicht darstellbar, statt dessen eine Null darstellen.
								}
								else
								{
									// count*10000/PixelCount is the share in hundredths of a
									// percent, so 0.01 percent maps to 0 pixels. Example: 3072 of
									// 307200 pixels is 1 percent, which is 100 units; log10 of
									// that is 2, giving a bar of 100 pixels.
									m_iaHistogramValues_Scaled[i] = (int)(MetricValue*Math.Log10(((double)m_iaHistogramValues[i])*100*100/(double)PixelCount));
								}
							}
							for (int i=0; i<VerticalScalePos.Length; i++)
							{
								// Rasterlinien bei 0.01%, 0.1%, 1%, 10% und 100%.
								double Value = 100 * Math.Pow(10,i-2-2);  
								VerticalScaleValue[i] = Value;
								// For an axis of 200 the grid lands at 0, 50, 100, 150 and 200
								// pixels.
								VerticalScalePos[i] = (int)(MetricValue*Math.Log10(Value*100));
							}
							break;
						}
					}
				}



                // Vorbereitung fuer onPaint-Zeug
                Pen AxisPen = new Pen(m_oColorAxis);
				// These brushes, and the pen above, are created on each paint and disposed at the
				// end.
				SolidBrush ValuePen = new SolidBrush(m_oColorValue);
				SolidBrush InnerPen = new SolidBrush(m_oColorInner);
				SolidBrush AxisTextPen = new SolidBrush(m_oColorAxis);


                //
                // onPaint-Zeug.
                // 
                Graphics pixelgraph = e.Graphics;

				if (pixelgraph != null )
				{
					// new background image
					pixelgraph.Clear( Color.FromKnownColor(KnownColor.Control) );
					// The inner area reaches 5 pixels above the top grid line and 5 pixels to the
					// right of the last bin.
					pixelgraph.FillRectangle(InnerPen, iOuterLeftBoard, iAxisXStart-iAxisXLength-5, iAxisXStop+5, iAxisXLength+5);

					// draw Bars
					float dist_width = (float)iAxisXStop / (float)m_iHistoArraySize;
					float xpos = iOuterLeftBoard;
					for(int i=0; i<m_iHistoArraySize; i++)
					{
						// Empty bins draw nothing.
						if(m_iaHistogramValues[i] != 0)
						{
							int height = m_iaHistogramValues_Scaled[i];
							// Heights are clipped to the inner area, which reaches 5 pixels past
							// the top grid line.
							if(height > (iAxisXLength+5)) height = iAxisXLength+5;
							pixelgraph.FillRectangle(ValuePen, xpos, iAxisXStart-height, dist_width, height);
						}
						xpos += dist_width;
					}

					// Achsenplot
					pixelgraph.DrawLine(AxisPen,iOuterLeftBoard-6,    iAxisXStart,            iOuterLeftBoard+iAxisXStop+5,  iAxisXStart);
					// The y-axis runs one pixel left of the plot and 5 pixels past both ends.
					pixelgraph.DrawLine(AxisPen,iOuterLeftBoard-1,    iAxisXStart+5, iOuterLeftBoard-1,    iAxisXStart-iAxisXLength-5);

					System.Drawing.Font   MyFont = new System.Drawing.Font("Arial", 7);
					// A vertical grid line and a label are drawn every 32 bins, including 256 at
					// the right edge, which makes nine ticks.
					for(int i=0; i<=m_iHistoArraySize; i+=32)
					{
						int PosX = iOuterLeftBoard + (int)(i*dist_width);
						pixelgraph.DrawLine(AxisPen,PosX, iAxisXStart+5, PosX, iAxisXStart-iAxisXLength-5); // Meï¿½punkte x-Achse: 0, 32, 64, 96, 128, 160, 192, 224, 256
						String DisplayString = i.ToString();
						StringFormat format = new StringFormat();
						format.Alignment = StringAlignment.Center;
						format.LineAlignment = StringAlignment.Near;
						pixelgraph.DrawString(DisplayString, MyFont, AxisTextPen, PosX, iAxisXStart+7, format);
						format.Dispose();
					}
					
					// A horizontal grid line is drawn at each stored position, with its percent
					// label starting 35 pixels left of the plot.
					for(int i=0; i<VerticalScalePos.Length; i++)
					{
						int PosY = VerticalScalePos[i];
						pixelgraph.DrawLine(AxisPen,iOuterLeftBoard-6,iAxisXStart-PosY,iOuterLeftBoard+iAxisXStop+5,iAxisXStart-PosY);
						
						String DisplayString = VerticalScaleValue[i].ToString() + "%";
						StringFormat format = new StringFormat();
						format.Alignment = StringAlignment.Near;  // horizontal
						format.LineAlignment =StringAlignment.Center; // vertical
						pixelgraph.DrawString(DisplayString, MyFont, AxisTextPen, iOuterLeftBoard-35, iAxisXStart-(int)(PosY), format);
						format.Dispose();
					}
					MyFont.Dispose();
				}
				AxisPen.Dispose();
				ValuePen.Dispose();
				InnerPen.Dispose();
				AxisTextPen.Dispose();
			}
			finally
			{
				// Cleared under the same lock used to set it.
				lock(this) m_bOnPaintInProgress = false;
			}
		}







		/// <summary>
		/// Counts the gray values (mean of R, G and B) of the image and repaints. A call made while
		/// another one is still counting is dropped.
		/// </summary>
		public void SetHistogramImage(System.Drawing.Bitmap oImage)
		{
			// A null image is ignored, and the current histogram stays as it is.
			if (oImage == null) return;
			lock(this)
			{
				// A call made while another is still counting returns without counting.
				if (m_bSetHistogramImage_InProgress) return;
				m_bSetHistogramImage_InProgress = true;
			}
			try
			{
				int iWidth = oImage.Width;
				int iHeight = oImage.Height;
				int[] iaValues = new int[m_iHistoArraySize];
				// The bitmap is read as 24 bit RGB whatever its own format; rows are padded to the stride.
				System.Drawing.Imaging.BitmapData oData = oImage.LockBits(new Rectangle(0, 0, iWidth, iHeight), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
				try
				{
					// Math.Abs is needed because a bottom-up bitmap has a negative stride. A
					// single row buffer is reused for every line.
					byte[] baRow = new byte[Math.Abs(oData.Stride)];
					for (int y=0; y<iHeight; y++)
					{
						// Row y starts at Scan0 plus y strides, which also holds when the stride
						// is negative.
						System.Runtime.InteropServices.Marshal.Copy(new IntPtr(oData.Scan0.ToInt64() + (long)y * oData.Stride), baRow, 0, baRow.Length);
						// Each pixel takes three bytes, and their sum divided by 3 is a gray level
						// from 0 to 255. Example: bytes 10, 20, 30 go to bin 20.
						for (int x=0; x<iWidth; x++)
							iaValues[(baRow[3*x] + baRow[3*x+1] + baRow[3*x+2]) / 3]++;
					}
				}
				finally
				{
					// Unlocked in finally, so the bitmap is released even if copying throws.
					oImage.UnlockBits(oData);
				}
				// The counts are built in a local array and stored only afterward, so the field
				// never holds a partly counted histogram.
				m_iaHistogramValues = iaValues;
				m_iImageWidth = iWidth;
				m_iImageHeight = iHeight;
				// New counts invalidate the scaled heights and grid positions.
				bHistogramValues_Scaled_Same = false;
			}
			finally
			{
				lock(this) m_bSetHistogramImage_InProgress = false;
			}
			// Called after the flag is released; Refresh redraws the control immediately.
			this.Refresh();
		}

		/// <summary>
		/// This handler and the four below clear the cache and repaint, because the plot height,
		/// and with it every scaled value, depends on the control's layout.
		/// </summary>
		private void Histogram_Ctrl_StyleChanged(object sender, System.EventArgs e)
		{
			bHistogramValues_Scaled_Same = false;
			this.Refresh();
		}

		private void Histogram_Ctrl_Move(object sender, System.EventArgs e)
		{
			bHistogramValues_Scaled_Same = false;
			this.Refresh();
		}


		private void Histogram_Ctrl_Resize(object sender, System.EventArgs e)
		{
			bHistogramValues_Scaled_Same = false;
			this.Refresh();
		}


		private void Histogram_Ctrl_DockChanged(object sender, System.EventArgs e)
		{
			bHistogramValues_Scaled_Same = false;
			this.Refresh();
		}


		private void Histogram_Ctrl_SizeChanged(object sender, System.EventArgs e)
		{
			bHistogramValues_Scaled_Same = false;
			this.Refresh();
		}
	}
}
