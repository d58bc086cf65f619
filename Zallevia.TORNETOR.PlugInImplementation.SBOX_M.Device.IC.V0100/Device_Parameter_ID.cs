using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100
{
	/// <summary>
	/// Represents a unique Id for a device parameter
	/// </summary>
	public class Device_Parameter_ID : IDevice_Parameter_ID, System.IComparable 	{

		/// <summary>
		/// Stores the value of the ID property
		/// </summary>
		private ushort	m_usiID;
		/// <summary>
		/// Stores the value of the Index property
		/// </summary>
		private byte	m_bSubIndex;

		/// <summary>
		/// Stores the data of the name property
		/// </summary>
		private string	m_strName = "";

		#region Konstruktoren

		public Device_Parameter_ID()
		{
			m_usiID			= 0;
			m_bSubIndex	= 0;
		}

		public Device_Parameter_ID(ushort usiID)
		{
			m_usiID = usiID;
			m_bSubIndex		= 0;
		}

		public Device_Parameter_ID(ushort usiID, byte bSubIndex)
		{
			m_usiID = usiID;
			m_bSubIndex		= bSubIndex;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the ID of the Object Dictionary entry.
		/// </summary>
		public ushort ID
		{
			set
			{
				m_usiID = value;
			} // End of set ID
			get
			{
				return m_usiID;
			} // End of get ID
		} // End of ID

		/// <summary>
		/// Gets or sets the sub index of the prameter.
		/// </summary>
		public byte SubIndex
		{
			set
			{
				m_bSubIndex = value;
			} // End of set SubIndex
			get
			{
				return m_bSubIndex;
			} // End of get SubIndex
		} // End of SubIndex

		/// <summary>
		/// Gets or sets the name of the parameter
		/// </summary>
		public string Name
		{
			set
			{
				m_strName = value;
			} // End of set Name
			get
			{
				return m_strName;
			} // End of get Name
		} // End of Name

		#endregion

		#region Public Methods

		#region IComparable-Implementation

		/// <summary>
		/// Interface method of IComparable.
		/// </summary>
		/// <param name="obj">Device Parameter to compare with</param>
		/// <returns>0 if both objects are equal, otherwise <0 :- >0</returns>
		/// <exception cref="ArgumentException">if parameter is no device int parameter</exception>
		public int CompareTo(object obj)
		{
			// Any IDevice_Parameter_ID is accepted, so a full Device_Parameter compares to an ID
			// by identifier and sub-index only.
			if(obj is IDevice_Parameter_ID)
			{
				IDevice_Parameter_ID oPara2 = (IDevice_Parameter_ID)obj;

				// The sign is reversed: a larger identifier on this side gives a negative result,
				// so sorting with this comparer puts higher identifiers first. For example, 0x0010
				// against 0x0020 returns 0x10.
				if(m_usiID != oPara2.ID)
					return (oPara2.ID-m_usiID);
				else if(m_bSubIndex != oPara2.SubIndex)
						return (oPara2.SubIndex-m_bSubIndex);
					else 
						return 0;
			}
			else 
				throw new System.ArgumentException("Object has no IDevice_Parameter_ID");
		}

		#endregion

		#region Converting

		/// <summary>
		/// Returns a string representation of the object.
		/// </summary>
		///	<returns>The string representaion of the Object</returns>
		public override string ToString ()
		{
			// The identifier is printed as four hex digits and the sub-index as two, for example
			// 0x1A2B with sub-index 3 gives "1a2b.03". GetHashCode depends on this format.
			return string.Format ("{0:x4}.{1:x2}", m_usiID, m_bSubIndex);
		}

		#endregion

		#region Overloads

		public override bool Equals (object oObject)
		{
			if(oObject is IDevice_Parameter_ID)
			{
				if((m_usiID == ((IDevice_Parameter_ID)oObject).ID) && (m_bSubIndex == ((IDevice_Parameter_ID)oObject).SubIndex))	
					return true;
				else 
					return false;
			}
			else 
				return false;
		}

		/// <summary>
		/// Hash code. The hash code is the hash code of the string representation
		/// </summary>
		/// <returns>HashCode as ToString().GetHashCode()</returns>
		public override int GetHashCode()
		{
			// The hash comes from the same identifier and sub-index text that Equals compares, so
			// objects that are equal get equal hashes.
			return ToString().GetHashCode();
		}

		/// <summary>
		/// == operator
		/// </summary>
		/// <param name="oPara1">first parameter</param>
		/// <param name="itfPara2">second parameter</param>
		/// <returns>true if both parameters are equal. false otherwise</returns>
		public static bool operator ==(Device_Parameter_ID oPara1, IDevice_Parameter_ID itfPara2)
		{
			// A null left operand is equal only to a null right operand.
			if((object)oPara1 == null)
				return (object)itfPara2 == null;
			return oPara1.Equals(itfPara2);
		}

		public static bool operator !=(Device_Parameter_ID oPara1, IDevice_Parameter_ID itfPara2)
		{
			return !(oPara1 == itfPara2);
		}

		public static bool operator ==(IDevice_Parameter_ID itfPara1, Device_Parameter_ID oPara2)
		{
			// The Device_Parameter_ID operand always runs Equals, whichever side it is on.
			return oPara2.Equals(itfPara1);
		}

		public static bool operator !=(IDevice_Parameter_ID itfPara1, Device_Parameter_ID oPara2)
		{
			return !oPara2.Equals(itfPara1);
		}

		#endregion


		#endregion

	} // End of class Device_Parameter_ID
}
