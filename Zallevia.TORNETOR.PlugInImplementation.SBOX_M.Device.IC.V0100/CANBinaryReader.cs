/*
 * Reads tagged values from a binary stream laid out as records: a one-byte size, a two-byte ID, a
 * one-byte sub index, and then the value bytes. This is the layout CANBinaryWriter produces. A
 * size byte of 255 means a four-byte length follows instead. Find locates a record by ID and sub
 * index and leaves the stream at its value bytes; each Read overload then converts the value
 * according to its stored width. A lookup first tries the record at the current position, so
 * reading records in the order they were written avoids rescanning from the start.
 */
using System;
using System.IO;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100
{
	public class CANBinaryReader
	{
	    /// <summary>
	    /// On success the stream sits just after the header, and after the extended length if there
	    /// is one, with uiCurrentSize holding the payload length. lOriginalPosition is where the
	    /// stream stood on entry, so callers can rewind to it.
	    /// </summary>
	    static private bool Find(System.IO.BinaryReader oDataReader, ushort usiID, byte bSubIndex, out long lOriginalPosition, out uint uiCurrentSize)
		{
			if (oDataReader == null)
			{
                lOriginalPosition = -1;
                uiCurrentSize = 0;
                return false;
			}
			// Remembered so that a search that finds nothing can put the stream back where the
			// caller had it.
			lOriginalPosition = oDataReader.BaseStream.Position;

			uiCurrentSize = 0;
			UInt16 uiCurrentID = 0;
			byte   bCurrentSubIndex = 0;
			// is there a header?
			if (lOriginalPosition+4 <= oDataReader.BaseStream.Length)
			{
                // read first block ... maybe the header
                uiCurrentSize = oDataReader.ReadByte();
				// BinaryReader reads little-endian, so the bytes 0x34 0x12 give the ID 0x1234.
				uiCurrentID = oDataReader.ReadUInt16();
				bCurrentSubIndex = oDataReader.ReadByte();
			}

			bool bFound = false;
			// is this header?
			if ((uiCurrentID==usiID) && bCurrentSubIndex==bSubIndex) // yes header
			{
				// A size byte of 255 is an escape: the real length is the UInt32 that follows,
				// which lets a payload exceed 254 bytes.
				if (uiCurrentSize == 255) // extended length?
				{
					// is there a header?
					if (oDataReader.BaseStream.Position+4 <= oDataReader.BaseStream.Length)
					{
                        // read first block ... maybe the header
                        uiCurrentSize = oDataReader.ReadUInt32();
						bFound = true;
					}
				}
				else bFound = true;
			}
			else // no header, so search from the scratch
			{
				// The record at the current position did not match, or there was no room for a
				// header, so the whole stream is walked from offset 0, header by header.
				oDataReader.BaseStream.Position = 0;
				// A header needs four bytes, so fewer remaining ends the search.
				while (!bFound && (oDataReader.BaseStream.Position+4 <= oDataReader.BaseStream.Length)) // still search space
				{
					// do search steps
					uiCurrentSize = oDataReader.ReadByte();
					uiCurrentID = oDataReader.ReadUInt16();
					bCurrentSubIndex = oDataReader.ReadByte();
					if ((uiCurrentID==usiID) && bCurrentSubIndex==bSubIndex) // header found
					{
						if (uiCurrentSize == 255) // extended length?
						{
							if (oDataReader.BaseStream.Position+4 > oDataReader.BaseStream.Length) break;
							uiCurrentSize = oDataReader.ReadUInt32();
						}
						bFound = true;
						break;
					}
					else
					{
						// A non-matching record is skipped by its payload length, using the
						// extended length when the size byte is 255. If the skip would reach or
						// pass the end, the position becomes Length-1, which leaves fewer than
						// four bytes and ends the loop.
						if (uiCurrentSize == 255) // extended length?
						{
							// read first block ... maybe the header
							if (oDataReader.BaseStream.Position+4 <= oDataReader.BaseStream.Length) uiCurrentSize = oDataReader.ReadUInt32();
						}
						// move forward so that next header can be read
						if (oDataReader.BaseStream.Position+uiCurrentSize < oDataReader.BaseStream.Length) oDataReader.BaseStream.Position += uiCurrentSize;
						else oDataReader.BaseStream.Position = oDataReader.BaseStream.Length-1; // search space exeeded
					}
				}

				if (!bFound) oDataReader.BaseStream.Position = lOriginalPosition;
			}

			return bFound;
		}


		/// <summary>
		/// Reads the parameter's own ID and sub index into its Value. Dispatch is on the runtime
		/// type Value already holds: only Int32 and Int64 are read, and any other type returns
		/// false without reading.
		/// </summary>
		public static bool Read(System.IO.BinaryReader oDataReader, Interfaces.IDevice_Parameter itfParameter)
		{
			if (oDataReader == null || itfParameter == null) return false;
			// itfParameter must also implement IDevice_Parameter_ID, since the cast throws
			// InvalidCastException otherwise.
			ushort usiID = ((Interfaces.IDevice_Parameter_ID)itfParameter).ID;
			byte   usSubIndex = ((Interfaces.IDevice_Parameter_ID)itfParameter).SubIndex;
			System.Type  oType = itfParameter.Value.GetType();
			if (oType == typeof(Int32))
			{
                Int32 iInt32 = 0;
				if (CANBinaryReader.Read(oDataReader, usiID, usSubIndex, ref iInt32))
				{
					itfParameter.Value = iInt32;
					return true;
				}
			}
			if (oType == typeof(Int64))
			{
                Int64 iInt64 = 0;
				if (CANBinaryReader.Read(oDataReader, usiID, usSubIndex, ref iInt64))
				{
					itfParameter.Value = iInt64;
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Converts the payload by its stored width: 1 byte unsigned, 2 bytes as a sign-extended
		/// Int16, 4 bytes directly, and 8 bytes only when the value lies within Int32 range. Each
		/// case first checks that the payload fits inside the stream.
		/// </summary>
		public static bool Read(System.IO.BinaryReader oDataReader, ushort usiID, byte bSubIndex, ref Int32 Int32Value)
		{
			uint uiSize;
			long lOriginalPosition;
			if (Find(oDataReader, usiID, bSubIndex, out lOriginalPosition, out uiSize)) switch (uiSize)
			{
			    // invalid bytes size
				case 0:
				{
					// A zero-length record holds no value, and the stream is left just after its
					// header.
					return false;
				}
				case 1:
				{
					if (oDataReader.BaseStream.Position+1 <= oDataReader.BaseStream.Length)
					{
						Int32Value = (Int32)oDataReader.ReadByte();
						return true;
					}
					return false;
				}
				case 2:
				{
					if (oDataReader.BaseStream.Position+2 <= oDataReader.BaseStream.Length)
					{
						Int32Value = (Int32)oDataReader.ReadInt16();
						return true;
					}
					return false;
				}
				case 4:
				{
					if (oDataReader.BaseStream.Position+4 <= oDataReader.BaseStream.Length)
					{
						Int32Value = oDataReader.ReadInt32();
						return true;
					}
					return false;
				}
				case 8:
				{
					if (oDataReader.BaseStream.Position+8 <= oDataReader.BaseStream.Length)
					{
						Int64 i64 = oDataReader.ReadInt64();
						// Example: a stored 3000000000 lies above Int32.MaxValue, so it is
						// rejected and Int32Value is left unchanged.
						if (i64 < Int32.MinValue || i64 > Int32.MaxValue) return false;
						Int32Value = (Int32)i64;
						return true;
					}
					return false;
				}
				default:
				{
					// Widths such as 3, or any other length not listed, cannot be converted, so
					// the stream is rewound to where Find started.
					oDataReader.BaseStream.Position = lOriginalPosition;
					return false;
				}
			}
			// Reached only when Find fails, since every switch case returns.
			return false;
		}

		/// <summary>
		/// Same as the Int32 overload, except that 2-byte payloads are read unsigned, so 0xFFFF
		/// gives 65535 rather than -1.
		/// </summary>
		public static bool Read(System.IO.BinaryReader oDataReader, ushort usiID, byte bSubIndex, ref UInt32 UInt32Value)
		{
			uint uiSize;
			long lOriginalPosition;
			if (Find(oDataReader, usiID, bSubIndex, out lOriginalPosition, out uiSize)) switch (uiSize)
			{
			    // invalid bytes size
				case 0:
				{
					return false;
				}
				case 1:
				{
					if (oDataReader.BaseStream.Position+1 <= oDataReader.BaseStream.Length)
					{
						UInt32Value = (UInt32)oDataReader.ReadByte();
						return true;
					}
					return false;
				}
				case 2:
				{
					if (oDataReader.BaseStream.Position+2 <= oDataReader.BaseStream.Length)
					{
						UInt32Value = (UInt32)oDataReader.ReadUInt16();
						return true;
					}
					return false;
				}
				case 4:
				{
					if (oDataReader.BaseStream.Position+4 <= oDataReader.BaseStream.Length)
					{
						UInt32Value = oDataReader.ReadUInt32();
						return true;
					}
					return false;
				}
				case 8:
				{
					if (oDataReader.BaseStream.Position+8 <= oDataReader.BaseStream.Length)
					{
						UInt64 u64 = oDataReader.ReadUInt64();
						if (u64 < UInt32.MinValue || u64 > UInt32.MaxValue) return false;
						UInt32Value = (UInt32)u64;
						return true;
					}
					return false;
				}
				default:
				{
					oDataReader.BaseStream.Position = lOriginalPosition;
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Every listed width fits in Int64, so 8 bytes are read without a range check. Two- and
		/// four-byte payloads are sign-extended, and one byte is read unsigned.
		/// </summary>
		public static bool Read(System.IO.BinaryReader oDataReader, ushort usiID, byte bSubIndex, ref Int64 Int64Value)
		{
			uint uiSize;
			long lOriginalPosition;
			if (Find(oDataReader, usiID, bSubIndex, out lOriginalPosition, out uiSize)) switch (uiSize)
			{
			    // invalid byte sizes
				case 0:
				{
					return false;
				}
				case 1:
				{
					if (oDataReader.BaseStream.Position+1 <= oDataReader.BaseStream.Length)
					{
						Int64Value = (Int64)oDataReader.ReadByte();
						return true;
					}
					return false;
				}
				case 2:
				{
					if (oDataReader.BaseStream.Position+2 <= oDataReader.BaseStream.Length)
					{
						Int64Value = (Int64)oDataReader.ReadInt16();
						return true;
					}
					return false;
				}
				case 4:
				{
					if (oDataReader.BaseStream.Position+4 <= oDataReader.BaseStream.Length)
					{
						Int64Value = (Int64)oDataReader.ReadInt32();
						return true;
					}
					return false;
				}
				case 8:
				{
					if (oDataReader.BaseStream.Position+8 <= oDataReader.BaseStream.Length)
					{
						Int64Value = oDataReader.ReadInt64();
						return true;
					}
					return false;
				}
				default:
				{
					oDataReader.BaseStream.Position = lOriginalPosition;
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Reports a record's payload length, including a UInt32 extended length, and leaves the
		/// stream at the first payload byte so the caller can read the object itself.
		/// uiBigObjectSize is untouched when the record is not found.
		/// </summary>
		public static bool ReadObjectSize(System.IO.BinaryReader oDataReader, ushort usiID, byte bSubIndex, ref UInt32 uiBigObjectSize)
		{
			uint uiSize = 0;
			long lOriginalPosition;
			if (Find(oDataReader, usiID, bSubIndex, out lOriginalPosition, out uiSize))
			{
				uiBigObjectSize = uiSize;
				return true;
			}
			return false;
		}


	}
}
