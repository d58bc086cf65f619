using System;
using System.Diagnostics;
using System.Windows.Forms;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	[Serializable]
	public partial class DeviceManager : System.Runtime.Serialization.ISerializable, IDeviceManager, IHelp_Provider, ITranslation_Provider, System.Collections.IEnumerator, System.Collections.IEnumerable, ICloneable
	{
		#region ECHO inner class
		/// <summary>
		/// inner class to run event in an own thread.
		/// </summary>
		public class RecordControlDisplayUpdateThreadClass
		{
			private DeviceManager	m_oDeviceManager = null;
			private object			m_oSender = null;
			private RecordControlStatusEventArgs m_eEventArgs = null;


			/// <summary>
			/// Keeps the sender and arguments so the handler call can run later on a separate
			/// thread with the values given at the time of raising.
			/// </summary>
			public RecordControlDisplayUpdateThreadClass(DeviceManager oDeviceManager,
													object sender,
													RecordControlStatusEventArgs e)
			{
				m_oDeviceManager = oDeviceManager;
				m_oSender		 = sender;
				m_eEventArgs	 = e;
			}//Constructor


			public void Start()
			{
				System.Threading.Thread newThread = new System.Threading.Thread(new System.Threading.ThreadStart(RecordControlDisplayUpdateThreadClass_Thread));
				newThread.Name = "RecordControlDisplayUpdateThreadClass";
				// A background thread does not keep the process alive at exit, even if a handler
				// is still running or blocked.
				newThread.IsBackground = true;
				newThread.Start();
			}//Start()

			private void RecordControlDisplayUpdateThreadClass_Thread()
			{
				// Checked again on this thread because subscriptions can change between raising
				// and the moment this thread runs.
				RecordControlDisplayUpdateEventHandler oHandler = (m_oDeviceManager != null) ? m_oDeviceManager.m_OnRecordControlDisplayUpdate : null;
				if (oHandler != null)
					oHandler(m_oSender, m_eEventArgs);
			
			}//RecordControlDisplayUpdateThreadClass_Thread()


		}//class RecordControlDisplayUpdateThreadClass
		#endregion

		#region EVENTS
		/// <summary>
		/// occurs when there is something to update in the graphical display.
		/// </summary>
		public event RecordControlDisplayUpdateEventHandler RecordControlDisplayUpdate
		{
			// Synchronized locks on the instance, so concurrent add and remove calls cannot lose a
			// subscription.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				m_OnRecordControlDisplayUpdate += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				m_OnRecordControlDisplayUpdate -= value;
			}
		}


		/// <summary>
		/// Raises the actual event.
		/// </summary>
		/// <param name="sender">Refers to the source, that raised the actual event.</param>
		/// <param name="e">is an instance of the event arguments provided by this event.</param>
		public virtual void RecordControlDisplayUpdate_Raise(object sender, RecordControlStatusEventArgs e)
		{
			if (m_OnRecordControlDisplayUpdate != null)
			{
				// Each raise starts its own thread, so handlers never run on the caller's thread
				// and two raises may run in any order. Windows Forms handlers must marshal to the
				// UI thread themselves.
				RecordControlDisplayUpdateThreadClass oRecordControlDisplayUpdateThreadClass = new RecordControlDisplayUpdateThreadClass(this, sender, e);
				oRecordControlDisplayUpdateThreadClass.Start();
			}

		}//RecordControlDisplayUpdate_Raise()

		#endregion


		#region E RecordControl_ArchivateActiveMultiSequence_Worker
		/// <summary>
		/// Thread proc to archivate the active multisequence asynchronous
		/// </summary>
		protected void RecordControl_ArchivateActiveMultiSequence_Worker()
		{
			try
			{
				// The flag is set under the shared lock so that other threads reading it under the
				// same lock see the archiving state consistently.
				lock (m_oRecordControl_ThreadLock)
				{
					m_bRecordControl_ArchivationInProgress = true;
				}

				// Any exception thrown while raising is caught below and only traced, so it cannot
				// end the process from this thread.
				RecordControlArchivate_Raise(this, new RecordControlStatusEventArgs(
					m_eRecordControl_DoRecordMode,
					m_eRecordControl_DoMonitoringMode,
					m_eRecordControl_DoRecordStatus,
					false));
			}
			catch (Exception ex)
			{
				Trace.WriteLine("RecordControl_ArchivateActiveMultiSequence_Worker raised exception: " + ex.ToString());
			}
			finally
			{
				// The flag is reset in finally, so it is cleared even when raising throws.
				lock (m_oRecordControl_ThreadLock)
				{
					m_bRecordControl_ArchivationInProgress = false;
				}
			}

		}//RecordControl_ArchivateActiveMultiSequence_Worker()
		#endregion
	
	}//class DeviceManager
}
