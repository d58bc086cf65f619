/*
 * Declares the storage kinds a flash table entry can have and the operations of a device link. The
 * interface covers connecting by a 64-bit unique ID with a timeout and a progress callback,
 * disconnecting, and checking online status and state. It also covers loading and returning the
 * flash table list, raw memory reads, RAM writes, and block reads and writes for flash and FRAM.
 */
using System;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware
{
	#region IEShell Interface

	/// <summary>
	/// The explicit values 0 and 1 matter because FlashTableList_Entry stores this enum in
	/// serialized data.
	/// </summary>
	public enum eFlashTableList_EntryStorageType
	{
		FLASH = 0,
		FRAM = 1
	}

	public interface IEShell
	{

		#region Communication Control

		#region Connection of a Device

		bool ConnectDevice(Int64 lUniqueID, Int32 iWaitConnect_Timeout, IProgressCallback itfProgressCallback);

		#endregion

		#region Disconnection of a Device

		void DisconnectDevice();

		#endregion

		#region Test if device online
		
		bool DeviceOnline
		{
			get;
		}
		
		#endregion

		#region Query EShellState
		
		EShell.eState State
		{
			get;
		}
		
		#endregion
		
		#region Query Flash Table List

		FlashTableList FlashTableList
		{
			get;
		}

		#endregion

		#region Load Flash Table List

		/// <summary>
		/// Returns only a success flag; the loaded list is read through the FlashTableList
		/// property.
		/// </summary>
		bool LoadFlashTableList();

		#endregion

		#region Read Memory

		byte[] MemoryRead(UInt32 uiAddress, UInt32 uiLength, IProgressCallback itfProgressCallback);

		#endregion

		#region RAM Write

		bool RAMWrite(UInt32 uiRAMStartAddress, byte[] byData, IProgressCallback itfProgressCallback);

		#endregion

		#endregion

		#region FlashBlock Flash Specific Functions

		#region Read of a Flash Block

		/// <summary>
		/// Reads are addressed by block name plus an offset, while FlashWrite takes an absolute
		/// start address and length.
		/// </summary>
		byte[] FlashRead(string strBlockName, UInt32 uiOffset, UInt32 uiRequiredLength, IProgressCallback itfProgressCallback);
			
		#endregion


		#region Write of a Flash Block

		bool FlashWrite(UInt32 uiFlashStartAddress, UInt32 uiFlashLength, byte[] baData, UInt32 uiRAMStartAddress, IProgressCallback itfProgressCallback);
		
		#endregion

		#endregion

		#region FlashBlock FRAM Specific Functions

		#region Read of a FRAM Block
		
		
		/// <summary>
		/// Unlike FlashRead, this read also takes a RAM start address, like both write methods.
		/// </summary>
		byte[] FRAMRead(string strBlockName, UInt32 uiOffset, UInt32 uiRequiredLength, UInt32 uiRAMStartAddress, IProgressCallback itfProgressCallback);

		#endregion

		#region Write of a FRAM Block
		bool FRAMWrite(UInt32 uiFRAMStartAddress, UInt32 uiFRAMLength, byte[] baData, UInt32 uiRAMStartAddress, IProgressCallback itfProgressCallback);
		#endregion

		#endregion
	}



	#endregion
}
