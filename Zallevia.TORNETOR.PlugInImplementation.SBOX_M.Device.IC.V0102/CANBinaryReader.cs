using System;
using System.IO;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102
{
    /// <summary>
    /// CANBinaryReader Version 0102
    /// </summary>
    public class CANBinaryReader
    {
        /// <summary>
        /// sucht die gewünschte id und gibt den Offset und die gefundene Größe zurück
        /// </summary>
        /// <param name="oDataReader">Data-Stream</param>
        /// <param name="usiID">zu suchende ID</param>
        /// <param name="lOriginalPosition">Startpos.</param>
        /// <param name="uiCurrentSize">gefundene Größe</param>
        /// <returns>erfolg?</returns>
        private static bool Find(BinaryReader oDataReader, ushort usiID, byte bSubIndex, out long lOriginalPosition, out uint uiCurrentSize)
        {
            if (oDataReader == null)
            {
                lOriginalPosition = -1;
                uiCurrentSize = 0;
                return false;
            }


            // The search starts at the current position, so records read in stored order are found
            // without rescanning.
            lOriginalPosition = oDataReader.BaseStream.Position;
            uiCurrentSize = 0;

            ushort usiCurrentID=0;
            byte bCurrentSubIndex = 0;
            // Fewer than 4 bytes left means no record head can be read. The ID then stays 0 and
            // the code falls through to the full scan.
            if ((lOriginalPosition + 4) <= oDataReader.BaseStream.Length)
            { //sonst sind wir bereits am Ende
                //lese die aktuellen Daten des Datenstrings: Größe, ID, SubIndex
                uiCurrentSize = (uint)oDataReader.ReadByte();
                usiCurrentID = (ushort)oDataReader.ReadUInt16();
                bCurrentSubIndex = (byte)oDataReader.ReadByte();
            }

            bool bFound = false;

            // A hit at the current position leaves the stream just after the record head, or after
            // the extended size, where the Read overloads expect the value to start.
            if ((usiCurrentID == usiID) && (bCurrentSubIndex == bSubIndex))
            {
                //getroffen
                
                if (uiCurrentSize >= 255)
                {
                    // A size byte of 255 marks a large record whose real size follows as a UInt32.
                    // If those 4 bytes are missing, the record is not counted as found.
                    if ((oDataReader.BaseStream.Position + 4) <= oDataReader.BaseStream.Length)
                    { //ist groß
                        uiCurrentSize = oDataReader.ReadUInt32();
                        bFound = true;
                    }
                }
                else
                {
                    bFound = true;
                }
            }
            else
            {
                //kein Treffer
                oDataReader.BaseStream.Position = 0; //Startpunkt

                while ((bFound == false) && (oDataReader.BaseStream.Position + 4) <= oDataReader.BaseStream.Length)
                { //während noch Platz und kein Treffer

                    //lese die aktuellen Daten des Datenstrings: Größe, ID
                    uiCurrentSize = (uint)oDataReader.ReadByte();
                    usiCurrentID = (ushort)oDataReader.ReadUInt16();
                    bCurrentSubIndex = (byte)oDataReader.ReadByte();

                    if ((usiCurrentID == usiID) && (bCurrentSubIndex == bSubIndex))
                    {
                        // In the scan, a match also reads the extended size when the size byte is 255.
                        if (uiCurrentSize >= 255)
                        {
                            if ((oDataReader.BaseStream.Position + 4) <= oDataReader.BaseStream.Length)
                            { //ist groß
                                uiCurrentSize = oDataReader.ReadUInt32();
                                bFound = true;
                            }
                        }
                        else
                        {
                            bFound = true; //getroffen, die Pos. lOriginalPos ist richtig
                        }
                    }
                    else
                    {
                        //müssen wir den INT16-Versatz beachten?
                        if (uiCurrentSize >= 255)
                        {
                            if ((oDataReader.BaseStream.Position + 4) <= oDataReader.BaseStream.Length)
                            { //ist groß
                                uiCurrentSize = oDataReader.ReadUInt32();
                            }
                        }

                        //nächste Position ausrechnen
                        if ((ulong)oDataReader.BaseStream.Position + uiCurrentSize < (ulong)oDataReader.BaseStream.Length) //nur fortsetzen wenn es einen letzten Eintrag gibt
                            oDataReader.BaseStream.Position += uiCurrentSize;
                        else
                            oDataReader.BaseStream.Position = oDataReader.BaseStream.Length - 1;
                        
                                                            
                    }//im "falsch"-Teil
                }//while..

                if (bFound == false)
                {
                    // When nothing is found the position goes back to where the search began, so a
                    // failed lookup does not move the stream.
                    oDataReader.BaseStream.Position = lOriginalPosition;                    
                }
                
                
            }//im "falsch"-Teil


            return bFound;
        }

        /// <summary>
        /// Liest einen Parameter
        /// </summary>
        /// <param name="oDataReader">Binärleser</param>
        /// <param name="itfParameter">der Parameter</param>
        /// <returns>erfolg</returns>
        public static bool Read(BinaryReader oDataReader, IDevice_Parameter itfParameter)
        {
            if ((oDataReader == null) || (itfParameter == null))
                return false;

            ushort usiID;
            byte bSubIndex;
            Type oType;


            usiID = ((IDevice_Parameter_ID)itfParameter).ID;
            bSubIndex = ((IDevice_Parameter_ID)itfParameter).SubIndex;
            oType = itfParameter.Value.GetType();

            //32 Bit
            if (oType == typeof(System.Int32))
            {
                Int32 i32Temp = 0;
                if (CANBinaryReader.Read(oDataReader, usiID, bSubIndex, ref i32Temp))
                {
                    itfParameter.Value = (ValueType)i32Temp;
                    return true;
                }
            }

            //64 Bit
            else if (oType == typeof(System.Int64))
            {
                Int64 i64Temp = 0;
                if (CANBinaryReader.Read(oDataReader, usiID, bSubIndex, ref i64Temp))
                {
                    itfParameter.Value = (ValueType)i64Temp;
                    return true;
                }
            }


            //zukünftige Typen -----------------------------======

            return false;
        }

        /// <summary>
        /// Liest einen Int32-Wert. Es wird auch der gespeicherte Kleinere Wert akzeptiert.
        /// </summary>
        /// <param name="oDataReader">Datenstrom</param>
        /// <param name="usiID">ID der Variable</param>
        /// <param name="Int32Value">der Wert</param>
        /// <returns>erfolgreich?</returns>
        public static bool Read(BinaryReader oDataReader, ushort usiID, byte bSubIndex, ref Int32 Int32Value)
        {
            UInt32 uiCurrentSize;
            long lOriginalPosition;


            if (CANBinaryReader.Find(oDataReader, usiID, bSubIndex, out lOriginalPosition, out uiCurrentSize))
            {
                //ja, ist da, aber in welcher Größe?
                switch (uiCurrentSize)
                {
                    // A size of 0 means the record holds no value, and the caller keeps its own
                    // value.
                    case 0: //Daten sind 0, Standardwert
                        return false;

                    case 1:
                        if ((oDataReader.BaseStream.Position + 1) <= oDataReader.BaseStream.Length)
                        { //genug Platz                        
                            // A 1-byte value is read unsigned, so 0xFF gives 255, not -1.
                            Int32Value = (Int32)oDataReader.ReadByte();
                            return true;
                        }
                        else
                        { //nicht genug Platz
                            return false;
                        }                        

                    case 2:
                        if ((oDataReader.BaseStream.Position + sizeof(Int16)) <= oDataReader.BaseStream.Length)
                        { //genug Platz                        
                            // A 2-byte value is sign-extended, so 0xFFFF gives -1.
                            Int32Value = (Int32)oDataReader.ReadInt16();
                            return true;
                        }
                        else
                        { //nicht genug Platz
                            return false;
                        }

                    case 4:
                        if ((oDataReader.BaseStream.Position + sizeof(Int32)) <= oDataReader.BaseStream.Length)
                        { //genug Platz                        
                            Int32Value = (Int32)oDataReader.ReadInt32();
                            return true;
                        }
                        else
                        { //nicht genug Platz
                            return false;
                        }

                    case 8:
                        if ((oDataReader.BaseStream.Position + sizeof(Int64)) <= oDataReader.BaseStream.Length)
                        { //genug Platz
                            Int64 i64Wert = oDataReader.ReadInt64();

                            if ((i64Wert >= System.Int32.MinValue) && (i64Wert <= System.Int32.MaxValue))
                            {
                                Int32Value = (Int32)i64Wert; //eintragen
                                return true;
                            }
                            else
                            { //Zahl passt nicht                                
                                return false;
                            }
                        }
                        else
                        { //nicht genug Platz
                            return false;
                        }


                    // For an unsupported width such as 3 or 255, the position is reset to where
                    // the search began.
                    default: //falsche Größe
                        oDataReader.BaseStream.Position = lOriginalPosition;
                        return false;
                }

            }

            return false;
        }


        /// <summary>
        /// Liest einen UInt32-Wert. Es wird auch der gespeicherte Kleinere Wert akzeptiert.
        /// </summary>
        /// <param name="oDataReader">Datenstrom</param>
        /// <param name="usiID">ID der Variable</param>
        /// <param name="UInt32Value">der Wert</param>
        /// <returns>erfolgreich?</returns>
        public static bool Read(BinaryReader oDataReader, ushort usiID, byte bSubIndex, ref UInt32 UInt32Value)
        {
            UInt32 uiCurrentSize;
            long lOriginalPosition;


            if (CANBinaryReader.Find(oDataReader, usiID, bSubIndex, out lOriginalPosition, out uiCurrentSize))
            {
                //ja, ist da, aber in welcher Größe?
                switch (uiCurrentSize)
                {
                    case 0: //Daten sind 0, Standardwert
                        return false;

                    case 1:
                        if ((oDataReader.BaseStream.Position + 1) <= oDataReader.BaseStream.Length)
                        { //genug Platz                        
                            UInt32Value = (UInt32)oDataReader.ReadByte();
                            return true;
                        }
                        else
                        { //nicht genug Platz
                            return false;
                        }

                    case 2:
                        if ((oDataReader.BaseStream.Position + sizeof(UInt16)) <= oDataReader.BaseStream.Length)
                        { //genug Platz                        
                            UInt32Value = (UInt32)oDataReader.ReadUInt16();
                            return true;
                        }
                        else
                        { //nicht genug Platz
                            return false;
                        }

                    case 4:
                        if ((oDataReader.BaseStream.Position + sizeof(UInt32)) <= oDataReader.BaseStream.Length)
                        { //genug Platz                        
                            UInt32Value = (UInt32)oDataReader.ReadUInt32();
                            return true;
                        }
                        else
                        { //nicht genug Platz
                            return false;
                        }

                    case 8:
                        if ((oDataReader.BaseStream.Position + sizeof(UInt64)) <= oDataReader.BaseStream.Length)
                        { //genug Platz
                            UInt64 u64Wert = oDataReader.ReadUInt64();

                            // The lower bound always holds for UInt64; only the upper limit can
                            // reject the value.
                            if ((u64Wert >= System.UInt32.MinValue) && (u64Wert <= System.UInt32.MaxValue))
                            {
                                UInt32Value = (UInt32)u64Wert; //eintragen
                                return true;
                            }
                            else
                            { //Zahl passt nicht                                
                                return false;
                            }
                        }
                        else
                        { //nicht genug Platz
                            return false;
                        }


                    default: //falsche Größe
                        oDataReader.BaseStream.Position = lOriginalPosition;
                        return false;
                }

            }

            return false;
        }


        /// <summary>
        /// Liest einen Int64-Wert. Es wird auch der gespeicherte Kleinere Wert akzeptiert.
        /// </summary>
        /// <param name="oDataReader">Datenstrom</param>
        /// <param name="usiID">ID der Variable</param>
        /// <param name="Int64Value">der Wert</param>
        /// <returns>erfolgreich?</returns>
        public static bool Read(BinaryReader oDataReader, ushort usiID, byte bSubIndex, ref Int64 Int64Value)
        {
            UInt32 uiCurrentSize;
            long lOriginalPosition;


            if (CANBinaryReader.Find(oDataReader, usiID, bSubIndex, out lOriginalPosition, out uiCurrentSize))
            {
                //ja, ist da, aber in welcher Größe?
                switch (uiCurrentSize)
                {
                    case 0: //Daten sind 0, Standardwert
                        return false;

                    case 1:
                        if ((oDataReader.BaseStream.Position + 1) <= oDataReader.BaseStream.Length)
                        { //genug Platz                        
                            Int64Value = (Int64)oDataReader.ReadByte();
                            return true;
                        }
                        else
                        { //nicht genug Platz
                            return false;
                        }

                    case 2:
                        if ((oDataReader.BaseStream.Position + sizeof(Int16)) <= oDataReader.BaseStream.Length)
                        { //genug Platz                        
                            Int64Value = (Int64)oDataReader.ReadInt16();
                            return true;
                        }
                        else
                        { //nicht genug Platz
                            return false;
                        }

                    case 4:
                        if ((oDataReader.BaseStream.Position + sizeof(Int32)) <= oDataReader.BaseStream.Length)
                        { //genug Platz                        
                            Int64Value = (Int64)oDataReader.ReadInt32();
                            return true;
                        }
                        else
                        { //nicht genug Platz
                            return false;
                        }

                    case 8:
                        if ((oDataReader.BaseStream.Position + sizeof(Int64)) <= oDataReader.BaseStream.Length)
                        { //genug Platz
                            Int64Value = oDataReader.ReadInt64();
                            return true;
                        }
                        else
                        { //nicht genug Platz
                            return false;
                        }


                    default: //falsche Größe
                        oDataReader.BaseStream.Position = lOriginalPosition;
                        return false;
                }

            }

            return false;
        }

            
        /// <summary>
        /// Returns the size Find reports for the record, which is the extended UInt32 size when the
        /// size byte is 255. The stream is left
        /// after the record head, not after the value.
        /// </summary>
        public static bool ReadObjectSize(BinaryReader oDataReader, ushort usiID, byte bSubIndex, ref UInt32 uiBigObjectSize)
        {
            uint uiSize = 0;
            long lOriginalPosition;

            if (CANBinaryReader.Find(oDataReader, usiID, bSubIndex, out lOriginalPosition, out uiSize))
            {
                uiBigObjectSize = uiSize;
                return true;
            }
            return false;
        }
        
    }
}
