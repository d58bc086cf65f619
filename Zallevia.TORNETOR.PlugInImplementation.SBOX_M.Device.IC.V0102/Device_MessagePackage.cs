using System;
using System.IO;
using System.Runtime.CompilerServices;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102
{
	/// <summary>
	/// Zusammenfassung für DeviceCommunicatorMessagePackage.
	/// </summary>
	public class Device_MessagePackage : Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ICommunicationPackage
	{
    		/// <summary>
    		/// Both command names are "-M" plus the package name and are compared with the first 8
    		/// bytes of a package, so a name shorter or longer than 6 characters never matches.
    		/// </summary>
    		protected string m_strCommandName_Send;
		protected string m_strCommandName_Request;
		protected ushort m_usiVersionSend = 0;
		protected ushort m_usiVersionReceived = 0;
		protected ushort m_usiHeaderDataSend = 0;
		protected ushort m_usiHeaderDataReceived = 0;
		/// <summary>
		/// Six reserved bytes of the package header, overwritten by every successful parse.
		/// </summary>
		protected byte[] m_caEmpty = new byte[6];           // Name "Reserved" passt nicht wegen des Namens caReserved in der Klasse !
		protected byte[] m_caErrorReply = new byte[2];
		protected byte[] m_baData = new byte[0];

		public Device_MessagePackage(string strPackageName, byte[] baMessagePackage)
		{
			m_strCommandName_Request = "-M" + strPackageName;
			m_strCommandName_Send = "-M" + strPackageName;
			m_usiVersionSend = 0;
			m_usiVersionReceived = 0;
			m_usiHeaderDataSend = 0;
			m_usiHeaderDataReceived = 0;
			m_caErrorReply[0] = 0;
			m_caErrorReply[1] = 0;
			// The constructor ignores the parse result; a package that fails to parse keeps the
			// defaults and an empty m_baData.
			this.SetMembers_FromPackageData(baMessagePackage);
		}

		public Device_MessagePackage()
		{
			m_strCommandName_Request = "";
			m_strCommandName_Send = "";
			m_usiVersionSend = 0;
			m_usiVersionReceived = 0;
			m_usiHeaderDataSend = 0;
			m_usiHeaderDataReceived = 0;
			m_caErrorReply[0] = 0;
			m_caErrorReply[1] = 0;
		}

		public virtual byte[] GetSendData()
		{
			return null;
		}

		public virtual byte[] GetRequestData()
		{
			return null;
		}

        protected virtual bool SetMembers_FromPackageData(byte[] baPackageData)
		{
			// check size of Package
			if (baPackageData == null)
				return(false);

			// 22 bytes is the fixed header: 8 bytes of name, 4 × 2 bytes of ushorts and 6 reserved
			// bytes. The uint32 size after them needs 26 bytes, so that is the minimum checked
			// here.
			if (baPackageData.Length < 26)
				return(false);

			// attach to buffer and start reding from there
			MemoryStream oMStream = null;
			BinaryReader oBinRead = null;

			oMStream = new MemoryStream(baPackageData, 0, baPackageData.Length);
			oBinRead = new BinaryReader(oMStream);

			// read out Package Data into act members
            // read Command-Name

			string strTmpPackageName = string.Empty;
			for (int i=0; i<8; i++)
			{
				// Each byte is read as one char, with no decoding.
				strTmpPackageName += (char)oBinRead.ReadByte();
			}

			if (strTmpPackageName != m_strCommandName_Request)
				return(false);
			

			// The head and tail words are read only to step past them; their values are discarded.
			uint uiTmpHead = 0;
			uint uiTmpTail = 1;
			
			uiTmpHead = oBinRead.ReadUInt16();
			uiTmpTail = oBinRead.ReadUInt16();

            // now read Package-Version
			m_usiVersionReceived = oBinRead.ReadUInt16();

            // and DataHeaderPackage
			m_usiHeaderDataReceived = oBinRead.ReadUInt16();

            // lets read the Reservation
			m_caEmpty  = new byte[6];
			for (int i=0; i<6; i++)
				m_caEmpty[i] = oBinRead.ReadByte();

			// now read Package-Size
			uint uiPackageSize = oBinRead.ReadUInt32();

			// now read Data
			if (uiPackageSize > 4)
			{
				// ReadBytes returns fewer bytes than asked if the buffer ends early, so m_baData
				// can be shorter than the declared size.
				if (uiPackageSize < Int32.MaxValue )
					m_baData = oBinRead.ReadBytes((Int32)uiPackageSize - 4);
				else
					throw new DeviceCommunicationException(null, "Fehler in bSetMembers_FromPackageData, Paketgröße überschritten", null);
			}

			// Abräumen
			oBinRead.Close();
			// This cleanup is skipped when a read throws or on the early return after a name
			// mismatch.
			oMStream.Close();

			return(true);
		}

		// Versenden von validem Paket mit Empfangsinterpretation auf aufrufenden Thread
		public virtual bool SendPackage(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Communicator itfDevice_Communicator)
		{
			return(false);
		}

		// das Versenden eines validen Pakets erfolgt parallel zum aufrufenden Thread
		public virtual bool SendPackageAsync(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Communicator itfDevice_Communicator)
		{
			return(false);
		}

		// Implementation von ICommunicationPackage
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.SendPackageAsync_ReadyEventHandler  m_oSendDataAsync_ReadyEventHandler;
		
		public event Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.SendPackageAsync_ReadyEventHandler SendPackageAsync_Ready
		{
			// Synchronized add and remove lock the instance, so subscribers can change from any
			// thread while the worker raises the event.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { m_oSendDataAsync_ReadyEventHandler += value;  }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { m_oSendDataAsync_ReadyEventHandler -= value; }
		}
	
		public virtual void SendPackageAsync_Ready_Raise(object sender, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.SendPackageAsync_Ready_EventArgs e)
		{
			// The raise method reads the delegate field without that lock, so a handler removed
			// concurrently may still be called once.
			if (m_oSendDataAsync_ReadyEventHandler != null)
				m_oSendDataAsync_ReadyEventHandler(this, e);
		}

		// das Anfordern von Daten erfolgt in eigenem Thread (es geht explizit nur um den Datentransfer, mehr nicht !!)
		public virtual bool RequestPackage(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Communicator itfDevice_Communicator)
		{
			return(false);
		}

		// das Anfordern von Daten erfolgt parallel zum aufrufenden Thread
		public virtual bool RequestPackageAsync(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Communicator itfDevice_Communicator)
		{
			return(false);

		}	

        	// Implementation von ICommunicationPackage
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.RequestPackageAsync_ReadyEventHandler m_oRequestDataAsync_ReadyEventHandler;

		public event Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.RequestPackageAsync_ReadyEventHandler RequestPackageAsync_Ready
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { m_oRequestDataAsync_ReadyEventHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { m_oRequestDataAsync_ReadyEventHandler -= value; }
		}


		public virtual void RequestPackageAsync_Ready_Raise(object sender, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.RequestPackageAsync_Ready_EventArgs e)
		{
			if (m_oRequestDataAsync_ReadyEventHandler != null)
				m_oRequestDataAsync_ReadyEventHandler(this, e);
		}	


		// Properties des Packageinterface
		public virtual string CommandName_Send
		{
			get
			{ 
				return (m_strCommandName_Send);
			}
			set
			{
				m_strCommandName_Send = value;
			}
		}



		public virtual string CommandName_Request
		{
			get
			{ 
				return (m_strCommandName_Request);
			}
			set
			{
				m_strCommandName_Request = value;
			}
		}

		public virtual ushort Version_Send
		{
			get
			{ 
				return (m_usiVersionSend);
			}
			set
			{
				m_usiVersionSend = value;
			}
		}

		public virtual ushort Version_Received
		{
			get
			{ 
				return (m_usiVersionReceived);
			}
		}


		public virtual ushort HeaderData_Send
		{
			get
			{ 
				return (m_usiHeaderDataSend);
			}

			set
			{
				m_usiHeaderDataSend = value;
			}
		}

		public virtual ushort HeaderData_Received
		{
			get
			{ 
				return (m_usiHeaderDataReceived);
			}
		}

		public virtual byte[] ErrorReply
		{
			get
			{
				return (m_caErrorReply);
			}
			
			set
			{
				m_caErrorReply = value;
			}
		}

		public virtual byte[] Data
		{
			get
			{
				return (m_baData);
			}

			set
			{
				m_baData = value;
			}
		}
	}
}
