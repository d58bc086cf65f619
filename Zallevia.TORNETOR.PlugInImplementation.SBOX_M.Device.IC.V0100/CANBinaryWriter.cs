using System;
using System.IO;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100
{
	/// <summary>
	/// Writes records of 1 byte size, 2 byte ID, 1 byte sub index, then the value, which is the
	/// layout CANBinaryReader parses.
	/// </summary>
	public class CANBinaryWriter
	{
        /// <summary>
        /// Only Int32 and Int64 values are written; other types write nothing and still return
        /// true.
        /// </summary>
        public static bool Write(System.IO.BinaryWriter oDataWriter, Interfaces.IDevice_Parameter itfParameter)
		{
			if (oDataWriter == null || itfParameter == null) return false;
            ushort usiID = ((Interfaces.IDevice_Parameter_ID)itfParameter).ID;
			byte   usSubIndex = ((Interfaces.IDevice_Parameter_ID)itfParameter).SubIndex;
			object oObject = itfParameter.Value;
			System.Type  oType = oObject.GetType();
			if (oType == typeof(Int32)) return CANBinaryWriter.Write(oDataWriter, usiID, usSubIndex, (Int32)oObject);
			if (oType == typeof(Int64)) return CANBinaryWriter.Write(oDataWriter, usiID, usSubIndex, (Int64)oObject);
			return true;
		}
		
		public static bool Write(System.IO.BinaryWriter oDataWriter, ushort usiID, byte bSubIndex, int Int32Value)
		{
			if (oDataWriter == null) return false;
			// The check needs header plus value to fit in the current length, so the stream is
			// never made longer; if it is too short nothing is written.
			int iSize = 4;
			// check not to run outside of memory space
			if (oDataWriter.BaseStream.Position+4+iSize > oDataWriter.BaseStream.Length) return false;
			// write object size
			oDataWriter.Write((byte)iSize);
			// write ID
			oDataWriter.Write(usiID);
			// write sub index
			oDataWriter.Write(bSubIndex);
			// write Value
			oDataWriter.Write(Int32Value);
			return true;
		}

		public static bool Write(System.IO.BinaryWriter oDataWriter, ushort usiID, byte bSubIndex, long Int64Value)
		{
			if (oDataWriter == null) return false;
			int iSize = 8;
			// check not to run outside of memory space
			if (oDataWriter.BaseStream.Position+4+iSize > oDataWriter.BaseStream.Length) return false;
			// write object size
			oDataWriter.Write((byte)iSize);
			// write ID
			oDataWriter.Write(usiID);
			// write sub index
			oDataWriter.Write(bSubIndex);
			// write Value
			oDataWriter.Write(Int64Value);
			return true;
		}


	}
}
