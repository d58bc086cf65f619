/*
 * Writes device parameters as records of a size byte, the UInt16 ID, the sub-index byte and then
 * the value, the same head layout CANBinaryReader scans for. The parameter overload picks a typed
 * overload by the value's runtime type. Each typed overload checks that the whole record fits
 * within the stream's current length before writing anything, so the stream is never extended.
 */
using System;
using System.IO;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102
{
    /// <summary>
    /// CANBinaryWriter Version 0102
    /// </summary>
    public class CANBinaryWriter
    {
        public static bool Write(BinaryWriter oDataWriter, IDevice_Parameter itfParameter)
        {
            if ((oDataWriter == null) || (itfParameter == null))
                return false;

            ushort usiID;
            byte bSubIndex;
            object oValue;
            Type oType;


            usiID = ((IDevice_Parameter_ID)itfParameter).ID;
            bSubIndex = ((IDevice_Parameter_ID)itfParameter).SubIndex;
            oValue = itfParameter.Value;


            // Dispatch uses the exact runtime type, so a boxed Int16 or UInt32 matches neither
            // branch: nothing is written and true is still returned.
            oType = oValue.GetType();
            //32 Bit
            if (oType == typeof(System.Int32))
            {
                return CANBinaryWriter.Write(oDataWriter, usiID, bSubIndex, (System.Int32)oValue);
            }
            else if (oType == typeof(System.Int64))
            {
                //64 Bit
                return CANBinaryWriter.Write(oDataWriter, usiID, bSubIndex, (System.Int64)oValue);

            }
            //zukünftige Typen

            return true;
        }

        public static bool Write(BinaryWriter oDataWriter, ushort usiID, byte bSubIndex, Int32 Int32Value)
        {
            if (oDataWriter == null)
                return false;


            //Größe für den geparsten Wert
            int iSize = sizeof(Int32);

            // Example: the 4 head bytes plus 4 value bytes make 8, so at Position 10 the stream
            // needs Length of at least 18, or false is returned with nothing written.
            if ((oDataWriter.BaseStream.Position + 4 + iSize) > oDataWriter.BaseStream.Length)
                return false; //reicht nicht

            // The size byte tells a reader which width to read back.
            oDataWriter.Write((byte)iSize); //Größe des Wertes
            oDataWriter.Write(usiID);
            oDataWriter.Write((byte)bSubIndex);
            oDataWriter.Write(Int32Value);
            return true;
        }

        public static bool Write(BinaryWriter oDataWriter, ushort usiID, byte bSubIndex, Int64 Int64Value)
        {
            if (oDataWriter == null)
                return false;


            //Größe für den geparsten Wert
            int iSize = sizeof(Int64);

            // The record here is 12 bytes: 4 for the head and 8 for the value.
            if ((oDataWriter.BaseStream.Position + 4 + iSize) > oDataWriter.BaseStream.Length)
                return false; //reicht nicht

            oDataWriter.Write((byte)iSize); //Größe des Wertes
            oDataWriter.Write(usiID);
            oDataWriter.Write((byte)bSubIndex);
            oDataWriter.Write(Int64Value);
            return true;
        }
    }
}
