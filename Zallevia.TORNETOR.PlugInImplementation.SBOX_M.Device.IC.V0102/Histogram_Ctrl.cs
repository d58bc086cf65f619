/*
 * Draws a 256-bin gray-level histogram of a bitmap with gridlines, axis labels and a choice of
 * vertical scales. SetHistogramImage counts each pixel's gray value into the raw bins and stores
 * the image size, then repaints. The paint handler turns raw counts into bar heights in pixels for
 * the chosen scale, caches them until something invalidates them, and then draws background, bars,
 * axes and labels. The cache flag bHistogramValues_Scaled_Same is cleared by a new image, a scale
 * change and the size, move, dock, style and load events. Two flags held under lock(this) make a
 * second paint or a second image call return at once while one is running.
 */
#pragma warning disable 1591
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102
{
    /// <summary>
    /// GUI Histogram
    /// </summary>
    public class Histogram_Ctrl : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.Container components = null;

        #region Attributes
        /// <summary>
        /// Abs modes make the full plot height equal 100, 50 or 10 percent of all pixels;
        /// Abs_AutoPercent uses the largest bin's percentage; Rel_Log maps 0.01 % to 100 % on a log
        /// axis.
        /// </summary>
        public enum eDisplayType_VerticalScale
        {
            Abs_100Percent,
            Abs_50Percent,
            Abs_10Percent,
            Abs_AutoPercent,
            Rel_Log
        };
        protected eDisplayType_VerticalScale m_eDisplayType_VerticalScale = eDisplayType_VerticalScale.Rel_Log;
        private Color m_oColorAxis = Color.FromKnownColor(KnownColor.Black);
        private Color m_oColorInner = Color.FromKnownColor(KnownColor.White);
        private Color m_oColorValue = Color.FromKnownColor(KnownColor.LightBlue);
        /// <summary>
        /// Raw pixel count for each gray level 0 to 255, filled by SetHistogramImage.
        /// </summary>
        private int[] m_iaHistogramValues = new int[256];
        /// <summary>
        /// Bar heights in pixels derived from the raw counts for the current scale.
        /// </summary>
        private int[] m_iaHistogramValues_Scaled = new int[256];
        private int m_iHistoArraySize = 256;
        /// <summary>
        /// False means the scaled heights and gridline positions must be recomputed on the next
        /// paint.
        /// </summary>
        private bool bHistogramValues_Scaled_Same = false;
        private int m_iHistogramValue_Max = 0;
        private int m_iHistogramValue_MaxScaled = 0;
        /// <summary>
        /// Pixel offsets above the baseline of the five horizontal gridlines.
        /// </summary>
        private int[] VerticalScalePos = new int[5];
        /// <summary>
        /// Percentage labels for the same five gridlines.
        /// </summary>
        private double[] VerticalScaleValue = new double[5];
        protected bool m_bOnPaintInProgress = false;
        /// <summary>
        /// Image size from the last SetHistogramImage; their product is the pixel count that all
        /// percentage scales divide by.
        /// </summary>
        private int m_iImageWidth = 0;
        private int m_iImageHeight = 0;
        private bool m_bSetHistogramImage_InProgress = false;
        #endregion Attributes
        #region Methods
        #region Constructor/Destructor/Dispose
        /// <summary>
        /// to show grayvalue histogram of an given image
        /// </summary>
        public Histogram_Ctrl()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion
        #region Component
        private void InitializeComponent()
        {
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
        /// Double buffering and painting only in WM_PAINT avoid flicker, and ResizeRedraw repaints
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
        #endregion Component
        #region public Histogram Properties
        public eDisplayType_VerticalScale DisplayType_VerticalScale
        {
            get { return this.m_eDisplayType_VerticalScale; }
            set
            {
                // The cache is cleared only on a real change, because the scaled values depend on
                // the scale mode.
                if (this.m_eDisplayType_VerticalScale != value)
                {
                    this.m_eDisplayType_VerticalScale = value;
                    bHistogramValues_Scaled_Same = false;
                    this.Refresh(); // Update all
                }
            }
        }
        public Color AxisColor
        {
            get { return m_oColorAxis; }
            set
            {
                // A color does not affect the scaled values, so the cache stays valid and only a
                // repaint is needed.
                m_oColorAxis = value;
                this.Refresh();
            }
        }
        public Color InnerColor
        {
            get { return m_oColorInner; }
            set
            {
                m_oColorInner = value;
                this.Refresh();
            }
        }
        public Color ValueColor
        {
            get { return m_oColorValue; }
            set
            {
                m_oColorValue = value;
                this.Refresh();
            }
        }
        #endregion public Histogram Properties
        #region PaintHandler
        private void Histogram_Ctrl_Paint(object sender, PaintEventArgs e)
        {
            if (this.IsDisposed) return;
            if (this.Visible == false) return;
            // The flag is tested and set under the lock, so a paint that arrives while another is
            // running returns without drawing.
            lock (this)
            {
                if (this.m_bOnPaintInProgress) return;
                this.m_bOnPaintInProgress = true;
            }
            try
            {
                // iX is the left margin kept for the percent labels, iY_Top is the baseline y with
                // 20 pixels below it for the bin labels, iY_Size is the plot width and iHeight the
                // plot height.
                int iX = 40,
                iY_Top = this.Height - 20,
                iY_Size = this.Width - 60 - 0,
                iHeight = this.Height - 35;
                // A height of at least 1 keeps the divisions and the Abs scale factors defined for
                // very small controls.
                if (iHeight <= 0) iHeight = 1;

                if (bHistogramValues_Scaled_Same == false)
                {
                    // The flag is set before the computation, so every later paint reuses these
                    // values until something clears it.
                    bHistogramValues_Scaled_Same = true;
                    int iPixelCount = m_iImageWidth * m_iImageHeight;
                    switch (m_eDisplayType_VerticalScale)
                    {
                        // Each pixel of bar height stands for iScale pixels, so a bin holding all
                        // pixels reaches full height. For 640x480 (307200 pixels) and iHeight 165,
                        // iScale is 1861, and a bin of 18610 pixels gets 10 pixels.
                        case eDisplayType_VerticalScale.Abs_100Percent:
                            {
                                int iScale = iPixelCount / iHeight;
                                if (iScale <= 0) iScale = 1;

                                m_iHistogramValue_Max = 100;
                                m_iHistogramValue_MaxScaled = m_iHistogramValue_Max / iScale;
                                for (int iScale100 = 0; iScale100 < VerticalScalePos.Length; iScale100++)
                                {
                                    // Integer steps give gridlines at 0, 25, 50, 75 and 100 %,
                                    // placed at 0, 41, 82, 123 and 165 pixels for iHeight 165.
                                    int iVerticalValue = m_iHistogramValue_Max / (VerticalScalePos.Length - 1) * iScale100;
                                    VerticalScalePos[iScale100] = iHeight * iVerticalValue / m_iHistogramValue_Max;
                                    VerticalScaleValue[iScale100] = iVerticalValue;
                                }
                                for (int i = 0; i < m_iHistoArraySize; i++)
                                {
                                    // Counts below iScale would give zero by integer division
                                    // anyway; the check only makes that explicit.
                                    if (m_iaHistogramValues[i] < iScale)
                                        m_iaHistogramValues_Scaled[i] = 0;
                                    else
                                        m_iaHistogramValues_Scaled[i] = m_iaHistogramValues[i] / iScale;
                                }
                                break;
                            }
                        case eDisplayType_VerticalScale.Abs_50Percent:
                            {
                                // Halving iScale doubles every bar, so full height means 50 % of
                                // the pixels. Integer steps of 50/4 = 12 give gridlines at 0, 12,
                                // 24, 36 and 48 %.
                                int iScale = iPixelCount / (2 * iHeight);
                                if (iScale <= 0) iScale = 1;
                                m_iHistogramValue_Max = 50;
                                m_iHistogramValue_MaxScaled = m_iHistogramValue_Max / iScale;
                                for (int iScale100 = 0; iScale100 < VerticalScalePos.Length; iScale100++)
                                {
                                    int iVerticalValue = m_iHistogramValue_Max / (VerticalScalePos.Length - 1) * iScale100;
                                    VerticalScalePos[iScale100] = iHeight * iVerticalValue / m_iHistogramValue_Max;
                                    VerticalScaleValue[iScale100] = iVerticalValue;
                                }
                                for (int i = 0; i < m_iHistoArraySize; i++)
                                {
                                    if (m_iaHistogramValues[i] < iScale)
                                        m_iaHistogramValues_Scaled[i] = 0;
                                    else
                                        m_iaHistogramValues_Scaled[i] = m_iaHistogramValues[i] / iScale;
                                }

                                break;
                            }
                        case eDisplayType_VerticalScale.Abs_10Percent:
                            {
                                // Full height means 10 % of the pixels; steps of 10/4 = 2 give
                                // gridlines at 0, 2, 4, 6 and 8 %.
                                int iScale = iPixelCount / (10 * iHeight);
                                if (iScale <= 0) iScale = 1;
                                m_iHistogramValue_Max = 10;
                                m_iHistogramValue_MaxScaled = m_iHistogramValue_Max / iScale;
                                for (int iScale100 = 0; iScale100 < VerticalScalePos.Length; iScale100++)
                                {
                                    int iVerticalValue = m_iHistogramValue_Max / (VerticalScalePos.Length - 1) * iScale100;
                                    VerticalScalePos[iScale100] = iHeight * iVerticalValue / m_iHistogramValue_Max;
                                    VerticalScaleValue[iScale100] = iVerticalValue;
                                }
                                for (int i = 0; i < m_iHistoArraySize; i++)
                                {
                                    if (m_iaHistogramValues[i] < iScale)
                                        m_iaHistogramValues_Scaled[i] = 0;
                                    else
                                        m_iaHistogramValues_Scaled[i] = m_iaHistogramValues[i] / iScale;
                                }

                                break;
                            }
                        case eDisplayType_VerticalScale.Abs_AutoPercent:
                            {
                                // Starting at 1 keeps the maximum positive even for an all-zero
                                // histogram.
                                int iMax = 1;
                                for (int i = 0; i < m_iHistoArraySize; i++)
                                    if (iMax < m_iaHistogramValues[i])
                                        iMax = m_iaHistogramValues[i];
                                // The top of the axis is the largest bin's whole percentage of all
                                // pixels, at least 1. A largest bin of 30720 out of 307200 pixels
                                // gives 10.
                                m_iHistogramValue_Max = iPixelCount > 0 ? 100 * iMax / iPixelCount : 0;
                                if (m_iHistogramValue_Max <= 0) m_iHistogramValue_Max = 1;
                                m_iHistogramValue_MaxScaled = iHeight;
                                for (int iScale100 = 0; iScale100 < VerticalScalePos.Length; iScale100++)
                                {
                                    // Floating-point steps give exact quarters, so a top of 10 %
                                    // yields gridlines at 0, 2.5, 5, 7.5 and 10 %.
                                    double dbVerticalValue = m_iHistogramValue_Max * iScale100 / (double)(VerticalScalePos.Length - 1);
                                    VerticalScalePos[iScale100] = (int)(iHeight * dbVerticalValue / m_iHistogramValue_Max);
                                    VerticalScaleValue[iScale100] = dbVerticalValue;
                                }
                                // The scale makes a bin at the top percentage fill the plot; for
                                // 10 %, 307200 pixels and iHeight 165 it is 16500 / 3072000, so a
                                // bin of 30720 pixels becomes 165 pixels.
                                double dbScale = 100 * iHeight / (double)(m_iHistogramValue_Max * iPixelCount);
                                if (dbScale <= 0.0) dbScale = 1;
                                for (int i = 0; i < m_iHistoArraySize; i++)
                                {
                                    m_iaHistogramValues_Scaled[i] = (int)(m_iaHistogramValues[i] * dbScale);
                                }
                                break;
                            }
                        case eDisplayType_VerticalScale.Rel_Log:
                            {
                                // % : max = log(1e4) = 4
                                double dbScale = iHeight / Math.Log10(10000.0);
                                for (int i = 0; i < m_iHistoArraySize; i++)
                                {
                                    // Bin percentage times 100 goes into the log, so 0.01 % maps
                                    // to log 0 (height 0) and 100 % maps to log 4 (full height).
                                    // Empty bins get 0 because log10(0) is not finite.
                                    if (m_iaHistogramValues[i] > 0)
                                        m_iaHistogramValues_Scaled[i] = (int)(dbScale * Math.Log10(m_iaHistogramValues[i] * 100.0 * 100.0 / iPixelCount));
                                    else
                                        m_iaHistogramValues_Scaled[i] = 0;
                                }
                                for (int iScale100 = 0; iScale100 < VerticalScalePos.Length; iScale100++)
                                {
                                    // for i = 2 ==> iUpperLimit = 1
                                    double dbUpperLimit = 100.0 * Math.Pow(10, iScale100 - 2.0 - 2.0);
                                    this.VerticalScaleValue[iScale100] = dbUpperLimit;
                                    // Because each limit is a decade, the gridlines fall at 0,
                                    // 1/4, 1/2, 3/4 and all of iHeight.
                                    this.VerticalScalePos[iScale100] = (int)(dbScale * Math.Log10(dbUpperLimit * 100.0));
                                }
                                break;
                            }
                    }
                }

                // The pen and brushes are created on every paint and disposed at its end.
                Pen pen = new Pen(m_oColorAxis);
                SolidBrush oBrushValue = new SolidBrush(m_oColorValue);
                SolidBrush oBrushInner = new SolidBrush(m_oColorInner);
                SolidBrush oBrushText = new SolidBrush(m_oColorAxis);

                Graphics g = e.Graphics;
                if (g != null)
                {
                    // Clearing to the system control color paints the margins; the white plot area
                    // is drawn on top from 5 pixels above the plot height down to the baseline.
                    g.Clear(Color.FromKnownColor(KnownColor.Control));
                    g.FillRectangle(oBrushInner, iX, iY_Top - iHeight - 5, iY_Size + 5, iHeight + 5);

                    // All 256 bins share the plot width; a plot 256 pixels wide gives bars 1.0
                    // pixel wide, and fPosX advances by this width even for empty bins.
                    float fWidth = (float)iY_Size / (float)m_iHistoArraySize;
                    float fPosX = iX;
                    for (int i = 0; i < m_iHistoArraySize; i++)
                    {
                        // Only bins with a nonzero raw count get a bar.
                        if (m_iaHistogramValues[i] != 0)
                        {

                            int iMaxValue = m_iaHistogramValues_Scaled[i];
                            // Heights are capped at iHeight + 5, the top of the white plot area.
                            if (iMaxValue > iHeight + 5) iMaxValue = iHeight + 5;
                            g.FillRectangle(oBrushValue, fPosX, iY_Top - iMaxValue, fWidth, iMaxValue);
                        }
                        fPosX += fWidth;
                    }

                    // The horizontal axis at the baseline runs 6 pixels left of the plot and 5
                    // pixels past its right edge.
                    g.DrawLine(pen, iX - 6, iY_Top, iX + iY_Size + 5, iY_Top);
                    g.DrawLine(pen, iX - 1, iY_Top + 5, iX - 1, iY_Top - iHeight - 5);

                    Font oFont = new Font("Arial", 7);
                    // The bound is inclusive, so there are 9 vertical gridlines labelled 0, 32,
                    // and up to 256, the last at the right edge of the plot.
                    for (int i = 0; i <= m_iHistoArraySize; i += 32)
                    {
                        int iHelp = iX + (int)(i * fWidth);
                        g.DrawLine(pen, iHelp, iY_Top + 5, iHelp, iY_Top - iHeight - 5);
                        string sText = i.ToString();
                        StringFormat format = new StringFormat();
                        format.Alignment = StringAlignment.Center;
                        format.LineAlignment = StringAlignment.Near;
                        g.DrawString(sText, oFont, oBrushText, (float)(iHelp), (float)(iY_Top + 7), format);
                        format.Dispose();
                    }

                    for (int iScale100 = 0; iScale100 < VerticalScalePos.Length; iScale100++)
                    {
                        int iHelp = VerticalScalePos[iScale100];
                        g.DrawLine(pen, iX - 6, iY_Top - iHelp, iX + iY_Size + 5, iY_Top - iHelp);
                        // Labels show the stored percentage, such as "0.01%" in log mode; they are
                        // drawn at x = iX - 35, vertically centered on their gridline.
                        string sText = VerticalScaleValue[iScale100].ToString() + "%";
                        StringFormat format = new StringFormat();
                        format.Alignment = StringAlignment.Near;
                        format.LineAlignment = StringAlignment.Center;
                        g.DrawString(sText, oFont, oBrushText, (float)(iX - 35), (float)(iY_Top - iHelp), format);
                        format.Dispose();
                    }
                    oFont.Dispose();
                }
                pen.Dispose();
                oBrushValue.Dispose();
                oBrushInner.Dispose();
                oBrushText.Dispose();

            }
            finally
            {
                // The flag is cleared in finally, so an exception while drawing does not block
                // later paints.
                lock (this)
                {
                    this.m_bOnPaintInProgress = false;
                }
            }
        }
        #endregion PaintHandler
        #region HistogramImage_Set
        /// <summary>
        /// Reads the bitmap's pixels directly through a pointer. 32-bit and 24-bit pixels count the
        /// average of their first three bytes; 8-bit indexed pixels count either their index or the
        /// average of their palette color. Any other pixel format leaves all bins at zero.
        /// </summary>
        public unsafe void SetHistogramImage(System.Drawing.Bitmap oTempImage)
        {
            try
            {
                // A null image returns without changing the histogram or repainting.
                if (oTempImage == null) return;
                lock (this)
                {
                    // A call made while another is running returns at once and leaves the flag set
                    // for the running call to clear.
                    if (m_bSetHistogramImage_InProgress) return;
                    m_bSetHistogramImage_InProgress = true;
                }


                // Locking the bitmap makes this method wait for other code that locks the same
                // bitmap object.
                lock (oTempImage)
                {
                    bHistogramValues_Scaled_Same = false;
                    m_iImageWidth = oTempImage.Width;
                    m_iImageHeight = oTempImage.Height;
                    // Bins are cleared before counting, so each call replaces the histogram
                    // instead of adding to it.
                    for (int i = 0; i < m_iaHistogramValues.Length; i++) m_iaHistogramValues[i] = 0;

                    BitmapData imagedata = null;
                    try
                    {
                        System.Drawing.Imaging.PixelFormat oPixelFormat = oTempImage.PixelFormat;
                        // Locking with the image's own format keeps the bytes in that layout,
                        // which the switch below then decodes.
                        imagedata = oTempImage.LockBits(new Rectangle(0, 0, oTempImage.Width, oTempImage.Height), ImageLockMode.ReadOnly, oPixelFormat);

                        int iStride = imagedata.Stride;
                        System.IntPtr Scan0 = imagedata.Scan0;
                        int iValue;

                        byte* p = (byte*)(void*)Scan0;

                        switch (oPixelFormat)
                        {
                            case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
                                {
                                    // Stride can be larger than width times 4, so the remaining
                                    // padding bytes are skipped at the end of each row.
                                    int nOffset = iStride - m_iImageWidth * 4;
                                    for (int i = 0; i < m_iImageHeight; ++i)
                                    {
                                        for (int j = 0; j < m_iImageWidth; ++j)
                                        {
                                            // Only the first three bytes are averaged and the
                                            // fourth (alpha) byte is skipped; bytes 30, 60 and 90
                                            // count into bin 60. The average of three bytes is at
                                            // most 255, so it always fits one of the 256 bins.
                                            iValue = p[0];
                                            iValue += p[1];
                                            iValue += p[2];
                                            iValue /= 3;
                                            m_iaHistogramValues[iValue]++;
                                            p += 4;
                                        }
                                        p += nOffset;
                                    }
                                }
                                break;
                            case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
                                {
                                    int nOffset = iStride - m_iImageWidth * 3;
                                    for (int i = 0; i < m_iImageHeight; ++i)
                                    {
                                        for (int j = 0; j < m_iImageWidth; ++j)
                                        {
                                            iValue = p[0];
                                            iValue += p[1];
                                            iValue += p[2];
                                            iValue /= 3;
                                            m_iaHistogramValues[iValue]++;
                                            p += 3;
                                        }
                                        p += nOffset;
                                    }
                                }
                                break;
                            case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
                                {
                                    System.Drawing.Imaging.ColorPalette palette = oTempImage.Palette;
                                    if (palette != null)
                                    {
                                        bool bGrayPalette = true;
                                        // The scan stops at the first palette entry whose red,
                                        // green and blue differ.
                                        for (int i = 0; i < palette.Entries.Length && bGrayPalette; i++)
                                        {
                                            Color color = palette.Entries[i];

                                            if (
                                                color.R != color.G
                                                || color.R != color.B
                                            )
                                                bGrayPalette = false;
                                        }
                                        if (bGrayPalette)
                                        {
                                            // With an all-gray palette, the index byte itself is
                                            // counted as the gray level, without looking up its
                                            // palette entry.
                                            int nOffset = iStride - m_iImageWidth;
                                            for (int i = 0; i < m_iImageHeight; ++i)
                                            {
                                                for (int j = 0; j < m_iImageWidth; ++j)
                                                {
                                                    m_iaHistogramValues[p[0]]++;
                                                    p += 1;
                                                }
                                                p += nOffset;
                                            }
                                        }
                                        else
                                        {
                                            int nOffset = iStride - m_iImageWidth;
                                            for (int i = 0; i < m_iImageHeight; ++i)
                                            {
                                                for (int j = 0; j < m_iImageWidth; ++j)
                                                {
                                                    // With a colored palette, each index is looked up
                                                    // and the average of the entry's red, green and blue
                                                    // is counted.
                                                    Color color = palette.Entries[p[0]];

                                                    m_iaHistogramValues[(color.R + color.G + color.B) / 3]++;
                                                    p += 1;
                                                }
                                                p += nOffset;
                                            }
                                        }
                                    }
                                }
                                break;
                        }


                    }
                    catch (System.Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine("SetHistogramImage: " + ex.Message);
                    }
                    // Unlocking after the catch means the bits are released even when reading
                    // throws.
                    if (imagedata != null) oTempImage.UnlockBits(imagedata);

                }
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("SetHistogramImage: " + ex.Message);
            }

            // The flag is cleared only after the work is done, so the next image can be accepted.
            lock (this)
            {
                m_bSetHistogramImage_InProgress = false;
            }

            // Refresh repaints at once; the cleared cache makes the paint rescale the new counts.
            this.Refresh();
        }
        #endregion HistogramImage_Set
        #region OnStyleChanged
        /// <summary>
        /// Style, move, resize, dock and size changes all clear the cache and repaint, so scaled
        /// heights are recomputed for the current control size.
        /// </summary>
        private void Histogram_Ctrl_StyleChanged(object sender, EventArgs e)
        {
            bHistogramValues_Scaled_Same = false;
            this.Refresh();
        }
        #endregion OnStyleChanged
        #region OnMove
        private void Histogram_Ctrl_Move(object sender, EventArgs e)
        {
            bHistogramValues_Scaled_Same = false;
            this.Refresh();
        }
        #endregion OnMove
        #region OnResize
        private void Histogram_Ctrl_Resize(object sender, EventArgs e)
        {
            bHistogramValues_Scaled_Same = false;
            this.Refresh();
        }
        #endregion OnResize
        #region OnDockChanged
        private void Histogram_Ctrl_DockChanged(object sender, EventArgs e)
        {
            bHistogramValues_Scaled_Same = false;
            this.Refresh();
        }
        #endregion OnDockChanged
        #region SizeChanged
        private void Histogram_Ctrl_SizeChanged(object sender, EventArgs e)
        {
            bHistogramValues_Scaled_Same = false;
            this.Refresh();
        }
        #endregion SizeChanged

        #endregion Methods
    }
}
#pragma warning restore 1591
