/*
 * Runs a polling state machine on a worker thread that takes every device of the active
 * MultiSequenz through one recording cycle. The cycle goes: initialize, start, wait until
 * recorded, wait until stopped, wait for data status, download, wait until downloaded, archive on
 * a second thread, then return to Inactive. Failures move to error states, which may show a dialog
 * and then abort or reset to Inactive. Other threads talk to the loop only through fields read
 * under m_oRecordControl_ThreadLock: a stop flag, an archiving-in-progress flag, and change
 * requests for record mode, monitoring mode and status, which are applied at the end of each
 * cycle. Each cycle sets its own sleep time, a countdown for raising the display update event, and
 * a waiting time after which device status is requested again.
 */
using System;
using System.Collections;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.Serialization;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	public partial class DeviceManager : ISerializable, ICloneable, IEnumerator, IEnumerable, IDeviceManager, IHelp_Provider, ITranslation_Provider
	{
		/// <summary>
		/// Thread body. It loops until m_bRecordControl_ThreadStop is seen set, and on exit it
		/// always signals m_oRecordControl_AutoEventThreadFinished.
		/// </summary>
		protected void RecordControl_WorkerThread()
			{
			// Sleep at the end of the current cycle, in ms. Each state sets it again, and a
			// display update adds 100 to it.
			int	nStatusCycle20_ms = 300;
			// Countdown to the next display update event. Monitored states subtract 10 per cycle,
			// so starting from 100 the event is raised every tenth cycle. Unmonitored states set
			// it to 0, so the event is raised every cycle.
			int	nStatusCycle10_s = 100;
			bool	bMonitorActive = false;
			// Time spent waiting in a waiting state, summed from the sleep values. Past 5000 it
			// triggers RequestRecordStatus and restarts from 0.
			int	nRequestStateTimeout_ms = 0;
			bool	bThreadStop;

			try
				{ 
				// The archiving flag is cleared before the first cycle, so a value left from an
				// earlier thread cannot block InitializeRecord.
				lock (m_oRecordControl_ThreadLock)
					{
					m_bRecordControl_ArchivationInProgress = false;
					bThreadStop = m_bRecordControl_ThreadStop;
					}

				while (bThreadStop == false)
					{
					try
						{
						// The property is read once per cycle, so all steps of a cycle work on the
						// same instance even if it is replaced meanwhile.
						MultiSequenz	oActiveMultiSequenz = MultiSequenz;

						// With no active MultiSequenz the state machine is skipped, but the cycle
						// still sleeps and applies pending change requests.
						if (oActiveMultiSequenz != null)
							{
							// mode dependend
							if (m_eRecordControl_DoMonitoringMode != eDevice_RecordMode.Inactive
								|| (m_eRecordControl_DoRecordMode == eDevice_RecordMode.Immediate
								&& m_eRecordControl_DoRecordStatus >= eRecordControl_RecordStatus.InitializeRecord
								&& m_eRecordControl_DoRecordStatus <= eRecordControl_RecordStatus.Wait_RecordStopped
								))
								{
								// Fast polling applies while monitoring is on, or while an
								// Immediate recording is between InitializeRecord and
								// Wait_RecordStopped. The status range test relies on the numeric
								// order of those enum members.
								bMonitorActive = true;
								}
							else
								{
								bMonitorActive = false;
								}

							// do operation for the mode of measurement
							switch (m_eRecordControl_DoRecordStatus)
								{
							//recording init
							case eRecordControl_RecordStatus.InitializeRecord:
								bool	bArchivationInProgress;

								lock (m_oRecordControl_ThreadLock)
									bArchivationInProgress = m_bRecordControl_ArchivationInProgress;

								// While a previous archive is still running, the state stays
								// InitializeRecord and is checked again every 300 ms.
								if (!bArchivationInProgress)
									{
									// log time of start
									lock (m_oRecordControl_ThreadLock)
										m_oRecordControl_InitializationStartDateTime = DateTime.Now;

									switch (m_eRecordControl_DoRecordMode)
										{
									case eDevice_RecordMode.Inactive:
										m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Inactive;
										break;

									case eDevice_RecordMode.Immediate:
									case eDevice_RecordMode.Auto:
									case eDevice_RecordMode.Live:

										try
											{
											// A false return and an exception both lead to
											// Error_InitializeRecord. Success moves to polling the
											// devices.
											if (oActiveMultiSequenz.InitializeRecord(m_eRecordControl_DoRecordMode) == false)
												m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Error_InitializeRecord;
											else
												m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Wait_RecordInitialized;
											}
										catch (Exception e)
											{
											Trace.WriteLine("$$$ RecordControl_WorkerThread InitializeRecord - Exception - " + e.ToString());
											m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Error_InitializeRecord;
											}
										break;
										}

									// After issuing the initialization the next poll comes soon,
									// 30 ms later.
									nStatusCycle20_ms = 30;
									}
								else
									{
									nStatusCycle20_ms = 300;
									// A zero countdown raises the display update event on this
									// cycle, so the UI shows the wait.
									nStatusCycle10_s = 0;
									}
								break;

							// wait for initialize
							case eRecordControl_RecordStatus.Wait_RecordInitialized:
								// Every waiting state opens like this: 50 ms or 30 ms with the
								// 10-step countdown when monitored, otherwise 300 ms or 200 ms
								// with an update on every cycle.
								if (bMonitorActive)
									{
									nStatusCycle20_ms = 50;
									nStatusCycle10_s -= 10;
									}
								else
									{
									nStatusCycle20_ms = 300;
									nStatusCycle10_s = 0;
									}

								bool	bDeviceIsInitializeReady = true;

								// The loop stops at the first device not yet initialized. Entries
								// without a device are ignored, so an empty list counts as ready
								// at once.
								for (int i = 0, n = oActiveMultiSequenz.SingleSequenzList.Count; i < n && bDeviceIsInitializeReady != false; i++)
									{
									SingleSequenz	oActiveSequenz = oActiveMultiSequenz.SingleSequenzList[i];

									if (oActiveSequenz.Device != null)
										{
										switch (m_eRecordControl_DoRecordMode)
											{
										case eDevice_RecordMode.Inactive:
											m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Inactive;
											break;

										case eDevice_RecordMode.Immediate:
										case eDevice_RecordMode.Auto:
										case eDevice_RecordMode.Live:
											if (oActiveSequenz.Device.IsRecord_Initialized() == false)
												bDeviceIsInitializeReady = false;
											break;
											}
										}
									}

								if (bDeviceIsInitializeReady)
									{
									m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.StartRecord;
									// Leaving a waiting state resets the waiting time, so the 5000
									// ms limit is counted per state.
									nRequestStateTimeout_ms = 0;
									}
								else
									nRequestStateTimeout_ms += nStatusCycle20_ms;
								break;

							// start recording 
							case eRecordControl_RecordStatus.StartRecord:
								switch (m_eRecordControl_DoRecordMode)
									{
								case eDevice_RecordMode.Inactive:
									m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Inactive;
									break;

								case eDevice_RecordMode.Immediate:
								case eDevice_RecordMode.Auto:
								case eDevice_RecordMode.Live:

									try
										{
										// As with initialization, a false return and an exception
										// both lead to Error_StartRecord.
										if (oActiveMultiSequenz.StartRecord(m_eRecordControl_DoRecordMode) == false)
											m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Error_StartRecord;
										else
											m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Wait_RecordRecorded;
										}
									catch (Exception e)
										{
										Trace.WriteLine("$$$ RecordControl_WorkerThread StartRecord - Exception - " + e.ToString());
										m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Error_StartRecord;
										}
									break;
									}

								nStatusCycle20_ms = 30;
								break;

							// wait for measuring
							case eRecordControl_RecordStatus.Wait_RecordContinued:
							case eRecordControl_RecordStatus.Wait_RecordRecorded:
								if (bMonitorActive)
									{
									nStatusCycle20_ms = 50;
									nStatusCycle10_s -= 10;
									}
								else
									{
									nStatusCycle20_ms = 300;
									nStatusCycle10_s = 0;
									}

								// Wait_RecordContinued shares this check. Any V0101 device
								// reporting a continued recording keeps the state waiting, even if
								// all devices report recorded.
								bool	bDeviceRecordContinued = false;
								bool	bDeviceRecordRecordered = true;

								try
									{
									// The loop ends at the first device that is not recorded, so
									// continued flags of later devices are not read in that cycle.
									for (int i = 0, n = oActiveMultiSequenz.SingleSequenzList.Count; i < n && bDeviceRecordRecordered != false; i++)
										{
										SingleSequenz	oActiveSequenz = oActiveMultiSequenz.SingleSequenzList[i];

										if (oActiveSequenz.Device != null)
											{
											if (oActiveSequenz.Device.IsRecord_Recorded() == false)
												bDeviceRecordRecordered = false;

											if (oActiveSequenz.Device is IDevice_V0101)
												if (((IDevice_V0101)oActiveSequenz.Device).IsRecord_Continued() == true)
													bDeviceRecordContinued = true;
											}
										}
									}
								catch (Exception e)
									{
									Trace.WriteLine("$$$ RecordControl_WorkerThread Wait_RecordRecorded - Exception - " + e.ToString());
									}

								// Continued takes priority over recorded, and the waiting time
								// keeps growing, so a long continuation still triggers periodic
								// status requests.
								if (bDeviceRecordContinued)
									{
									m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Wait_RecordContinued;
									nRequestStateTimeout_ms += nStatusCycle20_ms;
									}
								else if (bDeviceRecordRecordered)
									{
									m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Wait_RecordStopped;
									nRequestStateTimeout_ms = 0;
									}
								else
									{
									nRequestStateTimeout_ms += nStatusCycle20_ms;
									}

								break;

							// wait for stopped recording
							case eRecordControl_RecordStatus.Wait_RecordStopped:
								if (bMonitorActive)
									{
									nStatusCycle20_ms = 50;
									nStatusCycle10_s -= 10;
									}
								else
									{
									nStatusCycle20_ms = 300;
									nStatusCycle10_s = 0;
									}

								bool	bDevicesRecordStopped = true;

								try
									{
									for (int i = 0, n = oActiveMultiSequenz.SingleSequenzList.Count; i < n && bDevicesRecordStopped != false; i++)
										{
										SingleSequenz	oActiveSequenz = oActiveMultiSequenz.SingleSequenzList[i];

										if (oActiveSequenz.Device != null)
											{
											if (oActiveSequenz.Device.IsRecord_Stopped() == false)
												bDevicesRecordStopped = false;
											}
										}
									}
								catch (Exception e)
									{
									Trace.WriteLine("$$$ RecordControl_WorkerThread Wait_RecordStopped - Exception - " + e.ToString());
									}

								// Only when every device reports stopped is StopRecord sent to the
								// MultiSequenz.
								if (bDevicesRecordStopped)
									{
									try
										{
										oActiveMultiSequenz.StopRecord();
										m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.WaitDataStatus;
										}
									catch (Exception e)
										{
										Trace.WriteLine("$$$ RecordControl_WorkerThread StopRecord - Exception - " + e.ToString());
										// An exception from StopRecord still moves on to
										// WaitDataStatus, so a failed stop command does not leave
										// the loop waiting here.
										m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.WaitDataStatus;
										}
									nRequestStateTimeout_ms = 0;
									}
								else
									{
									nRequestStateTimeout_ms += nStatusCycle20_ms;
									}

								break;

							// wait for available mesurement data
							case eRecordControl_RecordStatus.WaitDataStatus:
								if (bMonitorActive)
									{
									nStatusCycle20_ms = 30;
									nStatusCycle10_s -= 10;
									}
								else
									{
									nStatusCycle20_ms = 300;
									nStatusCycle10_s = 0;
									}

								bool	bDevicesStatusAvailable = true;

								try
									{
									// Stops at the first device whose data status has not yet
									// arrived. Entries without a device are skipped.
									for (int i = 0, n = oActiveMultiSequenz.SingleSequenzList.Count; i < n && bDevicesStatusAvailable != false; i++)
										{
										SingleSequenz	oActiveSequenz = oActiveMultiSequenz.SingleSequenzList[i];

										if (oActiveSequenz.Device != null)
											{
											if (oActiveSequenz.Device.IsRecord_DataStatusReceived() == false)
												bDevicesStatusAvailable = false;
											}
										}
									}
								catch (Exception e)
									{
									Trace.WriteLine("$$$ RecordControl_WorkerThread WaitDataStatus 1 - Exception - " + e.ToString());
									}

								if (bDevicesStatusAvailable)
									{
									switch (m_eRecordControl_DoRecordMode)
										{
									case eDevice_RecordMode.Inactive:
										m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Inactive;
										break;

									case eDevice_RecordMode.Immediate:
									case eDevice_RecordMode.Auto:
										// Unlike the readiness loops, this one visits every entry
										// and is satisfied if any single device has data
										// available.
										bool	bDevicesStatusDataReady = false;

										try
											{
											for (int i = 0, n = oActiveMultiSequenz.SingleSequenzList.Count; i < n; i++)
												{
												SingleSequenz	oActiveSequenz = oActiveMultiSequenz.SingleSequenzList[i];
												IDevice oActiveDevice_V0101 = oActiveSequenz.Device;
												// Devices implementing IDevice_V0101 are judged by
												// RecordStatus_V0101, other devices by RecordStatus.
												// An entry with no device counts as having data.
												IDevice_V0101 oIDevice_V0101 = oActiveDevice_V0101 as IDevice_V0101;

												if (oIDevice_V0101 != null)
													{
													if (oIDevice_V0101.RecordStatus_V0101 == eDevice_RecordStatus_V0101.Ready_DataAvailable)
														bDevicesStatusDataReady = true;
													}
												else if (oActiveDevice_V0101 != null)
													{
													if (oActiveDevice_V0101.RecordStatus == eDevice_RecordStatus.Ready_DataAvailable)
														bDevicesStatusDataReady = true;
													}
												else
													bDevicesStatusDataReady = true;
												}
											}
										catch (Exception e)
											{
											Trace.WriteLine("$$$ RecordControl_WorkerThread WaitDataStatus 2 - Exception - " + e.ToString());
											}

										// If no device has data, the download and archive steps
										// are skipped and the cycle ends as Inactive.
										if (bDevicesStatusDataReady)
											m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.DownloadRecord;
										else
											m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Inactive;

										break;

									// Live recordings are not downloaded; they go straight to
									// archiving.
									case eDevice_RecordMode.Live:
										m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.ArchivateRecord;
										break;
										}

									nRequestStateTimeout_ms = 0;
									}
								else
									{
									nRequestStateTimeout_ms += nStatusCycle20_ms;
									}
								break;

							// request recorded mesurement data
							case eRecordControl_RecordStatus.DownloadRecord:
								if (bMonitorActive)
									{
									nStatusCycle20_ms = 30;
									nStatusCycle10_s -= 10;
									}
								else
									{
									nStatusCycle20_ms = 300;
									nStatusCycle10_s = 0;
									}

								// Only Immediate and Auto download recorded data. Live jumps to
								// archiving, as it does in WaitDataStatus.
								switch (m_eRecordControl_DoRecordMode)
									{
								case eDevice_RecordMode.Inactive:
									m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Inactive;
									break;

								case eDevice_RecordMode.Immediate:
								case eDevice_RecordMode.Auto:
									try
										{
										// A false return and an exception both lead to
										// Error_DownloadRecord.
										if (oActiveMultiSequenz.DownloadRecord() == false)
											m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Error_DownloadRecord;
										else
											m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Wait_RecordDownloaded;
										}
									catch (Exception e)
										{
										Trace.WriteLine("$$$ RecordControl_WorkerThread DownloadRecord - Exception - " + e.ToString());
										m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Error_DownloadRecord;
										}

									break;

								case eDevice_RecordMode.Live:

									m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.ArchivateRecord;
									break;
									}

								break;

							// wait for requested mesurement data
							case eRecordControl_RecordStatus.Wait_RecordDownloaded:
								if (bMonitorActive)
									{
									nStatusCycle20_ms = 50;
									nStatusCycle10_s -= 10;
									}
								else
									{
									nStatusCycle20_ms = 300;
									nStatusCycle10_s = 0;
									}

								bool	bDevicesDataReady = true;

								try
									{
									// The loop ends at the first device whose downloaded data is
									// not ready yet.
									for (int i = 0, n = oActiveMultiSequenz.SingleSequenzList.Count; i < n && bDevicesDataReady != false; i++)
										{
										SingleSequenz	oActiveSequenz = oActiveMultiSequenz.SingleSequenzList[i];

										if (oActiveSequenz.Device != null)
											{
											if (oActiveSequenz.Device.IsRecordDownloadData_Ready() == false)
												bDevicesDataReady = false;
											}
										}
									}
								catch (Exception e)
									{
									Trace.WriteLine("$$$ RecordControl_WorkerThread WaitDataStatus 1 - Exception - " + e.ToString());
									}

								// Archiving starts only after every device with a device object
								// reports its download data ready.
								if (bDevicesDataReady)
									{
									m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.ArchivateRecord;
									nRequestStateTimeout_ms = 0;
									}
								else
									{
									nRequestStateTimeout_ms += nStatusCycle20_ms;
									}
								break;

							// archivate downloaded data
							case eRecordControl_RecordStatus.ArchivateRecord:
								// Archiving polls at 30 ms when monitored, otherwise at 200 ms, a
								// little faster than the 300 ms of the other waiting states.
								if (bMonitorActive)
									{
									nStatusCycle20_ms = 30;
									nStatusCycle10_s -= 10;
									}
								else
									{
									nStatusCycle20_ms = 200;
									nStatusCycle10_s = 0;
									}

								// The state is advanced before the archive thread starts, so this
								// state starts only one archive thread per pass.
								m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Wait_RecordArchivated;

								// Archiving runs on its own thread so that this loop keeps
								// polling, raising display events and applying change requests
								// meanwhile.
								Thread	oArchivateThread = new Thread(new ThreadStart(this.RecordControl_ArchivateActiveMultiSequence_Worker));
								oArchivateThread.Name = "RecordControl_ArchivateActiveMultiSequence_Worker";
								oArchivateThread.Priority = ThreadPriority.Normal;

								oArchivateThread.Start();

								// This pause comes on top of the regular cycle sleep, before the
								// next cycle reads the in-progress flag.
								Thread.Sleep(50);

								break;

							// waiting to finish archiving
							case eRecordControl_RecordStatus.Wait_RecordArchivated:
								if (bMonitorActive)
									{
									nStatusCycle20_ms = 30;
									nStatusCycle10_s -= 10;
									}
								else
									{
									nStatusCycle20_ms = 200;
									nStatusCycle10_s = 0;
									}

								lock (m_oRecordControl_ThreadLock)
									{
									// This break leaves the switch case from inside the lock. The
									// state stays Wait_RecordArchivated and the flag is checked
									// again next cycle.
									if (m_bRecordControl_ArchivationInProgress == true)
										break;
									}

								// Archiving is done: both status and mode return to Inactive, so
								// any further cycle must come from the monitoring mode or a change
								// request.
								m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Inactive;
								m_eRecordControl_DoRecordMode = eDevice_RecordMode.Inactive;
								break;

							// do idlic state
							case eRecordControl_RecordStatus.Inactive:
								// With monitoring off, this is the idle state: nothing is done and
								// the loop polls every 600 ms.
								if (m_eRecordControl_DoMonitoringMode == eDevice_RecordMode.Inactive)
									{
									m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Inactive;
									m_eRecordControl_DoRecordMode = eDevice_RecordMode.Inactive;
									nStatusCycle20_ms = 600;
									nStatusCycle10_s = 0;
									break;
									}

								// Monitoring mode becomes the record mode for the next cycle, so
								// monitoring repeats recordings without outside requests.
								m_eRecordControl_DoRecordMode = m_eRecordControl_DoMonitoringMode;
								// A new cycle starts only while the network is online. Otherwise
								// the mode is kept and the check repeats every 200 ms.
								if (NetworkState == eDeviceManager_NetworkState.Online)
									{
									m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.InitializeRecord;
									nStatusCycle20_ms	= 30;
									nStatusCycle10_s -= 10;
									break;
									}

								nStatusCycle20_ms = 200;
								nStatusCycle10_s = 0;
								break;

							// error during are delete recording
							case eRecordControl_RecordStatus.AbortRecord:
								try
									{
									// A successful abort returns to Wait_RecordStopped, so an
									// aborted recording still goes through the stop, data status
									// and archive steps.
									if (oActiveMultiSequenz.AbortRecord() == false)
										{
										m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Error_AbortRecord;
										// A failed abort also calls
										// CheckNetworkCommunicationError, as do the final error
										// states.
										CheckNetworkCommunicationError();
										}
									else
										{
										m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Wait_RecordStopped;
										}
									}
								catch (Exception e)
									{
									Trace.WriteLine("$$$ RecordControl_WorkerThread AbortRecord - Exception - " + e.ToString());
									m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Error_AbortRecord;
									}
								// Cleared here so that a later InitializeRecord is not held back
								// waiting for an archive.
								lock (m_oRecordControl_ThreadLock)
									m_bRecordControl_ArchivationInProgress = false;

								nStatusCycle20_ms = 300;
								nStatusCycle10_s = 0;
								break;

							// status to display error during initialize recording
							case eRecordControl_RecordStatus.Error_InitializeRecord:
								nStatusCycle20_ms = 300;
								nStatusCycle10_s = 0;
								// Dialogs are shown only when monitoring is off. MessageBox.Show
								// is modal, so this thread is blocked until the user closes the
								// dialog.
								if (m_eRecordControl_DoMonitoringMode == eDevice_RecordMode.Inactive)
									{
									MessageBox.Show(((ITranslation_Provider)PlugInModule).Translate("Record_ManagerCtrl.Error_InitializeRecord", "Initialisierung der Geräte ist fehlgeschlagen\r\nAufnahme wird abgebrochen"), ((ITranslation_Provider)PlugInModule).Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
									}
								// An initialization error does not end the cycle directly. It goes
								// through AbortRecord so that devices are told to abort.
								m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.AbortRecord;
								break;

							// status to display error during starting recording
							case eRecordControl_RecordStatus.Error_StartRecord:
								nStatusCycle20_ms = 300;
								nStatusCycle10_s = 0;
								if (m_eRecordControl_DoMonitoringMode == eDevice_RecordMode.Inactive)
									{
									MessageBox.Show(((ITranslation_Provider)PlugInModule).Translate("Record_ManagerCtrl.Error_StartRecord", "Start der Aufnahme in den Geräten ist fehlgeschlagen\r\nAufnahme wird abgebrochen"), ((ITranslation_Provider)PlugInModule).Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
									}
								// Same route as for an initialization error: devices are aborted
								// before the cycle ends.
								m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.AbortRecord;
								break;

							// status to display error during are delete recording
							case eRecordControl_RecordStatus.Error_AbortRecord:
								nStatusCycle20_ms = 300;
								nStatusCycle10_s = 0;
								if (m_eRecordControl_DoMonitoringMode == eDevice_RecordMode.Inactive)
									{
									MessageBox.Show(((ITranslation_Provider)PlugInModule).Translate("Record_ManagerCtrl.Error_AbortRecord", "Abbruch der Aufnahme in den Geräte ist fehlgeschlagen\r\n") + ((ITranslation_Provider)PlugInModule).Translate("DeviceManager.Error_ToDo_Network", "Verbindung prüfen, und gegebenenfalls folgende Schritte ausführen\r\n;- Netzwerk trennen,\r\n- Gerät(e) neu starten\r\n- Netzwerk wieder verbinden"), ((ITranslation_Provider)PlugInModule).Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
									}

								try
									{
									// The devices are asked for their status once more so they can
									// report how they stand after the failed abort. Exceptions are
									// only logged.
									oActiveMultiSequenz.RequestRecordStatus();
									}
								catch (Exception e)
									{
									Trace.WriteLine("$$$ RecordControl_WorkerThread RequestRecordStatus 1 - Exception - " + e.ToString());
									}

								// A failed abort ends the cycle without retrying. Status and mode
								// return to Inactive and the archiving flag is cleared.
								m_eRecordControl_DoRecordStatus	 = eRecordControl_RecordStatus.Inactive;
								m_eRecordControl_DoRecordMode = eDevice_RecordMode.Inactive;
								lock (m_oRecordControl_ThreadLock)
									m_bRecordControl_ArchivationInProgress = false;
								CheckNetworkCommunicationError();
								break;

							// status to display error during request download of recorded data
							case eRecordControl_RecordStatus.Error_DownloadRecord:
								nStatusCycle20_ms = 300;
								nStatusCycle10_s = 0;
								if (m_eRecordControl_DoMonitoringMode == eDevice_RecordMode.Inactive)
									{
									MessageBox.Show(((ITranslation_Provider)PlugInModule).Translate("Record_ManagerCtrl.Error_DownloadRecord", "Herunterladen der Aufnahme von den Geräten ist fehlgeschlagen"), ((ITranslation_Provider)PlugInModule).Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
									}
								try
									{
									// After a failed download, status is requested again. No retry
									// is made: the cycle ends as Inactive.
									oActiveMultiSequenz.RequestRecordStatus();
									}
								catch (Exception e)
									{
									Trace.WriteLine("$$$ RecordControl_WorkerThread RequestRecordStatus 2 - Exception - " + e.ToString());
									}

								m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Inactive;
								m_eRecordControl_DoRecordMode = eDevice_RecordMode.Inactive;
								lock (m_oRecordControl_ThreadLock)
									m_bRecordControl_ArchivationInProgress = false;
								CheckNetworkCommunicationError();
								break;

							// status to display error during archiving recording
							case eRecordControl_RecordStatus.Error_ArchivateRecord:
								nStatusCycle20_ms = 300;
								nStatusCycle10_s = 0;
								if (m_eRecordControl_DoMonitoringMode == eDevice_RecordMode.Inactive)
									{
									MessageBox.Show(((ITranslation_Provider)PlugInModule).Translate("Record_ManagerCtrl.Error_ArchivateRecord", @"Fehler bei 'Aufnahme wird archiviert'"), ((ITranslation_Provider)PlugInModule).Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
									}
								// An archiving error only resets the state. It makes no device
								// call and does not request status.
								m_eRecordControl_DoRecordStatus = eRecordControl_RecordStatus.Inactive;
								m_eRecordControl_DoRecordMode = eDevice_RecordMode.Inactive;
								lock (m_oRecordControl_ThreadLock)
									m_bRecordControl_ArchivationInProgress = false;
								CheckNetworkCommunicationError();
								break;
								}
							}

						// The stop flag is read again so that a stop requested during this cycle
						// skips the status request, the display event and the sleep.
						lock (m_oRecordControl_ThreadLock)
							bThreadStop = m_bRecordControl_ThreadStop;

						if (bThreadStop == false)
							{
							// A state that has waited more than 5 seconds in total asks the
							// devices for their status again. The waiting time is reset and keeps
							// growing while the state still waits.
							if (nRequestStateTimeout_ms > 5000)
								{
								nRequestStateTimeout_ms = 0;
								Trace.WriteLine("RecordControl: ActiveRequestRecordStatus in state " + m_eRecordControl_DoRecordStatus.ToString());
								try
									{
									oActiveMultiSequenz.RequestRecordStatus();
									}
								catch (Exception e)
									{
									Trace.WriteLine("$$$ RecordControl_WorkerThread RequestRecordStatus 3 - Exception - " + e.ToString());
									}
								}

							// Example: monitored Wait_RecordInitialized takes 100 down by 10 per
							// cycle, so every tenth cycle raises the event and that cycle sleeps
							// 150 ms instead of 50.
							if (nStatusCycle10_s <= 0)
								{
								nStatusCycle10_s = 100;

								RecordControlDisplayUpdate_Raise(this, new RecordControlStatusEventArgs(m_eRecordControl_DoRecordMode, m_eRecordControl_DoMonitoringMode, m_eRecordControl_DoRecordStatus, false));

								// The extra 100 ms is added after the waiting time was summed in
								// the state, so it lengthens the sleep but not the 5000 ms count.
								nStatusCycle20_ms += 100;
								}

							if (bThreadStop == false)
								if (nStatusCycle20_ms > 0)
									Thread.Sleep(nStatusCycle20_ms);
							}

						// Change requests are applied after the state's own actions, so a
						// requested status overrides the transition this cycle just made.
						lock (m_oRecordControl_ThreadLock)
							{
							bThreadStop = m_bRecordControl_ThreadStop;

							if (bThreadStop == false)
								{
								// A request is applied only when it differs from the current
								// value, and each request flag is cleared either way.
								if (m_bRecordControl_DoRecordMode_ChangeRequest 
									&& m_eRecordControl_DoRecordMode != m_eRecordControl_DoRecordMode_ChangeRequest)
									{
									Trace.WriteLine("%%% RecordControl_WorkerThread: Mode change from: " + m_eRecordControl_DoRecordMode.ToString() 
										+ " to " + m_eRecordControl_DoRecordMode_ChangeRequest.ToString());
									m_eRecordControl_DoRecordMode	= m_eRecordControl_DoRecordMode_ChangeRequest;
									}
								m_bRecordControl_DoRecordMode_ChangeRequest = false;

								// A monitoring mode change takes effect in the next cycle, both in
								// the fast-polling test and in the Inactive state.
								if (m_bRecordControl_DoMonitoringMode_ChangeRequest 
									&& m_eRecordControl_DoMonitoringMode != m_eRecordControl_DoMonitoringMode_ChangeRequest)
									{
									Trace.WriteLine("%%% RecordControl_WorkerThread: Monitor change from: " + m_eRecordControl_DoMonitoringMode.ToString() 
										+ " to " + m_eRecordControl_DoMonitoringMode_ChangeRequest.ToString());
									m_eRecordControl_DoMonitoringMode = m_eRecordControl_DoMonitoringMode_ChangeRequest;
									}
								m_bRecordControl_DoMonitoringMode_ChangeRequest = false;

								// Setting a status from outside moves the machine into any state
								// directly, for example AbortRecord, without any check of the
								// current state.
								if (m_bRecordControl_DoRecordStatus_ChangeRequest
									&& m_eRecordControl_DoRecordStatus != m_eRecordControl_DoRecordStatus_ChangeRequest)
									{
									Trace.WriteLine("%%% RecordControl_WorkerThread: Set Record Status from: " + m_eRecordControl_DoRecordStatus.ToString()
										+ " to " + m_eRecordControl_DoRecordStatus_ChangeRequest.ToString());
									m_eRecordControl_DoRecordStatus = m_eRecordControl_DoRecordStatus_ChangeRequest;
									}
								m_bRecordControl_DoRecordStatus_ChangeRequest = false;
								}
							}
						}
					catch	(ThreadInterruptedException e)
						{
						// An interrupt, for example during Thread.Sleep, ends only the current
						// cycle. The stop flag is read again so the loop can exit when a stop was
						// requested with it.
						Trace.WriteLine("$$$ RecordControl_WorkerThread ThreadInterruptedException - Exception - " + e.Message);
						lock (m_oRecordControl_ThreadLock)
							bThreadStop = m_bRecordControl_ThreadStop;
						}
					catch (Exception e)
						{
						// Any other exception is logged and the loop goes on with the next cycle,
						// in the state it had reached.
						Trace.WriteLine("$$$ RecordControl_WorkerThread General - Exception - " + e.Message);
						}
					}
				}
			catch (ThreadAbortException	e)
				{
				// ResetAbort stops the runtime from rethrowing the abort at the end of this
				// handler, so the finally block runs and the method returns normally.
				Thread.ResetAbort();
				Trace.WriteLine("$$$ " + (string)e.ExceptionState);
				}
			catch (ThreadInterruptedException	exc)
				{
				Trace.WriteLine("$$$ " + exc.Message);
				}
			catch (Exception e)
				{
				Trace.WriteLine ("$$$ RecordControl_WorkerThread" + e.Message);
				}
			finally
				{
				// Signalled on every exit path, so a thread waiting for this worker to end is
				// released.
				m_oRecordControl_AutoEventThreadFinished.Set();
				// Clearing the reference marks that no record control thread is running any more.
				m_oRecordControl_WorkerThread = null;
				}
			}
		}
	}
