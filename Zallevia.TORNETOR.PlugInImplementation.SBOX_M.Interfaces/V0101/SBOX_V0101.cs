/*
 * Defines the V0101 additions to the SBOX_M plug-in interfaces: event args that carry both the
 * base record status and an extended V0101 status, a security exception with a device-in-use
 * check, an IPv4-to-integer helper, the extended status enum, and interfaces that extend the
 * device, network, sequence-data and tab-page contracts. The event args convert between the two
 * status enums by numeric cast, so the two enums' values are matched only by their numbers. The
 * one exception is RecordCtrl_RecordContinued, which base listeners see as RecordCtrl_Recording.
 */
using System;
using System.Collections.Specialized;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using System.Net;
using System.Collections;
using System.Drawing;
using System.Net.Sockets;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101
{
	public class DeviceRecordStatus_V0101_EventArgs : DeviceRecordStatusEventArgs
	{
		protected eDevice_RecordStatus_V0101 m_eDeviceRecordStatus_V0101;

		/// <summary>
		/// With no device given, both statuses are set to -1, which is Error in the V0101 enum, and
		/// the base status and mode are cast from the same -1.
		/// </summary>
		public DeviceRecordStatus_V0101_EventArgs()
		{
			m_itfDevice							= null;
			m_eDevice_RecordMode				= (eDevice_RecordMode)( -1 );
			m_eDeviceRecordStatus				= (eDevice_RecordStatus)( -1 );
			m_eDeviceRecordStatus_V0101			= eDevice_RecordStatus_V0101.Error;
		}

		public DeviceRecordStatus_V0101_EventArgs( IDevice itfDevice, eDevice_RecordMode eRecordMode, eDevice_RecordStatus_V0101 eRecordStatus_V0101 )
		{
			m_itfDevice						= itfDevice;
			m_eDevice_RecordMode			= eRecordMode;
			
			// A continued recording is reported through the base RecordStatus as plain
			// RecordCtrl_Recording, while RecordStatus_V0101 keeps the exact value. Every other
			// value is cast by its number, so Stopped (10) becomes base status 10.
			if( eRecordStatus_V0101 == eDevice_RecordStatus_V0101.RecordCtrl_RecordContinued )
			{
				m_eDeviceRecordStatus		= eDevice_RecordStatus.RecordCtrl_Recording;
			}
			else
			{
				m_eDeviceRecordStatus		= (eDevice_RecordStatus)eRecordStatus_V0101;
			}
			m_eDeviceRecordStatus_V0101		= eRecordStatus_V0101;
		}

		public DeviceRecordStatus_V0101_EventArgs( IDevice itfDevice, eDevice_RecordMode eRecordMode, eDevice_RecordStatus eRecordStatus )
		{
			m_itfDevice						= itfDevice;
			m_eDevice_RecordMode			= eRecordMode;
			
			m_eDeviceRecordStatus			= eRecordStatus;
			// This conversion runs the other way with no special case, so a base status arrives in
			// RecordStatus_V0101 under whatever V0101 member has the same number.
			m_eDeviceRecordStatus_V0101		= (eDevice_RecordStatus_V0101)eRecordStatus;
		}


		override public IDevice Device
		{
			get{ return m_itfDevice; }
		}

		override public eDevice_RecordMode RecordMode
		{
			get{ return m_eDevice_RecordMode; }
		}

		override public eDevice_RecordStatus RecordStatus
		{
			get{ return m_eDeviceRecordStatus; }
		}

		virtual public eDevice_RecordStatus_V0101 RecordStatus_V0101
		{
			get{ return m_eDeviceRecordStatus_V0101; }
		}

	}


	public class SecurityException_V0101 : Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.SecurityException
	{
		public SecurityException_V0101(int iType)																	: base( iType )				{}
		public SecurityException_V0101(int iType, string strMessage)												: base( iType, strMessage )	{}
		public SecurityException_V0101(int iType, string strMessage, System.Exception exInnerexception )			: base( iType, strMessage, exInnerexception )	{}

		virtual public bool IsDeviceInUse
		{
			get
			{
				// This is true only for the DeviceInUse type code; every other type code gives
				// false.
				if( m_iExceptionType == (int)eSecurityException.DeviceInUse )
					return true;
				
				return false;
			}
		}

		virtual public int ExceptionType
		{
			get{ return m_iExceptionType;}
		}
	}


	public class Utils_V0101
	{
		public Utils_V0101()
		{
		}


		//
		// IPv4 Address Utilities
		//////////////////////////////////////////////////////////////////////////
		
		public static long	IPV4AddressToLong( IPAddress oIPAddress )
		{
			// A null address, a non-IPv4 address and an unexpected byte count all return 0, which
			// cannot be told apart from the address 0.0.0.0.
			if( oIPAddress == null )
			{
				return 0;
			}
			
			if( oIPAddress.AddressFamily != AddressFamily.InterNetwork )
			{
				return 0;
			}
						
			byte[]	arrbyAddress = oIPAddress.GetAddressBytes();

			if( arrbyAddress.Length != 4 )
			{
				return 0;
			}
			
			
			long longAddress
				= ( (long)( arrbyAddress[ 0 ] )       ) +
				  ( (long)( arrbyAddress[ 1 ] ) << 8  ) +
				  ( (long)( arrbyAddress[ 2 ] ) << 16 ) +
				  ( (long)( arrbyAddress[ 3 ] ) << 24 );
			
			
			return longAddress;
		}
	}





	public interface IDevice_NetworkProperties_V0101 : IDevice_NetworkProperties
	{
		string	DeviceNetwork_HostName
		{
			get;
			set;
		}
		
		string	DeviceNetwork_DomainName
		{
			get;
			set;
		}
	}


	public interface IDevice_V0101 : IDevice
									,IDevice_NetworkProperties
									,IHelp_Provider
									,ITranslation_Provider
	{
		new bool IsRecord_Continued();

		eDevice_RecordStatus_V0101 RecordStatus_V0101
		{
			get;
		}

		string RecordStatus_GetString( eDevice_RecordStatus_V0101 eRecordStatus_V0101 );
	}



	public interface ISequenzDataList_V0101 : ISequenzDataList
	{

		bool SequenzDataListFile_SetName( string strNewName, bool bChangeFileName );
		StringCollection GetDevicePlugInFiles();

		int GetSequenzData_IOList_MaxCount();
		ArrayList GetSequenzData_IOList_IntValues( int iIONumber );
		string GetSequenzData_IOList_Name( int iIONumber );
	}



	public interface ISequenzData_V0101 : ISequenzData
	{
		Size ExportData_GetSize( Font oFont, uint uiTimeFormat );
        void ExportData_Draw( Graphics oBmpGrafics, Font oFont, DateTime oStart, DateTime oReferenceTime, uint uiTimeFormat );
	}


	/// <summary>
	/// Each error state is the negative of its in-progress state, for example Initializing 3 and
	/// Initializing_Error -3, so the sign alone tells a failed phase from a running one.
	/// </summary>
	public enum eDevice_RecordStatus_V0101
	{
		Error = -1,
		NotAvailable = 0,
		Ready_NoDataAvailable = 1,
		Ready_DataAvailable = 2,
		Initializing = 3,
		Initializing_Error = -3,
		Initialized = 4,
		RecordCtrl_Waiting = 5,
		RecordCtrl_Waiting_Error = -5,
		RecordCtrl_Waited = 6,
		RecordCtrl_Recording = 7,
		RecordCtrl_Recording_Error = -7,
		RecordCtrl_Recorded = 8,
		Stopping = 9,
		Stopping_Error = -9,
		Stopped = 10,
		Downloading = 11,
		Downloading_Error = -11,
		Downloaded = 12,
		Archivating = 13,
		Archivating_Error = -13,
		Archivated = 14,
		Abort = 15,
		RecordCtrl_RecordContinued = 16,
	};



	public interface ITabPage_BasicCtrl_V0101 : ITabPage_BasicCtrl
	{
		new bool EnableDisplayUpdate
		{
			get;
			set;
		}
	}
}
