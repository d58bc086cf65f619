using System;
using System.Windows.Forms;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100
{
	/// <summary>
	/// Represents a device parameter
	/// </summary>
	public class Device_Parameter : IDevice_Parameter, IDevice_Parameter_ID, IComparable
	{

		/// <summary>
		/// Stores the reference to the parameter list
		/// </summary>
		private Device_ParameterList m_oDevice_ParameterList = null;

		/// <summary>
		/// Stores the value of the ID property
		/// </summary>
		private ushort	m_usiID;
		/// <summary>
		/// Stores the value of the Index property
		/// </summary>
		private byte	m_bSubIndex;

		/// <summary>
		/// Stores the modified flag
		/// </summary>
		private bool	m_bModifiedFlag = false;

		/// <summary>
		/// Stores the data of the name property
		/// </summary>
		private string	m_strName = "";

		#region Events
		/// <summary>
		/// Occurs when the value of the parameter has changed
		/// </summary>
		public event EventHandler ValueChanged;
		#endregion

		#region Konstruktoren

		public Device_Parameter()
		{
			m_usiID			= 0;
			m_bSubIndex	= 0;
		}

		public Device_Parameter(ushort usiID)
		{
			m_usiID = usiID;
			m_bSubIndex		= 0;
		}

		public Device_Parameter(ushort usiID, byte bSubIndex, Device_ParameterList oDevice_ParameterList)
		{
			m_usiID = usiID;
			m_bSubIndex		= bSubIndex;

			m_oDevice_ParameterList = oDevice_ParameterList;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the modified flag
		/// </summary>
		public bool ModifiedFlag
		{
			set
			{
				m_bModifiedFlag = value;
			} // End of set ModifiedFlag
			get
			{
				return m_bModifiedFlag;
			} // End of get ModifiedFlag
		} // End of ModifiedFlag

		/// <summary>
		/// Gets or sets the ID of the Object Dictionary entry.
		/// </summary>
		public ushort ID
		{
			set
			{
				// Only a real change sets the flag. Nothing here clears it again, apart from the
				// ModifiedFlag setter.
				if(m_usiID != value)
					m_bModifiedFlag = true;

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
				if(m_bSubIndex != value)
					m_bModifiedFlag = true;

				m_bSubIndex = value;
			} // End of set SubIndex
			get
			{
				return m_bSubIndex;
			} // End of get SubIndex
		} // End of SubIndex

		/// <summary>
		/// Gets or sets the value of the parameter.
		/// </summary>
		public ValueType Value
		{

			set
			{
				try
				{
					if(m_oDevice_ParameterList != null)
					{
						// ValueChanged is only raised after the list accepts the value. Without a
						// list, or when SetParameterValue throws, nothing is stored and no event
						// fires.
						m_oDevice_ParameterList.SetParameterValue(this, value);

						if(ValueChanged != null)
							ValueChanged(this, null);
					}
				}
				catch
				{
					// The exception is swallowed, so a caller cannot tell that the assignment
					// failed.
					System.Diagnostics.Trace.WriteLine("Device_Parameter Value setter could not change type");
				}
			} // End of set Value
			get
			{
				// Without a list, or when the list leaves it unchanged, the value is a boxed int
				// 0.
				ValueType oValue = (ValueType)0;
				if(m_oDevice_ParameterList != null) m_oDevice_ParameterList.GetParameterValue(this, ref oValue);
				return oValue;
			} // End of get Value
		} // End of Value

		/// <summary>
		/// Returns the type of the parameter
		/// </summary>
		public Type UsedType
		{
			get
			{
				ValueType oValue = (ValueType)0;
				if(m_oDevice_ParameterList != null)	m_oDevice_ParameterList.GetParameterValue(this, ref oValue);
				// The type comes from the value stored at that moment, so it is Int32 when no list
				// is attached.
				return oValue.GetType();
			}
		}

		/// <summary>
		/// Gets or sets the name of the parameter
		/// </summary>
		public string Name
		{
			set
			{
				if(m_strName != value)
					m_bModifiedFlag = true;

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
			// A full parameter is checked first, because IDevice_Parameter_ID alone gives no value
			// to compare.
			if(obj is IDevice_Parameter)
			{
				IDevice_Parameter oPara2 = (IDevice_Parameter)obj;

				// Identifier and sub-index are compared in the same reversed direction as
				// Device_Parameter_ID; the value only decides the order when both match.
				if(m_usiID != oPara2.ID)
					return (oPara2.ID-m_usiID);
				else if(m_bSubIndex != oPara2.SubIndex)
						return (oPara2.SubIndex-m_bSubIndex);
					else 
					{
						// It stays -1 for types with no comparison (Empty, Object, DBNull, Char,
						// Decimal) and when a conversion or cast throws. Such parameters never
						// compare equal, even to themselves.
						int oRetval = (-1);

						try
						{
							// The other value is converted to this parameter's UsedType before
							// each comparison, so parameters whose values have different types can
							// still compare equal.
							object oValue2 = oPara2.Value;

							// Compare value
							switch (System.Type.GetTypeCode(UsedType))
							{
								case TypeCode.Empty:
									break;
								case TypeCode.Object:
									break;
								case TypeCode.DBNull:
									break;

								case TypeCode.Boolean:
									// Booleans only report same or different: a difference gives 1
									// in both directions.
									if(((bool)Convert.ChangeType(oValue2, TypeCode.Boolean)) != ((bool)(object)Value)) 
										oRetval = 1;
									else 
										oRetval = 0;
									break;
								case TypeCode.Char:
									break;
								case TypeCode.SByte:
									// Here the order is this value minus the other, the opposite
									// of the identifier order.
									oRetval = ((sbyte)(object)Value) - ((sbyte)Convert.ChangeType(oValue2, TypeCode.SByte));
									break;
								case TypeCode.Byte:
									oRetval = ((byte)(object)Value) - ((byte)Convert.ChangeType(oValue2, TypeCode.Byte));
									break;
								case TypeCode.Int16:
									oRetval = ((short)(object)Value) - ((short)Convert.ChangeType(oValue2, TypeCode.Int16));
									break;
								case TypeCode.UInt16:
									oRetval = ((ushort)(object)Value) - ((ushort)Convert.ChangeType(oValue2, TypeCode.UInt16));
									break;
								case TypeCode.Int32:
									oRetval = ((int)(object)Value) - ((int)Convert.ChangeType(oValue2, TypeCode.Int32));
									break;
								case TypeCode.UInt32:
									// For uint the subtraction wraps before it is cast to int: 1u
									// minus 2u gives 0xFFFFFFFF, which becomes -1. A difference of
									// 2^31 or more changes sign.
									oRetval = (int)(((uint)(object)Value) - ((uint)Convert.ChangeType(oValue2, TypeCode.UInt32)));
									break;
								case TypeCode.Int64:
									// Compared, not subtracted, so a difference beyond the int
									// range keeps its sign and never returns 0.
									oRetval = ((long)(object)Value).CompareTo((long)Convert.ChangeType(oValue2, TypeCode.Int64));
									break;
								case TypeCode.UInt64:
									oRetval = (int)(((ulong)(object)Value) - ((ulong)Convert.ChangeType(oValue2, TypeCode.UInt64)));
									break;
								case TypeCode.Single:
									if(((float)(object)Value) == ((float)Convert.ChangeType(oValue2, TypeCode.Single)))
										oRetval = 0;
									else 
										if(((float)(object)Value) < ((float)Convert.ChangeType(oValue2, TypeCode.Single))) 
											oRetval = (-1);
										else 
											oRetval = 1;
									break;
								case TypeCode.Double:
									if(((double)(object)Value) == ((double)Convert.ChangeType(oValue2, TypeCode.Double)))
										oRetval = 0;
									else
										if(((double)(object)Value) < ((double)Convert.ChangeType(oValue2, TypeCode.Double)))
											oRetval = (-1);
										else 
											oRetval = 1;
									break;
								case TypeCode.Decimal:
									break;
								case TypeCode.DateTime:
									if(((DateTime)(object)Value) == ((DateTime)Convert.ChangeType(oValue2, TypeCode.DateTime)))
										oRetval = 0;
									else
										if(((DateTime)(object)Value) < ((DateTime)Convert.ChangeType(oValue2, TypeCode.DateTime)))
											oRetval = (-1);
										else 
											oRetval = 1;
									break;
								case TypeCode.String:
									// Strings only report same or different: a difference gives -1
									// in both directions.
									if(((string)Convert.ChangeType(Value, TypeCode.String)) == ((string)Convert.ChangeType(oValue2, TypeCode.String)))
										oRetval = 0;
									else 
										oRetval = (-1);
									break;
								default:
									break;
							}
						}
						catch
						{
						}

						return oRetval;
					}
				}
				else 
				{
					// Here the object is only an ID. A matching identifier and sub-index compare
					// as 0, because no value is there to compare.
					if(obj is IDevice_Parameter_ID)
					{
						IDevice_Parameter_ID oParaID = (IDevice_Parameter_ID)obj;

						if(m_usiID != oParaID.ID)
							return (oParaID.ID-m_usiID);
						if(m_bSubIndex != oParaID.SubIndex)
							return (oParaID.SubIndex-m_bSubIndex);
						return 0;
					}

					throw new System.ArgumentException("Object has no IDevice_Parameter_ID");
				}
		}

		#endregion

		#region Converting

		/// <summary>
		/// Returns a string representation of the object.
		/// </summary>
		///	<returns>The string representation of the Object</returns>
		public override string ToString ()
		{
			// The string includes the value, so the hash below changes whenever the value changes.
			// A parameter stored in a hashed collection can no longer be found after its value is
			// edited.
			return string.Format("{0:x4}.{1:x2}:{2}", m_usiID, m_bSubIndex, this.Value);
		}

		#endregion

		#region Overloads

		/// <summary>
		/// Overload of equals.
		/// </summary>
		/// <param name="oObject">object to compare with</param>
		/// <returns>true if both objects are equal, otherwise false</returns>
		public override bool Equals (object oObject)
		{
			if(oObject is IDevice_Parameter)
			{
				if((m_usiID == ((IDevice_Parameter)oObject).ID) && (m_bSubIndex == ((IDevice_Parameter)oObject).SubIndex))
				{
					// Identifier and sub-index were already checked, so this comes down to
					// comparing values. It is false for value types that CompareTo cannot handle.
					if(this.CompareTo(oObject) == 0)
						return true;
					else 
						return false;
				}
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
			return ToString().GetHashCode();
		}

		/// <summary>
		/// == operator
		/// </summary>
		/// <param name="oPara1">first parameter</param>
		/// <param name="itfPara2">second parameter</param>
		/// <returns>true if both parameters are equal. false otherwise</returns>
		public static bool operator ==(Device_Parameter oPara1, IDevice_Parameter itfPara2)
		{
			// A null left operand throws NullReferenceException.
			return oPara1.Equals(itfPara2);
		}

		public static bool operator !=(Device_Parameter oPara1, IDevice_Parameter itfPara2)
		{
			return !oPara1.Equals(itfPara2);
		}
		public static bool operator ==(IDevice_Parameter itfPara1, Device_Parameter oPara2)
		{
			return oPara2.Equals(itfPara1);
		}

		public static bool operator !=(IDevice_Parameter itfPara1, Device_Parameter oPara2)
		{
			return !oPara2.Equals(itfPara1);
		}

		#endregion

		#endregion
	} // End of class Device_Parameter
}
