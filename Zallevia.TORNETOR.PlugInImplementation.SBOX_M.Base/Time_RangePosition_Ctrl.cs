/*
 * Draws a time axis from TotalMinimum to TotalMaximum with two range flags, a position handle and
 * an optional marker, and moves them on mouse drags and key presses. Range2Pos and Time2Pos map
 * times linearly to pixels over an axis inset by the mark width at each end, and Pos2Range maps
 * dragged pixels back to times. OnPaint caches the static picture from Draw_NonValue in a bitmap,
 * so a Value change can repaint by copying it and redrawing only the position handle. Initialize
 * loads per-sequence intervals, trigger times and IO states for the horizontal extended view.
 * Drags and key steps raise Changing events at once and Changed events on release.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// Zusammenfassung für RangePosition.
	/// </summary>
	public partial class Time_RangePosition_Ctrl : System.Windows.Forms.UserControl
	{
		//EVENTS
		#region Events
		public enum eTopBottomOrientation
		{
			/// <summary>
			/// Side of the bar that gets ticks and labels. In the vertical layout bottom means
			/// right of the bar and top means left of it, and both draws ticks on each side.
			/// </summary>
			top,
			bottom,
			both
		}
		/// <summary>
		/// Every layout calculation branches on this: horizontal lays the axis along Width,
		/// vertical along Height, and the extended-view rows exist only in the horizontal branch.
		/// </summary>
		public enum eRangeBarOrientation
		{
			horizontal,
			vertical
		}
		/// <summary>
		/// Names the handle that keyboard steps move and that shows a short highlight groove; a
		/// mouse-down on a handle selects it, and none is treated like position by the key
		/// handlers.
		/// </summary>
		public enum eActiveMarkType
		{
			none,
			left,
			right,
			position,
			marker
		}
		/// <summary>
		/// Selects how FormatDateTime renders every time label; the two Rel modes print seconds
		/// relative to RangeMinimum or to the marker instead of a clock time.
		/// </summary>
		public enum eDisplayType_Time
		{
			Abs_WithDate,
			Abs_WithoutDate,
			Abs_Seconds, // ..:ss.ffffff
			Rel_Start,   // ..:ss.ffffff Abs_WithoutDate
			Rel_Marker   // String Abs_WithoutDate
		}
		/// <summary>
		/// Changing events fire during a drag or key step, as often as the handle moves; the
		/// matching Changed event fires when the mouse or key is released. Assigning the properties
		/// from code raises neither.
		/// </summary>
		public delegate void	ValueChangedEventHandler(object sender,EventArgs e);
		public event ValueChangedEventHandler ValueChanged;
		public delegate void	ValueChangingEventHandler(object sender,EventArgs e);
		public event ValueChangedEventHandler ValueChanging;

		/// <summary>
		/// Raised only from HandleUserInput_Finished, after the control has been refreshed with the
		/// final position.
		/// </summary>
		public virtual void OnValueChanged(EventArgs e) 
		{
			if(ValueChanged != null) ValueChanged(this,e);
		}
		public virtual void OnValueChanging(EventArgs e) 
		{
			if(ValueChanging != null) ValueChanging(this,e);
		}

		/// <summary>
		/// The range bounds and the marker follow the same pairing: Changing from the drag and key
		/// handlers, Changed from HandleUserInput_Finished.
		/// </summary>
		public delegate void	MinRangeChangedEventHandler(object sender,EventArgs e);
		public event MinRangeChangedEventHandler MinRangeChanged;
		public delegate void	MinRangeChangingEventHandler(object sender,EventArgs e);
		public event MinRangeChangedEventHandler MinRangeChanging;

		public virtual void OnMinRangeChanged(EventArgs e) 
		{
			if(MinRangeChanged != null) MinRangeChanged(this,e);
		}

		public virtual void OnMinRangeChanging(EventArgs e) 
		{
			if(MinRangeChanging != null) MinRangeChanging(this,e);
		}

		public delegate void	MaxRangeChangedEventHandler(object sender,EventArgs e);
		public event MaxRangeChangedEventHandler MaxRangeChanged;
		public delegate void	MaxRangeChangingEventHandler(object sender,EventArgs e);
		public event MaxRangeChangedEventHandler MaxRangeChanging;

		public virtual void OnMaxRangeChanged(EventArgs e) 
		{
			if(MaxRangeChanged != null) MaxRangeChanged(this,e);
		}

		public virtual void OnMaxRangeChanging(EventArgs e) 
		{
			if(MaxRangeChanging != null) MaxRangeChanging(this,e);
		}
		public delegate void	MarkerChangedEventHandler(object sender,EventArgs e);
		public event MarkerChangedEventHandler MarkerChanged;
		public delegate void	MarkerChangingEventHandler(object sender,EventArgs e);
		public event MarkerChangedEventHandler MarkerChanging;

		public virtual void OnMarkerChanged(EventArgs e) 
		{
			if(MarkerChanged != null) MarkerChanged(this,e);
		}

		public virtual void OnMarkerChanging(EventArgs e) 
		{
			if(MarkerChanging != null) MarkerChanging(this,e);
		}
		#endregion
 
		#region [ private ] Datendeklaration
		private System.ComponentModel.Container components = null;

		//Rendering
		private StringFormat m_strformatNearCenter = null;
		/// <summary>
		/// Captured from Font in the constructor; a later assignment to the control's Font does not
		/// reach the labels that draw with this reference.
		/// </summary>
		private Font m_fontText = null;
		private Pen m_penShadowLight = null;
		private Pen m_penShadowDark = null;
		private Pen m_penTrigger = null;
		private SolidBrush m_brushTrigger = null;
		private SolidBrush m_brushShadowLight = null;
		private SolidBrush m_brushShadowDark = null;
		private SolidBrush m_brushRange = null;
		private Pen m_penRange = null;
		private SolidBrush m_brushPosition = null;
		private SolidBrush m_brushMarker = null;

		//Outlook Farben
		private Color m_oColorPosition = new Color();
		private Color m_oColorInner = new Color();
		private Color m_oColorRange = new Color();
		private Color m_oColorShadowLight = new Color();
		private Color m_oColorShadowDark = new Color();
		private Color m_oColorSingeFrame = new Color();
		private Color m_oColorMarker = new Color();
		private Color m_oColorTrigger = new Color();
		/// <summary>
		/// Thickness in pixels of each of the four frame strips around the bar and around every
		/// extended-view row.
		/// </summary>
		private int sizeShadow = 2; //Tiefe der Schatten am Rahmen
		
		//Werteinstellungen
		private DateTime m_oValue = new DateTime();
		/// <summary>
		/// Every DateTime field starts at DateTime.MinValue, so until Initialize or the Total
		/// setters run the whole axis spans zero ticks.
		/// </summary>
		private DateTime m_oTotalMinimum = new DateTime();
		private DateTime m_oTotalMaximum = new DateTime();
		private DateTime m_oRangeMin = new DateTime();
		private DateTime m_oRangeMax = new DateTime();
		private DateTime m_oMarker = new DateTime();
		/// <summary>
		/// The handle that key steps act on; it starts on the position handle.
		/// </summary>
		private eActiveMarkType ActiveMark = eActiveMarkType.position;

		//Allg. Einstellungen
		private eRangeBarOrientation	orientationBar = eRangeBarOrientation.vertical;
		private eTopBottomOrientation	orientationScale = eTopBottomOrientation.bottom;
		/// <summary>
		/// HeightOfBar and HeightOfMark keep the handle height at least two pixels above the bar
		/// height, so the handles overhang the bar.
		/// </summary>
		private int m_iBarHeight = 20;
		/// <summary>
		/// Also the inset of the axis: it runs from m_iMarkWidth + 1 to the length - m_iMarkWidth -
		/// 1, leaving room for the range flags, which stick out beyond their pixel.
		/// </summary>
		private int m_iMarkWidth = 10;
		private int m_iMarkHeight = 28;
		private int m_iTickHeight = 2;
		/// <summary>
		/// Number of intervals between tick marks; ticks are drawn only when it is above one, and N
		/// intervals give N + 1 ticks.
		/// </summary>
		private int m_iNumAxisDivision = 5;

		//Pixel-Informationen
		private int m_iValuePixelPos = 0;
		/// <summary>
		/// Pixel offsets of the handles along the axis. Range2Pos derives them from the times; a
		/// mouse drag writes them first and Pos2Range then derives the times from them.
		/// </summary>
		private int m_iMinRangePixelPos = 0;
		private int m_iMaxRangePixelPos = 0;
		private int m_iMarkerPixelPos = 0;
		/// <summary>
		/// Both are set by Draw_NonValue on every full paint and are zero before the first one;
		/// Range2Pos, Pos2Range and Time2Pos read m_iPixelPos_Min as the axis origin.
		/// </summary>
		private int m_iPixelPos_Min = 0; // Pixel-Position von TotalMinimum
		private int m_iPixelPos_Max = 0; // Pixel-Position von TotalMaximum

		//Zeichenpunkte
		private Point[] m_oaValueShape = new Point[7];
		/// <summary>
		/// Points of the handles as last drawn. Besides drawing, the mouse handlers build their hit
		/// rectangles from them, so hit-testing follows the most recent paint, and before the first
		/// paint every rectangle is empty and no click hits.
		/// </summary>
		private Point[] m_oaLeftRangeShape = new Point[5];
		private Point[] m_oaRightRangeShape = new Point[5];
		private Point[] m_oaMarkerShape = new Point[3];
		/// <summary>
		/// Set by a mouse-down on a handle and cleared by HandleUserInput_Finished; while set, that
		/// handle follows the mouse and its label is shown.
		/// </summary>
		private bool m_bValue_Move = false;
		private bool m_bMinRange_Move = false;
		private bool m_bMaxRange_Move = false;
		private bool m_bMarker_Move = false;

		//Sonstiges
		private MultiSequenz m_oMultiSequenz = null;
		// Alle Sensordaten gleich lang? Namen:
		private string[] m_saDeviceNames = null; //nur in Gantt-View
		// Positionen im Gantt-View wie verstreichende Zeit angezeigt werden soll:
		// Alle Daten bezüglich Zeit: (Index 0 = Abs.Beginn-, 1 = Abs.Endzeitpunkt, 2 = Beginn-, 3 = Endzeitpunkt, min=0)
		private ArrayList[] m_oaSequenzData_StartTimes_StopTimes = null;
		/// <summary>
		/// Per sequence, DateTime values drawn as red triangles above the sequence row; a null slot
		/// draws none.
		/// </summary>
		private ArrayList[] m_oaTriggerSignals = null;
		// Alle Sensordaten bezüglich IO
		private ArrayList[][] m_oaIOStatusValues = null;
		/// <summary>
		/// Only steers the border that Draw_NonValue paints itself: Fixed3D as sunken, FixedSingle
		/// as flat, None as no border.
		/// </summary>
		private BorderStyle m_oBorderStyle = BorderStyle.Fixed3D;
		private bool m_bExtendedView = false;
		private int m_iExtendedViewItemHeight = 30;
		private System.TimeSpan m_oTimeSpan_ScrollStep = new TimeSpan(10000);// 10000 Ticks = 1 ms

		protected bool m_bDisplayMarker = false;
		private bool m_bDisplayRangeValues = false;
		private bool m_bDisplayPositionValue = false;
		/// <summary>
		/// Starts in Rel_Marker mode, so labels show seconds relative to the marker until the mode
		/// is changed.
		/// </summary>
		protected eDisplayType_Time m_eDisplayType_Time = eDisplayType_Time.Rel_Marker;
		
		/// <summary>
		/// OnPaint takes it with TryEnter, so a paint that arrives while another thread holds it is
		/// dropped instead of waiting.
		/// </summary>
		protected object m_oPaintLock = new object();
		/// <summary>This bitmap can be used when performing fast redrawing for the control.<para>Since its creation depends on the width and height of this control, it must be created in OnPaint().</para></summary>
		private System.Drawing.Bitmap	m_oFastRedrawBufferBitmap = null;
		/// <summary>This flag indicates, whether fast redrawing should be performed.</summary>
		protected bool	m_bFastRedraw = false;

		/// <summary>
		/// Pending Changed notifications: drag and key handlers set them, a mouse-down clears them,
		/// and HandleUserInput_Finished fires the matching Changed events and resets them.
		/// </summary>
		private bool m_bMinRangeChanged = false;
		private bool m_bMaxRangeChanged = false;
		private bool m_bPosChanged = false;
		private bool m_bMarkerChanged = false;
		#endregion

		/// <summary>
		/// Hooks the paint, mouse and key handlers (InitializeComponent) and makes the pens,
		/// brushes, font and string format the drawing uses from the default colours.
		/// </summary>
		public Time_RangePosition_Ctrl()
		{
			InitializeComponent();
			m_oColorPosition = SystemColors.Control;
			m_oColorInner = Color.Black;
			m_oColorRange = Color.DarkGray;
			m_oColorShadowLight = SystemColors.ControlLightLight;
			m_oColorShadowDark = SystemColors.ControlDarkDark;
			m_oColorMarker = Color.Blue;
			m_oColorTrigger = Color.Red;
			m_strformatNearCenter = new StringFormat();
			m_strformatNearCenter.Alignment = StringAlignment.Near;
			m_strformatNearCenter.LineAlignment = StringAlignment.Center;
			m_fontText = Font;
			m_penShadowLight = new Pen(m_oColorShadowLight);
			m_penShadowDark = new Pen(m_oColorShadowDark);
			m_brushShadowLight = new SolidBrush(m_oColorShadowLight);
			m_brushShadowDark = new SolidBrush(m_oColorShadowDark);
			m_brushRange = new SolidBrush(m_oColorRange);
			m_brushPosition = new SolidBrush(m_oColorPosition);
			m_brushMarker = new SolidBrush(m_oColorMarker);
			m_brushTrigger = new SolidBrush(m_oColorTrigger);
		}

		#region Dispose
		//Das Dispose wird zum Freigeben des Controlls benötigt
		//DO NOT TOUCH
		protected override void Dispose( bool disposing )
		{
			// Drops the MultiSequenz reference on both the dispose and the finalizer path;
			// components is released only when disposing.
			m_oMultiSequenz = null;
			if( disposing )
			{
				if(components != null)
				{
                    components.Dispose();
                }
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Init

		/// <summary>
		/// Hooks the handlers only; Left and Right are handled in IsInputKey, and OnLoad sets the
		/// paint styles.
		/// </summary>
		private void InitializeComponent()
		{
			this.Name = "Time_RangePosition_Ctrl";
			this.Size = new System.Drawing.Size(344, 64);
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPress);
			this.Resize += new System.EventHandler(this.OnResize);
			this.Load += new System.EventHandler(this.OnLoad);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnKeyUp);
			this.Leave += new System.EventHandler(this.OnLeave);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
		}

		#endregion

		#region Methoden
		/// <summary>
		/// Does nothing for a null MultiSequenz, keeping the previous data. Otherwise it keeps the
		/// MultiSequenz for arrow-key stepping, sets the total bounds through the properties, whose
		/// setters clamp range, value and marker, and copies the per-sequence arrays the extended
		/// view draws. The range bounds are clamped, not widened: on a first call, with every time
		/// still DateTime.MinValue, TotalMinimum pulls RangeMinimum, RangeMaximum and Value up to
		/// itself, and TotalMaximum then leaves them there, so the range starts as a single point
		/// at the start.
		/// </summary>
		public void Initialize(MultiSequenz oMultiSequenz)
		{
			if (oMultiSequenz != null)
			{
				// Multisequenz ist geprueft
				m_oMultiSequenz = oMultiSequenz;
				// The wait cursor stays up for the whole load, since each Total setter also
				// refreshes the control.
				Cursor oTmpCursor = Cursor.Current;
				Cursor.Current = Cursors.WaitCursor;
				// Setze Time-Ranges. Achtung: RecordData_Min|MaxTime ist abhaengig von SingleSequenzList-Counter!
				this.TotalMinimum = m_oMultiSequenz.GetRecordData_MinTime();
				// TotalMinimum was set first; if the new minimum lay past the old maximum, that
				// setter lifted TotalMaximum to it, and this call then sets the real maximum.
				this.TotalMaximum = m_oMultiSequenz.GetRecordData_MaxTime();

				// Every array gets one slot per sequence, including null sequences, whose slots
				// stay null; drawing checks the interval, trigger and IO slots for null.
				int iMax = m_oMultiSequenz.SingleSequenzList.Count;

				// initialisiere Sensordaten
				m_saDeviceNames = new string[iMax];
				m_oaSequenzData_StartTimes_StopTimes = new ArrayList[iMax];
				m_oaTriggerSignals = new ArrayList[iMax];
				m_oaIOStatusValues = new ArrayList[iMax][];

				for (int single_sequ = 0; single_sequ < iMax; single_sequ++)
				{
					SingleSequenz oSingleSequenz = m_oMultiSequenz.SingleSequenzList[single_sequ];

					if (oSingleSequenz != null)
					{
						#region Anzuzeigende Common-Variablen
						string sDevName = "";

                        if (oSingleSequenz.Device != null)
                        {
                            sDevName = oSingleSequenz.Device.DeviceName;
                        }
						if (oSingleSequenz.SequenzDataList != null)
						{
							// Start and stop times alternate in this list and are read two at a
							// time when the row is drawn.
							m_oaSequenzData_StartTimes_StopTimes[single_sequ] = oSingleSequenz.SequenzDataList.GetSequenzData_StartTimes_StopTimes();
							m_oaTriggerSignals[single_sequ] = oSingleSequenz.SequenzDataList.GetSequenzData_TriggerTimes();

							// Only sequence lists that also implement the V0101 interface supply
							// IO channels; for them the row label becomes the device name, then ':
							// ', then the channel names joined by ', ', e.g. 'Dev: In1, In2'.
							Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101.ISequenzDataList_V0101 oSequenzDataList_V0101 = oSingleSequenz.SequenzDataList as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101.ISequenzDataList_V0101;

							if (oSequenzDataList_V0101 != null)
							{
								int iIODataCount = oSequenzDataList_V0101.GetSequenzData_IOList_MaxCount();
								m_oaIOStatusValues[single_sequ] = new ArrayList[iIODataCount];
								sDevName += ": ";

								for (int iIndex = 0; iIndex < iIODataCount; iIndex++)
								{
									m_oaIOStatusValues[single_sequ][iIndex] = oSequenzDataList_V0101.GetSequenzData_IOList_IntValues(iIndex);
									sDevName += oSequenzDataList_V0101.GetSequenzData_IOList_Name(iIndex);
									if (iIndex < (iIODataCount - 1))
									{
										sDevName += ", ";
									}
								}
							}
							else
							{
								// An empty IO array makes the row draw its intervals as plain bars
								// in the inner colour.
								m_oaIOStatusValues[single_sequ] = new ArrayList[0];
							}
						}
						m_saDeviceNames[single_sequ] = sDevName;
						#endregion
					}
				}

				// A hidden marker is kept on RangeMinimum; the Marker setter also recomputes
				// pixels and refreshes.
				if (!DisplayMarker)
				{
					Marker = RangeMinimum;
				}
				Cursor.Current = oTmpCursor;
			}
		}
		#endregion

		#region Properties
		[Category("Darstellung"),Browsable(true),Description("Höhe der Ticks")]
		public int HeightOfTick
		{
			get{return m_iTickHeight;}
			// Clamped between 1 and the current bar height, e.g. 50 with a 20-pixel bar gives 20.
			set{m_iTickHeight = Math.Min(Math.Max(1,value),m_iBarHeight); this.Refresh();}
		}
		public int HeightOfMark
		{
			get{return m_iMarkHeight;}
			// At least two pixels taller than the bar: with a 20-pixel bar, 15 becomes 22.
			set{m_iMarkHeight = Math.Max(m_iBarHeight+2,value) ; this.Refresh();}
		}
		public int HeightOfBar
		{
			get{return m_iBarHeight;}
			// At most two pixels below the mark height: with a 28-pixel mark, 40 becomes 26.
			set{m_iBarHeight = Math.Min(value,m_iMarkHeight-2) ; this.Refresh();}
		}
		public eRangeBarOrientation Orientation
		{
			get{return orientationBar;}
			set{orientationBar = value; this.Refresh();}
		}
		public eTopBottomOrientation ScaleOrientation
		{
			get{return orientationScale;}
			set{orientationScale = value; this.Refresh();}
		}
		public BorderStyle BorderStyle
		{
			get{return m_oBorderStyle;}
			set{m_oBorderStyle = value; this.Refresh();}
		}
		public bool ExtendedView
		{
			get{return m_bExtendedView;}
			// Only the horizontal layout draws the rows; it reserves ExtendedViewItemHeight per
			// loaded sequence below the bar and centres bar and rows together.
			set{m_bExtendedView = value; this.Refresh();}
		}
		public int ExtendedViewItemHeight
		{
			get{return m_iExtendedViewItemHeight;}
			set{m_iExtendedViewItemHeight = value; this.Refresh();}
		}
		public TimeSpan TimeSpan_ScrollStep
		{
			get{return m_oTimeSpan_ScrollStep;}
			// Step for the '+' and '-' keys; no refresh, since nothing drawn depends on it.
			set{m_oTimeSpan_ScrollStep = value;}
		}
		public DateTime Value
		{
			get
			{
				return m_oValue;
			}
			set
			{
				// Clamped into RangeMinimum..RangeMaximum, e.g. a time before RangeMinimum lands
				// on it. The fast flag lets the next paint copy the cached bitmap and redraw only
				// the position handle; no event is raised.
				if(value > m_oRangeMax) value = m_oRangeMax;
				else if(value < m_oRangeMin) value = m_oRangeMin;
				m_oValue = value;
				m_bFastRedraw = true;
				Range2Pos(false);
				this.Refresh();
			}
		}
		/// <summary>
		/// Stores the time without clamping, without recomputing its pixel and without refreshing.
		/// It shows at the next paint, which the caller has to trigger, where Draw_Value recomputes
		/// the pixel from it.
		/// </summary>
		public void SetValueFastRedraw(DateTime oValue)
		{
			m_oValue = oValue;
			m_bFastRedraw = true;
		}
		public DateTime RangeMaximum
		{
			get{return m_oRangeMax;}
			set
			{
				// Steps run in this order: clamp into the total bounds, keep it from dropping
				// below RangeMinimum, then pull Value down. With RangeMinimum at 10 s, setting 5 s
				// yields 10 s and a Value of 12 s becomes 10 s. The marker is not touched.
				m_oRangeMax = value;
				
				if (m_oRangeMax < m_oTotalMinimum) m_oRangeMax = m_oTotalMinimum;
				else if (m_oRangeMax > m_oTotalMaximum) m_oRangeMax = m_oTotalMaximum;

				if (m_oRangeMax < m_oRangeMin) m_oRangeMax = m_oRangeMin;
				if (m_oValue > m_oRangeMax) m_oValue = m_oRangeMax;

				Range2Pos(false);
				this.Refresh();
			}
		}
		public DateTime RangeMinimum
		{
			get{return m_oRangeMin;}
			set
			{
				// Mirror of RangeMaximum: clamp into the total bounds, keep it from rising above
				// RangeMaximum, push Value up. A hidden marker follows through the Marker setter,
				// which refreshes as well, so this setter repaints twice.
				m_oRangeMin = value;

				if (m_oRangeMin < m_oTotalMinimum) m_oRangeMin = m_oTotalMinimum;
				else if (m_oRangeMin > m_oTotalMaximum) m_oRangeMin = m_oTotalMaximum;
				
				if (m_oRangeMin > m_oRangeMax) m_oRangeMin = m_oRangeMax;
				if (m_oValue < m_oRangeMin) m_oValue = m_oRangeMin;

				if (!DisplayMarker) Marker = m_oRangeMin;

				Range2Pos(false);
				this.Refresh();
			}
		}
		public DateTime Marker
		{
			get
			{
				// Reading the marker while it is hidden also writes RangeMinimum into the field,
				// so a hidden marker reports the range start.
				if (!DisplayMarker) 
				{
					m_oMarker = m_oRangeMin;
				}
				return m_oMarker;
			}
			set
			{
				// Clamped only to the total bounds, not to the range. While the marker is hidden
				// the stored time is drawn at the RangeMinimum pixel and the getter returns
				// RangeMinimum.
				m_oMarker = value;

				if (m_oMarker < m_oTotalMinimum) m_oMarker = m_oTotalMinimum;
				else if(m_oMarker > m_oTotalMaximum) m_oMarker = m_oTotalMaximum;

				Range2Pos(false);
				this.Refresh();
			}
		}
		public bool DisplayMarker
		{
			get
			{
				return m_bDisplayMarker;
			}
			set
			{
				// Acts only on a real change; hiding moves the marker onto RangeMinimum, showing
				// keeps the stored time.
				if (m_bDisplayMarker != value) // else nichts tun
				{
					this.m_bDisplayMarker = value;
					if (!m_bDisplayMarker) m_oMarker = m_oRangeMin;
					this.Refresh(); // nur bei Aenderung refreshen
				}
			}
		}
		/// <summary>
		/// Shows both range labels permanently; otherwise a range label appears only while its flag
		/// is dragged.
		/// </summary>
		public bool DisplayRangeText
		{
			get
			{
				return m_bDisplayRangeValues;
			}
			set
			{
				if (m_bDisplayRangeValues != value) // else nichts tun
				{
					this.m_bDisplayRangeValues = value;
					this.Refresh(); // nur bei Aenderung refreshen
				}
			}
		}
		/// <summary>
		/// Same for the position label, which otherwise appears only while the position handle is
		/// dragged.
		/// </summary>
		public bool DisplayValueText
		{
			get
			{
				return m_bDisplayPositionValue;
			}
			set
			{
				if (m_bDisplayPositionValue != value) // else nichts tun
				{
					this.m_bDisplayPositionValue = value;
					this.Refresh(); // nur bei Aenderung refreshen
				}
			}
		}
		public DateTime TotalMaximum
		{
			get
			{
				return m_oTotalMaximum;
			}
			set
			{
				// Clamps the rest in a fixed order. Example with totals 0..100 s, range 20..80 s
				// and value 50 s: a new maximum of 40 s moves RangeMaximum and Value to 40 s; a
				// shown marker is clamped into 20..40 s, a hidden one is set to 20 s.
				this.m_oTotalMaximum = value;

				if (m_oTotalMinimum > m_oTotalMaximum) m_oTotalMinimum = m_oTotalMaximum;
				if (m_oRangeMax > m_oTotalMaximum) m_oRangeMax = m_oTotalMaximum;
				if (m_oRangeMin > m_oRangeMax) m_oRangeMin = m_oRangeMax;
				if (m_oRangeMin < m_oTotalMinimum) m_oRangeMin = m_oTotalMinimum;
				if (m_oValue > m_oRangeMax) m_oValue = m_oRangeMax;
				if (m_oValue < m_oRangeMin) m_oValue = m_oRangeMin;

				if (!DisplayMarker) m_oMarker = m_oRangeMin; // neu setzen
				else
				{
					if (m_oMarker > m_oRangeMax) m_oMarker = m_oRangeMax;
					if (m_oMarker < m_oRangeMin) m_oMarker = m_oRangeMin;
				}

				Range2Pos(false);
				this.Refresh();
			}
		}
		public DateTime TotalMinimum
		{
			get
			{
				return m_oTotalMinimum;
			}
			set
			{
				// Mirror of TotalMaximum. With totals 0..100 s and range 20..80 s, a new minimum
				// of 30 s lifts RangeMinimum to 30 s and lifts Value to it if Value lay below.
				this.m_oTotalMinimum = value;

				if (m_oTotalMaximum < m_oTotalMinimum) m_oTotalMaximum = m_oTotalMinimum;
				if (m_oRangeMin < m_oTotalMinimum) m_oRangeMin = m_oTotalMinimum;
				if (m_oRangeMax > m_oTotalMaximum) m_oRangeMax = m_oTotalMaximum;
				if (m_oRangeMax < m_oRangeMin) m_oRangeMax = m_oRangeMin;
				if (m_oValue < m_oRangeMin) m_oValue = m_oRangeMin;
				if (m_oValue > m_oRangeMax) m_oValue = m_oRangeMax;

				if (!DisplayMarker) m_oMarker = m_oRangeMin; // neu setzen
				else
				{
					if (m_oMarker < m_oRangeMin) m_oMarker = m_oRangeMin;
					if (m_oMarker > m_oRangeMax) m_oMarker = m_oRangeMax;
				}

				Range2Pos(false);
				this.Refresh();
			}
		}
		/// <summary>
		/// Five divisions give six ticks, one at each axis end.
		/// </summary>
		public int DivisionNum
		{
			get{return m_iNumAxisDivision;}
			set{m_iNumAxisDivision = value;this.Refresh();}
		}
		public Color InnerColor
		{
			get{return m_oColorInner;}
			// Read on every full paint for the fill between the range flags; a disabled control
			// uses the InactiveCaption colour instead.
			set{m_oColorInner = value;this.Refresh();}
		}
		public Color ValueColor
		{
			get{return m_oColorPosition;}
			set{m_oColorPosition = value;this.Refresh();}
		}
		public Color MarkerColor
		{
			get{return m_oColorMarker;}
			set{m_oColorMarker = value;this.Refresh();}
		}
		public eDisplayType_Time DisplayType_Time
		{
			get
			{
				return m_eDisplayType_Time;
			}
			set
			{
				// Every label is reformatted on the next paint; assigning the current mode
				// repaints nothing.
				if (m_eDisplayType_Time != value) // else nichts tun
				{
					this.m_eDisplayType_Time = value; // nur bei Aenderung
					this.Refresh();
				}
			}
		}
		#endregion

		#region Zeichnen
		/// <summary>
		/// Full paint, with the fast flag clear: Draw_NonValue draws onto the screen and again into
		/// a fresh bitmap of the current size. Fast paint: the bitmap from the last full paint is
		/// copied unscaled, so only Value changes appear and the other handles stay where that full
		/// paint put them. Both paths then draw the position handle on top and clear the fast flag.
		/// </summary>
		private void OnPaint( object sender, System.Windows.Forms.PaintEventArgs e)
		{

			// A disposed or hidden control is not painted, which also leaves a pending fast flag
			// set.
			if (this.IsDisposed) return;
			if (!this.Visible) return;

			// If another thread holds the paint lock this paint is dropped; Monitor is re-entrant,
			// so a nested paint on the same thread still gets in.
			if (System.Threading.Monitor.TryEnter(m_oPaintLock))
			{
				try
				{
					if (!m_bFastRedraw)
					{
						//Zeichnet alles. Nur beim ersten Zeichenvorgang ausführen !!
						this.Draw_NonValue(e.Graphics);

						//Create a bitmap and a graphicsobject with the size of the control
						if (m_oFastRedrawBufferBitmap != null) { m_oFastRedrawBufferBitmap.Dispose(); m_oFastRedrawBufferBitmap = null; }
						// Rebuilding the buffer on every full paint keeps it at the control's
						// current size after a resize; a zero width or height makes the Bitmap
						// constructor throw, which ends up in the catch below.
						m_oFastRedrawBufferBitmap = new System.Drawing.Bitmap(this.Width, this.Height);
						System.Drawing.Graphics oFastRedrawBufferGraphicsObjekt = System.Drawing.Graphics.FromImage(m_oFastRedrawBufferBitmap);

						//Draw all again but only in buffer
						this.Draw_NonValue(oFastRedrawBufferGraphicsObjekt);
						oFastRedrawBufferGraphicsObjekt.Dispose();
					}
					else //Ggf. schneller Redraw
					{
						// No buffer yet, e.g. a Value set before the first paint: build one first
						// so the copy has something to show.
						if(m_oFastRedrawBufferBitmap == null)
						{
							//Create a bitmap and a graphicsobject with the size of the control
							m_oFastRedrawBufferBitmap = new System.Drawing.Bitmap(this.Width, this.Height);
							System.Drawing.Graphics oFastRedrawBufferGraphicsObjekt = System.Drawing.Graphics.FromImage(m_oFastRedrawBufferBitmap);

							//Draw all again but only in buffer
							this.Draw_NonValue(oFastRedrawBufferGraphicsObjekt);
						}

						//Draw the buffer to e.Graphics
						e.Graphics.DrawImageUnscaled(m_oFastRedrawBufferBitmap,0,0);
					}

					//Position zeichnen
					Draw_Value(e.Graphics);

					// Not reached after an exception, so the next paint tries the fast path again.
					m_bFastRedraw = false;
				}
				catch(Exception exp)
				{
					// Drawing errors go to the trace output only; the control keeps whatever was
					// drawn before the failure.
					System.Diagnostics.Trace.WriteLine(" TimeRange Bar OnPaint:" + exp.Message);
				}
				finally
				{
					System.Threading.Monitor.Exit(m_oPaintLock);
				}
			}
		}

		/// <summary>
		/// Draws the position handle and its label over the static picture. Range2Pos(true)
		/// recomputes only the position pixel, leaving the range and marker pixels from
		/// Draw_NonValue or from an ongoing drag as they are.
		/// </summary>
		private void Draw_Value(Graphics oGraphics)
		{
			if (oGraphics == null) return; // dont paint!

			string strTimeValue = FormatDateTime(m_oValue,DisplayType_Time);

			int Height = this.Height;
			int Width = this.Width;
			int y, x, TextPos, MinFullSize, MinEmptySize;
			// HalfMin is a third of the mark height and HalfLang half the mark width: with a
			// 28-pixel mark and a width of 10, the handle shoulders sit 9 and 18 pixels below its
			// top and its sides 5 pixels either side of its pixel.
			int HalfMin = m_iMarkHeight/3, HalfLang = m_iMarkWidth/2;
			Range2Pos(true);

			if (this.orientationBar == eRangeBarOrientation.horizontal)
			{
				// calculate y Zeichenposition OberKante des Markers
				if (!this.ExtendedView)
				{
					// Bar centred vertically, e.g. Height 64 and a 20-pixel bar give y = 22.
					y = (Height-m_iBarHeight)/2;
				    x = 0;
				}
				else
				{
					// es gibt mehrere Zeilen Info
					int iNumSensorData = this.m_oaSequenzData_StartTimes_StopTimes.Length;
					// Bar and rows are centred together, and x, used here as a vertical
					// coordinate, is the top of the row area: Height 200, three rows of 30 and a
					// 20-pixel bar give y = 45 and x = 90.
					y = (Height - iNumSensorData*ExtendedViewItemHeight-m_iBarHeight)/2;
					x = 2*y;
				}
				// Top of the handle: with bar 20 and mark 28 it is y - 5, so the handle spans y -
				// 5 to y + 23 around a bar from y to y + 20.
				MinFullSize = y + (m_iBarHeight - m_iMarkHeight)/2 - 1;

				MinFullSize = y + (m_iBarHeight - m_iMarkHeight)/2 - 1;

				// calculate y position of scale
				if (orientationScale == eTopBottomOrientation.bottom) TextPos = y + m_iBarHeight + 2;
				else if (orientationScale == eTopBottomOrientation.top) TextPos = y - m_iTickHeight - 4;
				else TextPos = y + m_iBarHeight + 2;

				// Top edge of the label: two pixels past the tick ends, below the bar for a bottom
				// or both scale and at y - 2 for a top scale.
				MinEmptySize = TextPos + m_iTickHeight + 2;

				// Seven points trace a hexagon pointed at top and bottom: the tips lie on the
				// position pixel, the straight sides HalfLang to either side between the
				// shoulders, and the last point repeats the first.
				m_oaValueShape[0].X = m_iValuePixelPos - HalfLang; // BottomLeft
				m_oaValueShape[0].Y = MinFullSize + HalfMin;
				m_oaValueShape[1].X = m_iValuePixelPos;
				m_oaValueShape[1].Y = MinFullSize;
				m_oaValueShape[2].X = m_iValuePixelPos + HalfLang;
				m_oaValueShape[2].Y = MinFullSize + HalfMin;
				m_oaValueShape[3].X = m_iValuePixelPos + HalfLang;
				m_oaValueShape[3].Y = MinFullSize + 2*HalfMin;
				m_oaValueShape[4].X = m_iValuePixelPos;
				m_oaValueShape[4].Y = MinFullSize + m_iMarkHeight;
				m_oaValueShape[5].X = m_iValuePixelPos - HalfLang;
				m_oaValueShape[5].Y = MinFullSize + 2*HalfMin;
				m_oaValueShape[6].X = m_iValuePixelPos - HalfLang;
				m_oaValueShape[6].Y = MinFullSize + HalfMin;

				oGraphics.FillPolygon(m_brushPosition,m_oaValueShape);
				// Light lines on the left and dark ones on the right give the raised look; the
				// one-pixel shift keeps the light edge outside the fill.
				oGraphics.DrawLine(m_penShadowLight,m_oaValueShape[5].X-1,m_oaValueShape[5].Y,m_oaValueShape[0].X-1,m_oaValueShape[0].Y);
				oGraphics.DrawLine(m_penShadowLight,m_oaValueShape[0].X-1,m_oaValueShape[0].Y,m_oaValueShape[1].X-1,m_oaValueShape[1].Y);
				oGraphics.DrawLine(m_penShadowDark ,m_oaValueShape[1].X,m_oaValueShape[1].Y,m_oaValueShape[2].X,m_oaValueShape[2].Y);
				oGraphics.DrawLine(m_penShadowDark ,m_oaValueShape[2].X,m_oaValueShape[2].Y,m_oaValueShape[3].X,m_oaValueShape[3].Y);
				oGraphics.DrawLine(m_penShadowDark ,m_oaValueShape[3].X,m_oaValueShape[3].Y,m_oaValueShape[4].X,m_oaValueShape[4].Y);
				oGraphics.DrawLine(m_penShadowDark ,m_oaValueShape[4].X,m_oaValueShape[4].Y,m_oaValueShape[5].X-1,m_oaValueShape[5].Y);
				// Aktive Markierung
				if (ActiveMark == eActiveMarkType.position)
				{
					// The short groove across the middle marks the handle that key steps act on.
					oGraphics.DrawLine(m_penShadowLight,m_iValuePixelPos-1,MinFullSize+HalfMin,m_iValuePixelPos-1,MinFullSize+2*HalfMin);
					oGraphics.DrawLine(m_penShadowDark , m_iValuePixelPos  ,MinFullSize+HalfMin,m_iValuePixelPos  ,MinFullSize+2*HalfMin);
				}
				// Aktive position Text
				if (m_bValue_Move || this.DisplayValueText)
				{
					StringFormat oStringFormat = new StringFormat();
					oStringFormat.LineAlignment = StringAlignment.Near;
					SizeF size = oGraphics.MeasureString(strTimeValue,this.m_fontText);
					// The alignment keeps the label inside the axis: Near close to the left end,
					// Far close to the right end, centred otherwise. With a 120-pixel label, a
					// handle 29 pixels from the axis start is less than half the width (60) away,
					// so the text starts at the handle.
					if ((m_iValuePixelPos - this.m_iPixelPos_Min) < size.Width/2)
					{
						oStringFormat.Alignment = StringAlignment.Near;
					}
					else
					{
						if ((this.m_iPixelPos_Max - m_iValuePixelPos) < size.Width/2)
						{
							oStringFormat.Alignment = StringAlignment.Far;
						}
						else
						{
							oStringFormat.Alignment = StringAlignment.Center;
						}
					}
					oGraphics.DrawString(strTimeValue,this.m_fontText,m_brushShadowDark,m_iValuePixelPos,MinEmptySize,oStringFormat);
				}

				if (this.ExtendedView)
				{
					// zeichne die Min- Max-Range
					int iNumSensorData = this.m_oaSequenzData_StartTimes_StopTimes.Length;
					int iYMin = x+2;
					int iYMax = x + 2 + this.ExtendedViewItemHeight*iNumSensorData;
					if (ActiveMark == eActiveMarkType.position)
					{
						oGraphics.DrawLine(m_penShadowLight,m_iValuePixelPos-1,iYMin,m_iValuePixelPos-1,iYMax);
						oGraphics.DrawLine(m_penShadowDark , m_iValuePixelPos  ,iYMin,m_iValuePixelPos,  iYMax);
					}
				}
			}
			else 
			{
				// Vertical layout: the bar is centred horizontally and x is its right edge, e.g.
				// Width 60 and a 20-pixel bar give a bar from 20 to 40. The handle spans from x -
				// bar/2 - mark/2 over the mark height, here 16 to 44, centred on 30.
				x = (Width+m_iBarHeight)/2;
				MinFullSize = x - m_iBarHeight/2 - m_iMarkHeight/2;

				// calculate x position of scale
				if (orientationScale == eTopBottomOrientation.bottom) TextPos = x + 2;
				else if (orientationScale == eTopBottomOrientation.top)  TextPos = x - m_iBarHeight - 2 - m_iTickHeight;
				else TextPos = x + 2;

				// Same hexagon with X and Y swapped, so its tips point left and right across the
				// bar.
				m_oaValueShape[0].Y = m_iValuePixelPos - HalfLang;
				m_oaValueShape[0].X = MinFullSize + HalfMin;
				m_oaValueShape[1].Y = m_iValuePixelPos;
				m_oaValueShape[1].X = MinFullSize;
				m_oaValueShape[2].Y = m_iValuePixelPos + HalfLang;
				m_oaValueShape[2].X = MinFullSize + HalfMin;
				m_oaValueShape[3].Y = m_iValuePixelPos + HalfLang;
				m_oaValueShape[3].X = MinFullSize + 2*HalfMin;
				m_oaValueShape[4].Y = m_iValuePixelPos;
				m_oaValueShape[4].X = MinFullSize + m_iMarkHeight;
				m_oaValueShape[5].Y = m_iValuePixelPos - HalfLang;
				m_oaValueShape[5].X = MinFullSize + 2*HalfMin;
				m_oaValueShape[6].Y = m_iValuePixelPos - HalfLang;
				m_oaValueShape[6].X = MinFullSize + HalfMin;

				oGraphics.FillPolygon(m_brushPosition,m_oaValueShape);
				oGraphics.DrawLine(m_penShadowDark,m_oaValueShape[1].X,m_oaValueShape[1].Y,m_oaValueShape[2].X,m_oaValueShape[2].Y);
				oGraphics.DrawLine(m_penShadowDark,m_oaValueShape[2].X,m_oaValueShape[2].Y,m_oaValueShape[3].X,m_oaValueShape[3].Y);
				oGraphics.DrawLine(m_penShadowDark,m_oaValueShape[3].X,m_oaValueShape[3].Y,m_oaValueShape[4].X,m_oaValueShape[4].Y);
				oGraphics.DrawLine(m_penShadowDark,m_oaValueShape[4].X,m_oaValueShape[4].Y,m_oaValueShape[5].X-1,m_oaValueShape[5].Y);
				oGraphics.DrawLine(m_penShadowLight ,m_oaValueShape[5].X-1,m_oaValueShape[5].Y,m_oaValueShape[0].X-1,m_oaValueShape[0].Y);
				oGraphics.DrawLine(m_penShadowLight ,m_oaValueShape[0].X-1,m_oaValueShape[0].Y,m_oaValueShape[1].X-1,m_oaValueShape[1].Y);
				// Aktive Markierung
				if (ActiveMark == eActiveMarkType.position)
				{
					oGraphics.DrawLine(m_penShadowLight, m_iValuePixelPos-1,MinFullSize+HalfMin,m_iValuePixelPos-1,MinFullSize+2*HalfMin);
					oGraphics.DrawLine(m_penShadowDark  , m_iValuePixelPos,   MinFullSize+HalfMin,m_iValuePixelPos,  MinFullSize+2*HalfMin);
				}
				// Aktive position Text
				if (m_bValue_Move||this.DisplayValueText)
				{
					// The label sits right of TextPos plus the tick height and is centred
					// vertically on the handle.
					SolidBrush oBrush	= new SolidBrush(m_oColorShadowDark);
					oGraphics.DrawString(strTimeValue,m_fontText,oBrush,TextPos + m_iTickHeight ,m_iValuePixelPos,m_strformatNearCenter);
				}
			}
		}

		//Zeichnet alles bis auf den Wert
		private void Draw_NonValue(Graphics oGraphics)
		{
			// Draws frame, range fill, ticks, range flags, marker, their labels, the extended-view
			// rows and the border. It also sets m_iPixelPos_Min and m_iPixelPos_Max for the
			// current size and recomputes every handle pixel, which later hit-tests and drags rely
			// on.
			if (oGraphics == null) return; // dont paint!

			string strTimeValue_Max = FormatDateTime(m_oRangeMax,DisplayType_Time);
			string strTimeValue_Min = FormatDateTime(m_oRangeMin,DisplayType_Time);
			string strTimeValue_Marker;
			// In Rel_Marker mode the marker measured against itself would read zero, so its own
			// label is the absolute time with date; the horizontal layout shows it only while the
			// marker is dragged and writes 0 otherwise.
			if (DisplayType_Time == eDisplayType_Time.Rel_Marker)
			{
				// gebe dennoch die Absolute Marker-Zeit an!
				strTimeValue_Marker = FormatDateTime(m_oMarker,eDisplayType_Time.Abs_WithDate);
			}
			else
			{
				strTimeValue_Marker = FormatDateTime(m_oMarker,DisplayType_Time);
			}

			int Height = this.Height;
			int Width = this.Width;
			int x, y, MinFullSize, MinEmptySize, TickPosBottom, TickPosTop;
			double step;
			int iTmpPixel;
			SolidBrush InnerColorBrush;
			if (base.Enabled)
			{
				InnerColorBrush = new SolidBrush(m_oColorInner);
			}
			else
			{
				InnerColorBrush = new SolidBrush(Color.FromKnownColor(KnownColor.InactiveCaption));
			}
			// Gray and yellow paint IO states of zero or less and above zero in the extended-view
			// rows.
			SolidBrush rangeBrush = new SolidBrush(Color.Gray);
			SolidBrush digIOBrush = new SolidBrush(Color.Yellow);

			// The axis runs from m_iMarkWidth + 1 to the length - m_iMarkWidth - 1: Width 344 with
			// a mark width of 10 gives 11 to 333, 322 pixels, the same span Range2Pos computes as
			// length - 2 * m_iMarkWidth - 2.
			m_iPixelPos_Min = m_iMarkWidth+1;
			if (orientationBar == eRangeBarOrientation.horizontal)
			{
				m_iPixelPos_Max = Width-m_iMarkWidth-1;
			}
			else
			{
				m_iPixelPos_Max = Height-m_iMarkWidth-1;
			}
			if (m_iMinRangePixelPos < m_iPixelPos_Min) m_iMinRangePixelPos = m_iPixelPos_Min;
			if (m_iMinRangePixelPos > m_iPixelPos_Max) m_iMinRangePixelPos = m_iPixelPos_Max;
			if (m_iMaxRangePixelPos > m_iPixelPos_Max) m_iMaxRangePixelPos = m_iPixelPos_Max;
			if (m_iMaxRangePixelPos < m_iPixelPos_Min) m_iMaxRangePixelPos = m_iPixelPos_Min;

			// Recomputes all handle pixels from the times against the axis ends set just above.
			Range2Pos(false);
			if (orientationBar == eRangeBarOrientation.horizontal)
			{
				// Balkenrendering:
				int iNumSensorData;
				if (!this.ExtendedView)
				{
					y = (Height - m_iBarHeight)/2;
					x = 0;
				}
				else
				{
					iNumSensorData = this.m_oaSequenzData_StartTimes_StopTimes.Length;
					y = (Height - iNumSensorData*ExtendedViewItemHeight - m_iBarHeight)/2;
					x = 2*y;
				}
				MinFullSize = y + (m_iBarHeight - m_iMarkHeight)/2 - 1;

				//Rahmen zeichnen :y is ShadowDark, nochmal schattierung mittels ShadowDark/Light-PEN
				oGraphics.FillRectangle(m_brushShadowDark, 0, y, Width-1, sizeShadow); // oben
				// Dark top and left strips with light bottom and right strips make the bar look
				// sunken; only the part between the range flags then gets the inner colour, the
				// rest shows the background.
				oGraphics.FillRectangle(m_brushShadowDark, 0, y, sizeShadow, m_iBarHeight - 1); // links
				oGraphics.FillRectangle(m_brushShadowLight, 0, y+m_iBarHeight - 1 - sizeShadow, Width-1, sizeShadow); // unten
				oGraphics.FillRectangle(m_brushShadowLight, Width-1-sizeShadow, y, sizeShadow, m_iBarHeight - 1); // rechts

				//Innenfarbe zeichnen
				oGraphics.FillRectangle(InnerColorBrush, m_iMinRangePixelPos, y+sizeShadow, m_iMaxRangePixelPos - m_iMinRangePixelPos, m_iBarHeight-1 - 2*sizeShadow);

				// calculate y position of scale
				if (orientationScale == eTopBottomOrientation.bottom)
				{
					// TickPosBottom and TickPosTop are where ticks start below and above the bar;
					// with one side chosen both hold the same value.
					TickPosBottom = TickPosTop = y + m_iBarHeight + 2;
				}
				else if (orientationScale == eTopBottomOrientation.top)
				{
					TickPosBottom = TickPosTop = y - m_iTickHeight - 4;
				}
				else
				{
					TickPosBottom = y + m_iBarHeight + 2;
					TickPosTop = y - m_iTickHeight - 4;
				}
				// Textposition oberhalb des Balkens
				MinEmptySize = y - m_iMarkWidth - m_iTickHeight - 10;

				//Teilungen zeichnen
				if (m_iNumAxisDivision > 1)
				{
					// Ticks sit at rounded multiples of axis length / divisions, both ends
					// included: 322 pixels and 5 divisions give 11, 75, 140, 204, 269 and 333.
					step = (m_iPixelPos_Max - m_iPixelPos_Min) / (double)m_iNumAxisDivision;
					for (int i=0; i < m_iNumAxisDivision + 1; i++)
					{
						iTmpPixel = (int) Math.Round(i*step);
						if (orientationScale == eTopBottomOrientation.bottom || orientationScale == eTopBottomOrientation.both)
							oGraphics.DrawLine(m_penShadowDark,m_iMarkWidth+1 + iTmpPixel, TickPosBottom,
								m_iMarkWidth+1+ iTmpPixel, TickPosBottom + m_iTickHeight);
						if (orientationScale == eTopBottomOrientation.top || orientationScale == eTopBottomOrientation.both)
							oGraphics.DrawLine(m_penShadowDark,m_iMarkWidth+1+ iTmpPixel, TickPosTop ,
								m_iMarkWidth+1+ iTmpPixel, TickPosTop + m_iTickHeight);
					}
				}

				// calculate half height and width of marker
				int HalfMin = m_iMarkHeight/3, HalfLang = m_iMarkWidth/2;
				//Zeichnet unteren Fächer
				//m_oaLeftRangeShape[0] = left
				m_oaLeftRangeShape[0].X = m_iMinRangePixelPos - m_iMarkWidth;
				// The left flag lies wholly left of the RangeMinimum pixel with its straight edge
				// on that pixel, so the flag edge meets the start of the fill; the right flag
				// mirrors it to the right of the RangeMaximum pixel.
				m_oaLeftRangeShape[0].Y = MinFullSize + HalfMin ;
				//m_oaLeftRangeShape[1] = right
				m_oaLeftRangeShape[1].X = m_iMinRangePixelPos;
				m_oaLeftRangeShape[1].Y = MinFullSize;
				//m_oaLeftRangeShape[2] = bottom
				m_oaLeftRangeShape[2].X = m_iMinRangePixelPos;
				m_oaLeftRangeShape[2].Y = MinFullSize + m_iMarkHeight;
				//m_oaLeftRangeShape[3] = left
				m_oaLeftRangeShape[3].X = m_iMinRangePixelPos - m_iMarkWidth;
				m_oaLeftRangeShape[3].Y = MinFullSize + 2*HalfMin;
				//m_oaLeftRangeShape[4] = top
				m_oaLeftRangeShape[4].X = m_iMinRangePixelPos - m_iMarkWidth;
				m_oaLeftRangeShape[4].Y = MinFullSize;
				//Pfad darstellen
				oGraphics.FillPolygon(m_brushRange,m_oaLeftRangeShape);
				// Schattierungen
				oGraphics.DrawLine(m_penShadowDark ,m_oaLeftRangeShape[3].X - 1,m_oaLeftRangeShape[3].Y, m_oaLeftRangeShape[1].X - 1,m_oaLeftRangeShape[2].Y);
				oGraphics.DrawLine(m_penShadowLight,m_oaLeftRangeShape[0].X - 1,m_oaLeftRangeShape[0].Y, m_oaLeftRangeShape[0].X - 1,m_oaLeftRangeShape[3].Y);
				oGraphics.DrawLine(m_penShadowLight,m_oaLeftRangeShape[0].X - 1,m_oaLeftRangeShape[0].Y, m_oaLeftRangeShape[1].X - 1,m_oaLeftRangeShape[1].Y);
				if (m_iMinRangePixelPos < m_iMaxRangePixelPos) // does not draw, if MinPos==MaxPos
					oGraphics.DrawLine(m_penShadowDark ,m_oaLeftRangeShape[1].X,m_oaLeftRangeShape[1].Y+1, m_oaLeftRangeShape[1].X,m_oaLeftRangeShape[2].Y);
				//Aktive Markierung
				if (ActiveMark == eActiveMarkType.left) 
				{
					// Groove halfway across the flag, HalfLang left of the range pixel, marking it
					// as the key target.
					oGraphics.DrawLine(m_penShadowLight,m_iMinRangePixelPos-HalfLang-1,MinFullSize+HalfMin,m_iMinRangePixelPos-HalfLang-1,MinFullSize+2*HalfMin);
					oGraphics.DrawLine(m_penShadowDark, m_iMinRangePixelPos-HalfLang, MinFullSize+HalfMin, m_iMinRangePixelPos-HalfLang,MinFullSize+2*HalfMin);
				}

				//Zeichnet oberen Fächer
				//m_oaRightRangeShape[0] = leftTop
				m_oaRightRangeShape[0].X = m_iMaxRangePixelPos + m_iMarkWidth;
				m_oaRightRangeShape[0].Y = MinFullSize + HalfMin;
				//m_oaRightRangeShape[1] = Bottom
				m_oaRightRangeShape[1].X = m_iMaxRangePixelPos;
				m_oaRightRangeShape[1].Y = MinFullSize;
				//m_oaRightRangeShape[2] = Bottom
				m_oaRightRangeShape[2].X = m_iMaxRangePixelPos;
				m_oaRightRangeShape[2].Y = MinFullSize + m_iMarkHeight;
				//m_oaRightRangeShape[3] = right
				m_oaRightRangeShape[3].X = m_iMaxRangePixelPos + m_iMarkWidth;
				m_oaRightRangeShape[3].Y = MinFullSize + 2*HalfMin;
				//m_oaRightRangeShape[4] = top
				m_oaRightRangeShape[4].X = m_iMaxRangePixelPos + m_iMarkWidth;
				m_oaRightRangeShape[4].Y = MinFullSize;
				//Patdarstellung
				oGraphics.FillPolygon(m_brushRange,m_oaRightRangeShape);
				// Schattierungen
				if (m_iMinRangePixelPos < m_iMaxRangePixelPos) // does not draw, if MinPos==MaxPos
					oGraphics.DrawLine(m_penShadowLight,m_oaRightRangeShape[1].X-1,m_oaRightRangeShape[1].Y+1,m_oaRightRangeShape[2].X-1,m_oaRightRangeShape[2].Y);
				oGraphics.DrawLine(m_penShadowDark ,m_oaRightRangeShape[2].X,m_oaRightRangeShape[2].Y,m_oaRightRangeShape[3].X,m_oaRightRangeShape[3].Y);
				oGraphics.DrawLine(m_penShadowDark ,m_oaRightRangeShape[0].X,  m_oaRightRangeShape[0].Y,m_oaRightRangeShape[1].X,m_oaRightRangeShape[1].Y);
				oGraphics.DrawLine(m_penShadowDark ,m_oaRightRangeShape[0].X,  m_oaRightRangeShape[0].Y+1,m_oaRightRangeShape[3].X,m_oaRightRangeShape[3].Y);
				//Aktive Markierung
				if(ActiveMark == eActiveMarkType.right) 
				{
					oGraphics.DrawLine(m_penShadowLight,m_iMaxRangePixelPos+HalfLang-1,  MinFullSize+HalfMin,m_iMaxRangePixelPos+HalfLang-1,MinFullSize+2*HalfMin);
					oGraphics.DrawLine(m_penShadowDark ,m_iMaxRangePixelPos+HalfLang  ,  MinFullSize+HalfMin,m_iMaxRangePixelPos+HalfLang,  MinFullSize+2*HalfMin);
				}

				//Markerzeichnung
				if (DisplayMarker)
				{
					// Downward triangle, as wide as the mark and half the mark height tall,
					// hanging from the handle top at the marker pixel; it is outlined only while
					// the marker is the active handle.
					m_oaMarkerShape[0].X = m_iMarkerPixelPos - HalfLang; //left
					m_oaMarkerShape[0].Y = MinFullSize;
					m_oaMarkerShape[1].X = m_iMarkerPixelPos + HalfLang; //right
					m_oaMarkerShape[1].Y = MinFullSize;
					m_oaMarkerShape[2].X = m_iMarkerPixelPos;
					m_oaMarkerShape[2].Y = MinFullSize + m_iMarkHeight/2;
					oGraphics.FillPolygon(m_brushMarker,m_oaMarkerShape);
					if (ActiveMark == eActiveMarkType.marker)
					{
						oGraphics.DrawLine(m_penShadowLight,m_oaMarkerShape[0].X, m_oaMarkerShape[0].Y,m_oaMarkerShape[1].X, m_oaMarkerShape[1].Y);
						oGraphics.DrawLine(m_penShadowDark, m_oaMarkerShape[1].X, m_oaMarkerShape[1].Y,m_oaMarkerShape[2].X, m_oaMarkerShape[2].Y);
						oGraphics.DrawLine(m_penShadowLight,m_oaMarkerShape[2].X, m_oaMarkerShape[2].Y,m_oaMarkerShape[0].X, m_oaMarkerShape[0].Y);
					}

					// Aktive Marker-Text
					if (m_bMarker_Move || this.DisplayType_Time != eDisplayType_Time.Rel_Marker)
					{
						StringFormat oStringFormat = new StringFormat();
						oStringFormat.LineAlignment = StringAlignment.Near;
						SizeF size = oGraphics.MeasureString(strTimeValue_Marker,this.m_fontText);
						// Far when the whole label fits left of the marker, Center when half fits,
						// else Near; a 100-pixel label with the marker 50 pixels from the axis
						// start is centred.
						if ((m_iMarkerPixelPos - this.m_iPixelPos_Min) >= size.Width)
						{
							oStringFormat.Alignment = StringAlignment.Far;
						}
						else if ((m_iMarkerPixelPos - this.m_iPixelPos_Min) >= size.Width/2)
						{
							oStringFormat.Alignment = StringAlignment.Center;
						}
						else
						{
							oStringFormat.Alignment = StringAlignment.Near;
						}
						oGraphics.DrawString(strTimeValue_Marker,this.m_fontText,m_brushShadowDark,m_iMarkerPixelPos,MinEmptySize,oStringFormat);
					}
					else
					{
						// This zero is drawn in a fixed Arial font sized by the mark width, not in
						// m_fontText.
						System.Drawing.Font fontTmp = new Font("Arial",this.m_iMarkWidth);
						SolidBrush oBrushDark = new SolidBrush(m_oColorShadowDark);
						StringFormat oStringFormat = new StringFormat();
						oStringFormat.LineAlignment = StringAlignment.Near;
						oStringFormat.Alignment = StringAlignment.Center;
						oGraphics.DrawString("0",fontTmp,oBrushDark,m_iMarkerPixelPos,MinEmptySize,oStringFormat);
					}
				}

				// Aktive MinRange-Text
				if (m_bMinRange_Move||this.DisplayRangeText)
				{
					StringFormat oStringFormat = new StringFormat();
					oStringFormat.LineAlignment = StringAlignment.Near;
					SizeF size = oGraphics.MeasureString(strTimeValue_Min,this.m_fontText);
					// Same choice for the RangeMinimum label, measured from the axis start.
					if ((m_iMinRangePixelPos - this.m_iPixelPos_Min) >= size.Width)
					{
						oStringFormat.Alignment = StringAlignment.Far;
					}
					else if ((m_iMinRangePixelPos - this.m_iPixelPos_Min) >= size.Width/2)
					{
						oStringFormat.Alignment = StringAlignment.Center;
					}
					else
					{
						oStringFormat.Alignment = StringAlignment.Near;
					}
					oGraphics.DrawString(strTimeValue_Min,this.m_fontText,m_brushShadowDark,m_iMinRangePixelPos,MinEmptySize,oStringFormat);
				}
				// Aktive MaxRange-Text
				if (m_bMaxRange_Move||this.DisplayRangeText)
				{
					StringFormat oStringFormat = new StringFormat();
					oStringFormat.LineAlignment = StringAlignment.Near;
					SizeF size = oGraphics.MeasureString(strTimeValue_Max,this.m_fontText);
					// The RangeMaximum label uses the room right of its flag instead: Near when
					// the whole label fits before the axis end, Center when half fits, else Far.
					if ((m_iPixelPos_Max- this.m_iMaxRangePixelPos) >= size.Width)
					{
						oStringFormat.Alignment = StringAlignment.Near;
					}
					else if ((m_iPixelPos_Max - this.m_iMaxRangePixelPos) >= size.Width/2)
					{
						oStringFormat.Alignment = StringAlignment.Center;
					}
					else
					{
						oStringFormat.Alignment = StringAlignment.Far;
					}
					oGraphics.DrawString(strTimeValue_Max,this.m_fontText,m_brushShadowDark,m_iMaxRangePixelPos,MinEmptySize,oStringFormat);
				}


				if (this.ExtendedView)
				{
					// zeichne items
					iNumSensorData = this.m_oaSequenzData_StartTimes_StopTimes.Length;
					for (int iIndex = 0; iIndex < iNumSensorData; iIndex++)
					{
						// zeichne gray-Bereiche gem MinRange, MaxRange
						int iAttachY = x + ExtendedViewItemHeight*(iIndex+1) - m_iBarHeight;
						if (iIndex < m_saDeviceNames.Length)
						{
							oGraphics.DrawString(m_saDeviceNames[iIndex],this.m_fontText,m_brushShadowDark,1,iAttachY - m_iMarkWidth - 8);
						}
						//Innenfarbe zeichnen: 
						int iCtrlHeight = m_iBarHeight - sizeShadow - 2;
						// Count - 1 as the bound makes the loop read whole pairs only: five
						// entries give pairs (0,1) and (2,3) and skip the fifth; a null list gives
						// -1 and no pairs.
						int iDataLength = (m_oaSequenzData_StartTimes_StopTimes[iIndex] != null) ? m_oaSequenzData_StartTimes_StopTimes[iIndex].Count - 1 : -1;
						int iPixelStart = -1;
						int iPixelLength = -1;
						int iLast_iPixelStart = -1;
						int iIOCounter = 0;
						// iIOCounter counts every pair, drawn or skipped, so IO entry k belongs to
						// pair k.
						for (int iDataIterator = 0; iDataIterator < iDataLength; iDataIterator += 2)
						{
							DateTime dtStart = (DateTime) m_oaSequenzData_StartTimes_StopTimes[iIndex][iDataIterator];
							DateTime dtEnd = (DateTime) m_oaSequenzData_StartTimes_StopTimes[iIndex][iDataIterator+1];
							// Intervals wholly outside the total bounds are skipped and the others
							// clipped to them, so their pixels stay on the axis.
							if ((dtEnd >= this.m_oTotalMinimum) && (dtStart <= this.m_oTotalMaximum))
							{
								if (dtStart < this.m_oTotalMinimum) dtStart = m_oTotalMinimum;
								if (dtEnd > this.m_oTotalMaximum) dtEnd = m_oTotalMaximum;
								// neu bestimmung von Pixelbreite Start und Pixelbreite Ende
								iPixelStart = this.Time2Pos(dtStart);
								// An interval starting on the same pixel as the previous drawn one
								// is skipped, so a run of intervals shorter than a pixel draws
								// once.
								if (iPixelStart != iLast_iPixelStart)
								{
									// neuer Index fur Ypos
									iLast_iPixelStart = iPixelStart;
									// The + 1 gives an interval that starts and ends in the same
									// pixel a width of one pixel.
									iPixelLength = Time2Pos(dtEnd) - iPixelStart + 1;

									// With IO channels the interval is drawn as one strip per
									// channel instead of a single bar.
									if (m_oaIOStatusValues[iIndex] != null && m_oaIOStatusValues[iIndex].GetLength(0) > 0)
									{
										int iAttachY_tmp = iAttachY+ sizeShadow;
										int iItemHeight = 6;
										int iDeltaY = iItemHeight;

										iCtrlHeight = m_oaIOStatusValues[iIndex].GetLength(0)*iItemHeight;

										// Channel k gets a six-pixel strip 6k pixels below the
										// frame top, coloured by that channel's entry for this
										// interval.
										for (int iDataCounter = 0; iDataCounter < m_oaIOStatusValues[iIndex].GetLength(0); iDataCounter++)
										{
											// A channel with fewer entries than the interval index
											// leaves its strip unpainted.
											if (m_oaIOStatusValues[iIndex][iDataCounter] != null && (m_oaIOStatusValues[iIndex][iDataCounter].Count > iIOCounter))
											{
												int iValue = (int) m_oaIOStatusValues[iIndex][iDataCounter][iIOCounter];
												if (iValue > 0)
													oGraphics.FillRectangle(digIOBrush,iPixelStart, iAttachY_tmp+iDeltaY*iDataCounter,
														iPixelLength,iItemHeight);
												else
													oGraphics.FillRectangle(rangeBrush, iPixelStart, iAttachY_tmp+iDeltaY*iDataCounter,
														iPixelLength,iItemHeight);
											}
										}
									}
									else
									{
										// Without IO channels the interval is a single bar in the
										// inner colour.
										oGraphics.FillRectangle(InnerColorBrush,iPixelStart,iAttachY+sizeShadow,iPixelLength,iCtrlHeight);
									}
								}
							}
							// erhoehung IO
							iIOCounter++;
						}
						// Schattierungen um gesamten Sensor ziehen
						oGraphics.FillRectangle(this.m_brushShadowDark, 0,      iAttachY,        Width-1,          sizeShadow);
						// The row frame spans the full width and iCtrlHeight plus the shadow; it
						// is drawn after the fills, so its strips lie over them.
						oGraphics.FillRectangle(this.m_brushShadowDark, 0,      iAttachY,        sizeShadow,       iCtrlHeight+sizeShadow+1);
						oGraphics.FillRectangle(this.m_brushShadowLight,0,      iAttachY+iCtrlHeight+1,Width-1,    sizeShadow);
						oGraphics.FillRectangle(this.m_brushShadowLight,Width-1-sizeShadow,iAttachY, sizeShadow, iCtrlHeight+sizeShadow+1);

						// zeichne TriggerSignale
						iDataLength = (m_oaTriggerSignals[iIndex] != null) ? m_oaTriggerSignals[iIndex].Count : 0;
						int iPositionStart = -1;
						// Each triangle hangs from half a mark height above the row frame down to
						// its top edge.
						int iAttachYTop = iAttachY - m_iMarkHeight/2; //Oberkante der Trigger-Markierung
						Point[] oaTriggerShape = new Point[3];
						for (int iDataIterator = 0; iDataIterator < iDataLength; iDataIterator ++)
						{
							DateTime oTriggerTime = (DateTime) m_oaTriggerSignals[iIndex][iDataIterator];
							iPixelStart = Time2Pos(oTriggerTime);
							if (iPositionStart != iPixelStart)
							{
								// neuer Index fur Ypos
								iPositionStart = iPixelStart;
								oaTriggerShape[0].X = iPixelStart - HalfLang;
								oaTriggerShape[0].Y = iAttachYTop;
								oaTriggerShape[1].X = iPixelStart + HalfLang;
								oaTriggerShape[1].Y = iAttachYTop;
								oaTriggerShape[2].X = iPixelStart;
								oaTriggerShape[2].Y = iAttachYTop + m_iMarkHeight/2;
								oGraphics.FillPolygon(m_brushTrigger, oaTriggerShape);
							}
						}
					}
					// zeichne die Min- Max-Range
					int iYMin = x + 2;
					int iYMax = x + ExtendedViewItemHeight*iNumSensorData + 2;
					// Unlike the position guide line in Draw_Value, these guide lines appear only
					// while their handle is being dragged.
					if (ActiveMark == eActiveMarkType.left && m_bMinRange_Move)
					{
						oGraphics.DrawLine(m_penShadowLight,m_iMinRangePixelPos-1,iYMin,m_iMinRangePixelPos-1,iYMax);
						oGraphics.DrawLine(m_penShadowDark , m_iMinRangePixelPos  ,iYMin,m_iMinRangePixelPos,  iYMax);
					}
					else if (ActiveMark == eActiveMarkType.right && m_bMaxRange_Move)
					{
						oGraphics.DrawLine(m_penShadowLight,m_iMaxRangePixelPos-1,iYMin,m_iMaxRangePixelPos-1,iYMax);
						oGraphics.DrawLine(m_penShadowDark , m_iMaxRangePixelPos  ,iYMin,m_iMaxRangePixelPos,  iYMax);
					}
					else if (ActiveMark == eActiveMarkType.marker && m_bMarker_Move)
					{
						oGraphics.DrawLine(m_penShadowLight,m_iMarkerPixelPos-1,iYMin,m_iMarkerPixelPos-1,iYMax);
						oGraphics.DrawLine(m_penShadowDark , m_iMarkerPixelPos  ,iYMin,m_iMarkerPixelPos,  iYMax);
					}
				}
			}
			else
			{
				//Balkenrendering:
				x = (Width + m_iBarHeight)/2;
				// Vertical layout: x is the right edge of the horizontally centred bar and the
				// handles span the same columns as in Draw_Value.
				MinFullSize = x - m_iBarHeight/2 - m_iMarkHeight/2;

				//Rahmen zeichnen (schatten) 
				oGraphics.FillRectangle(m_brushShadowDark, x - m_iBarHeight, 0, m_iBarHeight, sizeShadow);
				// Dark top and left strips, light right and bottom strips, as on the horizontal
				// bar; the inner colour then fills the bar between the range pixels.
				oGraphics.FillRectangle(m_brushShadowDark, x - m_iBarHeight, 0, sizeShadow, Height-1);
				oGraphics.FillRectangle(m_brushShadowLight, x, 0, sizeShadow, Height-1);
				oGraphics.FillRectangle(m_brushShadowLight, x-m_iBarHeight, Height-sizeShadow, m_iBarHeight, sizeShadow);//unten

				oGraphics.FillRectangle(InnerColorBrush,x-m_iBarHeight+sizeShadow,m_iMinRangePixelPos,m_iBarHeight-2*sizeShadow,m_iMaxRangePixelPos-m_iMinRangePixelPos);//Innenfarbe zeichnen
				
				// calculate x position of scale
				if (orientationScale == eTopBottomOrientation.bottom)
				{
					// Bottom places the ticks right of the bar, top left of it.
					TickPosBottom = TickPosTop = x + 2;
				}
				else if (orientationScale == eTopBottomOrientation.top)
				{
					TickPosBottom = TickPosTop = x - m_iBarHeight - 2 - m_iTickHeight;
				}
				else 
				{
					TickPosBottom = x + 2;
					TickPosTop = x - m_iBarHeight - 2 - m_iTickHeight;
				}
						
				//Teilungen zeichnen
				if (m_iNumAxisDivision > 1)
				{
					// Same tick spacing as the horizontal scale, drawn as short horizontal lines.
					step = (m_iPixelPos_Max - m_iPixelPos_Min) / (double)m_iNumAxisDivision;
					for (int i=0;i < m_iNumAxisDivision + 1;i++)
					{
						iTmpPixel = (int) Math.Round(i*step);
						if (orientationScale == eTopBottomOrientation.bottom || orientationScale == eTopBottomOrientation.both)
							oGraphics.DrawLine(m_penShadowDark,TickPosBottom, m_iMarkWidth+1 + iTmpPixel,
								TickPosBottom + m_iTickHeight, m_iMarkWidth+1 + iTmpPixel);
						if (orientationScale == eTopBottomOrientation.top || orientationScale == eTopBottomOrientation.both)
							oGraphics.DrawLine(m_penShadowDark,TickPosTop, m_iMarkWidth+1+ iTmpPixel,
								TickPosTop + m_iTickHeight, m_iMarkWidth+1 + iTmpPixel);
					}
				}
						
				//Zeichnet oberen Fächer
				int HalfMin = m_iMarkHeight/3;
				int HalfLang = m_iMarkWidth/2;
				//m_oaLeftRangeShape[0] = left
				m_oaLeftRangeShape[0].Y = m_iMinRangePixelPos - m_iMarkWidth;
				m_oaLeftRangeShape[0].X = MinFullSize + HalfMin;
				//m_oaLeftRangeShape[1] = right
				m_oaLeftRangeShape[1].Y = m_iMinRangePixelPos;
				m_oaLeftRangeShape[1].X = MinFullSize;
				//m_oaLeftRangeShape[2] = bottom
				m_oaLeftRangeShape[2].Y = m_iMinRangePixelPos;
				m_oaLeftRangeShape[2].X = MinFullSize + m_iMarkHeight;
				//m_oaLeftRangeShape[3] = left
				m_oaLeftRangeShape[3].Y = m_iMinRangePixelPos - m_iMarkWidth;
				m_oaLeftRangeShape[3].X = MinFullSize + 2*HalfMin;
				//m_oaLeftRangeShape[4] = top
				m_oaLeftRangeShape[4].Y = m_iMinRangePixelPos - m_iMarkWidth;
				m_oaLeftRangeShape[4].X = MinFullSize;
				//Pfad darstellen
				oGraphics.FillPolygon(m_brushRange,m_oaLeftRangeShape);
				//Schattierungen
				oGraphics.DrawLine(m_penShadowDark, m_oaLeftRangeShape[3].X,m_oaLeftRangeShape[3].Y, m_oaLeftRangeShape[2].X,m_oaLeftRangeShape[2].Y);
				oGraphics.DrawLine(m_penShadowLight,m_oaLeftRangeShape[0].X-1,m_oaLeftRangeShape[0].Y, m_oaLeftRangeShape[3].X-1,m_oaLeftRangeShape[3].Y);
				oGraphics.DrawLine(m_penShadowLight,m_oaLeftRangeShape[0].X-1,m_oaLeftRangeShape[0].Y, m_oaLeftRangeShape[1].X-1,m_oaLeftRangeShape[1].Y);
				if (m_iMinRangePixelPos < m_iMaxRangePixelPos) // does not draw, if MinPos==MaxPos
					oGraphics.DrawLine(m_penShadowDark, m_oaLeftRangeShape[1].X,m_oaLeftRangeShape[1].Y, m_oaLeftRangeShape[2].X,m_oaLeftRangeShape[2].Y);
				//Aktive Markierung
				if (ActiveMark == eActiveMarkType.left)
				{
					oGraphics.DrawLine(m_penShadowLight,MinFullSize+HalfMin, m_iMinRangePixelPos-HalfLang, MinFullSize+2*HalfMin,m_iMinRangePixelPos-HalfLang);
					oGraphics.DrawLine(m_penShadowDark, MinFullSize+HalfMin, m_iMinRangePixelPos-HalfLang+1, MinFullSize+2*HalfMin,m_iMinRangePixelPos-HalfLang+1);
				}

				//Zeichnet oberen Fächer
				//m_oaRightRangeShape[0] = left
				m_oaRightRangeShape[0].Y = m_iMaxRangePixelPos + m_iMarkWidth;
				m_oaRightRangeShape[0].X = MinFullSize + HalfMin;
						//m_oaRightRangeShape[1] = right
				m_oaRightRangeShape[1].Y = m_iMaxRangePixelPos;
				m_oaRightRangeShape[1].X = MinFullSize;
				//m_oaRightRangeShape[2] = bottom
				m_oaRightRangeShape[2].Y = m_iMaxRangePixelPos;
				m_oaRightRangeShape[2].X = MinFullSize + m_iMarkHeight;
				//m_oaRightRangeShape[3] = left
				m_oaRightRangeShape[3].Y = m_iMaxRangePixelPos + m_iMarkWidth;
				m_oaRightRangeShape[3].X = MinFullSize + 2*HalfMin;
				//m_oaRightRangeShape[4] = top
				m_oaRightRangeShape[4].Y = m_iMaxRangePixelPos + m_iMarkWidth;
				m_oaRightRangeShape[4].X = MinFullSize;
				//Pfad zeichnung
				oGraphics.FillPolygon(m_brushRange,m_oaRightRangeShape);
				// Schattierungen
				oGraphics.DrawLine(m_penShadowDark, m_oaRightRangeShape[2].X,m_oaRightRangeShape[2].Y, m_oaRightRangeShape[3].X,m_oaRightRangeShape[3].Y);
				oGraphics.DrawLine(m_penShadowDark, m_oaRightRangeShape[0].X,m_oaRightRangeShape[0].Y, m_oaRightRangeShape[1].X,m_oaRightRangeShape[1].Y);
				oGraphics.DrawLine(m_penShadowDark, m_oaRightRangeShape[0].X,m_oaRightRangeShape[0].Y, m_oaRightRangeShape[3].X,m_oaRightRangeShape[3].Y);
				if (m_iMinRangePixelPos < m_iMaxRangePixelPos) // does not draw, if MinPos==MaxPos
					oGraphics.DrawLine(m_penShadowLight, m_oaRightRangeShape[1].X,m_oaRightRangeShape[1].Y, m_oaRightRangeShape[2].X,m_oaRightRangeShape[2].Y);
						//Aktive Markierung
				if(ActiveMark == eActiveMarkType.right)
				{
					oGraphics.DrawLine(m_penShadowLight,MinFullSize+HalfMin, m_iMaxRangePixelPos+HalfLang-1, MinFullSize+2*HalfMin, m_iMaxRangePixelPos+HalfLang-1);
					oGraphics.DrawLine(m_penShadowDark, MinFullSize+HalfMin, m_iMaxRangePixelPos+HalfLang, MinFullSize+2*HalfMin, m_iMaxRangePixelPos+HalfLang);
				}

				//Markerzeichnung
				if (DisplayMarker)
				{
					m_oaMarkerShape[0].Y = m_iMarkerPixelPos - HalfLang;//links
					m_oaMarkerShape[0].X = MinFullSize;
					m_oaMarkerShape[1].Y = m_iMarkerPixelPos + HalfLang;//rechts
					m_oaMarkerShape[1].X = MinFullSize;
					m_oaMarkerShape[2].Y = m_iMarkerPixelPos;
					m_oaMarkerShape[2].X = MinFullSize + m_iMarkHeight/2;
					// The vertical marker uses the position brush and is always outlined; its
					// label is the formatted marker time while dragged and 0 otherwise, whatever
					// the display mode.
					oGraphics.FillPolygon(m_brushPosition,m_oaMarkerShape);
					oGraphics.DrawLine(m_penShadowLight, m_oaMarkerShape[0].X, m_oaMarkerShape[0].Y, m_oaMarkerShape[1].X, m_oaMarkerShape[1].Y);
					oGraphics.DrawLine(m_penShadowDark,  m_oaMarkerShape[1].X, m_oaMarkerShape[1].Y, m_oaMarkerShape[2].X, m_oaMarkerShape[2].Y);
					oGraphics.DrawLine(m_penShadowLight, m_oaMarkerShape[2].X, m_oaMarkerShape[2].Y, m_oaMarkerShape[0].X, m_oaMarkerShape[0].Y);
					// Aktive Marker-Text
					if (m_bMarker_Move)
					{
						SolidBrush oBrush = new SolidBrush(m_oColorShadowDark);
						oGraphics.DrawString(strTimeValue_Marker, m_fontText, oBrush,TickPosBottom + m_iTickHeight + 2, m_iMarkerPixelPos, m_strformatNearCenter);
					}
					else
					{
						SolidBrush oBrush = new SolidBrush(m_oColorShadowDark);
						oGraphics.DrawString("0",m_fontText, oBrush,TickPosBottom + m_iTickHeight + 2, m_iMarkerPixelPos, m_strformatNearCenter);
					}
				}

				// Aktive MinRange-Text
				if (m_bMinRange_Move||this.DisplayRangeText)
				{
					SolidBrush oBrush = new SolidBrush(m_oColorShadowDark);
					oGraphics.DrawString(strTimeValue_Min,m_fontText, oBrush,TickPosBottom + m_iTickHeight + 2, m_iMinRangePixelPos, m_strformatNearCenter);
				}
				// Aktive MaxRange-Text
				if (m_bMaxRange_Move||this.DisplayRangeText)
				{
					SolidBrush oBrush = new SolidBrush(m_oColorShadowDark);
					oGraphics.DrawString(strTimeValue_Max,m_fontText,oBrush,TickPosBottom + m_iTickHeight, m_iMaxRangePixelPos,m_strformatNearCenter);
				}
			}

			// The border goes into both the screen and the cached bitmap, so fast paints keep it.
			if (m_oBorderStyle == BorderStyle.FixedSingle)
			{
				Rectangle rect = base.ClientRectangle;
				ControlPaint.DrawBorder3D( oGraphics, rect, Border3DStyle.Flat );
			}
			else if (m_oBorderStyle == BorderStyle.Fixed3D)
			{
				Rectangle rect = base.ClientRectangle;
				ControlPaint.DrawBorder3D( oGraphics, rect, Border3DStyle.Sunken );
			}
		}
		#endregion

		#region Maus & Keyboard Events
		/// <summary>
		/// Starts a drag when the press lands in a handle's bounding box from the last paint. Boxes
		/// are tested in the order RangeMinimum flag, RangeMaximum flag, marker, position, so where
		/// handles overlap a range flag wins. A press elsewhere starts no drag and keeps the active
		/// handle. Pending move and change flags are cleared first, so the release reports only
		/// this gesture.
		/// </summary>
		private void OnMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			m_bValue_Move = false;
			m_bMinRange_Move = false;
			m_bMaxRange_Move = false;
			m_bMarker_Move = false;

			m_bPosChanged = false;
			m_bMinRangeChanged = false;
			m_bMaxRangeChanged = false;
			m_bMarkerChanged = false;

			// A disabled control starts no drag, though the flags above are still cleared.
			if (base.Enabled)
			{
				//Rechtecksausschnitt holen
				Rectangle valueRect = new Rectangle(Math.Min(m_oaValueShape[0].X,m_oaValueShape[2].X), Math.Min(m_oaValueShape[1].Y,m_oaValueShape[4].Y), Math.Abs(m_oaValueShape[2].X - m_oaValueShape[0].X), Math.Abs(m_oaValueShape[1].Y - m_oaValueShape[4].Y));
				// The position and marker points are swapped in the vertical layout, so their
				// boxes come from the other pair of points.
				if (orientationBar == eRangeBarOrientation.vertical) valueRect = new Rectangle(Math.Min(m_oaValueShape[1].X,m_oaValueShape[4].X), Math.Min(m_oaValueShape[0].Y,m_oaValueShape[2].Y), Math.Abs(m_oaValueShape[4].X - m_oaValueShape[1].X), Math.Abs(m_oaValueShape[2].Y - m_oaValueShape[0].Y));
				Rectangle rangeLeftRect = new Rectangle(Math.Min(m_oaLeftRangeShape[0].X,m_oaLeftRangeShape[1].X), Math.Min(m_oaLeftRangeShape[0].Y,m_oaLeftRangeShape[3].Y), Math.Abs(m_oaLeftRangeShape[2].X - m_oaLeftRangeShape[0].X), Math.Max(Math.Abs(m_oaLeftRangeShape[0].Y - m_oaLeftRangeShape[3].Y),Math.Abs(m_oaLeftRangeShape[0].Y - m_oaLeftRangeShape[1].Y)));
				Rectangle rangeRightRect = new Rectangle(Math.Min(m_oaRightRangeShape[0].X, m_oaRightRangeShape[2].X), Math.Min(m_oaRightRangeShape[0].Y, m_oaRightRangeShape[1].Y), Math.Abs(m_oaRightRangeShape[0].X - m_oaRightRangeShape[2].X), Math.Max(Math.Abs(m_oaRightRangeShape[2].Y - m_oaRightRangeShape[0].Y),Math.Abs(m_oaRightRangeShape[1].Y - m_oaRightRangeShape[0].Y)));
				Rectangle markerRect = new Rectangle(Math.Min(m_oaMarkerShape[0].X,m_oaMarkerShape[1].X), Math.Min(m_oaMarkerShape[0].Y, m_oaMarkerShape[2].Y), Math.Abs(m_oaMarkerShape[1].X - m_oaMarkerShape[0].X), Math.Abs(m_oaMarkerShape[0].Y - m_oaMarkerShape[2].Y));
				if (orientationBar == eRangeBarOrientation.vertical) markerRect = new Rectangle(Math.Min(m_oaMarkerShape[0].X,m_oaMarkerShape[2].X), Math.Min(m_oaMarkerShape[0].Y,m_oaMarkerShape[1].Y), Math.Abs(m_oaMarkerShape[2].X - m_oaMarkerShape[0].X), Math.Abs(m_oaMarkerShape[1].Y - m_oaMarkerShape[0].Y));

				if (rangeLeftRect.Contains(e.X, e.Y))
				{
					// Capturing the mouse keeps move and up events coming while the pointer leaves
					// the control mid-drag.
					Capture = true;
					m_bMinRange_Move = true;
					ActiveMark = 	eActiveMarkType.left;

					this.Refresh();		
				}
				else if (rangeRightRect.Contains(e.X, e.Y))
				{
					Capture = true;
					m_bMaxRange_Move = true;
					ActiveMark = 	eActiveMarkType.right;

					this.Refresh();		
				}
				else if(markerRect.Contains(e.X, e.Y))
				{
					Capture = true;
					m_bMarker_Move = true;
					ActiveMark = 	eActiveMarkType.marker;

					this.Refresh();		
				}
				else if(valueRect.Contains(e.X, e.Y))
				{
					Capture = true;
					m_bValue_Move = true;
					ActiveMark = 	eActiveMarkType.position;

					this.Refresh();		
				}
			}
		}

		/// <summary>
		/// Ends a drag: HandleUserInput_Finished raises the Changed events for what moved, then
		/// capture is released.
		/// </summary>
		private void OnMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (base.Enabled)
			{
				HandleUserInput_Finished();					
					
				Capture = false;
			}
		}
		
		/// <summary>
		/// First sets the resize cursor over any handle, then moves the dragged handle. The mouse
		/// coordinate along the axis is clamped to the axis ends, other handles are pushed so the
		/// range still holds the position in pixels, Pos2Range turns all pixels back into times,
		/// and the control refreshes before the Changing events fire, so handlers see the new
		/// times.
		/// </summary>
		private void OnMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (base.Enabled)
			{
				//Rechtecksausschnitt holen nochmal da
				Rectangle valueRect = new Rectangle(Math.Min(m_oaValueShape[0].X,m_oaValueShape[2].X), Math.Min(m_oaValueShape[1].Y,m_oaValueShape[4].Y), Math.Abs(m_oaValueShape[2].X - m_oaValueShape[0].X), Math.Abs(m_oaValueShape[1].Y - m_oaValueShape[4].Y));
				Rectangle rangeLeftRect = new Rectangle(Math.Min(m_oaLeftRangeShape[0].X,m_oaLeftRangeShape[1].X), Math.Min(m_oaLeftRangeShape[0].Y,m_oaLeftRangeShape[3].Y), Math.Abs(m_oaLeftRangeShape[2].X - m_oaLeftRangeShape[0].X), Math.Max(Math.Abs(m_oaLeftRangeShape[0].Y - m_oaLeftRangeShape[3].Y),Math.Abs(m_oaLeftRangeShape[0].Y - m_oaLeftRangeShape[1].Y)));
				Rectangle rangeRightRect = new Rectangle(Math.Min(m_oaRightRangeShape[0].X, m_oaRightRangeShape[2].X), Math.Min(m_oaRightRangeShape[0].Y, m_oaRightRangeShape[1].Y), Math.Abs(m_oaRightRangeShape[0].X - m_oaRightRangeShape[2].X), Math.Max(Math.Abs(m_oaRightRangeShape[2].Y - m_oaRightRangeShape[0].Y), Math.Abs(m_oaRightRangeShape[1].Y - m_oaRightRangeShape[0].Y)));
				Rectangle markerRect = new Rectangle(Math.Min(m_oaMarkerShape[0].X,m_oaMarkerShape[1].X), Math.Min(m_oaMarkerShape[0].Y, m_oaMarkerShape[2].Y), Math.Abs(m_oaMarkerShape[1].X - m_oaMarkerShape[0].X), Math.Abs(m_oaMarkerShape[0].Y - m_oaMarkerShape[2].Y));

				if (rangeLeftRect.Contains(e.X, e.Y) || rangeRightRect.Contains(e.X, e.Y) || valueRect.Contains(e.X, e.Y) || markerRect.Contains(e.X, e.Y))
				{
					if (orientationBar == eRangeBarOrientation.horizontal) this.Cursor = Cursors.SizeWE;
					else this.Cursor = Cursors.SizeNS;
				}
				else this.Cursor = Cursors.Arrow;

				if (m_bValue_Move)
				{
					if (orientationBar == eRangeBarOrientation.horizontal) this.Cursor = Cursors.SizeWE;
					else this.Cursor = Cursors.SizeNS;

					//Pixelzielposition der Maus
					if (orientationBar == eRangeBarOrientation.horizontal) m_iValuePixelPos = e.X;
					else m_iValuePixelPos = e.Y;


					//Prueft Grenzen
					if (m_iValuePixelPos < m_iPixelPos_Min) m_iValuePixelPos = m_iPixelPos_Min;
					if (m_iValuePixelPos > m_iPixelPos_Max) m_iValuePixelPos = m_iPixelPos_Max;

					bool FireMinRange = false;
					bool FireMaxRange = false;

					//Schiebt ggf. Ranges mit
					if (m_iValuePixelPos < m_iMinRangePixelPos)
					{
						// Dragging the position past a range flag carries the flag along:
						// RangeMinimum at pixel 100 and the position dragged to 80 put
						// RangeMinimum at 80 and raise MinRangeChanging too.
						m_iMinRangePixelPos = m_iValuePixelPos;
						FireMinRange = true;
						m_bMinRangeChanged = true;
					}
					if (m_iValuePixelPos > m_iMaxRangePixelPos)
					{
						m_iMaxRangePixelPos = m_iValuePixelPos;
						FireMaxRange = true;
						m_bMaxRangeChanged = true;
					}
					// Pos2Range rewrites every time from its pixel, not only the dragged one, so
					// each drag step rounds all four to the pixel grid; with 322 pixels for 322
					// seconds each time snaps to a whole second after TotalMinimum.
					Pos2Range();
					// Drawing a move of Position changes always the Position on NEAR side
					ActiveMark = eActiveMarkType.position;

					//Neuzeichnen
					this.Refresh();

					// The position's Changing event comes first, then those of any flag it pushed.
					OnValueChanging(System.EventArgs.Empty);

					//Fire Events
					if (FireMinRange) OnMinRangeChanging(System.EventArgs.Empty);
					if (FireMaxRange) OnMaxRangeChanging(System.EventArgs.Empty);
				}
				else if (m_bMinRange_Move)
				{
					if (orientationBar == eRangeBarOrientation.horizontal) this.Cursor = Cursors.SizeWE;
					else this.Cursor = Cursors.SizeNS;

					//Pixelzielposition der Maus
					if (orientationBar == eRangeBarOrientation.horizontal) m_iMinRangePixelPos = e.X;
					else m_iMinRangePixelPos = e.Y;

					//Prufung der Grenzen
					if (m_iMinRangePixelPos < m_iPixelPos_Min) m_iMinRangePixelPos = m_iPixelPos_Min;
					if (m_iMinRangePixelPos > m_iPixelPos_Max) m_iMinRangePixelPos = m_iPixelPos_Max;
					bool FireMaxRange = false;
					// A RangeMinimum dragged past RangeMaximum pushes it along, and the position
					// is pushed up to stay inside the range.
					if (m_iMaxRangePixelPos < m_iMinRangePixelPos)
					{
						m_iMaxRangePixelPos = m_iMinRangePixelPos;
						m_bMaxRangeChanged = true;
						FireMaxRange = true;
					}

					// Schiebt ggf. mit
					bool FireValue = false;
					if (m_iValuePixelPos < m_iMinRangePixelPos)
					{
						m_iValuePixelPos = m_iMinRangePixelPos;
						this.m_bPosChanged = true;
						FireValue = true;
					}
					Pos2Range();
					// Drawing a move of Minimum changes always the Minimum on NEAR side
					ActiveMark = eActiveMarkType.left;

					//Neuzeichnen
					this.Refresh();

					if (FireValue) OnValueChanging(System.EventArgs.Empty);
					OnMinRangeChanging(System.EventArgs.Empty);
					if (FireMaxRange) OnMaxRangeChanging(System.EventArgs.Empty);
				}
				else if (m_bMaxRange_Move)
				{
					if (orientationBar == eRangeBarOrientation.horizontal) this.Cursor = Cursors.SizeWE;
					else this.Cursor = Cursors.SizeNS;

					//Pixelzielposition der Maus
					if (orientationBar == eRangeBarOrientation.horizontal) m_iMaxRangePixelPos = e.X;
					else m_iMaxRangePixelPos = e.Y;

					//Prufung der Grenzen
					if (m_iMaxRangePixelPos > m_iPixelPos_Max) m_iMaxRangePixelPos = m_iPixelPos_Max;
					if (m_iMaxRangePixelPos < m_iPixelPos_Min) m_iMaxRangePixelPos = m_iPixelPos_Min;
					bool FireMinRange = false;
					// Mirror of the RangeMinimum drag: RangeMinimum and the position are pushed
					// down when RangeMaximum passes them.
					if (m_iMinRangePixelPos > m_iMaxRangePixelPos)
					{
						m_iMinRangePixelPos = m_iMaxRangePixelPos;
						m_bMinRangeChanged = true;
						FireMinRange = true;
					}

					// Schiebt ggf. mit
					bool FireValue = false;
					if (m_iValuePixelPos > m_iMaxRangePixelPos)
					{
						m_iValuePixelPos = m_iMaxRangePixelPos;
						m_bPosChanged = true;
						FireValue = true;
					}
					Pos2Range();
					// Drawing a move of Maximum changes always the Maximum on NEAR side
					ActiveMark = eActiveMarkType.right;

					//Neuzeichnen
					this.Refresh();

					if (FireValue) OnValueChanging(System.EventArgs.Empty);
					OnMaxRangeChanging(EventArgs.Empty);
					if (FireMinRange) OnMinRangeChanging(EventArgs.Empty);
				}
				else if (m_bMarker_Move)
				{
					if (orientationBar == eRangeBarOrientation.horizontal) this.Cursor = Cursors.SizeWE;
					else this.Cursor = Cursors.SizeNS;

					//Pixelzielposition der Maus
					if (orientationBar == eRangeBarOrientation.horizontal) m_iMarkerPixelPos = e.X;
					else m_iMarkerPixelPos = e.Y;

					//Prufung der Grenzen
					if (m_iMarkerPixelPos > m_iPixelPos_Max) m_iMarkerPixelPos = m_iPixelPos_Max;
					if (m_iMarkerPixelPos < m_iPixelPos_Min) m_iMarkerPixelPos = m_iPixelPos_Min;

					// The marker moves alone and pushes nothing, but Pos2Range still rewrites the
					// other times from their pixels.
					Pos2Range();
					// Drawing a move of Marker changes always the Marker on NEAR side
					ActiveMark = eActiveMarkType.marker;
					//Neuzeichnen
					this.Refresh();
					OnMarkerChanging(EventArgs.Empty);
				}
			}
		}
		#endregion

		#region Keyboard Events
		/// <summary>
		/// Claims Left and Right as input keys and performs the step itself while a MultiSequenz is
		/// loaded; without one the keys go to the base class. The active handle moves to the next
		/// or previous record time the MultiSequenz reports, only Changing events fire, and pending
		/// flags are set for OnKeyUp to turn into Changed events. Pixels are not updated here; the
		/// full paint from Refresh recomputes them.
		/// </summary>
		protected override bool IsInputKey(Keys keyData)
		{
			#region Navigation
			if (keyData == Keys.Left || keyData == Keys.Right)
			{
				#region Verarbeite eine Navigation nur wenn gueltige Multisequenz
				if (m_oMultiSequenz != null)
				{
					#region Verarbeite diejenigen WIN-IO, die gerade den Fokus haben
					if (ActiveMark == eActiveMarkType.none || ActiveMark == eActiveMarkType.position)
					{
						// scrolle Position-Value richtig:
						if (keyData == Keys.Right)
						{
							// Record-time steps of the position are clamped into the range; the
							// range itself does not move.
							m_oValue = m_oMultiSequenz.GetRecordData_NextExistingTime(m_oValue);
							if (m_oValue < m_oRangeMin) m_oValue = m_oRangeMin;
							if (m_oValue > m_oRangeMax) m_oValue = m_oRangeMax;
							m_bPosChanged = true;
							OnValueChanging(EventArgs.Empty);
						}
						else if (keyData == Keys.Left)
						{
							m_oValue = m_oMultiSequenz.GetRecordData_PreviousExistingTime(m_oValue);
							if (m_oValue < m_oRangeMin) m_oValue = m_oRangeMin;
							if (m_oValue > m_oRangeMax) m_oValue = m_oRangeMax;
							m_bPosChanged = true;
							OnValueChanging(EventArgs.Empty);
						}
					}
					else if (ActiveMark == eActiveMarkType.left)
					{
						// scrolle MinRange-Value richtig:
						if (keyData == Keys.Right)
						{
							// Moving RangeMinimum right may overtake RangeMaximum and the
							// position, which are pushed along with their own Changing events.
							m_oRangeMin = m_oMultiSequenz.GetRecordData_NextExistingTime(m_oRangeMin);
							if (m_oRangeMin > m_oTotalMaximum) m_oRangeMin = m_oTotalMaximum;
							if (!DisplayMarker) m_oMarker = m_oRangeMin; // neu setze
							if (m_oRangeMax < m_oRangeMin)
							{
								m_oRangeMax = m_oRangeMin;
								m_bMaxRangeChanged = true;
								OnMaxRangeChanging(EventArgs.Empty);
							}
							if (m_oValue < m_oRangeMin)
							{
								m_oValue = m_oRangeMin;
								m_bPosChanged = true;
								OnValueChanging(EventArgs.Empty);
							}
							m_bMinRangeChanged = true;
							OnMinRangeChanging(EventArgs.Empty);
						}
						else if (keyData == Keys.Left)
						{
							// Moving left cannot cross the other handles, so only the lower total
							// bound is checked.
							m_oRangeMin = m_oMultiSequenz.GetRecordData_PreviousExistingTime(m_oRangeMin);
							if (m_oRangeMin < m_oTotalMinimum) m_oRangeMin = m_oTotalMinimum;
							if (!DisplayMarker) m_oMarker = m_oRangeMin; // neu setzen
							m_bMinRangeChanged = true;
							OnMinRangeChanging(EventArgs.Empty);
						}
					}
					else if (ActiveMark == eActiveMarkType.right)
					{
						// scrolle MaxRange-Value richtig:
						if (keyData == Keys.Right)
						{
							// Moving RangeMaximum right needs only the upper total bound.
							m_oRangeMax = m_oMultiSequenz.GetRecordData_NextExistingTime(m_oRangeMax);
							if (m_oRangeMax > m_oTotalMaximum) m_oRangeMax = m_oTotalMaximum;
							m_bMaxRangeChanged = true;
							OnMaxRangeChanging(EventArgs.Empty);
						}
						else if (keyData == Keys.Left)
						{
							// Moving left may push RangeMinimum and the position down with it.
							m_oRangeMax = m_oMultiSequenz.GetRecordData_PreviousExistingTime(m_oRangeMax);
							if (m_oRangeMax < m_oTotalMinimum) m_oRangeMax = m_oTotalMinimum;
							if (m_oRangeMax < m_oRangeMin)
							{
								m_oRangeMin = m_oRangeMax;
								m_bMinRangeChanged = true;
								OnMinRangeChanging(EventArgs.Empty);
							}
							if (m_oValue > m_oRangeMax)
							{
								m_oValue = m_oRangeMax;
								m_bPosChanged = true;
								OnValueChanging(EventArgs.Empty);
							}
							if (!DisplayMarker) m_oMarker = m_oRangeMin; // neu setzen
							m_bMaxRangeChanged = true;
							OnMaxRangeChanging(EventArgs.Empty);
						}
					}
					else if (ActiveMark == eActiveMarkType.marker)
					{
						// scrolle Marker-Value richtig:
						if (keyData == Keys.Right)
						{
							// The marker is clamped only to the total bounds.
							m_oMarker = m_oMultiSequenz.GetRecordData_NextExistingTime(m_oMarker);
							if (m_oMarker > m_oTotalMaximum) m_oMarker = m_oTotalMaximum;
							m_bMarkerChanged = true;
							OnMarkerChanging(EventArgs.Empty);
						}
						else if (keyData == Keys.Left)
						{
							m_oMarker = m_oMultiSequenz.GetRecordData_PreviousExistingTime(m_oMarker);
							if (m_oMarker < m_oTotalMinimum) m_oMarker = m_oTotalMinimum;
							if (m_oMarker > m_oTotalMaximum) m_oMarker = m_oTotalMaximum;
							m_bMarkerChanged = true;
							OnMarkerChanging(EventArgs.Empty);
						}
					}
					#endregion

					// Redraw
					this.Refresh();
					// Returning true keeps the key from being used for focus navigation.
					return true; // verarbeite diese Interaktion, ohne weiterzuleiten!
				}
				#endregion
			}
			#endregion
			return base.IsInputKey (keyData);
		}

		/// <summary>
		/// '+' and '-' step the active handle by TimeSpan_ScrollStep with the same pushes and
		/// clamps as the arrow keys; any other character changes nothing but still refreshes.
		/// </summary>
		private void OnKeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (base.Enabled)
			{
				System.TimeSpan oTimeSpanValue = m_oTimeSpan_ScrollStep;
				if (ActiveMark == eActiveMarkType.none || ActiveMark == eActiveMarkType.position)
				{
					if (e.KeyChar == '+')
					{
						m_oValue += oTimeSpanValue;
						if (m_oValue < m_oRangeMin) m_oValue = m_oRangeMin;
						if (m_oValue > m_oRangeMax) m_oValue = m_oRangeMax;
						m_bPosChanged = true;
						OnValueChanging(EventArgs.Empty);
					}
					else if (e.KeyChar == '-')
					{
						// '-' never goes below RangeMinimum: with a 1 ms step and the position 0.4
						// ms above RangeMinimum, it lands on RangeMinimum.
						if (m_oValue - m_oRangeMin > oTimeSpanValue) m_oValue -= oTimeSpanValue;
						else m_oValue = m_oRangeMin;
						if (m_oValue < m_oRangeMin) m_oValue = m_oRangeMin;
						m_bPosChanged = true;
						OnValueChanging(EventArgs.Empty);
					}
				}
				else if (ActiveMark == eActiveMarkType.left)
				{
					if (e.KeyChar == '+')
					{
						// '+' on RangeMinimum is clamped to TotalMaximum and may push RangeMaximum
						// and the position up.
						m_oRangeMin += oTimeSpanValue;
						if (m_oRangeMin > m_oTotalMaximum) m_oRangeMin = m_oTotalMaximum;
						if (!DisplayMarker) m_oMarker = m_oRangeMin;
						if (m_oRangeMax < m_oRangeMin)
						{
							m_oRangeMax = m_oRangeMin;
							m_bMaxRangeChanged = true;
							OnMaxRangeChanging(EventArgs.Empty);
						}
						if (m_oValue < m_oRangeMin)
						{
							m_oValue = m_oRangeMin;
							m_bPosChanged = true;
							OnValueChanging(EventArgs.Empty);
						}
						m_bMinRangeChanged = true;
						OnMinRangeChanging(EventArgs.Empty);
					}
					else if (e.KeyChar == '-')
					{
						// DateTime arithmetic throws when the result would fall before
						// DateTime.MinValue, so a step past TotalMinimum is clamped before it runs.
						if (m_oRangeMin - m_oTotalMinimum > oTimeSpanValue) m_oRangeMin -= oTimeSpanValue;
						else m_oRangeMin = m_oTotalMinimum;
						if (!DisplayMarker) m_oMarker = m_oRangeMin;
						m_bMinRangeChanged = true;
						OnMinRangeChanging(EventArgs.Empty);
					}
				}
				else if(ActiveMark == eActiveMarkType.right)
				{
					if (e.KeyChar == '+')
					{
						m_oRangeMax += oTimeSpanValue;
						if (m_oRangeMax > m_oTotalMaximum) m_oRangeMax = m_oTotalMaximum;
						m_bMaxRangeChanged = true;
						OnMaxRangeChanging(EventArgs.Empty);
					}
					else if (e.KeyChar == '-')
					{
						// Same clamp-first subtraction for RangeMaximum, bounded by TotalMinimum;
						// RangeMinimum and the position are pushed down if overtaken.
						if (m_oRangeMax - m_oTotalMinimum > oTimeSpanValue) m_oRangeMax -= oTimeSpanValue;
						else m_oRangeMax = m_oTotalMinimum;
						if (m_oRangeMax < m_oRangeMin)
						{
							m_oRangeMin = m_oRangeMax;
							m_bMinRangeChanged = true;
							OnMinRangeChanging(EventArgs.Empty);
						}
						if (m_oValue > m_oRangeMax)
						{
							m_oValue = m_oRangeMax;
							m_bPosChanged = true;
							OnValueChanging(EventArgs.Empty);
						}
						if (!DisplayMarker) m_oMarker = m_oRangeMin;
						m_bMaxRangeChanged = true;
						OnMaxRangeChanging(EventArgs.Empty);
					}
				}
				else if (ActiveMark == eActiveMarkType.marker)
				{
					if (e.KeyChar == '+')
					{
						m_oMarker += oTimeSpanValue;
						if (m_oMarker > m_oTotalMaximum) m_oMarker = m_oTotalMaximum;
						m_bMarkerChanged = true;
						OnMarkerChanging(EventArgs.Empty);
					}
					else if (e.KeyChar == '-')
					{
						if (m_oMarker - m_oTotalMinimum > oTimeSpanValue) m_oMarker -= oTimeSpanValue;
						else m_oMarker = m_oTotalMinimum;
						if (m_oMarker > m_oTotalMaximum) m_oMarker = m_oTotalMaximum;
						m_bMarkerChanged = true;
						OnMarkerChanging(EventArgs.Empty);
					}
				}
				this.Refresh();
			}
		}


		/// <summary>
		/// Any key release, used or not, runs HandleUserInput_Finished, so pending arrow or '+'/'-'
		/// steps produce their Changed events here.
		/// </summary>
		private void OnKeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (base.Enabled)
				HandleUserInput_Finished();
		}
		#endregion

		#region Helper
		/// <summary>
		/// Turns active drags into pending changes, then refreshes with the move flags cleared,
		/// which hides the drag-only labels, raises Changed events in the order Value,
		/// RangeMinimum, RangeMaximum, Marker, and finally clears the pending flags.
		/// </summary>
		private void HandleUserInput_Finished() 
		{
			if (m_bMinRange_Move)
			{
				m_bMinRange_Move = false;
				m_bMinRangeChanged = true;
			}

			if (m_bMaxRange_Move)
			{
				m_bMaxRange_Move = false;
				m_bMaxRangeChanged = true;
			}

			if (m_bValue_Move) 
			{
				m_bValue_Move = false;
				m_bPosChanged = true;
			}

			if (m_bMarker_Move) 
			{
				m_bMarker_Move = false;
				m_bMarkerChanged = true;
			}

			this.Refresh();
			if (m_bPosChanged) OnValueChanged(EventArgs.Empty);
			if (m_bMinRangeChanged) OnMinRangeChanged(EventArgs.Empty);
			if (m_bMaxRangeChanged) OnMaxRangeChanged(EventArgs.Empty);
			if (m_bMarkerChanged) OnMarkerChanged(EventArgs.Empty); 

			this.m_bPosChanged = false;
			this.m_bMinRangeChanged = false;
			this.m_bMaxRangeChanged = false;
			this.m_bMarkerChanged = false;
		}

		/// <summary>
		/// Maps times to pixels: pixel = m_iPixelPos_Min + round((time - TotalMinimum) * axis
		/// pixels / total ticks). With 322 axis pixels over 322 seconds, a time 161 s after
		/// TotalMinimum lands on 11 + 161 = 172. bValueOnly updates just the position pixel, and a
		/// hidden marker takes the RangeMinimum pixel.
		/// </summary>
		private void Range2Pos(bool bValueOnly) 
		{
			int tmpPixelRange;
			if (orientationBar == eRangeBarOrientation.horizontal) tmpPixelRange = this.Width;
			else tmpPixelRange = this.Height;

			double tickRange = (double)(tmpPixelRange - 2*m_iMarkWidth -2);
			// Guards only against an axis of exactly zero pixels.
			if (tickRange == 0) tickRange = 1; // no!
			double timeRange = m_oTotalMaximum.Ticks - m_oTotalMinimum.Ticks;
			// An empty total span would divide by zero; with one tick instead, every time inside
			// the bounds lands on the axis start.
			if (timeRange <= 0.0) timeRange = 1.0;

			double tickTimeRatio = tickRange / timeRange;
			long tmpLongTimeticks_Min = m_oTotalMinimum.Ticks;

			// Range * pos = value;
			m_iValuePixelPos = (int)(this.m_iPixelPos_Min + Math.Round(tickTimeRatio*((double)(m_oValue.Ticks - tmpLongTimeticks_Min))));
			if (!bValueOnly)
			{
				m_iMinRangePixelPos = (int)(this.m_iPixelPos_Min +Math.Round(tickTimeRatio*((double)(m_oRangeMin.Ticks - tmpLongTimeticks_Min))));
				m_iMaxRangePixelPos = (int)(this.m_iPixelPos_Min+Math.Round(tickTimeRatio*((double)(m_oRangeMax.Ticks - tmpLongTimeticks_Min))));
				if (!DisplayMarker) m_iMarkerPixelPos = m_iMinRangePixelPos;
				else m_iMarkerPixelPos = this.m_iPixelPos_Min +(int)(Math.Round(tickTimeRatio*((double)(m_oMarker.Ticks - tmpLongTimeticks_Min))));
			}
		}

		/// <summary>
		/// The reverse of Range2Pos: converts the pixel positions of the handles back to times,
		/// with the same mapping. A hidden marker follows RangeMinimum.
		/// </summary>
		private void Pos2Range() 
		{
			int tmpPixelRange;
			if (orientationBar == eRangeBarOrientation.horizontal) tmpPixelRange = this.Width;
			else tmpPixelRange = this.Height;

			double tickRange = (double)(tmpPixelRange - 2*m_iMarkWidth -2);
			// Same guards as Range2Pos with the ratio inverted: pixel 172 with 322 pixels over 322
			// seconds gives TotalMinimum + 161 s.
			if (tickRange == 0) tickRange = 1; // no!
			double timeRange = m_oTotalMaximum.Ticks - m_oTotalMinimum.Ticks;
			if (timeRange <= 0.0) timeRange = 1.0;

			double timeTickRatio = timeRange / tickRange;
			long tmpLongTimeticks_Min = m_oTotalMinimum.Ticks;

			// value = pos / Range;
			m_oValue = new DateTime(tmpLongTimeticks_Min + (long)Math.Round(timeTickRatio*(m_iValuePixelPos - this.m_iPixelPos_Min)));
			m_oRangeMin = new DateTime(tmpLongTimeticks_Min + (long)Math.Round(timeTickRatio*(m_iMinRangePixelPos - this.m_iPixelPos_Min)));
			m_oRangeMax = new DateTime(tmpLongTimeticks_Min + (long)Math.Round(timeTickRatio*(m_iMaxRangePixelPos - this.m_iPixelPos_Min)));
			if (!DisplayMarker) m_oMarker = m_oRangeMin;
			else m_oMarker = new DateTime(tmpLongTimeticks_Min + (long)Math.Round(timeTickRatio*(m_iMarkerPixelPos - this.m_iPixelPos_Min)));
		}

		/// <summary>
		/// Same mapping as Range2Pos for any time, used for row intervals and trigger marks; it
		/// does not clamp, so times outside the total bounds map off the axis.
		/// </summary>
		private int Time2Pos(DateTime oTime)
		{
			int tmpPixelRange;
			if (orientationBar == eRangeBarOrientation.horizontal) tmpPixelRange = this.Width;
			else tmpPixelRange = this.Height;

			double tickRange = (double)(tmpPixelRange - 2*m_iMarkWidth -2);
			if (tickRange == 0) tickRange = 1; // no!
			double timeRange = m_oTotalMaximum.Ticks - m_oTotalMinimum.Ticks;
			if (timeRange <= 0.0) timeRange = 1.0;

			double tickTimeRatio = tickRange / timeRange;

			// Range * pos = value;
			int iPosValue = (int)(this.m_iPixelPos_Min + Math.Round(tickTimeRatio*((double)(oTime.Ticks - m_oTotalMinimum.Ticks))));
			return iPosValue;
		}
		#endregion

		#region Eventhandling (.NET)
		private void OnResize(object sender, System.EventArgs e)
		{
			// Unless a Value change is pending, the repaint is a full one that rebuilds the bitmap
			// at the new size.
			this.Refresh();
		}

		/// <summary>
		/// Sets double buffering, painting without separate background erasing, user painting and
		/// repaint on resize, so handle moves redraw without flicker.
		/// </summary>
		private void OnLoad(object sender, System.EventArgs e)
		{
			//Setzt Styles für Flim-Freies zeichnen!
			base.SetStyle(System.Windows.Forms.ControlStyles.DoubleBuffer, true);
			base.SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true);
			base.SetStyle(System.Windows.Forms.ControlStyles.UserPaint, true);
			base.SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw, true);
		}

		private void OnLeave(object sender, System.EventArgs e)
		{
		}
		#endregion

		#region IDs to strings
		/// <summary>
		/// The absolute modes append six fractional digits to the culture's general or long time
		/// text; Abs_Seconds keeps only the seconds, so 56.123456 s into a minute gives
		/// '..:56.123456'. The Rel modes print signed seconds with six decimals against
		/// RangeMinimum or the marker field, so 1.5 s after RangeMinimum gives '..:1.500000' and an
		/// earlier time a negative number; the decimal separator follows the current culture.
		/// </summary>
		public string FormatDateTime(DateTime oTime, eDisplayType_Time eFormat)
		{
			switch (eFormat)
			{
				case eDisplayType_Time.Abs_WithDate:
					return oTime.ToString() + "." + oTime.ToString("ffffff");
				case eDisplayType_Time.Abs_WithoutDate:
					return oTime.ToString("T") + "." + oTime.ToString("ffffff");
				case eDisplayType_Time.Abs_Seconds:
					return "..:" + String.Format("{0:d2}.{1}", oTime.Second, oTime.ToString("ffffff"));
				case eDisplayType_Time.Rel_Start:
					return "..:" + String.Format("{0:f6}", (oTime - m_oRangeMin).TotalSeconds);
				case eDisplayType_Time.Rel_Marker:
					return "..:" + String.Format("{0:f6}", (oTime - m_oMarker).TotalSeconds);
				default:
					return oTime.ToString() + "." + oTime.ToString("ffffff");
			}
		}
		/// <summary>
		/// TimeSpan text with a fraction carries seven fractional digits; dropping the last
		/// character leaves six, e.g. '00:00:01.2345678' becomes '00:00:01.234567'.
		/// </summary>
		public string FormatTimeSpan(TimeSpan oTimeSpan)
		{
			string sRetVal = oTimeSpan.ToString();

			int iLength = sRetVal.Length;

			if (iLength > 8)
			{
				// Remove Ticks...
				sRetVal = sRetVal.Remove(iLength-1,1);
			}
			return sRetVal;
		}
		#endregion
	}
}
