/*
 * Holds the settings for searching for devices on the network: an address, a port, a TTL and a
 * search time, plus an application tag. The parameterless constructor fills in defaults. The
 * serialization constructor and GetObjectData pass through Deserialize and Serialize, which read
 * and write the four settings under fixed key names. The Tag is neither serialized nor cloned. The
 * TTL and time setters clamp their input, but the constructor and Deserialize assign the fields
 * directly, so stored values are not clamped until they pass through a setter.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// Holds the settings for the network discovery of devices.
	/// </summary>
	[Serializable]
	public class Device_NetworkDiscoveryProperties : System.Runtime.Serialization.ISerializable, ICloneable
	{
		#region flags and objects declaration
		private string	m_strDeviceNetwork_Search_Address = "";
		private int		m_iDeviceNetwork_Search_Port;
		private int		m_iDeviceNetwork_Search_TTL;
		private int		m_iDeviceNetwork_Search_Time;
		private object	m_oTag;
		#endregion


		#region E Device_NetworkDiscoveryProperties	Constructor
		/// <summary>
		/// Constructor
		/// </summary>
		public Device_NetworkDiscoveryProperties()
		{
			// Deserialize repeats these defaults as fallbacks, so a missing stored value ends up
			// the same as in a fresh object only while both places match.
			m_strDeviceNetwork_Search_Address = "239.255.2.3";
			m_iDeviceNetwork_Search_Port = 10002;
			m_iDeviceNetwork_Search_TTL = 32;
			m_iDeviceNetwork_Search_Time = 2000;
			m_oTag = null;

		}//Constructor()
		#endregion

		#region E Device_NetworkDiscoveryProperties	SERIALIZATION
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="oSerInfo"></param>
		/// <param name="oStrmContext"></param>
		protected Device_NetworkDiscoveryProperties(System.Runtime.Serialization.SerializationInfo oSerInfo, System.Runtime.Serialization.StreamingContext oStrmContext)
		{
			// The result of Deserialize is not checked here, so a stream that lacks some keys
			// still builds an object, with defaults for the missing settings.
			Deserialize(oSerInfo, oStrmContext);

		}//Device_NetworkDiscoveryProperties(1)


		/// <summary>
		/// Serialisiert die Objektdaten
		/// </summary>
		/// <param name="oSerInfo"></param>
		/// <param name="oStrmContext"></param>
		public virtual void GetObjectData(System.Runtime.Serialization.SerializationInfo oSerInfo, System.Runtime.Serialization.StreamingContext oStrmContext)
		{
			Serialize(oSerInfo, oStrmContext);

		}//GetObjectData(2)


		/// <summary>
		/// Deserialisiert das Objekt
		/// </summary>
		/// <param name="oSerInfo"></param>
		/// <param name="oStrmContext"></param>
		/// <returns>false = inkonsistente Deserialisierung</returns>
		protected bool Deserialize(
			System.Runtime.Serialization.SerializationInfo oSerInfo, 
			System.Runtime.Serialization.StreamingContext oStrmContext)
		{
			bool		bReturn = true;


			// Each setting is read in its own try block, so one missing key does not stop the
			// others from loading. A missing key falls back to the constructor default and turns
			// the result to false.
			try
			{
				m_strDeviceNetwork_Search_Address = oSerInfo.GetString("DeviceNetwork_Search_Address");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				Trace.WriteLine(ex.ToString());
                m_strDeviceNetwork_Search_Address = "239.255.2.3";
                bReturn = false;
			}
			try
			{
				m_iDeviceNetwork_Search_Port = oSerInfo.GetInt32("DeviceNetwork_Search_Port");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				Trace.WriteLine(ex.ToString());
                m_iDeviceNetwork_Search_Port = 10002;
                bReturn = false;
			}
			try
			{
				m_iDeviceNetwork_Search_TTL = oSerInfo.GetInt32("DeviceNetwork_Search_TTL");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				Trace.WriteLine(ex.ToString());
                m_iDeviceNetwork_Search_TTL = 32;
                bReturn = false;
			}
			try
			{
				m_iDeviceNetwork_Search_Time = oSerInfo.GetInt32("DeviceNetwork_Search_Time");
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				Trace.WriteLine(ex.ToString());
                m_iDeviceNetwork_Search_Time = 2000;
                bReturn = false;
			}

			// True only when all four keys were found. For example, a stream without the TTL key
			// still loads the address, port and time, gets a TTL of 32 and returns false.
			return bReturn;
		}//Deserialize()


		/// <summary>
		/// Serialisiert das gesamte Objekt
		/// </summary>
		/// <param name="oSerInfo"></param>
		/// <param name="oStrmContext"></param>
		protected void Serialize(System.Runtime.Serialization.SerializationInfo oSerInfo, 
			System.Runtime.Serialization.StreamingContext oStrmContext)
		{
			// These key names must stay identical to the ones Deserialize reads, or the settings
			// will come back as defaults. Tag is not written.
			oSerInfo.AddValue("DeviceNetwork_Search_Address",	m_strDeviceNetwork_Search_Address);
			oSerInfo.AddValue("DeviceNetwork_Search_Port",		m_iDeviceNetwork_Search_Port);
			oSerInfo.AddValue("DeviceNetwork_Search_TTL",		m_iDeviceNetwork_Search_TTL);
			oSerInfo.AddValue("DeviceNetwork_Search_Time",		m_iDeviceNetwork_Search_Time);

		}//Serialize()
		#endregion

		#region PROPERTIES
		/// <summary>
		/// gets/sets Devicenetwork discovery address
		/// </summary>
		public string DeviceNetwork_Search_Address 
		{
			get 
			{
				return m_strDeviceNetwork_Search_Address;
			}
			set 
			{	
				m_strDeviceNetwork_Search_Address = value;
			}
		}

		/// <summary>
		/// gets/sets Devicenetwork discovery port
		/// </summary>
		public int DeviceNetwork_Search_Port 
		{
			get 
			{
				return m_iDeviceNetwork_Search_Port;
			}
			set 
			{	
				m_iDeviceNetwork_Search_Port = value;
			}
		}


		/// <summary>
		/// gets/sets Devicenetwork discovery TTL
		/// </summary>
		public int DeviceNetwork_Search_TTL
		{
			get 
			{
				return m_iDeviceNetwork_Search_TTL;
			}
			set 
			{	
				// Out-of-range values are clamped rather than rejected: 0 becomes 1 and 300
				// becomes 255.
				if (value<1) value = 1;
				if (value>255) value = 255;
				m_iDeviceNetwork_Search_TTL = value;
			}
		}

		/// <summary>
		/// gets/sets Devicenetwork discovery time
		/// </summary>
		public int DeviceNetwork_Search_Time 
		{
			get 
			{
				return m_iDeviceNetwork_Search_Time;
			}
			set 
			{	
				// Clamped to 500..60000: 100 becomes 500 and 90000 becomes 60000, while the
				// default 2000 passes unchanged.
				if (value<500) value = 500;
				if (value>60000) value = 60000;
				m_iDeviceNetwork_Search_Time = value;
			}
		}

		/// <summary>
		/// gets/sets a object relevand to application
		/// </summary>
		public object Tag
		{
			get
			{
				return m_oTag;
			}
			set 
			{	
				m_oTag = value;
			}
		}


		#endregion

		#region E Clone
		/// <summary>
		/// returns a copy of these discovery settings (without tag)
		/// </summary>
		/// <returns>copy of the settings</returns>
		public object Clone()
		{
			// The copy starts from the defaults, and each setting is then copied through its
			// property setter, so TTL and time are clamped in the copy. For example, a
			// deserialized TTL of 0 becomes 1. Tag stays null.
			Device_NetworkDiscoveryProperties oOut = new Device_NetworkDiscoveryProperties();
			oOut.DeviceNetwork_Search_Address	= DeviceNetwork_Search_Address;
			oOut.DeviceNetwork_Search_Port		= DeviceNetwork_Search_Port;
			oOut.DeviceNetwork_Search_Time		= DeviceNetwork_Search_Time;
			oOut.DeviceNetwork_Search_TTL		= DeviceNetwork_Search_TTL;
			return oOut;

		}//Clone()
		#endregion
	}//class Device_NetworkDiscoveryProperties
}
