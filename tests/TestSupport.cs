using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using SBOX_M.Host;
using SboxDevice;
using Xunit;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Tests
{
	/// <summary>Helpers more than one test class uses.</summary>
	internal static class TestSupport
	{
		/// <summary>One frame record of the layout at the top of V0102's Device_SequenzDataList; IO entries 0x2601, 0x2602, … (digital).</summary>
		internal static byte[] Frame(long lCounter, DateTime oTime, TimeSpan oDuration, TimeSpan oToTrigger, int iWidth, int iHeight, int iQuality, byte[] baImage, params long[] laIOValues)
		{
			MemoryStream oStream = new MemoryStream();
			BinaryWriter oWriter = new BinaryWriter(oStream);
			oWriter.Write((uint)(56 + 12 * laIOValues.Length + baImage.Length));
			oWriter.Write(lCounter);
			oWriter.Write(oTime.Ticks);
			oWriter.Write(oDuration.Ticks);
			oWriter.Write(oToTrigger.Ticks);
			oWriter.Write(0u);
			oWriter.Write((uint)(iWidth | (iHeight << 16)));
			oWriter.Write(iQuality);
			oWriter.Write((uint)laIOValues.Length);
			for (int i = 0; i < laIOValues.Length; i++)
			{
				oWriter.Write((ushort)(0x2601 + i));
				oWriter.Write((byte)0);
				oWriter.Write((byte)0);
				oWriter.Write(laIOValues[i]);
			}
			oWriter.Write((uint)baImage.Length);
			oWriter.Write(baImage);
			return oStream.ToArray();
		}

		/// <summary>A whole telegram: 26-byte header (8-char name, u16 0, format 1, version 0, header 0, 6 zero bytes, u32 payload length + 4), payload, 4-byte checksum 0.</summary>
		internal static byte[] Telegram(string strName, byte[] baPayload)
		{
			MemoryStream oStream = new MemoryStream();
			BinaryWriter oWriter = new BinaryWriter(oStream);
			oWriter.Write(Encoding.ASCII.GetBytes(strName.PadRight(8, '_')));
			oWriter.Write((ushort)0); oWriter.Write((ushort)1); oWriter.Write((ushort)0); oWriter.Write((ushort)0);
			oWriter.Write(new byte[6]);
			oWriter.Write((uint)(baPayload.Length + 4));
			oWriter.Write(baPayload);
			oWriter.Write(0u);
			return oStream.ToArray();
		}

		/// <summary>As SingleSequenz.InitializeDevicePlugIn: Assembly.Load and the type implementing IDevice_PlugInManager.</summary>
		internal static IDevice_PlugInManager LoadPlugInManager(string strVersion)
		{
			Assembly oAssembly = Assembly.Load("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC." + strVersion);
			Type oType = oAssembly.GetTypes().First(t => typeof(IDevice_PlugInManager).IsAssignableFrom(t) && !t.IsAbstract);
			return (IDevice_PlugInManager)Activator.CreateInstance(oType);
		}

		internal static string NewFolder(string strName)
		{
			string strFolder = Path.Combine(Path.GetTempPath(), "sboxm_" + strName + "_" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(strFolder);
			return strFolder + Path.DirectorySeparatorChar;
		}

		internal static SboxDeviceStandIn StartDevice(string strAddress, string strName = "Cam A", int iAutoTriggerMs = -1)
		{
			SboxDeviceStandIn oDevice = new SboxDeviceStandIn(new SboxDeviceOptions { Address = IPAddress.Parse(strAddress), DataPort = 0, MessagePort = 0, DiscoveryPort = 0, ShellPort = 0, DeviceName = strName, Password = "geheim", AutoTriggerMs = iAutoTriggerMs });
			oDevice.Start();
			return oDevice;
		}

		internal static Device_NetworkProperties ByHand(SboxDeviceStandIn oDevice)
		{
			// as Device_NetworkProperty_Dlg fills it
			Device_NetworkProperties oProps = new Device_NetworkProperties();
			oProps.DeviceNetwork_Address = oDevice.Options.Address.ToString();
			oProps.DeviceNetwork_DataPort = oDevice.DataPort;
			oProps.DeviceNetwork_MessagePort = oDevice.MessagePort;
			return oProps;
		}

		/// <summary>The device added by hand with its password "geheim"; AddDevice's result.</summary>
		internal static bool AddByHand(DeviceManager oNetwork, SboxDeviceStandIn oDevice)
		{
			Device_NetworkProperties oProps = ByHand(oDevice);
			oNetwork.EnterEncodeDevicePassword("geheim", oProps, true);
			return oNetwork.AddDevice(oProps, true);
		}

		/// <summary>The host program started on a project folder: its window shown, the module opened.</summary>
		internal static HostForm StartHost(string strProject, string strFamily, string strNetwork)
		{
			HostForm oHost = new HostForm(strProject, strFamily, strNetwork);
			oHost.Show();
			Application.DoEvents();
			Assert.True(oHost.Module != null && oHost.OpenError == null, "open failed: " + oHost.OpenError);
			return oHost;
		}

		/// <summary>Runs the action; every modal box but a progress window is answered with eAnswer
		/// (or by dgtAnswer); returns their captions.</summary>
		internal static List<string> Answering(Action oAction, DialogResult eAnswer = DialogResult.OK, Action<Form> dgtAnswer = null)
		{
			List<string> oCaptions = new List<string>();
			using (System.Windows.Forms.Timer oTimer = new System.Windows.Forms.Timer { Interval = 50 })
			{
				oTimer.Tick += delegate
				{
					foreach (Form oForm in Application.OpenForms.Cast<Form>().ToList())
						if (oForm.Modal && !(oForm is ProgressWindow) && oForm.DialogResult == DialogResult.None)
						{
							oCaptions.Add(oForm.Text);
							if (dgtAnswer != null) dgtAnswer(oForm); else oForm.DialogResult = eAnswer;
						}
				};
				oTimer.Start();
				oAction();
				oTimer.Stop();
			}
			return oCaptions;
		}

		/// <summary>Answers a file dialog's form with the path, as its OK button leaves it.</summary>
		internal static void ChooseFile(Form oForm, string strPath)
		{
			FileDialog oDialog = Field<FileDialog>(oForm, "owner");
			typeof(FileDialog).GetField("fileNames", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(oDialog, new string[] { strPath });
			typeof(FileDialog).GetField("disable_form_closed_event", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(oDialog, true);	// else closing counts as cancel
			oForm.DialogResult = DialogResult.OK;
		}

		// a field of the object, searched up its base types (a private one of a base type too)
		internal static T Field<T>(object oObject, string strName)
		{
			for (Type t = oObject.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo oField = t.GetField(strName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
				if (oField != null) return (T)oField.GetValue(oObject);
			}
			throw new MissingFieldException(oObject.GetType().Name, strName);
		}

		/// <summary>On a device plug-in's network settings dialog: a static address with mask 255.255.255.0 and gateway 127.0.0.1, then OK.</summary>
		internal static void EnterStaticAddress(Form oDlg, string strAddress)
		{
			oDlg.Show();
			Field<RadioButton>(oDlg, "m_oRaBNetworkAddress_Static").Checked = true;
			Field<TextBox>(oDlg, "m_oTbDeviceNetwork_IPAddress").Text = strAddress;
			Field<TextBox>(oDlg, "m_oTbDeviceNetwork_SubnetMask").Text = "255.255.255.0";
			Field<TextBox>(oDlg, "m_oTbDeviceNetwork_Gateway").Text = "127.0.0.1";
			Field<Button>(oDlg, "m_oBtnOKClose").PerformClick();
			Assert.Equal(DialogResult.OK, oDlg.DialogResult);
		}

		internal static Control FindControl(Control oRoot, Func<Control, bool> oMatch)
		{
			if (oMatch(oRoot)) return oRoot;
			foreach (Control oChild in oRoot.Controls)
			{
				Control oFound = FindControl(oChild, oMatch);
				if (oFound != null) return oFound;
			}
			return null;
		}

		/// <summary>A click on a button of the control's toolbar.</summary>
		internal static void ClickToolBar(Control oOwner, string strButton)
		{
			ToolBarButton oButton = Field<ToolBarButton>(oOwner, strButton);
			oOwner.GetType().GetMethod("m_oToolBar_ButtonClick", BindingFlags.Instance | BindingFlags.NonPublic)
				.Invoke(oOwner, new object[] { oOwner, new ToolBarButtonClickEventArgs(oButton) });
		}

		/// <summary>A minimal SMTP server on 127.0.0.1 that keeps the DATA of each message it is sent.</summary>
		internal sealed class SmtpSink : IDisposable
		{
			private readonly TcpListener m_oListener = new TcpListener(IPAddress.Loopback, 0);
			private readonly List<string> m_oMails = new List<string>();

			public SmtpSink()
			{
				m_oListener.Start();
				new Thread(Serve) { IsBackground = true }.Start();
			}

			public int Port { get { return ((IPEndPoint)m_oListener.LocalEndpoint).Port; } }
			public List<string> Mails { get { lock (m_oMails) return m_oMails.ToList(); } }

			private void Serve()
			{
				try
				{
					while (true)
						using (TcpClient oClient = m_oListener.AcceptTcpClient())
						{
							oClient.ReceiveTimeout = 10000;
							NetworkStream oStream = oClient.GetStream();
							StreamReader oReader = new StreamReader(oStream, Encoding.ASCII);
							StreamWriter oWriter = new StreamWriter(oStream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
							oWriter.WriteLine("220 localhost");
							StringBuilder oData = null;
							string strLine;
							while ((strLine = oReader.ReadLine()) != null)
							{
								if (oData != null)
								{
									if (strLine != ".") { oData.AppendLine(strLine); continue; }
									lock (m_oMails) m_oMails.Add(oData.ToString());
									oData = null;
									oWriter.WriteLine("250 OK");
								}
								else if (strLine.StartsWith("DATA", StringComparison.OrdinalIgnoreCase))
								{
									oData = new StringBuilder();
									oWriter.WriteLine("354 end with .");
								}
								else if (strLine.StartsWith("QUIT", StringComparison.OrdinalIgnoreCase))
								{
									oWriter.WriteLine("221 bye");
									break;
								}
								else
									oWriter.WriteLine("250 OK");
							}
						}
				}
				catch (Exception)
				{
					// listener stopped
				}
			}

			public void Dispose()
			{
				m_oListener.Stop();
			}
		}
	}
}
