using System;
using System.Diagnostics;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102
{
	public class Device_Parameter_ID : Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter_ID, System.IComparable
	{
		private UInt16 m_usiID;
		private byte m_bSubIndex;
		private string m_strName="";

		public Device_Parameter_ID()
		{
			m_usiID=0;
			m_bSubIndex =0;
		}

		public Device_Parameter_ID( UInt16 usiID)
		{
			m_usiID=usiID;
			m_bSubIndex =0;
		}

		public Device_Parameter_ID( UInt16 usiID, byte bSubIndex)
		{
			m_usiID=usiID;
			m_bSubIndex = bSubIndex;
		}

		public UInt16 ID
		{
			get
			{
				return m_usiID;
			}
			set
			{ 
				m_usiID=value;
			}
		}

		public byte SubIndex
		{
			get
			{
				return m_bSubIndex;
			}
			set
			{
				m_bSubIndex = value;
			}
		}

		public string Name
		{
			get
			{
				return m_strName;
			}
			set
			{
				m_strName = value;
			}
		}

		public int CompareTo(Object obj)
		{
			if (obj is Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter_ID)
			{
				Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter_ID oPara = (Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter_ID)obj;
				// UInt16 and byte operands are promoted to int, so the difference cannot overflow.
				// For example, this 0x0010 against other 0x0020 gives 16, so this sorts after the
				// higher ID.
				if (m_usiID != oPara.ID) return (oPara.ID - m_usiID);
				else if (m_bSubIndex != oPara.SubIndex) return (oPara.SubIndex - m_bSubIndex);
				else return 0;
			}
			else throw new System.ArgumentException("Object has no IDevice_Parameter_ID");
		}

		public override string ToString()
		{
			return String.Format("{0:x4}.{1:x2}", m_usiID, m_bSubIndex);
		}

		/// <summary>
		/// Checks if the parameters are the same (easier than using CompareTo and "==" operator)
		/// </summary>
		/// <param name="oObject">The object to compare with</param>
		/// <returns>True if the parameters are the same</returns>
		public override bool Equals( object oObject)
		{
			// Any IDevice_Parameter_ID matches on ID and SubIndex alone. Name is ignored.
			Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter_ID oPara = oObject as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter_ID;
			if (oPara!=null)
			{
				if (m_usiID == oPara.ID && m_bSubIndex == oPara.SubIndex) return true;
			}
			return false;
		}

		/// <summary>
		/// Returns a hashcode built from the string representation
		/// </summary>
		/// <returns>The hashcode</returns>
		public override int GetHashCode()
		{
			// The hash uses the same ID and SubIndex that Equals checks, so equal IDs hash alike.
			// For example, ID 0x1A2B with SubIndex 3 hashes "1a2b.03".
			return ToString().GetHashCode();
		}

		/// <summary>
		/// Overloaded "==" operator to compare two parameter ids
		/// </summary>
		/// <param name="oPara1">Parameter 1</param>
		/// <param name="itfPara2">Parameter 2</param>
		/// <returns>True if the parameters are equal</returns>
		public static bool operator==( Device_Parameter_ID oPara1, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter_ID itfPara2)
		{
			// A null left operand is equal only to a null right operand.
			if((object)oPara1 == null)
				return (object)itfPara2 == null;
			return oPara1.Equals(itfPara2);
		}

		/// <summary>
		/// Overloaded "!=" operator to compare two parameter ids
		/// </summary>
		/// <param name="oPara1">Parameter 1</param>
		/// <param name="itfPara2">Parameter 2</param>
		/// <returns>True if the parameters are not equal</returns>
		public static bool operator!=( Device_Parameter_ID oPara1, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter_ID itfPara2)
		{
			return !oPara1.Equals(itfPara2);
		}

		/// <summary>
		/// Overloaded "==" operator to compare two parameter ids
		/// </summary>
		/// <param name="itfPara1">Parameter 1</param>
		/// <param name="oPara2">Parameter 2</param>
		/// <returns>True if the parameters are equal</returns>
		public static bool operator==( Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter_ID itfPara1, Device_Parameter_ID oPara2)
		{
			// The Device_Parameter_ID operand must not be null, because Equals is called on it.
			return oPara2.Equals(itfPara1);
		}

		/// <summary>
		/// Overloaded "!=" operator to compare two parameter ids
		/// </summary>
		/// <param name="itfPara1">Parameter 1</param>
		/// <param name="oPara2">Parameter 2</param>
		/// <returns>True if the parameters are not equal</returns>
		public static bool operator!=( Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter_ID itfPara1, Device_Parameter_ID oPara2)
		{
			return !oPara2.Equals(itfPara1);
		}

	}


	public class Device_Parameter : Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter , Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter_ID, System.IComparable
	{
		protected bool m_bIsDisposed = false;

		private Device_ParameterList m_oDevice_ParameterList = null;
		private UInt16 m_usiID;
		private byte m_bSubIndex;
		bool m_bModifiedFlag = false;
		private string m_strName="";

		public Device_Parameter()
		{
			m_usiID=0;
			m_bSubIndex =0;
		}

		public Device_Parameter( UInt16 usiID)
		{
			m_usiID=usiID;
			m_bSubIndex =0;
		}

		public Device_Parameter( UInt16 usiID,byte bSubIndex , Device_ParameterList oDevice_ParameterList)
		{
			m_usiID=usiID;
			m_bSubIndex=bSubIndex;
			m_oDevice_ParameterList=oDevice_ParameterList;
		}

		/// <summary>
		/// Runs Dispose if the caller has not already done so.
		/// </summary>
		~Device_Parameter()
		{
			Dispose();
		}

		public bool IsDisposed
		{
			get
			{
				return m_bIsDisposed;
			}
		}

		public void Dispose()
		{
			// Repeat calls, including the one from the finalizer, return here.
			if (m_bIsDisposed) return;

			m_bIsDisposed=true;

			// Dropping the list makes Value read 0 and makes writes to Value do nothing.
			m_oDevice_ParameterList = null;
			return;
		}
		public bool ModifiedFlag
		{
			get
			{
				return m_bModifiedFlag;
			}
			set
			{
				m_bModifiedFlag = value;
			}

		}

		public event EventHandler ValueChanged;

		/// <summary>
		/// Values live in the owning list, not in this object.
		/// </summary>
		public System.ValueType Value
		{
			get
			{
				// Without an owning list, including after Dispose, the result is a boxed Int32 0.
				System.ValueType oValue = 0;
				if (m_oDevice_ParameterList != null)
					m_oDevice_ParameterList.GetParameterValue(this, ref oValue);
				return oValue;
			}
			set
			{
				try
				{
					if (m_oDevice_ParameterList != null)
					{
						// The event fires only after the list accepts the value. Any exception
						// from the list is traced and swallowed, so callers see no error and no
						// event.
						m_oDevice_ParameterList.SetParameterValue(this, value);

						// Fire the ValueChanged event
						if (ValueChanged != null)
							ValueChanged(this, null);
					}
				}
				catch
				{
					Trace.WriteLine("Device_Parameter Value setter could not change type");
				}
			}
		}

		public System.Type UsedType
		{
			get
			{
				// Without an owning list, this reports Int32 from the default 0.
				System.ValueType value = 0;
                if (m_oDevice_ParameterList != null)
                    m_oDevice_ParameterList.GetParameterValue(this, ref value);
                return value.GetType();
			}
		}

		public UInt16 ID
		{
			get
			{
				return m_usiID;
			}
			set
			{ 
				// ModifiedFlag is raised only on a real change and is never cleared here. Setting
				// Value does not touch it.
				if (m_usiID != value) m_bModifiedFlag=true;
				m_usiID=value;
			}
		}

		public byte SubIndex
		{
			get
			{
				return m_bSubIndex;
			}
			set
			{
				if (m_bSubIndex != value) m_bModifiedFlag=true;
				m_bSubIndex = value;
			}
		}

		public string Name
		{
			get
			{
				return m_strName;
			}
			set
			{
				if (m_strName != value) m_bModifiedFlag=true;
				m_strName = value;
			}
		}

		/// <summary>
		/// Ordering is by ID, then SubIndex, then value. The ID terms are other minus this, so
		/// higher IDs sort first, while the value terms are this minus other.
		/// </summary>
		public int CompareTo(Object obj)
		{
			if (obj is Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter)
			{
                Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter oPara = (Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter)obj;
				if (m_usiID != oPara.ID) 
					return (oPara.ID - m_usiID);
				else if (m_bSubIndex != oPara.SubIndex) 
					return (oPara.SubIndex - m_bSubIndex);
				else
				{
					// Stays -1 when UsedType is not in the switch or when a cast or conversion
					// below throws, because the catch discards the error.
					int iRet = -1;
					try
					{
						object oValue=oPara.Value;
						// The switch uses this parameter's type, and the other value is converted
						// to it. For example, a Byte 5 against an Int32 200 gives 5 - 200 = -195.
						switch (Type.GetTypeCode( this.UsedType))
						{
							case TypeCode.Boolean:
							{
								// Booleans are not ordered: unequal values always give 1.
								if ((bool)Convert.ChangeType(oValue, TypeCode.Boolean) == (bool)Value) iRet=0; else iRet=1;
								break;
							}
							case TypeCode.Byte:
							{
								iRet=(byte)Value-(byte)Convert.ChangeType(oValue, TypeCode.Byte);
								break;
							}
							case TypeCode.SByte:
							{
								iRet=(sbyte)Value-(sbyte)Convert.ChangeType(oValue, TypeCode.SByte);
								break;
							}
							case TypeCode.Int16:
							{
								iRet=(int)((Int16)Value-(Int16)Convert.ChangeType(oValue, TypeCode.Int16));
								break;
							}
							case TypeCode.UInt16:
							{
								iRet=(int)((UInt16)Value-(UInt16)Convert.ChangeType(oValue, TypeCode.UInt16));
								break;
							}
							case TypeCode.Int32:
							{
								iRet=(int)Value-(int)Convert.ChangeType(oValue, TypeCode.Int32);
								break;
							}
							case TypeCode.UInt32:
							{
								iRet=(int)((UInt32)Value-(UInt32)Convert.ChangeType(oValue, TypeCode.UInt32));
								break;
							}
							case TypeCode.Int64:
							{
								iRet=((Int64)Value).CompareTo((Int64)Convert.ChangeType(oValue, TypeCode.Int64));
								break;
							}
							case TypeCode.UInt64:
							{
								iRet=(int)((UInt64)Value-(UInt64)Convert.ChangeType(oValue, TypeCode.UInt64));
								break;
							}
							case TypeCode.Single:
							{
								if ((float)Value == (float)Convert.ChangeType(oValue, TypeCode.Single)) iRet=0;
								else if ((float)Value < (float)Convert.ChangeType(oValue, TypeCode.Single)) iRet=-1;
								else iRet=1;
								break;
							}
							case TypeCode.Double:
							{
								if ((double)Value == (double)Convert.ChangeType(oValue, TypeCode.Double)) iRet=0;
								else if ((double)Value < (double)Convert.ChangeType(oValue, TypeCode.Double)) iRet=-1;
								else iRet=1;
								break;
							}
							case TypeCode.DateTime:
							{
								if ((DateTime)Value == (DateTime)Convert.ChangeType(oValue, TypeCode.DateTime)) iRet=0;
								else if ((DateTime)Value < (DateTime)Convert.ChangeType(oValue, TypeCode.DateTime)) iRet=-1;
								else iRet=1;
								break;
							}
							case TypeCode.String:
							{
								// Strings are compared as text only, and unequal values always
								// give -1.
								if ((string)Convert.ChangeType(Value, TypeCode.String) == (string)Convert.ChangeType(oValue, TypeCode.String)) iRet=0;
								else iRet=-1;
								break;
							}
						}
 					}
					catch{  }
					return iRet;
				}
			}
			else
			{
				if (obj is Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter_ID)
				{
                    Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter_ID oPara = (Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter_ID)obj;
                    // A bare ID with the same ID and SubIndex passes both checks and compares
                    // as 0.
                    if (m_usiID != oPara.ID) return (oPara.ID - m_usiID);
                    if (m_bSubIndex != oPara.SubIndex) return (oPara.SubIndex - m_bSubIndex);
                    return 0;
				}
				throw new System.ArgumentException("Object has no IDevice_Parameter_ID");
			}
		}

		public override string ToString()
		{
			return String.Format("{0:x4}.{1:x2}:{2}", m_usiID, m_bSubIndex, Value);
		}

		/// <summary>
		/// Checks if the parameters are the same (easier than using CompareTo and "==" operator)
		/// </summary>
		/// <param name="oObject">The object to compare with</param>
		/// <returns>True if the parameters are the same</returns>
		public override bool Equals( object oObject)
		{
			Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter oPara = oObject as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter;
			if (oPara!=null)
			{
				if (m_usiID == oPara.ID && m_bSubIndex == oPara.SubIndex) 
				{
					// With ID and SubIndex already equal, CompareTo decides on the value. Two
					// parameters are equal only when their values also compare as 0.
					if (CompareTo(oObject)==0) return true;
					else return false;
				}
				else return false;
			}
			else return false;
		}

		/// <summary>
		/// Returns a hashcode built from the string representation
		/// </summary>
		/// <returns>The hashcode</returns>
		public override int GetHashCode()
		{
			// The text includes Value, so the hash follows the current value held by the owning
			// list.
			return ToString().GetHashCode();
		}

		/// <summary>
		/// Overloaded "==" operator to compare two parameters
		/// </summary>
		/// <param name="oPara1">Parameter 1</param>
		/// <param name="itfPara2">Parameter 2</param>
		/// <returns>True if the parameters are equal</returns>
        public static bool operator==( Device_Parameter oPara1, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter itfPara2)
		{
			return oPara1.Equals(itfPara2);
		}

		/// <summary>
		/// Overloaded "!=" operator to compare two parameters
		/// </summary>
		/// <param name="oPara1">Parameter 1</param>
		/// <param name="itfPara2">Parameter 2</param>
		/// <returns>True if the parameters are not equal</returns>
		public static bool operator!=( Device_Parameter oPara1, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter itfPara2)
		{
			return !oPara1.Equals(itfPara2);
		}

		/// <summary>
		/// Overloaded "==" operator to compare two parameters
		/// </summary>
		/// <param name="itfPara1">Parameter 1</param>
		/// <param name="oPara2">Parameter 2</param>
		/// <returns>True if the parameters are equal</returns>
		public static bool operator==( Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter itfPara1, Device_Parameter oPara2)
		{
			return oPara2.Equals(itfPara1);
		}

		/// <summary>
		/// Overloaded "!=" operator to compare two parameters
		/// </summary>
		/// <param name="itfPara1">Parameter 1</param>
		/// <param name="oPara2">Parameter 2</param>
		/// <returns>True if the parameters are not equal</returns>
		public static bool operator!=( Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter itfPara1, Device_Parameter oPara2)
		{
			return !oPara2.Equals(itfPara1);
		}

	}
}
