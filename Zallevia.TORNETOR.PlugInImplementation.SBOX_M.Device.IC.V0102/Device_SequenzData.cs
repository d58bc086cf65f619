/*
 * Holds one recorded sample of a device sequence: a timestamp, duration, time to trigger, a
 * counter, an image and a list of IO values, linked back to the sequence data list it belongs to.
 * The image is kept either in memory as an encoded byte array with a lazily decoded Bitmap cache,
 * or appended to the list's file stream and addressed there by start offset and length. Property
 * setters act only on real changes: they set the modified flag and raise DataChanged or
 * ImageDataChanged. The list's export style bits choose which text blocks ExportData_Draw paints,
 * and ExportData_GetSize reserves the height for the same blocks. A deserialized or cloned object
 * has no list link until Initialize is called.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Drawing;
using System.IO;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102.Data;
using System.Collections.Generic;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102
{
	/// <summary>
	/// Summary description for Device_SequenzData.
	/// </summary>
	[Serializable()]
	public class Device_SequenzData : ISequenzData_V0101, ISequenzData_Image, ISequenzData_IO, ISequenzData, System.IDisposable, System.ICloneable, ISerializable
	{
		/// <summary>
		/// Set once by Dispose and never cleared, so a second Dispose call (for example from the
		/// finalizer) returns at once.
		/// </summary>
		protected	bool									m_bIsDisposed = false;
		/// <summary>
		/// Back reference to the owning list; it supplies the export layout, the device, the image
		/// processing and the file stream for file-backed images. It is null after deserialization,
		/// after Clone and after Dispose.
		/// </summary>
		private		ISequenzDataList						m_itfSequenzDataList = null;
				
		/// <summary>
		/// Set by every property setter that changes a value and by SetImage; nothing in this class
		/// clears it, only the ModifiedFlag setter does.
		/// </summary>
		private		bool									m_bModifiedFlag = false;
       
        // Definition of the Data

		private		DateTime								m_oTime;			// in hh:mm:ss:ffffff (Stoptime measurement / CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator=".")
		/// <summary>
		/// Defaults to 100 ticks (10 µs) in Deserialize when the stored value is missing, but to
		/// zero in the constructors.
		/// </summary>
		private		TimeSpan								m_oTimeSpan_Duration;
		private		TimeSpan								m_oTimeSpan_TimeToTrigger;
		/// <summary>
		/// Read first in Deserialize because the fallback for a missing Time is derived from it.
		/// </summary>
		private		long									m_lCounter;

		// image information 
		private		uint									m_uiImageFormat;
		private		uint									m_uiImageType;
		/// <summary>
		/// Encoded image bytes for the in-memory mode; null while the image is file-backed.
		/// </summary>
		private		byte[]									m_oImageBitmapByteArray = null;
		/// <summary>
		/// Decoded cache of the byte array; the Image getter rebuilds it on demand and hands out
		/// copies, never this instance.
		/// </summary>
		private		Bitmap									m_oImageBitmap = null;
		/// <summary>
		/// File offset of the image in the list's file stream; -1 together with a length of -1
		/// means the image is not file-backed and the byte array is used instead.
		/// </summary>
		private		long									m_lImageInDataFile_StartPos = -1;
		/// <summary>
		/// Byte count of the file-backed image, written by SetImage from the appended array length.
		/// </summary>
		private		long									m_lImageInDataFile_Length = -1;
		private		int										m_iQuality = (int)2;

		private		Rectangle								m_oImageRectangle;						// displayed image rectangle

		// IO value list
		private		Device_SequenzData_IOList				m_oSequenzData_IOList = new Device_SequenzData_IOList();

		#region Constructors and Destructor

		/// <summary>
		/// Binds the sample to its list at creation; the IO list is still initialized only by
		/// Initialize.
		/// </summary>
		public Device_SequenzData( Device_SequenzDataList oSequenzDataList )
		{
			m_itfSequenzDataList = oSequenzDataList;
									
			m_oTime									= new DateTime( 0 );
			m_oTimeSpan_Duration					= new TimeSpan( 0 );
			m_oTimeSpan_TimeToTrigger				= new TimeSpan( 0 );
			m_lCounter								= 0;
			m_uiImageType							= (uint)0;
			m_oImageBitmapByteArray					= null;
			m_oImageBitmap							= null;
			m_oImageRectangle						= new Rectangle( 0, 0, 0, 0 );
			m_uiImageFormat							= (uint)0;
			m_iQuality								= (int)2;

			// Device independent IOList
			m_oSequenzData_IOList					= new Device_SequenzData_IOList( this );
			m_lImageInDataFile_StartPos				= -1;
			m_lImageInDataFile_Length				= -1;


		}
        /// <summary>
        /// Empty constructor
        /// </summary>
        public Device_SequenzData()
		{
            // Parameterless form used by Clone; the list stays null, so the Image getter returns
            // null until Initialize attaches a list.
            m_itfSequenzDataList = null;

			m_oTime									= new DateTime(0);
			m_oTimeSpan_Duration					= new TimeSpan(0);
			m_oTimeSpan_TimeToTrigger				= new TimeSpan(0);
			m_lCounter								= 0;
			m_uiImageType							= (uint)0;
			m_oImageBitmapByteArray					= null;
			m_oImageBitmap							= null;
			m_oImageRectangle						= new Rectangle( 0, 0, 0, 0 );
			m_uiImageFormat							= (uint)0;
			m_iQuality								= (int)2;

			// Device independent IOList
			m_oSequenzData_IOList					= new Device_SequenzData_IOList( this );
			m_lImageInDataFile_StartPos				= -1;
			m_lImageInDataFile_Length				= -1;
		}
		/// <summary>
		/// Serialization constructor
		/// </summary>
		/// <param name="oSerInfo"></param>
		/// <param name="oStrmContext"></param>
		protected Device_SequenzData( SerializationInfo oSerInfo, StreamingContext oStrmContext )
		{
			// Create new / default lists
			m_oSequenzData_IOList					= new Device_SequenzData_IOList( this );

			// The IO list created above is replaced by the stored one when it can be read, or by a
			// fresh one if that key is missing.
			Deserialize( oSerInfo, oStrmContext );
		}
		/// <summary>
		/// Destructor
		/// </summary>
		~Device_SequenzData()
		{
			// Runs the same cleanup as an explicit Dispose; the disposed flag keeps it from
			// running twice.
			Dispose();
		}

		public bool IsDisposed()
		{
			return m_bIsDisposed;
		}

		public void Dispose()
		{
			if ( m_bIsDisposed )
				return;
			// Flag is set before the cleanup so re-entrant or repeated calls do nothing.
			m_bIsDisposed = true;

			m_itfSequenzDataList = null;

			if ( m_oSequenzData_IOList != null )
			{
				m_oSequenzData_IOList.Dispose();
				m_oSequenzData_IOList = null;
			}

			if ( m_oImageBitmap != null )
			{
				m_oImageBitmap.Dispose();
				m_oImageBitmap = null;
			}

			// Only the reference is dropped; the byte array holds no unmanaged resources.
			m_oImageBitmapByteArray = null;
		}
		
		
		/// <summary>
		/// Initialize
		/// </summary>
		/// <param name="itfISequenzDataList"></param>
		/// <returns></returns>
		public bool Initialize( ISequenzDataList itfISequenzDataList )
		{
			// Required after deserialization or Clone, because neither sets the list link.
			m_itfSequenzDataList = itfISequenzDataList;

			// Now try to initialize all IO values
			m_oSequenzData_IOList.Initialize( this );

			// Always reports success; failures inside the IO list initialization are not reflected
			// here.
			return( true );
		}

		public ISequenzDataList SequenzDataList
		{
			get
			{
				return( m_itfSequenzDataList );
			}
		}
		#endregion

        #region Serialization / Deserialization
        /// <summary>
        /// for ISerializable
        /// </summary>
        /// <param name="oSerInfo"></param>
        /// <param name="oStrmContext"></param>
        public void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			// Entry point used by the formatter; all keys are written by Serialize.
			Serialize( oSerInfo, oStrmContext );
		}

		/// <summary>
		/// Serialization
		/// </summary>
		/// <param name="oSerInfo"></param>
		/// <param name="oStrmContext"></param>
		protected void Serialize( SerializationInfo oSerInfo, StreamingContext oStrmContext )
		{
			// Key names here must match those read in Deserialize, since fields are looked up by
			// name.
			oSerInfo.AddValue( "Counter",						m_lCounter   );
			oSerInfo.AddValue( "Time",							m_oTime ); 
			oSerInfo.AddValue( "TimeSpan_Duration",				m_oTimeSpan_Duration );
			oSerInfo.AddValue( "TimeSpan_TimeToTrigger",		m_oTimeSpan_TimeToTrigger );
			
			oSerInfo.AddValue( "ImageType",						m_uiImageType );
			oSerInfo.AddValue( "ImageFormat",					m_uiImageFormat );
			oSerInfo.AddValue( "ImageQuality",					m_iQuality );
			// Only the encoded bytes are stored; the decoded bitmap cache and the list reference
			// are not serialized and are rebuilt later.
			oSerInfo.AddValue( "ImageBitmapByteArray",			m_oImageBitmapByteArray );
			oSerInfo.AddValue( "ImageInDataFile_StartPos",		m_lImageInDataFile_StartPos );
			oSerInfo.AddValue( "ImageInDataFile_Length",		m_lImageInDataFile_Length );
			oSerInfo.AddValue( "ImageRectangle",				m_oImageRectangle );

			oSerInfo.AddValue( "SequenzData_IOList",			m_oSequenzData_IOList );
			
		}

		/// <summary>
		/// Deserialization
		/// </summary>
		/// <param name="oSerInfo"></param>
		/// <param name="oStrmContext"></param>
		/// <returns></returns>
		protected bool Deserialize( SerializationInfo oSerInfo, StreamingContext oStrmContext )
		{
			// Turns false when any key is missing or the stored image cannot be decoded, while the
			// object still ends up with usable defaults.
			bool									bResult = true;
			SerializationException					exc;

			// Each field is read in its own try block, so a key absent from older data only
			// defaults that one field instead of aborting the whole read.
			try			{	m_lCounter					= (long)oSerInfo.GetValue( "Counter",						typeof( long )    );		}
			catch( SerializationException e )	{	exc = e; Trace.WriteLine( exc.ToString() ); m_lCounter = (long)0; bResult = false; }

			// Missing Time falls back to the counter times 1000 ticks, so a counter of 5 gives
			// 5000 ticks, which is 0.5 ms after the zero DateTime.
			try			{	m_oTime						= (DateTime)oSerInfo.GetValue( "Time",						typeof( DateTime ) );	}
			catch( SerializationException e )	{	exc = e; Trace.WriteLine( exc.ToString() ); m_oTime = new DateTime( m_lCounter * 1000 ); bResult = false; }
				
			try			{	m_oTimeSpan_Duration			= (TimeSpan)oSerInfo.GetValue( "TimeSpan_Duration",			typeof( TimeSpan ) );	}
			catch( SerializationException e )	{	exc = e; Trace.WriteLine( exc.ToString() ); m_oTimeSpan_Duration = new TimeSpan( 100 ); bResult = false; }
				
			try			{	m_oTimeSpan_TimeToTrigger	= (TimeSpan)oSerInfo.GetValue( "TimeSpan_TimeToTrigger",	typeof( TimeSpan ) );	}
			catch( SerializationException e )	{	exc = e; Trace.WriteLine( exc.ToString() ); m_oTimeSpan_TimeToTrigger = new TimeSpan( 0 ); bResult = false; }				

			try			{	m_uiImageType				= (uint)oSerInfo.GetValue( "ImageType",						typeof( uint ) );		}
			catch( SerializationException e )	{	exc = e; Trace.WriteLine( exc.ToString() ); m_uiImageType = 0; bResult = false; }

			try			{	m_uiImageFormat				= (uint)oSerInfo.GetValue( "ImageFormat",					typeof( uint ) );		}
			catch( SerializationException e )	{	exc = e; Trace.WriteLine( exc.ToString() ); m_uiImageFormat = 0; bResult = false; }

			try			{	m_iQuality					= (int)oSerInfo.GetValue( "ImageQuality",					typeof( int ) );		}
			catch( SerializationException e )	{	exc = e; Trace.WriteLine( exc.ToString() ); m_iQuality = 2; bResult = false; }

			// The cache is cleared first so a failed read below never leaves a bitmap from an
			// earlier state.
			m_oImageBitmap = null;
			try
			{
				m_oImageBitmapByteArray = (byte[])oSerInfo.GetValue( "ImageBitmapByteArray", typeof( byte[] ) );
				if ( m_oImageBitmapByteArray != null )
				{
					try
					{
						// Decoding right away checks that the stored bytes are a readable image;
						// an unreadable array is dropped rather than kept.
						m_oImageBitmap = new Bitmap( new MemoryStream( m_oImageBitmapByteArray ) );
					}

					catch ( Exception e )
					{				
						Trace.WriteLine( e.Message );
						m_oImageBitmapByteArray	= null;
						m_oImageBitmap = null;
						bResult = false;
					}
				}
			}		
			catch( SerializationException e )	{	exc = e; Trace.WriteLine( exc.ToString() ); m_oImageBitmapByteArray = null; m_oImageBitmap = null; bResult = false; }

			try			{	m_lImageInDataFile_StartPos	= (long)oSerInfo.GetValue( "ImageInDataFile_StartPos",		typeof( long ) );		}
			catch( SerializationException e )	{	exc = e; Trace.WriteLine( exc.ToString() ); m_lImageInDataFile_StartPos = -1; bResult = false; }

			try			{	m_lImageInDataFile_Length	= (long)oSerInfo.GetValue( "ImageInDataFile_Length",		typeof( long ) );		}
			catch( SerializationException e )	{	exc = e; Trace.WriteLine( exc.ToString() ); m_lImageInDataFile_Length = -1; bResult = false; }

			try			{	m_oImageRectangle			= (Rectangle)oSerInfo.GetValue( "ImageRectangle",			typeof( Rectangle ) );	}
			catch( SerializationException e )	{	exc = e; Trace.WriteLine( exc.ToString() ); m_oImageRectangle = new Rectangle( 0, 0, 0, 0 ); bResult = false; }

			// A missing IO list is replaced by an empty list owned by this object so later calls
			// on IOList find a list object.
			try			{	m_oSequenzData_IOList		= (Device_SequenzData_IOList)oSerInfo.GetValue( "SequenzData_IOList",	typeof( Device_SequenzData_IOList ) );	}
			catch( SerializationException e )	{	exc = e; Trace.WriteLine( exc.ToString() ); m_oSequenzData_IOList = new Device_SequenzData_IOList(this); bResult = false; }

			return( bResult );
		}
		/// <summary>
		/// Clone
		/// </summary>
		/// <returns></returns>
		public Object Clone()
		{
			// Values are copied through the public setters, so the clone ends up with ModifiedFlag
			// set whenever any copied value differs from its default.
			Device_SequenzData						res = new Device_SequenzData();
			res.Counter										= m_lCounter;
			res.Time										= m_oTime;
			res.TimeSpan_Duration							= m_oTimeSpan_Duration;
			res.TimeSpan_TimeToTrigger						= m_oTimeSpan_TimeToTrigger;
			res.ImageType									= m_uiImageType;		
			res.ImageFormat									= m_uiImageFormat;
			res.ImageQuality								= m_iQuality;
			if ( m_oImageBitmapByteArray != null )
			{
				// The byte array is copied element by element so the clone and the source never
				// share one buffer.
				res.ImageBitmapByteArray					= new byte[m_oImageBitmapByteArray.Length];
				m_oImageBitmapByteArray.CopyTo(res.ImageBitmapByteArray, 0);
			}
			res.ImageInDataFile_StartPos					= m_lImageInDataFile_StartPos;
			res.ImageInDataFile_Length						= m_lImageInDataFile_Length;
			res.ImageRectangle								= m_oImageRectangle;

			// The clone's IO list comes from its own constructor, and CopyFrom fills it from this
			// object's list.
			res.IOList.CopyFrom( this.m_oSequenzData_IOList );
			
			return( (Object)res );
        }	        	    
		#endregion	// #region Serialization / Deserialization

        #region Direct access to data
        /// <summary>
        /// Raised by the Time, duration, time to trigger and counter setters after the new value is
        /// stored.
        /// </summary>
        public event EventHandler DataChanged;
        protected void DataChanged_Raise()
        {
            // Listeners receive this object as sender and null event arguments.
            if (DataChanged != null)
                DataChanged(this, null);
        }
        /// <summary>
        /// Exposed so the owner can read and reset the dirty state after saving.
        /// </summary>
        public bool ModifiedFlag
		{
			get { return( m_bModifiedFlag ); }
			set { m_bModifiedFlag = value; }
		}

		/// <summary>
		/// value in hh:mm:ss.ffffff (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)
		/// </summary>
		public DateTime Time
		{
			get { return( m_oTime ); }
			set 
			{ 
				// Equal values are ignored, so repeated assignments neither mark the sample
				// modified nor raise the event.
				if ( m_oTime != value )
				{
					m_bModifiedFlag = true;
					m_oTime = value; 
					DataChanged_Raise();
				}
			}
		}

		/// <summary>
		/// Duration time
		/// </summary>
		public TimeSpan TimeSpan_Duration
		{
			get { return( m_oTimeSpan_Duration ); }
			set 
			{ 
				// Same change-only pattern as Time: flag first, then store, then notify.
				if ( m_oTimeSpan_Duration != value )
				{
					m_bModifiedFlag = true;
					m_oTimeSpan_Duration = value; 
					DataChanged_Raise();
				}
			}
		}
		
		/// <summary>
		/// Time to trigger
		/// </summary>
		public TimeSpan TimeSpan_TimeToTrigger
		{
			get { return( m_oTimeSpan_TimeToTrigger ); }
			set 
			{ 
				if ( m_oTimeSpan_TimeToTrigger != value )
				{
					m_bModifiedFlag = true;
					m_oTimeSpan_TimeToTrigger = value; 
					DataChanged_Raise();
				}
			}
		}

		/// <summary>
		/// Counter
		/// </summary>
		public long	Counter
		{
			get { return( m_lCounter ); }
			set 
			{ 
				// Same change-only pattern; listeners see the new value because the event is
				// raised after the assignment.
				if ( m_lCounter != value )
				{
					m_bModifiedFlag = true;
					m_lCounter = value; 
					DataChanged_Raise();
				}
			}
		}
		
		#endregion //#region Direct access to data

		#region Functionality Export as Data / Image

		#region Size functions

		/// <summary>
		/// Resulting size of descriptive text part in image into the bitmap file
		/// </summary>
		/// <param name="oFont"></param>		
		/// <returns></returns>
		public Size	ExportData_GetSize( Font oFont, uint uiTimeFormat )
		{
			// With no owning list there is no export style, so an empty size is returned.
			Size oFinalSize = new Size( 0, 0 );

			if ( this.SequenzDataList == null )
				return oFinalSize;
			
			// Starts at the same top margin of 5 pixels that ExportData_Draw uses for its first
			// line.
			int nPos			= 5;
			// Line pitch is the font size rounded to whole points plus 3, so a 10 pt font gives
			// (int)10.5 + 3 = 13 pixels.
			int nHeightFont		= (int)(oFont.SizeInPoints + 0.5) + 3;
			// Bit 1 device name, bit 2 image information, bit 4 IO values, bit 8 device
			// properties; each set bit adds the height its block uses in ExportData_Draw.
			int nStyle			= this.SequenzDataList.ExportData_Style;
			
			// write device information, if requested
			if ( ( nStyle & 1 ) == 1 )
			{
				if ( this.SequenzDataList != null )
				{
					if ( this.SequenzDataList.Device != null )
					{
						// Name line plus the blank line after it; for style 3 with a 10 pt font
						// the total is 5 + 2*13 + 9*13 = 148.
						nPos += 2 * nHeightFont;
					}
				}
			}

			// write
			if ( ( nStyle & 2 ) == 2 )	nPos += 9 * nHeightFont;		
			// One spacer line plus one line per IO entry, matching the loop and the trailing gap
			// in ExportData_Draw.
			if ( ( nStyle & 4 ) == 4 )	nPos = nPos + nHeightFont + this.m_oSequenzData_IOList.Count * nHeightFont;
			// Frame rate and exposure time take two lines each, plus the gap line.
			if ( ( nStyle & 8 ) == 8 )  nPos = nPos + 5 * nHeightFont;

			// Width is a fixed 250 pixels regardless of font or text length.
			oFinalSize.Width  = 250;
			oFinalSize.Height = nPos;
			return oFinalSize;
		}

		#endregion

		#region Draw

		/// <summary>
		/// Draws
		/// </summary>		
		/// <param name="oBmpGrafics"></param>
		/// <param name="oFont"></param>
		public void ExportData_Draw( Graphics oBmpGrafics, Font oFont )
		{
            // Passing zero DateTimes makes the full overload skip both the absolute time and the
            // time relative to the marker.
            ExportData_Draw(oBmpGrafics, oFont, new DateTime(0), new DateTime(0), 0);
		}
		
		/// <summary>
		/// Draws Text Block
		/// </summary>
		/// <param name="oBmpGrafics"></param>
		/// <param name="oFont"></param>
		public void ExportData_Draw( Graphics oBmpGrafics, Font oFont, DateTime oStart, DateTime oReferenceTime, uint uiTimeFormat )
		{
			// Nothing is drawn without a list and device, because the name, translations and
			// parameters all come from the device.
			if ( ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ISequenzDataList)this.SequenzDataList) == null || ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ISequenzDataList)this.SequenzDataList).Device == null )
				return;
			
			// Every text line uses this single brush colour.
			Color clText		= Color.FromArgb( 0, 153, 255 );
			SolidBrush txBrush  = new SolidBrush( clText );
			
			// All positions below are offsets from the list's ExportData_Pos; labels sit 10 pixels
			// in and values a further 5 pixels.
			int nPosX			= 10;
			int nPosY			= 5;
			int nHeightFont		= (int)(oFont.SizeInPoints + 0.5) + 3;
			// The same style bits as in ExportData_GetSize, so the drawn height matches the
			// reserved height.
			int nStyle			= this.SequenzDataList.ExportData_Style;
           
			// write device information, if requested
			if ( ( nStyle & 1 ) == 1 )
			{
				// The device is cast to its network properties interface to read the display name.
				oBmpGrafics.DrawString( ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties)this.SequenzDataList.Device).DeviceName, oFont, txBrush, (float)(this.SequenzDataList.ExportData_Pos.X + nPosX), (float)(this.SequenzDataList.ExportData_Pos.Y + nPosY) );
				nPosY = nPosY + nHeightFont;
                nPosY = nPosY + nHeightFont; // Raum zwischen
			}

			string									s;
			// image information, if requested        
			if ( ( nStyle & 2 ) == 2 )
			{
				// Each label is translated through the device, with the German text as the
				// fallback when no translation is found.
				s = ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)this.SequenzDataList.Device).Translate( "CommonTitle.ImageNumber", "Bildnummer" );
				oBmpGrafics.DrawString( s, oFont, txBrush, (float)(this.SequenzDataList.ExportData_Pos.X + nPosX), (float)(this.SequenzDataList.ExportData_Pos.Y + nPosY) );
				nPosY =  nPosY + nHeightFont;

				s = Counter.ToString();
				oBmpGrafics.DrawString( s, oFont, txBrush, (float)(this.SequenzDataList.ExportData_Pos.X + nPosX + 5), (float)(this.SequenzDataList.ExportData_Pos.Y + nPosY) );
				nPosY =  nPosY + nHeightFont;

				// zeit, falls time-variablen gefüllt sind
				if ( oStart.Ticks != 0 && oReferenceTime.Ticks != 0 )
				{
					s = ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)this.SequenzDataList.Device).Translate( "CommonTitle.ImageTime", "Bildzeit (absolut)" );
					oBmpGrafics.DrawString( s, oFont, txBrush, (float)(this.SequenzDataList.ExportData_Pos.X + nPosX), (float)(this.SequenzDataList.ExportData_Pos.Y + nPosY) );
					nPosY =  nPosY + nHeightFont;

					// The time format value selects one of the layouts documented on
					// FormatDateTime.
					s = FormatDateTime( this.Time, uiTimeFormat, oStart, oReferenceTime );
					oBmpGrafics.DrawString( s, oFont, txBrush, (float)(this.SequenzDataList.ExportData_Pos.X + nPosX + 5), (float)(this.SequenzDataList.ExportData_Pos.Y + nPosY) );
					nPosY =  nPosY + nHeightFont;
				}
				
				s = ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)this.SequenzDataList.Device).Translate( "CommonTitle.ImageTimeToTrigger", "Bildzeit (relativ zu Trigger)" );
				oBmpGrafics.DrawString( s, oFont, txBrush, (float)(this.SequenzDataList.ExportData_Pos.X + nPosX), (float)(this.SequenzDataList.ExportData_Pos.Y + nPosY) );
				nPosY =  nPosY + nHeightFont;

				s = this.FormatTimeSpan( TimeSpan_TimeToTrigger );
				oBmpGrafics.DrawString( s, oFont, txBrush, (float)(this.SequenzDataList.ExportData_Pos.X + nPosX + 5), (float)(this.SequenzDataList.ExportData_Pos.Y + nPosY) );
				nPosY =  nPosY + nHeightFont;

				// Needs only the reference time; the difference from it is shown as a time span.
				if ( oReferenceTime.Ticks != 0 )
				{
					s = ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)this.SequenzDataList.Device).Translate( "CommonTitle.ImageTimeToReference", "Bildzeit (relativ zu 0-Marke)" );
					oBmpGrafics.DrawString( s, oFont, txBrush, (float)(this.SequenzDataList.ExportData_Pos.X + nPosX), (float)(this.SequenzDataList.ExportData_Pos.Y + nPosY) );
					nPosY =  nPosY + nHeightFont;

					// A sample taken before the reference gives a negative span.
					s = this.FormatTimeSpan( Time - oReferenceTime );
					oBmpGrafics.DrawString( s, oFont, txBrush, (float)(this.SequenzDataList.ExportData_Pos.X + nPosX + 5), (float)(this.SequenzDataList.ExportData_Pos.Y + nPosY) );
					nPosY =  nPosY + nHeightFont;
				}

                // Blank line closing the block, counted in the 9 lines reserved by
                // ExportData_GetSize.
                nPosY = nPosY + nHeightFont; // Raum zwischen
			}

			// write device dependent statuses, if requested
			if ( ( nStyle & 4 ) == 4 )
			{
				// IO Values
				int											nCount = this.m_oSequenzData_IOList.Count;
				// An empty IO list draws nothing here but still gets the spacer line below, as
				// ExportData_GetSize expects.
				if ( nCount > 0 )
				{
					Color									clLED1 = Color.Black;
					Color									clLED2 = Color.Yellow;
					SolidBrush								sbLED1 = new SolidBrush( clLED1 );
					SolidBrush								sbLED2 = new SolidBrush( clLED2 );
					Device_SequenzData_IOData				oIOData = null;
					for ( int i=0;i<nCount;i++ )
					{
						// Entries of any other type are skipped without advancing the line
						// position, so fewer lines may be drawn than reserved.
						oIOData = this.m_oSequenzData_IOList[i] as Device_SequenzData_IOData;
						if ( oIOData != null )
						{
							int								nX = this.SequenzDataList.ExportData_Pos.X + nPosX;
							int								nY = this.SequenzDataList.ExportData_Pos.Y + nPosY;
							String							sState = oIOData.Value.ToString();
							
							// Value "0" gives a black dot, "1" a yellow dot, and any other value
							// gets text only.
							if ( sState == "0" )
								oBmpGrafics.FillEllipse( sbLED1, nX, nY + 5, 10, 10 );
							else if ( sState == "1" )
								oBmpGrafics.FillEllipse( sbLED2, nX, nY + 5, 10, 10 );
							
							// Text starts 10 pixels right of the dot's left edge so the 10 pixel
							// dot sits before it.
							oBmpGrafics.DrawString( oIOData.Name + ": " + sState, oFont, txBrush, nX + 10, nY );							
							nPosY =  nPosY + nHeightFont;
						}
					}
				}

                nPosY = nPosY + nHeightFont; // Raum zwischen
			}

			// write device properties, if requested
			if ( ( nStyle & 8 ) == 8 )
			{
                // Only a list of this concrete type carries frame rate and exposure time;
                // otherwise the block is left out.
                Device_ParameterList device_parameterList = this.SequenzDataList.Device.Device_ParameterList as Device_ParameterList;
                if (device_parameterList != null)
				{
					s = ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)this.SequenzDataList.Device).Translate( "Device_PropertyCtrl.m_oLblFrameRate", "Bildrate" );
					oBmpGrafics.DrawString( s, oFont, txBrush, (float)(this.SequenzDataList.ExportData_Pos.X + nPosX), (float)(this.SequenzDataList.ExportData_Pos.Y + nPosY) );
					nPosY =  nPosY + nHeightFont;
                    s = device_parameterList.FrameRate.ToString();
					oBmpGrafics.DrawString( s, oFont, txBrush, (float)(this.SequenzDataList.ExportData_Pos.X + nPosX + 5), (float)(this.SequenzDataList.ExportData_Pos.Y + nPosY) );
					nPosY =  nPosY + nHeightFont;

					s = ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)this.SequenzDataList.Device).Translate( "Device_PropertyCtrl.m_oLblExposureTime", "Belichtungszeit [µs]" );
					oBmpGrafics.DrawString( s, oFont, txBrush, (float)(this.SequenzDataList.ExportData_Pos.X + nPosX), (float)(this.SequenzDataList.ExportData_Pos.Y + nPosY) );
					nPosY =  nPosY + nHeightFont;
                    s = device_parameterList.ExposureTime.ToString();
					oBmpGrafics.DrawString( s, oFont, txBrush, (float)(this.SequenzDataList.ExportData_Pos.X + nPosX + 5), (float)(this.SequenzDataList.ExportData_Pos.Y + nPosY) );
					nPosY =  nPosY + nHeightFont;

                    // Gap line after the block, counted in the 5 lines reserved by
                    // ExportData_GetSize.
                    nPosY = nPosY + nHeightFont; // Raum zwischen
				}
			}

		}

		/// <summary>
		/// Draw Image
		/// </summary>
		/// <param name="oBmpGrafics"></param>
		public void ExportImage_Draw( Graphics oBmpGrafics )
		{
			// Without a list neither the style nor the position is known.
			if ( this.SequenzDataList == null )
				return;

			// The image is drawn only for style 0.
			if ( this.SequenzDataList.ExportImage_Style == (int)0 )
			{					
				// The getter returns a new processed copy each time, so it is disposed right after
				// drawing.
				Bitmap oBitmap = this.Image;
				if ( oBitmap != null )
				{                
					// Draw Image
					oBmpGrafics.DrawImage( oBitmap, this.SequenzDataList.ExportImage_Pos );
					oBitmap.Dispose();
					oBitmap = null;
				}
			}
		}
		#endregion

		#region Format functions

		/// <summary>
		/// Format the current time of this sequence data point. Only very
		/// specific time formats are allowed
		/// 
		/// return = 2002-02-02 13:02:01.636436
		/// Possible formats
		/// 0 : full date and time
		/// 1 : time of day
		/// 2 : seconds / fraction
		/// 3 : total seconds relative to start
		/// 4 : seconds relative to marker
		/// 
		/// Use these formats also for the DataView
		/// </summary>
		/// <param name="uiFormat"></param>
		/// <returns></returns>
        public string FormatDateTime(DateTime oTime, uint uiFormat, DateTime oStart, DateTime oMarker)
		{			
			// Formats 3 and 4 print total seconds with six decimals, so 12.5 seconds after the
			// start gives "..:12.500000"; any unknown format falls back to format 0.
			switch( uiFormat )
			{
				// The default DateTime text has no fraction, so six digits of fraction are
				// appended separately.
				case 0:	return oTime.ToString() + "." + oTime.ToString("ffffff");					// Full
				case 1: return oTime.ToString("T") + "." + oTime.ToString("ffffff");				// Uhrzeit
				// Shows only the seconds of the minute, so 13:02:05.123456 gives "..:05.123456".
				case 2:	return string.Format( "..:{0:d2}.{1}", oTime.Second, oTime.ToString("ffffff") );	// Sekunden/ms
				case 3:	return string.Format( "..:{0:f6}", (oTime - oStart).TotalSeconds );	// Total sec
				case 4: return string.Format( "..:{0:f6}", (oTime - oMarker).TotalSeconds );// Marker Relative sec
				default:return oTime.ToString() + "." + oTime.ToString("ffffff");					// Full
			}
		}

		/// <summary>
		/// Time span
		/// </summary>
		/// <param name="oTimeSpan"></param>
		/// <returns></returns>
		public string FormatTimeSpan( TimeSpan oTimeSpan )
		{
			// TimeSpan text carries up to seven fraction digits, for example "00:00:01.2345678".
			string s = oTimeSpan.ToString();
			int nLength = s.Length;
			// Anything longer than the eight characters of "hh:mm:ss" loses its last character,
			// turning seven fraction digits into six to match FormatDateTime.
			if ( nLength > 8 )
				s = s.Remove( nLength-1, 1 );  // remove last digit
			return s;
		}

		#endregion

		#endregion

        #region Functionality Image Process

        /// <summary>
        /// Raised by the image setters and by SetImage, separately from DataChanged, so listeners
        /// can react only to image changes.
        /// </summary>
        public event EventHandler ImageDataChanged;
        protected void ImageDataChanged_Raise()
        {
            if (ImageDataChanged != null)
                ImageDataChanged(this, null);
        }

		/// <summary>
		/// File Start position (big file handling)
		/// </summary>
		/// 
		public long ImageInDataFile_StartPos
		{
			get { return( m_lImageInDataFile_StartPos ); }
			set 
			{ 
				// Change-only update as for the data properties; the file content itself is not
				// touched.
				if ( m_lImageInDataFile_StartPos != value )
				{
					m_bModifiedFlag = true;
					m_lImageInDataFile_StartPos = value;
					
					// inform about modified data
					ImageDataChanged_Raise();					
				}
			}
		}
		
		
		/// <summary>
		/// File Length (big file handling)
		/// </summary>
		/// 
		public long ImageInDataFile_Length
		{
			get { return( m_lImageInDataFile_Length ); }
			set 
			{ 
				if ( m_lImageInDataFile_Length != value )
				{
					m_bModifiedFlag = true;
					m_lImageInDataFile_Length = value;
					
					// inform about modified data
					ImageDataChanged_Raise();					
				}
			}
		}
				
		/// <summary>
		/// Bitmap of the image as byte array. Short size images may have bitmap info here. But big images also.
		/// </summary>
		public byte[] ImageBitmapByteArray
		{
			get { return( m_oImageBitmapByteArray ); }
			set 
			{ 
				// Compares references, not contents, so assigning a different array with the same
				// bytes still counts as a change; the decoded cache is not reset here.
				if ( m_oImageBitmapByteArray != value )
				{
					m_bModifiedFlag = true;
					m_oImageBitmapByteArray = value;
				
					// inform about modified data
					ImageDataChanged_Raise();				
				}
			}
		}
		/// <summary>
		/// Save image. This function is new in V0102 for big file handling
		/// </summary>
		/// <param name="baImageData"></param>
		public void SetImage( byte[] baImageData )
		{
			// A list with an open file stream switches to the file-backed mode; otherwise the
			// bytes are kept in memory.
			if ( m_itfSequenzDataList != null )
			{
				FileStream								oStreamOfFile = m_itfSequenzDataList.SequenzDataListFile_Stream;
				if ( oStreamOfFile != null )
				{
					// A DeviceException is thrown before anything is written or any field changes.
					if ( !oStreamOfFile.CanWrite )
						throw new DeviceException( this.SequenzDataList.Device, "Could not write to .sbov file since it is write protected" );

					// append the image data at the end of the data file
					long								lFileLength = oStreamOfFile.Length;
					// Appending stops once the file reaches 2,000,000,000 bytes.
					if ( lFileLength >= 2000000000 )
						throw new DeviceException( this.SequenzDataList.Device, "File limit of .sbov file is reached" );

					// The offset is the old file end, so each image occupies its own region after
					// all earlier writes.
					m_lImageInDataFile_StartPos = lFileLength;
					try
					{
						// Position is set explicitly because earlier reads through the Image
						// getter move the shared stream.
						oStreamOfFile.Position = lFileLength;
						oStreamOfFile.Write( baImageData, 0, baImageData.Length );
						m_lImageInDataFile_Length = baImageData.Length;
					}
					catch( Exception e )
					{
						throw new DeviceException( this.SequenzDataList.Device, "Could not write to .sbov file", e );
					}

					// In-memory copies are dropped so the Image getter reads from the file.
					m_oImageBitmapByteArray = null;
					m_oImageBitmap = null;

					// inform about modified data
					m_bModifiedFlag = true;
					ImageDataChanged_Raise();
					return;
				}
			}

			// -1 in both fields sends the Image getter to the in-memory branch.
			m_lImageInDataFile_StartPos = -1;
			m_lImageInDataFile_Length = -1;
			try 
			{
				// A null array simply clears the image and still counts as a modification.
				m_oImageBitmapByteArray = baImageData;
				m_oImageBitmap = null;
				if ( m_oImageBitmapByteArray != null )
					m_oImageBitmap = new Bitmap( new MemoryStream( m_oImageBitmapByteArray ) );

				// inform about modified data
				m_bModifiedFlag = true;
				ImageDataChanged_Raise();				
			}
			catch( Exception e )
			{
				Trace.Write( "Device_SequenzData.SetImage() : Bilddaten sind fehlerhaft !" );
				// The offsets stay -1 and the image is left empty before the exception reaches the
				// caller.
				m_oImageBitmapByteArray = null;
				throw new DeviceException( this.SequenzDataList != null ? this.SequenzDataList.Device : null, "Could not create Bitmap from received data", e );
			}
		}
		
		/// <summary>
		/// Image. This function is new in V0102 for big file handling
		/// </summary>
		public Bitmap Image
		{
			get
			{
				// Without a list there is no file stream and no image processing, so even an
				// in-memory image returns null.
				if ( this.m_itfSequenzDataList == null )
					return( null );

				// Non-negative offset and length mean file-backed mode; if the stream is missing
				// or unreadable, the getter falls through to return null.
				if ( m_lImageInDataFile_Length >= 0 && m_lImageInDataFile_StartPos >= 0 )
				{
					FileStream							oStreamOfFile = m_itfSequenzDataList.SequenzDataListFile_Stream;
					if ( oStreamOfFile != null )
					{
						// data is present in the referred dataFile
						if (	oStreamOfFile.CanRead		// need the stream for reading
							&&  m_lImageInDataFile_StartPos >= 0
							&&  m_lImageInDataFile_StartPos < (long)oStreamOfFile.Length
							)
						{						
							Bitmap						oBitmap = null;
							try
							{
								// Seeks on the stream shared with SetImage and reads exactly the
								// recorded length.
								oStreamOfFile.Position = m_lImageInDataFile_StartPos;									
								byte[] data = new byte[m_lImageInDataFile_Length];									
								oStreamOfFile.Read( data, 0, data.Length );										
								MemoryStream            oMemStream = new MemoryStream( data, 0, data.Length );									
								Bitmap					tempBitmap = new Bitmap( oMemStream );
								// The image is copied into a new Bitmap so the result stays valid
								// after the memory stream and the temporary bitmap are released.
								oBitmap = new Bitmap( tempBitmap );
								oMemStream.Close();
								oMemStream = null;
								tempBitmap.Dispose();
								
								// Image process        
								SequenzDataList.ImageProcess( ref oBitmap, SequenzDataList.DisplayImage_Process );
							}
							catch
							{
								Trace.Write( "Device_SequenzData.Image getter: Bilddaten oder Datei / Position sind fehlerhaft !" );
								// After a failed read the offsets are reset to -1, so later calls
								// use the in-memory branch and return null when no bytes are
								// stored.
								m_lImageInDataFile_StartPos = -1;
								m_lImageInDataFile_Length = -1;
							}
							
							// The caller owns the returned bitmap and must dispose it.
							return( oBitmap );
						}
					}
				}
				else
				{
					// The cache is decoded lazily, once, for data set through ImageBitmapByteArray
					// or restored without a bitmap.
					if ( m_oImageBitmap == null && m_oImageBitmapByteArray != null )
					{
						try
						{
							m_oImageBitmap = new Bitmap( new MemoryStream( m_oImageBitmapByteArray ) );
						}
						catch ( Exception e)
						{				
							Trace.WriteLine( e.Message );
							// Unreadable bytes are dropped so the decode is not retried on every
							// call.
							m_oImageBitmapByteArray	= null;
							m_oImageBitmap = null;
						}
					}

					// get bitmap
					if ( m_oImageBitmap != null )
					{
						// copy the bitmap
						Bitmap						oBitmap = new Bitmap( m_oImageBitmap );
						
						// Image process        
						this.SequenzDataList.ImageProcess( ref oBitmap, this.m_itfSequenzDataList.DisplayImage_Process );
						
						return( oBitmap );
					}
				}
				
				return( null );
			}
		}
		
		/// <summary>
		/// Image format of the current content
		/// </summary>
		public uint ImageFormat
		{
			get { return( m_uiImageFormat ); }
			set 
			{ 
				// Same change-only pattern as the other image properties.
				if ( m_uiImageFormat != value )
				{
					m_bModifiedFlag = true;
					m_uiImageFormat = value;
				
					// inform about modified data
					ImageDataChanged_Raise();				
				}
			}
		}

		/// <summary>
		/// Image type of the current content
		/// </summary>
		public uint	ImageType
		{
			get { return( m_uiImageType ); }
			set 
			{ 
				if ( m_uiImageType != value )
				{
					m_bModifiedFlag = true;
					m_uiImageType = value;
				
					// inform about modified data
					ImageDataChanged_Raise();				
				}
			}
		}
		
		/// <summary>
		/// Image quality
		/// </summary>
		public int	ImageQuality
		{
			get { return( m_iQuality ); }
			set 
			{ 
				if ( m_iQuality != value )
				{
					m_bModifiedFlag = true;
					m_iQuality = value;
				
					// inform about modified data
					ImageDataChanged_Raise();				
				}
			}
		}
		
		/// <summary>
		/// displayed image rectangle
		/// </summary>
		public Rectangle ImageRectangle
		{
			get 
			{				
				return( m_oImageRectangle ); 
			}
			set 
			{				
				// Rectangle compares by value, so equal coordinates are ignored.
				if ( m_oImageRectangle != value )
				{
					m_bModifiedFlag = true;
					m_oImageRectangle = value;
				
					// inform about modified data
					ImageDataChanged_Raise();				
				}
			}
		}

		#endregion // #region Functionality Image Process
        
        #region Functionality IO Values

        public event EventHandler IODataChanged;
        /// <summary>
        /// Public and virtual, it passes on the caller's sender and arguments unchanged instead of
        /// using this object.
        /// </summary>
        public virtual void IODataChanged_Raise(object sender, EventArgs e)
        {
            if (IODataChanged != null)
                IODataChanged(sender, e);
        }
        /// <summary>
        /// Exposed as the interface; Clone uses CopyFrom on it to fill a new sample's list.
        /// </summary>
        public ISequenzData_IOList IOList
		{
			get { return( m_oSequenzData_IOList ); }
		}
		#endregion // #region Functionality IO Values
	}
}
