/*
 * Shows a modal progress dialog that a background worker drives through IProgressCallback, while
 * the caller blocks in ShowDialog until the worker closes it. Progress values are kept as longs
 * under lock(this) and scaled down by Divisor so they fit the int-based ProgressBar. Every change
 * starts a short-lived background thread that waits for the dialog to load, marshals one refresh
 * onto the UI thread with Invoke and then pauses, so bursts of updates are thinned out. Two
 * ManualResetEvents are shared between the threads: one is set in OnLoad, the other when the
 * dialog closes or the worker fails, after which progress calls return at once.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;
using System.Security.Permissions;
using System.Reflection;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102;

[assembly: RegistryPermissionAttribute ( SecurityAction.RequestMinimum, Unrestricted = true )]
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// Callers use a StartThread_ method, which starts the worker and then blocks in ShowDialog;
	/// the worker ends the dialog through End, or by returning, which invokes DoEnd.
	/// </summary>
	public class ProgressWindow : System.Windows.Forms.Form, IProgressCallback
	{
		// ------------------------------------------------------------------
		// Constructor/Destructor
		public ProgressWindow ( IHelp_Provider oHelpProvider, ITranslation_Provider oTranslationProvider )
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent ( );

			// The provider is kept so Dispose can remove help support again; with a null provider
			// nothing is added and Dispose only writes a trace line.
			m_oHelpProvider = oHelpProvider;
			if ( m_oHelpProvider != null ) m_oHelpProvider.AddHelpSupport ( this );

			// Without a translation provider the button keeps its designer text and
			// m_strCompletedText stays null, so the status label shows only the number, e.g. "25".
			if ( oTranslationProvider != null )
			{
				m_oBtnCancel.Text = oTranslationProvider.Translate ( "DialogTitle.Cancel", "Abbrechen" );
				m_strCompletedText = oTranslationProvider.Translate ( "ProgressWindow.PercentCompleted", "% durchgeführt" );
			} // if
			// OK is the default result; the Cancel button and StartThread_SleepWorker overwrite
			// it.
			DialogResult = DialogResult.OK;
		} // ProgressWindow()

		private void InitializeComponent ( )
		{
			this.m_oPrgBarStatus = new System.Windows.Forms.ProgressBar();
			this.m_oLblInfo = new System.Windows.Forms.Label();
			this.m_oBtnCancel = new System.Windows.Forms.Button();
			this.m_oLblStatus = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// m_oPrgBarStatus
			// 
			this.m_oPrgBarStatus.Anchor = ( ( System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right ) );
			this.m_oPrgBarStatus.Location = new System.Drawing.Point(8, 76);
			this.m_oPrgBarStatus.Name = "m_oPrgBarStatus";
			this.m_oPrgBarStatus.Size = new System.Drawing.Size(296, 23);
			this.m_oPrgBarStatus.TabIndex = 1;
			// 
			// m_oLblInfo
			// 
			this.m_oLblInfo.Anchor = ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
				| System.Windows.Forms.AnchorStyles.Right ) );
			this.m_oLblInfo.Location = new System.Drawing.Point(8, 8);
			this.m_oLblInfo.Name = "m_oLblInfo";
			this.m_oLblInfo.Size = new System.Drawing.Size(296, 64);
			this.m_oLblInfo.TabIndex = 0;
			this.m_oLblInfo.Text = "Starting operation...";
			// 
			// m_oBtnCancel
			// 
			this.m_oBtnCancel.Anchor = ( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) );
			this.m_oBtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			// Disabled until OnLoad or a refresh applies AllowAbort; its DialogResult of Cancel
			// also ends ShowDialog when clicked.
			this.m_oBtnCancel.Enabled = false;
			this.m_oBtnCancel.Location = new System.Drawing.Point(232, 104);
			this.m_oBtnCancel.Name = "m_oBtnCancel";
			this.m_oBtnCancel.Size = new System.Drawing.Size(72, 24);
			this.m_oBtnCancel.TabIndex = 3;
			this.m_oBtnCancel.Text = "Abbrechen";
			this.m_oBtnCancel.Click += new System.EventHandler(this.m_oBtnCancel_Click);
			// 
			// m_oLblStatus
			// 
			this.m_oLblStatus.Location = new System.Drawing.Point(8, 104);
			this.m_oLblStatus.Name = "m_oLblStatus";
			this.m_oLblStatus.Size = new System.Drawing.Size(216, 24);
			this.m_oLblStatus.TabIndex = 2;
			this.m_oLblStatus.Text = "Status:";
			// 
			// ProgressWindow
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(314, 135);
			this.Controls.Add(this.m_oLblStatus);
			this.Controls.Add(this.m_oBtnCancel);
			this.Controls.Add(this.m_oPrgBarStatus);
			this.Controls.Add(this.m_oLblInfo);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "ProgressWindow";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ProgressWindow";
			this.ResumeLayout(false);
		} // InitializeComponent ( )


		// ------------------------------------------------------------------
		// Class interface
		public bool AllowAbort
		{
			// Read by OnLoad and UpdateControls_Worker to show or hide the Cancel button and
			// control box; setting it does not request a refresh by itself.
			get
			{
				lock ( this )
				{
					return m_bAllowAbort;
				} // lock
			}
			set
			{
				lock ( this )
				{
					m_bAllowAbort = value;
				} // lock
			}
		} // AllowAbort


		// ------------------------------------------------------------------
		// Class interface
		public void ProgressIOEventHandler ( Object sender, ProgressIOEventArgs e )
		{
			// Steps to the end of the block just reported, e.g. Position 4096 and Count 1024 give
			// 5120; a null argument is ignored.
			if ( e != null ) StepTo ( e.Position + e.Count );
		} // ProgressIOEventHandler()

		// ------------------------------------------------------------------
		// Interface IProgressCallback

		public void Begin ( long minimum, long maximum )
		{
			// Once aborting, progress calls return before UpdateControls, so a worker still
			// running after the dialog closed starts no refresh threads.
			if ( IsAborting ) return;
			// Wertebereich festlegen
			SetRange ( minimum, maximum );
		} // Begin()

		public void Begin ( )
		{
			// The range 0..1 matches the field defaults, so a worker that reports nothing shows
			// 0%.
			Begin ( 0, 1 );
		} // Begin()

		public void SetRange ( long minimum, long maximum )
		{
			// An empty or reversed range (minimum >= maximum) leaves range, Value and Divisor
			// unchanged.
			if ( IsAborting ) return;

			// Wertebereich festlegen
			if ( minimum < maximum )
			{
				long lDiv1 = 1;
				// Divisor picks the larger of the two factors, so it fits both ends of the
				// range. For example, 0..10,000,000,000 gives lDiv2 = 10,000,000,000 /
				// 2,147,483,647 + 1 = 5, and the bar then runs 0..2,000,000,000. Any remaining
				// rounding outside the int range is clamped later by the worker.
				if ( minimum < Int32.MinValue ) lDiv1 = minimum / Int32.MinValue + 1;
				long lDiv2 = 1;
				if ( maximum > Int32.MaxValue ) lDiv2 = maximum / Int32.MaxValue + 1;
				if ( lDiv1 > lDiv2 )
					Divisor = lDiv1;
				else
					Divisor = lDiv2;

				// Divisor must be set before these conversions, since Convert reads it; each
				// setter may request its own refresh.
				Minimum = Convert  ( minimum );
				Maximum = Convert  ( maximum );
				Value   = Convert  ( minimum );
			} // if
		} // SetRange()

		public long GetCurrentPosition ( )
		{
			// Scales back up, dropping the remainder Convert cut off: with Divisor 5 a StepTo(7)
			// stores 1 and this returns 5.
			return Value * Divisor;
		} // GetCurrentPosition()

		/// <summary>
		/// Scale factor between caller units and stored units; SetRange sets it, and 1 means no
		/// scaling.
		/// </summary>
		public long Divisor
		{
			get
			{
				lock ( this ) { return m_lDivisor; }
			}
			set
			{
				lock ( this )
				{
					m_lDivisor = value;
				} // lock
			}
		}

		private long Convert ( long lValue )
		{
			long lDiv = Divisor;
			// Integer division truncates toward zero, e.g. 7 / 5 = 1 and -7 / 5 = -1.
			if ( lDiv == 1 ) return lValue;
			return lValue / lDiv;
		} // Convert()

		public void SetInfoText ( string text )
		{
			if ( IsAborting ) return;
			InfoText = text;
		} // SetInfoText()

		public void Increment ( long val )
		{
			if ( IsAborting ) return;
			// The increment is scaled on its own, so with Divisor 5 an Increment(3) adds 0 however
			// often it is called.
			long lInc = Convert ( val );
			lock ( this )
			{
				// Writes the field directly instead of the Value setter, so a refresh is requested
				// even when the clamped value did not change; e.g. range 0..10, value 8, increment
				// 5 gives 10.
				if ( m_lMaximum < m_lValue + lInc ) m_lValue = m_lMaximum;
				else if ( m_lValue + lInc < m_lMinimum ) m_lValue = m_lMinimum;
				else m_lValue = m_lValue + lInc;
			} // lock
			UpdateControls ( );
		} // Increment()

		public void StepTo ( long val )
		{
			if ( IsAborting ) return;
			// Clamped to the current range after scaling, e.g. range 0..100 and StepTo(150) stores
			// 100.
			long lVal = Convert ( val );
			lock ( this )
			{
				if ( m_lMaximum < lVal ) m_lValue = m_lMaximum;
				else if ( lVal < m_lMinimum ) m_lValue = m_lMinimum;
				else m_lValue = lVal;
			} // lock
			UpdateControls ( );
		} // StepTo()

		public bool IsLoaded
		{
			// WaitOne with a zero timeout only polls the event and never blocks.
			get { return m_oEvent_DialogLoaded.WaitOne ( 0, false ); }
		}

		public bool WaitLoaded ( )
		{
			if ( IsAborting ) return false;
			// Returns false at once when aborting, otherwise waits at most 3 s for OnLoad; the
			// event stays signalled once set, as nothing here resets it.
			return ( m_oEvent_DialogLoaded.WaitOne ( 3 * 1000, false ) );
		} // WaitLoaded()

		public bool IsAborting
		{
			get { return m_oEvent_Abort.WaitOne ( 0, false ); }
		}

		public void End ( )
		{
			// If the dialog has not loaded within 3 s or has no handle, End does nothing and the
			// dialog stays open.
			if ( WaitLoaded ( ) == true && IsHandleCreated )
			{
				try
				{
					Invoke ( new MethodInvoker ( DoEnd ) );
				}
				catch
				{
					// If marshalling DoEnd fails, Close is tried on the calling thread and any
					// further error is swallowed.
					try
					{
						Close ( );
					}
					catch
					{
					} // catch
				} // catch
			} // if
		} // End()

		/// <summary>
		/// Busy flag guarded by lock(this); true while a refresh thread is invoking or pausing.
		/// </summary>
		private bool m_bUpdateControls_InProgress = false;
		public void UpdateControls ( )
		{
			lock ( this )
			{
				if ( m_bUpdateControls_InProgress == true ) return;
			} // lock

			// Each request gets a new thread, so the caller never blocks on Invoke or on the 300
			// ms pause. The busy flag is only set inside UpdateControls_WorkerThread, so several threads
			// can pass this check and then return there.
			Thread oUpdateControls = new Thread ( new ThreadStart ( UpdateControls_WorkerThread ) );
			oUpdateControls.Name = "ProgressbarUpdateControls_WorkerThread";
			oUpdateControls.Priority = ThreadPriority.Normal;
			oUpdateControls.IsBackground = true;
			oUpdateControls.Start ( );
		} // UpdateControls()

		private void UpdateControls_WorkerThread ( ) // startet eigenen Thread
		{
			// Check and set happen under one lock, so of several threads started together only the
			// first proceeds and the rest return here.
			lock ( this )
			{
				if ( m_bUpdateControls_InProgress == true ) return;
				m_bUpdateControls_InProgress = true;
			} // lock
			try
			{
				// This waits up to 3 s for OnLoad on this thread, so the handle exists and the
				// refresh below is marshalled onto the UI thread with Invoke.
				if ( WaitLoaded ( ) == false ) return;
				// The lock is not held here, because UpdateControls_Worker on the UI thread reads
				// the properties under the same lock; Invoke blocks this thread until that refresh
				// has run.
				if ( InvokeRequired )
				{
					Invoke ( new MethodInvoker ( UpdateControls_Worker ) );
				}
				else
				{
					UpdateControls_Worker ( );
				}
			} // try
			catch ( Exception p_Exception )
			{
				// Errors from Invoke, e.g. when the form was disposed meanwhile, are only traced.
				Trace.WriteLine ( p_Exception.ToString ( ) );
			} // catch
			finally
			{
				// Führt zur Anzeige im Control, ansonsten nur im Memberfeld!
				Thread.Sleep ( 300 );
				// The flag stays set through the 300 ms pause, so at most about three refreshes
				// run per second and requests arriving meanwhile are dropped; the controls then
				// show what the last refresh read until another change comes.
				lock ( this )
				{
					m_bUpdateControls_InProgress = false;
				} // lock
			} // finally
		} // UpdateControls_WorkerThread()

		private void UpdateControls_Worker ( )
		{
			// The busy flag is checked and set by UpdateControls_WorkerThread, so only one
			// refresh works on the controls at a time.
			try
			{
				if ( WaitLoaded ( ) == true && IsHandleCreated == true )
				{
					// Visibility follows AllowAbort on every refresh, so changing AllowAbort while
					// the dialog is open takes effect at the next progress change.
					if ( AllowAbort == true )
					{
						m_oBtnCancel.Visible = true;
						m_oBtnCancel.Enabled = true;
						ControlBox = true;
					}
					else
					{
						m_oBtnCancel.Visible = false;
						m_oBtnCancel.Enabled = false;
						ControlBox = false;
					} // else

					// Only the wait cursor is set here; the cursor saved in OnLoad is restored in
					// OnClosing.
					if ( AllowAbort == false && Cursor.Current != Cursors.WaitCursor )
					{
						Cursor.Current = Cursors.WaitCursor;
					} // if

					long lValue = Value;
					long lMinimum = Minimum;
					long lMaximum = Maximum;

					// Clamping first keeps the casts below in range; a plain (int) of a larger
					// long would wrap in unchecked code.
					int iValue = 0;
					if ( lValue < Int32.MinValue ) iValue = Int32.MinValue;
					else if ( lValue > Int32.MaxValue ) iValue = Int32.MaxValue;
					else iValue = (int) lValue;

					int iMinimum = 0;
					if ( lMinimum < Int32.MinValue ) iMinimum = Int32.MinValue;
					else if ( lMinimum > Int32.MaxValue ) iMinimum = Int32.MaxValue;
					else iMinimum = (int) lMinimum;

					int iMaximum = 0;
					if ( lMaximum < Int32.MinValue ) iMaximum = Int32.MinValue;
					else if ( lMaximum > Int32.MaxValue ) iMaximum = Int32.MaxValue;
					else iMaximum = (int) lMaximum;

					// Forces min <= value <= max, e.g. min 10, max 5, value 12 become 5, 5, 5.
					if ( iMinimum > iMaximum ) iMinimum = iMaximum;
					if ( iValue < iMinimum ) iValue = iMinimum;
					if ( iValue > iMaximum ) iValue = iMaximum;

					// Each assignment is tried on its own, since ProgressBar rejects a Value
					// outside its current range, so one rejected assignment does not skip the
					// rest; unchanged values are not assigned.
					try
					{
						if ( m_oPrgBarStatus.Minimum != iMinimum ) m_oPrgBarStatus.Minimum = iMinimum;
					}
					catch { }
					try
					{
						if ( m_oPrgBarStatus.Maximum != iMaximum ) m_oPrgBarStatus.Maximum = iMaximum;
					}
					catch { }
					try
					{
						if ( m_oPrgBarStatus.Value != iValue ) m_oPrgBarStatus.Value = iValue;
					}
					catch { }

					if ( lMaximum != lMinimum )
					{
						// The percentage uses the unclamped longs, e.g. min 0, max 200, value 50
						// give 25; a zero-width range takes the else branch instead of dividing by
						// zero.
						string strPosition = ( ( lValue - lMinimum ) * 100 / ( lMaximum - lMinimum ) ).ToString ( ) + m_strCompletedText;
						if ( m_oLblStatus.Text != strPosition ) m_oLblStatus.Text = strPosition;
					}
					else
					{
						m_oLblStatus.Text = "0" + m_strCompletedText;
					} // else

					string strInfoText = InfoText;
					if ( m_oLblInfo.Text != strInfoText ) m_oLblInfo.Text = strInfoText;
				} // if IsHandleCreated
			} // try
			catch ( Exception e )
			{
				Trace.WriteLine ( "UpdateKnownDeviceMenu_Worker Exception: " + e.ToString ( ) );
			} // catch
		} // UpdateControls_Worker()

		public string InfoText
		{
			get
			{
				lock ( this ) { return m_strInfoText; }
			}
			set
			{
				// A refresh is requested only on a real change and after the lock is released; the
				// Minimum, Maximum and Value setters follow the same pattern.
				bool bDoUpdate = false;
				lock ( this )
				{
					if ( m_strInfoText != value )
					{
						m_strInfoText = value;
						bDoUpdate     = true;
					} // if
				} // lock
				if ( bDoUpdate ) UpdateControls ( );
			} // set
		} // InfoText

		public long Minimum
		{
			get
			{
				lock ( this ) { return m_lMinimum; }
			}
			set
			{
				bool bDoUpdate = false;
				lock ( this )
				{
					if ( m_lMinimum != value )
					{
						m_lMinimum = value;
						bDoUpdate  = true;
					} // if
				} // lock
				if ( bDoUpdate ) UpdateControls ( );
			} // set
		} // Minimum

		public long Maximum
		{
			get
			{
				lock ( this ) { return m_lMaximum; }
			}
			set
			{
				bool bDoUpdate = false;
				lock ( this )
				{
					if ( m_lMaximum != value )
					{
						m_lMaximum = value;
						bDoUpdate  = true;
					} // if
				} // lock
				if ( bDoUpdate ) UpdateControls ( );
			} // set
		} // Maximum

		public long Value
		{
			get
			{
				lock ( this ) { return m_lValue; }
			}
			set
			{
				bool bDoUpdate = false;
				lock ( this )
				{
					if ( m_lValue != value )
					{
						m_lValue = value;
						bDoUpdate  = true;
					} // if
				} // lock
				if ( bDoUpdate ) UpdateControls ( );
			} // set
		} // Value


		// ------------------------------------------------------------------
		// DoEnd
		// Methode setzt den status der Controls
		// Also muss sie im Eventthread ausgeführt werden
		private void DoEnd ( )
		{
			try
			{
				if ( IsHandleCreated == true )
				{
					m_oBtnCancel.Visible = true;
					m_oBtnCancel.Enabled = true;
					ControlBox           = true;
				} // if
			}
			catch
			{
			} // catch
			Close ( );
		} // DoEnd()


		// ------------------------------------------------------------------
		// Basis Framework class overloads
		//
		// Überladungen fangen das Starten der Form ab und signalisieren
		// die Bereitschaft zum Update.
		protected override void OnLoad ( System.EventArgs e )
		{
			base.OnLoad ( e );

			// Do custom initialization here:
			if ( AllowAbort == false )
			{
				// The cursor is saved only when aborting is not allowed, so OnClosing restores it
				// only in that case.
				m_oOldCursor = Cursor.Current;
				Cursor.Current = Cursors.WaitCursor;
				m_oBtnCancel.Visible = false;
				m_oBtnCancel.Enabled = false;
				ControlBox           = false;
			}
			else
			{
				m_oBtnCancel.Visible = true;
				m_oBtnCancel.Enabled = true;
				ControlBox           = true;
			} // else

			// Set last, after the controls are configured; from here on WaitLoaded, End and
			// refresh threads proceed.
			m_oEvent_DialogLoaded.Set ( );
		} // OnLoad()

		protected override void Dispose ( bool disposing )
		{
			// Runs on every Dispose call; help support is removed only when the provider also
			// implements IHelp_Host_V0102, otherwise a trace line is written.
			IHelp_Host_V0102 oHelp_Host = m_oHelpProvider as IHelp_Host_V0102;
			if ( oHelp_Host != null )
				oHelp_Host.RemoveHelpSupport ( this );
			else
				Trace.WriteLine ( "RemoveHelpSupport() failed in " + ToString ( ) );
			if ( disposing )
			{
				if ( components != null ) components.Dispose ( );
			} // if
			base.Dispose ( disposing );
		} // Dispose()

		protected override void OnClosing ( System.ComponentModel.CancelEventArgs e )
		{
			// Setting the abort event makes IsAborting true and turns later progress calls into
			// no-ops; closing then blocks the UI thread for 300 ms before the base handler runs.
			AbortWork ( );
			Thread.Sleep ( 300 );
			base.OnClosing ( e );
			if ( m_oOldCursor != null ) Cursor.Current = m_oOldCursor;
		} // OnClosing ( )


		// ------------------------------------------------------------------
		// Dialog buttons
		private void m_oBtnCancel_Click ( object sender, System.EventArgs e )
		{
			// Cancel is set before Close; closing also sets the abort event through OnClosing.
			DialogResult = DialogResult.Cancel;
			Close ( );
		} // m_oBtnCancel_Click()


		// ------------------------------------------------------------------
		// AbortWork()
		private void AbortWork ( )
		{
			// The event is reset only by the StartThread_ methods, so after an abort every
			// progress call returns early until a new run starts.
			m_oEvent_Abort.Set ( );
		} // AbortWork()


		// ------------------------------------------------------------------
		// IProgressCallback Implementierung

		// ProcessData
		public object ProcessData
		{
			// Input for the worker and not locked; StartThread_DoSleep stores the wait time in
			// milliseconds here, and StartThread_WorkerItemWorker passes it to the delegate.
			get
			{
				return m_oProcessData;
			} // get
			set
			{
				m_oProcessData = value;
			} // set
		} // ProcessData

		// ProcessResult
		public object ProcessResult
		{
			// Set by the worker thread and returned by StartThread_DoWork after ShowDialog
			// returns; StartThread_DoWork does not clear it, so a failed delegate leaves the
			// previous value.
			get
			{
				return m_oProcessResult;
			} // get
			set
			{
				m_oProcessResult = value;
			} // set
		} // ProcessResult


		// ------------------------------------------------------------------
		// Worker threads
		// StartThread_DoSleep ( )
		public void StartThread_DoSleep ( long lMilliseconds )
		{
			// Wartezeit übergeben
			ProcessData = lMilliseconds;

			// Events initialisieren
			m_oEvent_Abort.Reset ( );

			// Arbeitsthread starten
			ThreadPool.QueueUserWorkItem ( new WaitCallback ( StartThread_SleepWorker ), this );

			// Dialog anzeigen
			ShowDialog ( );
		} // StartThread_DoSleep()

		protected void StartThread_SleepWorker ( object status )
		{
			// IProgressCallback Implementierung
			IProgressCallback oCallbackData = status as IProgressCallback;
			if ( oCallbackData == null ) return;
			try
			{
				oCallbackData.ProcessResult = null;

				bool bAborted = false;
				// ProcessData holds the boxed long StartThread_DoSleep stored; one 200 ms step
				// runs per unit, e.g. 1000 ms give 5 steps and anything under 200 ms gives none.
				long lSleepTime = (long) oCallbackData.ProcessData;
				long lCount = lSleepTime / 200;

				oCallbackData.Begin ( 0, lCount );
				for ( long lPos = 0; lPos < lCount && !bAborted; lPos ++ )
				{
					oCallbackData.Increment ( 1 );
					Thread.Sleep ( 200 );
					// Abort is checked after each sleep, so cancelling stops the loop within about
					// 200 ms.
					if ( oCallbackData.IsAborting ) bAborted = true;
				} // for
				if ( bAborted == false )
					DialogResult = DialogResult.OK;
				else
					DialogResult = DialogResult.Cancel;
			}
			catch ( Exception e )
			{
				Trace.WriteLine ( "ThreadSleep_Worker: " + e.Message );
			}
			finally
			{
				// End runs on every path, including an exception, and closes the dialog once it
				// has loaded.
				oCallbackData.End ( );
			} // finally
		} // StartThread_SleepWorker()

		// StartThread_DoWork ( )
		public object StartThread_DoWork ( DelegateProgressWindowThread oWorkerItem, ThreadPriority oWorkerPriority, string strWorkerName )
		{
			// Without a delegate nothing starts, no dialog is shown and null is returned.
			if ( oWorkerItem == null ) return null;

			// Events initialisieren
			m_oEvent_Abort.Reset ( );

			// The abort event was reset just before, so an abort left from an earlier run does not
			// stop this one; the delegate is kept in a field the new thread reads.
			m_oDelegateWorkerItem = oWorkerItem;

			// Arbeitsthread starten
			Thread oThread = new Thread ( new ThreadStart ( StartThread_WorkerItemWorker ) );
			oThread.Priority = oWorkerPriority;
			if ( strWorkerName != null && strWorkerName.Length > 0 )
				oThread.Name = strWorkerName;
			else
				oThread.Name = "ProgressWindows StartThread_WorkerItem";
			// ShowDialog blocks the caller until DoEnd or the user closes the dialog; after a user
			// close the delegate keeps running and only sees IsAborting.
			oThread.Start ( );

			// Dialog anzeigen
			ShowDialog ( );

			return ProcessResult;
		} // StartThread_DoWork()

		protected void StartThread_WorkerItemWorker ( )
		{
			// Arbeit ausführen
			try
			{
				Thread.Sleep ( 100 );
				// The delegate gets this window as its callback and ProcessData as input; its
				// return value becomes the result of StartThread_DoWork.
				if ( m_oDelegateWorkerItem != null ) ProcessResult = m_oDelegateWorkerItem ( this, ProcessData );
			} // try
			catch ( ThreadAbortException e )
			{
				// Every failure sets the abort event; ResetAbort cancels the pending abort so the
				// thread goes on to close the dialog below.
				AbortWork ( );
				Thread.ResetAbort ( );
				Trace.WriteLine ( "StartThread_WorkerItemWorker(): " + (string)e.ExceptionState );
			} // catch
			catch ( ThreadInterruptedException e )
			{
				AbortWork ( );
				Trace.WriteLine ( "StartThread_WorkerItemWorker(): " + e.Message );
			} // catch
			catch ( Exception e )
			{
				AbortWork ( );
				Trace.WriteLine ( "StartThread_WorkerItemWorker(): " + e.Message );
			} // catch

			// Dialogfenster schließen
			try
			{
				// DoEnd runs on the UI thread, because it changes controls. It waits until the
				// dialog has loaded, so the handle exists before the dialog is closed here.
				m_oEvent_DialogLoaded.WaitOne ( );
				// Unlike End, the wait above has no time limit.
				if ( IsHandleCreated == true )
				{
					Invoke ( new MethodInvoker ( DoEnd ) );
				} // if
			}
			catch ( Exception e )
			{
				Trace.WriteLine ( "StartThread_WorkerItemWorker(): " + e.Message );
			} // catch
		} // StartThread_WorkerItemWorker()


		#region Private Members
		// Framework generated stuff
		private Container components;
		private System.Windows.Forms.Label m_oLblStatus;
		private System.Windows.Forms.Button m_oBtnCancel;
		private System.Windows.Forms.ProgressBar m_oPrgBarStatus;
		private System.Windows.Forms.Label m_oLblInfo;

		// General members
		private string m_strCompletedText;
		private IHelp_Provider m_oHelpProvider;

		// Members for progress information
		private long m_lMinimum         = 0;
		/// <summary>
		/// Together with m_lMinimum this gives the same 0..1 range that Begin() sets.
		/// </summary>
		private long m_lMaximum         = 1;
		private long m_lValue           = 0;
		private long m_lDivisor         = 1;
		private string m_strInfoText    = "";
		private ManualResetEvent m_oEvent_DialogLoaded = new ManualResetEvent ( false ); // bei false nonsignaled, bei true signaled
		private ManualResetEvent m_oEvent_Abort        = new ManualResetEvent ( false ); // bei false nonsignaled, bei true signaled
		/// <summary>
		/// True by default, so the Cancel button is shown unless the caller turns this off before
		/// the dialog loads or a refresh runs.
		/// </summary>
		private bool m_bAllowAbort = true;
		/// <summary>
		/// Holds the cursor saved by OnLoad; null means there is nothing to restore.
		/// </summary>
		private Cursor m_oOldCursor = null;

		// Members for IProgressCallback
		private object m_oProcessData = null;
		private object m_oProcessResult = null;

		// Members for Thread work
		protected DelegateProgressWindowThread m_oDelegateWorkerItem = null;

		// Invoker delegates
		private delegate void IncrementInvoker ( long val );
		private delegate void RangeInvoker ( long minimum, long maximum );
		private delegate void SetTextInvoker ( string text );
		private delegate void StepToInvoker ( long val );
		#endregion
	}
}
