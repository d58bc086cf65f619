/*
 * Shows a modal progress dialog while work runs on another thread. StartThread_DoWork or
 * StartThread_DoSleep clears the abort event, starts the worker and then blocks in ShowDialog. The
 * worker reports progress through the IProgressCallback methods, which store the range, position
 * and text under lock(this) and request a refresh. Each refresh runs on a short-lived thread that
 * waits for the loaded event set in OnLoad and then uses Invoke to reach the UI thread. Closing
 * the form sets the abort event, which makes later progress calls return at once and which the
 * worker polls through IsAborting. The worker finally closes the dialog through End or DoEnd.
 */
#region Using directives

using System;
using System.Threading;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;

#endregion

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base {
   public class ProgressWindow: Form, Interfaces.IProgressCallback {
      #region Class Members
        private System.Windows.Forms.Label m_oLblStatus;
        private System.Windows.Forms.Button m_oBtnCancel;
        private System.Windows.Forms.ProgressBar m_oPrgBarStatus;
        private System.Windows.Forms.Label m_oLblInfo;

        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Suffix appended to the percentage in the status label. Without a translation provider it
        /// stays null, and concatenating null adds nothing, so the label shows only the number.
        /// </summary>
        private string m_strCompletedText = null;
        /// <summary>
        /// Set once by OnLoad and never reset in this class. WaitLoaded, IsLoaded and the worker
        /// threads use it to learn that the window handle exists.
        /// </summary>
        private ManualResetEvent m_oEvent_DialogLoaded = new ManualResetEvent(false);
        /// <summary>
        /// Set by AbortWork when the form closes and reset at the start of each StartThread_
        /// method. While it is set, the progress methods return immediately.
        /// </summary>
        private ManualResetEvent m_oEvent_Abort = new ManualResetEvent(false);
        /// <summary>
        /// Read by OnLoad and by every refresh to show or hide the cancel button and the control
        /// box.
        /// </summary>
        private bool m_bAllowAbort = true;
        #endregion

      #region Workerfunctionality
      /// <summary>
      /// Shared by SetRange, Convert and GetCurrentPosition. m_lMinimum, m_lMaximum and m_lValue
      /// are all stored already divided by it.
      /// </summary>
      private long m_lDivisor = 1;
      /// <summary>
      /// While true, UpdateControls and UpdateControls_WorkerThread return without starting another
      /// refresh.
      /// </summary>
      private bool m_bUpdateControls_InProgress = false;
      private string m_strInfoText = "";
      private long m_lMinimum = 0;
      private long m_lMaximum = 1;
      private long m_lValue = 0;

      /// <summary>
      /// Filled only in OnLoad when aborting is not allowed, and restored in OnClosing when it is
      /// not null.
      /// </summary>
      private Cursor m_oOldCursor = null;

      #region Delegates
      private delegate void SetTextInvoker(string text);
      private delegate void RangeInvoker(long minimum, long maximum);
      private delegate void StepToInvoker(long val);
      private delegate void IncrementInvoker(long val);
      #endregion
      #endregion

      #region RunPCMethodInNewThread
      /// <summary>
      /// Input for the worker delegate. Callers set it before StartThread_DoWork, and the
      /// delegate's return value is stored in m_oProcessResult.
      /// </summary>
      private object m_oProcessData = null;
      private object m_oProcessResult = null;
      /// <summary>
      /// Set by StartThread_DoWork and run once by StartThread_WorkerItemWorker.
      /// </summary>
      protected DelegateProgressWindowThread m_oDelegateWorkerItem = null;
      #endregion

      #region Constructor
      /// <summary>
      /// Both providers are optional. Without a translation provider the button keeps its German
      /// default text and m_strCompletedText stays null.
      /// </summary>
      public ProgressWindow(Interfaces.IHelp_Provider oHelpProvider, Interfaces.ITranslation_Provider oTranslationProvider) {
         InitializeComponent();

         if(null != oHelpProvider) {
            oHelpProvider.AddHelpSupport(this);
         }
         if(null != oTranslationProvider) {
            m_oBtnCancel.Text = oTranslationProvider.Translate("DialogTitle.Cancel", "Abbrechen");
            m_strCompletedText = oTranslationProvider.Translate("ProgressWindow.PercentCompleted", "% durchgeführt");
         }

         DialogResult = DialogResult.OK;
      }

      /// <summary>
      /// The cancel button starts disabled, and OnLoad enables or hides it according to AllowAbort.
      /// </summary>
      private void InitializeComponent() {
         this.m_oPrgBarStatus = new System.Windows.Forms.ProgressBar();
         this.m_oLblInfo = new System.Windows.Forms.Label();
         this.m_oBtnCancel = new System.Windows.Forms.Button();
         this.m_oLblStatus = new System.Windows.Forms.Label();
         this.SuspendLayout();
         // 
         // m_oPrgBarStatus
         // 
         this.m_oPrgBarStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left 
            | System.Windows.Forms.AnchorStyles.Right)));
         this.m_oPrgBarStatus.Location = new System.Drawing.Point(8, 76);
         this.m_oPrgBarStatus.Name = "m_oPrgBarStatus";
         this.m_oPrgBarStatus.Size = new System.Drawing.Size(296, 23);
         this.m_oPrgBarStatus.TabIndex = 1;
         // 
         // m_oLblInfo
         // 
         this.m_oLblInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
         this.m_oLblInfo.Location = new System.Drawing.Point(8, 8);
         this.m_oLblInfo.Name = "m_oLblInfo";
         this.m_oLblInfo.Size = new System.Drawing.Size(296, 64);
         this.m_oLblInfo.TabIndex = 0;
         this.m_oLblInfo.Text = "Starting operation...";
         // 
         // m_oBtnCancel
         // 
         this.m_oBtnCancel.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
         this.m_oBtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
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
      }
      #endregion

      #region Properties
      /// <summary>
      /// Read at load time and again on every refresh, so a change made after loading takes effect
      /// with the next refresh.
      /// </summary>
      public bool AllowAbort {
         get {
            lock(this) { return m_bAllowAbort; }
         }
         set {
            lock(this) { m_bAllowAbort = value; }
         }
      }
      #endregion

      #region IProgress
      /// <summary>
      /// Steps to the end of the block just processed. For example, Position 1000 with Count 500
      /// steps to 1500. Null arguments are ignored.
      /// </summary>
      public void ProgressIOEventHandler(object sender, Interfaces.ProgressIOEventArgs e) {
         if(null == e) return;
         StepTo(e.Position + e.Count);
      }

      public void Begin(long minimum, long maximum) {
         if(IsAborting) return;

         SetRange(minimum, maximum);
      }

      public void Begin() {
         // The default range 0..1 leaves the bar at 0 until StepTo or Increment moves it.
         Begin(0, 1);
      }

      public void SetRange(long minimum, long maximum) {
         if(IsAborting) return;

         // An empty or inverted range is ignored, and the old range and divisor stay in place.
         if(minimum >= maximum) return;

         long MinDivisor = 1;
         // Values outside the Int32 range are scaled down by a divisor so the bar can show them;
         // of the two candidate divisors the larger one is kept, and 1 means no scaling.
         if(minimum < Int32.MinValue) MinDivisor = minimum / Int32.MinValue + 1;

         long MaxDivisor = 1;
         // For example, maximum 5,000,000,000 gives 5,000,000,000 / 2,147,483,647 = 2, plus 1 = 3,
         // so the bar covers 0..1,666,666,666.
         if(maximum > Int32.MaxValue) MaxDivisor = maximum / Int32.MaxValue + 1;

         // Divisor is set before the three Convert calls so all of them use the same divisor.
         // Minimum is assigned before Maximum, so for a moment it can exceed the old maximum;
         // UpdateControls_Worker clamps that case.
         if(MinDivisor > MaxDivisor) Divisor = MinDivisor;
         else Divisor = MaxDivisor;

         Minimum = Convert(minimum);
         Maximum = Convert(maximum);
         Value = Convert(minimum);
      }

      /// <summary>
      /// Scaling back loses precision. With divisor 3, StepTo(10) stores 3, and this method returns
      /// 9.
      /// </summary>
      public long GetCurrentPosition() {
         return (Value * Divisor);
      }

      public long Divisor {
         get {
            lock(this) { return m_lDivisor; }
         }
         set {
            lock(this) { m_lDivisor = value; }
         }
      }

      /// <summary>
      /// Integer division truncates toward zero.
      /// </summary>
      private long Convert(long lValue) {
         long Div = Divisor;
         if(1 == Div) return lValue;
         else return (lValue / Div);
      }

      public void SetInfoText(string text) {
         if(IsAborting) return;

         InfoText = text;
      }

      public void Increment(long val) {
         if(IsAborting) return;

         // The delta is divided like the positions are. With divisor 3, increments of 1 or 2
         // become 0 and the bar does not move.
         long NewPosition = Convert(val);

         // The new value is clamped into the stored range, which is already divided.
         lock(this) {
            if(m_lMaximum < m_lValue + NewPosition) m_lValue = m_lMaximum;
            else if(m_lValue + NewPosition < m_lMinimum) m_lValue = m_lMinimum;
            else m_lValue += NewPosition;
         }
         UpdateControls();
      }

      public void StepTo(long val) {
         if(IsAborting) return;

         // This sets an absolute position, clamped to the stored range in the same way as
         // Increment.
         long NewPosition = Convert(val);

         lock(this) {
            if(m_lMaximum < NewPosition) m_lValue = m_lMaximum;
            else if(NewPosition < m_lMinimum) m_lValue = m_lMinimum;
            else m_lValue = NewPosition;
         }
         UpdateControls();
      }

      public bool IsLoaded {
         get { return m_oEvent_DialogLoaded.WaitOne(0, false); }
      }

      /// <summary>
      /// Returns false at once while aborting, otherwise after at most 3000 ms if OnLoad has not
      /// run. Callers then skip their UI work.
      /// </summary>
      public bool WaitLoaded() {
         if(IsAborting) return false;
         return m_oEvent_DialogLoaded.WaitOne(3000, false);
      }

      public bool IsAborting {
         get { return m_oEvent_Abort.WaitOne(0, false); }
      }

      /// <summary>
      /// Called from the worker thread. If aborting, or the dialog has not loaded within the wait,
      /// this does nothing. If Invoke throws, it falls back to calling Close directly.
      /// </summary>
      public void End() {
         if(false == WaitLoaded()) return;
         if(false == IsHandleCreated) return;

         try {
            Invoke(new MethodInvoker(DoEnd));
         } catch {
            try { Close(); } catch {}
         }
      }

      public void UpdateControls() {
         lock(this) {
            // Only a shortcut; the flag is set in UpdateControls_WorkerThread, so several threads can
            // start and each checks again under the lock.
            if(m_bUpdateControls_InProgress) return;
         }

         // A new thread is created for each accepted request. As a background thread it does not
         // keep the process alive.
         Thread oThread = new Thread(new ThreadStart(this.UpdateControls_WorkerThread));
         oThread.Name = "ProgressbarUpdateControls_WorkerThread";
         oThread.Priority = ThreadPriority.BelowNormal;
         oThread.IsBackground = true;
         oThread.Start();
      }

      /// <summary>
      /// Once the flag is set here, every other refresh request returns without work until the
      /// finally block clears it.
      /// </summary>
      private void UpdateControls_WorkerThread() {
         lock(this) {
            if(m_bUpdateControls_InProgress) return;

            m_bUpdateControls_InProgress = true;
         }

         try {
            // Waits for OnLoad on this background thread, so the handle exists; then runs the
            // refresh on the UI thread, which owns the controls.
            if(false == WaitLoaded()) return;
            if(InvokeRequired) Invoke(new MethodInvoker(UpdateControls_Worker));
         } finally {
            // The flag stays set for 300 ms after each refresh, so requests arriving in that time
            // start no new refresh.
            Thread.Sleep(300);

            lock(this) {
               m_bUpdateControls_InProgress = false;
            }
         }
      }

      /// <summary>
      /// Runs on the UI thread through Invoke and copies the locked state into the controls.
      /// </summary>
      private void UpdateControls_Worker() {
         try {
            if(false == WaitLoaded()) return;
            if(false == IsHandleCreated) return;

            if(AllowAbort) {
               m_oBtnCancel.Visible = true;
               m_oBtnCancel.Enabled = true;
               ControlBox = true;
            } else {
               m_oBtnCancel.Visible = false;
               m_oBtnCancel.Enabled = false;
               ControlBox = false;
            }

            if(false == AllowAbort) {
               if(Cursor.Current != Cursors.WaitCursor) Cursor.Current = Cursors.WaitCursor;
            }

            // The properties are read one at a time, so a worker may change the values between
            // these reads.
            long lValue = Value;
            long lMinimum = Minimum;
            long lMaximum = Maximum;

            // Values are clamped into Int32. They are normally in range already after scaling by
            // Divisor.
            int iValue = 0;
            if(lValue < Int32.MinValue) iValue = Int32.MinValue;
            else if(lValue > Int32.MaxValue) iValue = Int32.MaxValue;
            else iValue = (int)lValue;

            int iMinimum = 0;
            if(lMinimum < Int32.MinValue) iMinimum = Int32.MinValue;
            else if(lMinimum > Int32.MaxValue) iMinimum = Int32.MaxValue;
            else iMinimum = (int)lMinimum;

            int iMaximum = 0;
            if(lMaximum < Int32.MinValue) iMaximum = Int32.MinValue;
            else if(lMaximum > Int32.MaxValue) iMaximum = Int32.MaxValue;
            else iMaximum = (int)lMaximum;

            // These clamps keep the bar's order minimum ≤ value ≤ maximum. Each setter below sits
            // in its own try so one rejected value does not stop the others.
            if(iMinimum > iMaximum) iMinimum = iMaximum;
            if(iValue < iMinimum) iValue = iMinimum;
            if(iValue > iMaximum) iValue = iMaximum;

            try {
               if(m_oPrgBarStatus.Minimum != iMinimum) m_oPrgBarStatus.Minimum = iMinimum;
            } catch {}
            try {
               if(m_oPrgBarStatus.Maximum != iMaximum) m_oPrgBarStatus.Maximum = iMaximum;
            } catch {}
            try {
               if(m_oPrgBarStatus.Value != iValue) m_oPrgBarStatus.Value = iValue;
            } catch {}
            if(lMaximum != lMinimum) {
               // The percentage uses the long values. For example, minimum 0, maximum 200 and
               // value 50 give 50*100/200 = 25, followed by the suffix.
               string strLblText = ((lValue - lMinimum) * 100 / (lMaximum - lMinimum)).ToString() + m_strCompletedText;
               if(m_oLblStatus.Text != strLblText) m_oLblStatus.Text = strLblText;
            }
            else m_oLblStatus.Text = "0" + m_strCompletedText;

            string strInfoText = InfoText;
            if(m_oLblInfo.Text != strInfoText) 
               m_oLblInfo.Text = strInfoText;
         } catch(Exception exc) {
            Trace.WriteLine("UpdateKnownDeviceMenu_Worker Exception: " + exc.ToString());
         }
      }

      /// <summary>
      /// The setter refreshes only when the text actually changes. Minimum, Maximum and Value
      /// follow the same pattern.
      /// </summary>
      public string InfoText {
         get {
            lock(this) { return m_strInfoText; }
         }
         set {
            bool Changed = false;
            lock(this) {
               if(m_strInfoText != value) {
                  m_strInfoText = value;
                  Changed = true;
               }
            }

            if(Changed) UpdateControls();
         }
      }

      /// <summary>
      /// Like Maximum and Value, this holds a divided value. Set it through SetRange so the Divisor
      /// stays consistent.
      /// </summary>
      public long Minimum {
         get {
            lock(this) { return m_lMinimum; }
         }
         set {
            bool Changed = false;
            lock(this) {
               if(m_lMinimum != value) {
                  m_lMinimum = value;
                  Changed = true;
               }
            }

            if(Changed) UpdateControls();
         }
      }

      public long Maximum {
         get {
            lock(this) { return m_lMaximum; }
         }
         set {
            bool Changed = false;
            lock(this) {
               if(m_lMaximum != value) {
                  m_lMaximum = value;
                  Changed = true;
               }
            }

            if(Changed) UpdateControls();
         }
      }

      public long Value {
         get {
            lock(this) { return m_lValue; }
         }
         set {
            bool Changed = false;
            lock(this) {
               if(m_lValue != value) {
                  m_lValue = value;
                  Changed = true;
               }
            }

            if(Changed) UpdateControls();
         }
      }

      /// <summary>
      /// Runs on the UI thread. It restores the button and control box, then closes the form, which
      /// goes through OnClosing and sets the abort event.
      /// </summary>
      private void DoEnd() {
         try {
            if(IsHandleCreated) {
               m_oBtnCancel.Visible = true;
               m_oBtnCancel.Enabled = true;
               ControlBox = true;
            }
         } catch {}
         Close();
      }
      #endregion

      #region Overrides
      /// <summary>
      /// The loaded event is set last, so threads that wait for it find the controls already
      /// configured.
      /// </summary>
      protected override void OnLoad(EventArgs e) {
         base.OnLoad(e);

         if(false == AllowAbort) {
            m_oOldCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            m_oBtnCancel.Visible = false;
            m_oBtnCancel.Enabled = false;
            ControlBox = false;
         }
         else {
            m_oBtnCancel.Visible = true;
            m_oBtnCancel.Enabled = true;
            ControlBox = true;
         }

         m_oEvent_DialogLoaded.Set();
      }

      protected override void Dispose( bool disposing ) {
         if(disposing) {
            if(null != components) {
               components.Dispose();
            }
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Every close, including one from DoEnd, sets the abort event, which stays set until the
      /// next StartThread_ call. The UI thread then pauses for 300 ms before the base handling
      /// runs.
      /// </summary>
      protected override void OnClosing(CancelEventArgs e) {
         AbortWork();
         Thread.Sleep(300);
         base.OnClosing(e);
         if(null != m_oOldCursor) Cursor.Current = m_oOldCursor;
      }
      #endregion

      #region Access Methods
      /// <summary>
      /// Closing here also sets the abort event through OnClosing, which the worker sees through
      /// IsAborting.
      /// </summary>
      private void m_oBtnCancel_Click(object sender, System.EventArgs e) {
         DialogResult = DialogResult.Cancel;
         Close();
      }

      private void AbortWork() {
         m_oEvent_Abort.Set();
      }
      #endregion

      #region Sleeping
      public object ProcessData {
      get { return m_oProcessData; }
      set { m_oProcessData = value; }
      }

      public object ProcessResult {
      get { return m_oProcessResult; }
      set { m_oProcessResult = value; }
      }


      /// <summary>
      /// Blocks in ShowDialog until the sleep worker calls End or the user closes the dialog.
      /// </summary>
      public void StartThread_DoSleep(long lMilliseconds) {
         ProcessData = lMilliseconds;

         // Clear the abort event
         m_oEvent_Abort.Reset();

         // Start the thread to do the work
		   ThreadPool.QueueUserWorkItem(new WaitCallback(this.StartThread_SleepWorker), this);

         // Wait for the ProgressWindow to show
         ShowDialog();
      }

      /// <summary>
      /// The worker receives this window as its callback, so it reports progress through the same
      /// abort-aware methods as any other worker.
      /// </summary>
      protected void StartThread_SleepWorker(Object status) {
         Interfaces.IProgressCallback oCallback = status as Interfaces.IProgressCallback;
         if(null == oCallback) {
            return;
         }

         try {
            oCallback.ProcessResult = null;

            bool bUserAbort = false;

            // Extract the values
            long lMilliseconds = (long)(oCallback.ProcessData);

            // The delay runs in 200 ms steps. For example, 1000 ms gives 5 steps. Under 200 ms
            // gives 0 steps: Begin(0, 0) is ignored by SetRange, the loop does not run, and End
            // closes the dialog.
            long lStep = lMilliseconds / 200;

            oCallback.Begin(0, lStep);

            for(long i = 0; i < lStep && false == bUserAbort; i++) {
               oCallback.Increment(1);
               Thread.Sleep(200);
               // Abort is polled after each 200 ms sleep, so a cancel takes effect within one
               // step.
               if(true == oCallback.IsAborting) bUserAbort = true;
            }

            // Give feedback to the dialog
            if(false == bUserAbort) DialogResult = DialogResult.OK;
            else DialogResult = DialogResult.Cancel;
         }
         catch(Exception exc) {
            Trace.WriteLine("ThreadSleep_Worker: " + exc.Message);
         } 
         finally {
            // After a user abort, End returns early because WaitLoaded is false while aborting;
            // the dialog is already closing then.
            if(null != oCallback) oCallback.End();
         }
      }
      #endregion

      #region RunPCMethodInNewThread
      /// <summary>
      /// Returns null without starting anything when no delegate is given. After the dialog closes
      /// it returns ProcessResult, which is not cleared here, so a delegate that throws leaves the
      /// previous value.
      /// </summary>
      public object StartThread_DoWork(DelegateProgressWindowThread oWorkerItem, ThreadPriority oWorkerPriority, string strWorkerName) {

         if(null == oWorkerItem) return null;

         // Clear the abort event
         m_oEvent_Abort.Reset();

         m_oDelegateWorkerItem = oWorkerItem;

         // The thread is not marked as background, so it keeps the process alive until the
         // delegate returns.
         Thread oWorkerThread = new Thread(new ThreadStart(this.StartThread_WorkerItemWorker));
         
         oWorkerThread.Priority = oWorkerPriority;
         if(null != strWorkerName && strWorkerName.Length > 0) oWorkerThread.Name = strWorkerName;
         else oWorkerThread.Name = "ProgressWindows StartThread_WorkerItem";

         oWorkerThread.Start();

         // Wait for the ProgressWindow to show
         ShowDialog();

         // Return the result
         return ProcessResult;
      }

      protected void StartThread_WorkerItemWorker() {
         try {
            Thread.Sleep(100);
            // The delegate receives this window as its progress callback together with
            // ProcessData.
            if(null != m_oDelegateWorkerItem) ProcessResult = m_oDelegateWorkerItem(this, ProcessData);
         }
         catch(ThreadAbortException taexc) {
            AbortWork();
            Thread.ResetAbort();
            Trace.WriteLine("StartThread_WorkerItemWorker(): " + (string)taexc.ExceptionState);
         }
         catch(ThreadInterruptedException itexc) {
            AbortWork();
            Trace.WriteLine("StartThread_WorkerItemWorker(): " + itexc.Message);
         }
         catch(Exception exc) {
            AbortWork();
            Trace.WriteLine("StartThread_WorkerItemWorker(): " + exc.Message);
         } 

         try {
            // DoEnd must run on the UI thread because it touches the controls and closes the form.
            // Waiting for OnLoad makes sure the handle exists, so a fast worker still closes it.
            m_oEvent_DialogLoaded.WaitOne();
            // If the user closed the dialog and its handle is gone, nothing is invoked.
            if(IsHandleCreated) Invoke(new MethodInvoker(DoEnd));
         }
         catch(Exception exc) {
            Trace.WriteLine("StartThread_WorkerItemWorker(): " + exc.Message);
         }
      }
      #endregion
   }
}
