/*
 * Holds one recorded sequence entry: a counter, a timestamp, two time spans, an image with its
 * format settings, and a list of IO entries. The image is stored in one of two places. It can be
 * appended to the owning list's shared data file and located by start offset and length, or it can
 * be kept in memory as encoded bytes with a lazily decoded bitmap. SetImage chooses the place, and
 * the Image getter reads from whichever place is set. Initialize must hand over the owning
 * ISequenzDataList first, because file storage and image reading both go through it. Setters mark
 * the entry modified and raise DataChanged or ImageDataChanged only when a value actually changes;
 * the nested IOList class wraps an ArrayList and raises ListContentChanged on each mutation.
 */
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100
{
	using System;
	using System.Drawing;
	using System.Diagnostics;
	using System.Windows.Forms;
	using System.Runtime.CompilerServices;
	using System.Runtime.Serialization;
	using System.IO;

	using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
	using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100.Data;

	#region *** ISequenzData V2.0xx ***

	[Serializable()]
	public partial class Device_SequenzData : ISequenzData_Image, ISequenzData_IO, ISequenzData, IDisposable, ICloneable, ISerializable 
	{
		public Device_SequenzData() {}
		/// <summary>
		/// Deserialization constructor. The owner list reference stays null, IOList is a fresh
		/// empty list, and ModifiedFlag stays false. The bool from Deserialize is discarded, so
		/// missing keys silently leave field defaults.
		/// </summary>
		protected Device_SequenzData(SerializationInfo oSerInfo, StreamingContext oStrmContext) {Deserialize(oSerInfo, oStrmContext);}
		~Device_SequenzData() {Dispose();}

		private ISequenzDataList m_itfSequenzDataList = null;

		#region *** interface ISequenzData ***

		/// <summary>
		/// Stores the owning list, which Image, the file branch of SetImage and ExportImage_Draw
		/// all dereference. The IOList's Initialize called here returns true and keeps nothing.
		/// </summary>
		public bool Initialize(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ISequenzDataList itfISequenzDataList)
		{
			m_itfSequenzDataList = itfISequenzDataList;
			m_oSequenzData_IOList.Initialize(this);
			return(true);
		}

		public ISequenzDataList		SequenzDataList 
		{
			get {return(m_itfSequenzDataList);}
		}

		protected bool	m_bIsDisposed		= false;
		/// <summary>
		/// The m_bIsDisposed guard makes repeated calls, including the one from the finalizer, do
		/// nothing. Afterwards Image returns null because the owner reference is gone. Image bytes
		/// already appended to the data file are left untouched.
		/// </summary>
		public void Dispose()
		{
			if (m_bIsDisposed) return;
			m_bIsDisposed = true;

			m_itfSequenzDataList = null;
			if (m_oImageBitmap != null)
			{
				m_oImageBitmap.Dispose();
				m_oImageBitmap = null;
			}
			m_oImageBitmapByteArray = null;
		}

		public bool IsDisposed() {return(m_bIsDisposed);}

		public void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext) {Serialize(oSerInfo, oStrmContext);}
		/// <summary>
		/// Key names must match those read in Deserialize. IOList, ModifiedFlag and the owner list
		/// are not written. For a file-stored image only the offset and length are saved, so the
		/// data file has to be available again for Image to work.
		/// </summary>
		protected void Serialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			oSerInfo.AddValue("Counter", m_lCounter);
			oSerInfo.AddValue("Time", m_oTime);
			oSerInfo.AddValue("TimeSpan_Duration", m_oTimeSpan_Duration);
			oSerInfo.AddValue("TimeSpan_TimeToTrigger", m_oTimeSpan_TimeToTrigger);

			oSerInfo.AddValue("ImageType", m_uiImageType);
			oSerInfo.AddValue("ImageFormat", m_uiImageFormat);
			oSerInfo.AddValue("ImageQuality", m_iQuality);

			oSerInfo.AddValue("ImageBitmapByteArray", m_oImageBitmapByteArray);
			oSerInfo.AddValue("ImageInDataFile_StartPos", m_lImageInDataFile_StartPos);
			oSerInfo.AddValue("ImageInDataFile_Length", m_lImageInDataFile_Length);

			oSerInfo.AddValue("ImageRectangle", m_oImageRectangle);
		}

		/// <summary>
		/// Reads the keys written by Serialize; a missing key keeps the field's default and makes
		/// the result false.
		/// </summary>
		protected bool Deserialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			bool bResult = true;
			// Each key is read in its own try, so one missing key costs only that field and the
			// rest are still read.
			try {m_lCounter = oSerInfo.GetInt64("Counter");} catch(SerializationException) {bResult = false;}
			try {m_oTime = oSerInfo.GetDateTime("Time");} catch(SerializationException) {bResult = false;}
			try {m_oTimeSpan_Duration = (TimeSpan)oSerInfo.GetValue("TimeSpan_Duration", typeof(TimeSpan));} catch(SerializationException) {bResult = false;}
			try {m_oTimeSpan_TimeToTrigger = (TimeSpan)oSerInfo.GetValue("TimeSpan_TimeToTrigger", typeof(TimeSpan));} catch(SerializationException) {bResult = false;}
			try {m_uiImageType = oSerInfo.GetUInt32("ImageType");} catch(SerializationException) {bResult = false;}
			try {m_uiImageFormat = oSerInfo.GetUInt32("ImageFormat");} catch(SerializationException) {bResult = false;}
			try {m_iQuality = oSerInfo.GetInt32("ImageQuality");} catch(SerializationException) {bResult = false;}
			try {m_oImageBitmapByteArray = (byte[])oSerInfo.GetValue("ImageBitmapByteArray", typeof(byte[]));} catch(SerializationException) {bResult = false;}
			try {m_lImageInDataFile_StartPos = oSerInfo.GetInt64("ImageInDataFile_StartPos");} catch(SerializationException) {bResult = false;}
			try {m_lImageInDataFile_Length = oSerInfo.GetInt64("ImageInDataFile_Length");} catch(SerializationException) {bResult = false;}
			try {m_oImageRectangle = (Rectangle)oSerInfo.GetValue("ImageRectangle", typeof(Rectangle));} catch(SerializationException) {bResult = false;}
			return(bResult);
		}

		/// <summary>
		/// Fills a new instance through its public setters. Any value that differs from the
		/// defaults therefore sets the clone's ModifiedFlag; for example, Counter 5 differs from 0,
		/// so the flag becomes true. The clone has no owner list and a new empty IOList, so its
		/// Image returns null until Initialize is called.
		/// </summary>
		public object Clone()
		{
			Device_SequenzData oClone			= new Device_SequenzData();
			oClone.Counter						= m_lCounter;
			oClone.Time							= m_oTime;
			oClone.TimeSpan_Duration			= m_oTimeSpan_Duration;
			oClone.TimeSpan_TimeToTrigger		= m_oTimeSpan_TimeToTrigger;

			oClone.ImageType					= m_uiImageType;
			oClone.ImageFormat					= m_uiImageFormat;
			oClone.ImageQuality					= m_iQuality;

			if (m_oImageBitmapByteArray != null)
			{
				// Deep copy, so the clone and the original never share one buffer. A null source
				// leaves the clone's array null.
				oClone.ImageBitmapByteArray		= new byte[m_oImageBitmapByteArray.Length];
				m_oImageBitmapByteArray.CopyTo(oClone.ImageBitmapByteArray, 0);
			}
			oClone.ImageInDataFile_StartPos		= m_lImageInDataFile_StartPos;
			oClone.ImageInDataFile_Length		= m_lImageInDataFile_Length;

			oClone.ImageRectangle				= m_oImageRectangle;

			return(oClone);
		}

		/// <summary>
		/// Set by every setter that changes a value and by SetImage; only the ModifiedFlag setter
		/// clears it.
		/// </summary>
		private bool m_bModifiedFlag			= false;

		// gets raised when any data features change
		private EventHandler					eh_DataChanged;
		public event EventHandler				DataChanged									
		{
			// Synchronized add and remove lock on this instance, so subscribing from several
			// threads cannot lose handlers.
			[MethodImpl(MethodImplOptions.Synchronized)] add	{eh_DataChanged += value;} 
			[MethodImpl(MethodImplOptions.Synchronized)] remove	{eh_DataChanged -= value;}
		}
		/// <summary>
		/// Handlers receive null instead of EventArgs.Empty and must not dereference e.
		/// </summary>
		protected void DataChanged_Raise() {if (eh_DataChanged != null) eh_DataChanged(this, null);}

		public bool ModifiedFlag 
		{
			get {return(m_bModifiedFlag);}
			set {m_bModifiedFlag = value;}
		}

		#endregion *** interface ISequenzData ***

		#region *** interface ISequenzData_General ***

		private DateTime				m_oTime					= System.DateTime.MinValue;
		private TimeSpan				m_oTimeSpan_Duration	= System.TimeSpan.Zero;
		private TimeSpan				m_oTimeSpan_TimeToTrigger= System.TimeSpan.Zero;
		private long					m_lCounter;

		/// <summary>
		/// Same pattern as the other three general properties: an equal value does nothing,
		/// otherwise the flag is set, the value stored and DataChanged raised, in that order.
		/// </summary>
		public DateTime Time
		{
			get {return(m_oTime);}
			set 
			{
				if (m_oTime != value)
				{
					m_bModifiedFlag = true;
					m_oTime = value;
					DataChanged_Raise();
				}
			}
		}

		public TimeSpan TimeSpan_Duration
		{
			get {return(m_oTimeSpan_Duration);}
			set 
			{
				if (m_oTimeSpan_Duration != value)
				{
					m_bModifiedFlag = true;
					m_oTimeSpan_Duration = value;
					DataChanged_Raise();
				}
			}
		}

		public TimeSpan TimeSpan_TimeToTrigger
		{
			get {return(m_oTimeSpan_TimeToTrigger);}
			set 
			{
				if (m_oTimeSpan_TimeToTrigger != value)
				{
					m_bModifiedFlag = true;
					m_oTimeSpan_TimeToTrigger = value;
					DataChanged_Raise();
				}
			}
		}

		public long Counter
		{
			get {return(m_lCounter);}
			set 
			{
				if (m_lCounter != value)
				{
					m_bModifiedFlag = true;
					m_lCounter = value;
					DataChanged_Raise();
				}
			}
		}

		#endregion *** interface ISequenzData_General ***

		#region *** interface ISequenzData_ExportData ***

		/// <summary>
		/// Writes the owning device's name in a fixed blue at ExportData_Pos shifted 10 right and 5
		/// down. Without an owner list or device it draws nothing.
		/// </summary>
		public void ExportData_Draw(Graphics oBmpGrafics, System.Drawing.Font oFont) 
		{	
			Color oColor = Color.FromArgb(0, 0x99, 0xFF);
			SolidBrush oBrush = new SolidBrush(oColor);
			if (this.SequenzDataList != null && this.SequenzDataList.Device != null)
				oBmpGrafics.DrawString(this.SequenzDataList.Device.DeviceName, 
					oFont, 
					oBrush, 
					this.SequenzDataList.ExportData_Pos.X + 10, 
					this.SequenzDataList.ExportData_Pos.Y + 5);
		}

		#endregion *** interface ISequenzData_ExportData ***

		#region *** interface ISequenzData_Image ***

		/// <summary>
		/// Only export style 0 draws the image. Image returns a new bitmap on every call, which is
		/// why it is disposed right after drawing.
		/// </summary>
		public void ExportImage_Draw(Graphics oBmpGrafics) 
		{	
			if (this.SequenzDataList.ExportImage_Style == 0)
			{
				Bitmap oBmpImage = this.Image;
				if (oBmpImage != null)
				{
					oBmpGrafics.DrawImage(oBmpImage, this.SequenzDataList.ExportImage_Pos);
					oBmpImage.Dispose();  
					oBmpImage = null;
				}
			}
		}

		// gets raised when the image has beed changed
		private EventHandler					eh_ImageDataChanged;
		public event EventHandler				ImageDataChanged									
		{
			[MethodImpl(MethodImplOptions.Synchronized)] add	{eh_ImageDataChanged += value;} 
			[MethodImpl(MethodImplOptions.Synchronized)] remove	{eh_ImageDataChanged -= value;}
		}
		protected void ImageDataChanged_Raise() {if (eh_ImageDataChanged != null) eh_ImageDataChanged(this, null);}

		// image
		private long							m_lImageInDataFile_StartPos = -1;
		/// <summary>
		/// A value of -1 means the image is not in the data file. Only when both this and the
		/// length are 0 or more does the Image getter read from the file. The setter changes only
		/// the number, not the file or the cached bitmap.
		/// </summary>
		public long ImageInDataFile_StartPos
		{
			get {return(m_lImageInDataFile_StartPos);}
			set 
			{
				if (m_lImageInDataFile_StartPos != value)
				{
					m_bModifiedFlag = true;
					m_lImageInDataFile_StartPos = value;
					ImageDataChanged_Raise();
				}
			}
		}

		private long							m_lImageInDataFile_Length = -1;
		/// <summary>
		/// Byte count of the image in the data file, -1 when there is none; together with the start
		/// offset it picks the branch in Image.
		/// </summary>
		public long ImageInDataFile_Length
		{
			get {return(m_lImageInDataFile_Length);}
			set 
			{
				if (m_lImageInDataFile_Length != value)
				{
					m_bModifiedFlag = true;
					m_lImageInDataFile_Length = value;
					ImageDataChanged_Raise();
				}
			}
		}

		private byte[]							m_oImageBitmapByteArray	= null;
		/// <summary>
		/// The change test compares references, so reassigning the same array after editing its
		/// contents neither sets the flag nor raises the event.
		/// </summary>
		public byte[] ImageBitmapByteArray
		{
			get {return(m_oImageBitmapByteArray);}
			set 
			{
				if (m_oImageBitmapByteArray != value)
				{
					m_bModifiedFlag = true;
					m_oImageBitmapByteArray = value; 
					ImageDataChanged_Raise();
				}
			}
		}

		/// <summary>
		/// Prefers file storage when the owner has a writable stream; otherwise keeps the bytes in
		/// memory and decodes them once to check them.
		/// </summary>
		public void SetImage(byte[] baImageData)
		{
			if (m_itfSequenzDataList != null)		//	versuch Bilddaten in Datei zu schreiben
			{
				FileStream oFileStr = m_itfSequenzDataList.SequenzDataListFile_Stream;
				if (oFileStr != null)
					if (oFileStr.CanWrite)
					{
						// Appending at the current end keeps earlier images' offsets valid. For
						// example, with a 1000-byte file and 250 bytes of data, the offset becomes
						// 1000, the length 250, and the file grows to 1250.
						long lPos = oFileStr.Length;
						oFileStr.Position = lPos;
						oFileStr.Write(baImageData, 0, baImageData.Length); 
						m_lImageInDataFile_StartPos	= lPos;
						m_lImageInDataFile_Length	= baImageData.Length;
						// Dropping the in-memory copies makes the offset and length, now 0 or
						// more, the only source for Image.
						m_oImageBitmapByteArray	= null;
						m_oImageBitmap			= null;
						m_bModifiedFlag = true;
						ImageDataChanged_Raise();
						return;
					}
			}
			// The -1 markers send later Image calls to the in-memory branch.
			m_lImageInDataFile_StartPos	= -1;
			m_lImageInDataFile_Length	= -1;
			try
			{
				m_oImageBitmapByteArray = baImageData;
				m_oImageBitmap = null;
				if (m_oImageBitmapByteArray != null)
					m_oImageBitmap = new Bitmap(new MemoryStream(m_oImageBitmapByteArray));
				m_bModifiedFlag = true;
				ImageDataChanged_Raise();
			}
			catch
			{
				System.Diagnostics.Trace.Write("Device_SequenzData.SetImage() : Bilddaten sind fehlerhaft !");
				m_oImageBitmapByteArray = null;
			}
		}

		/// <summary>
		/// Returns a new, processed Bitmap that the caller owns and must dispose. It returns null
		/// without an owner list, even when in-memory bytes exist.
		/// </summary>
		public System.Drawing.Bitmap Image
		{
			get
			{
				if (m_itfSequenzDataList == null) return null;
				//	versuch Bilddaten aus Datei zu holen
				if (m_lImageInDataFile_Length >= 0 && m_lImageInDataFile_StartPos >= 0)
				{
					FileStream oFileStr = m_itfSequenzDataList.SequenzDataListFile_Stream;
					if (oFileStr != null)
						if (oFileStr.CanRead)
							if (m_lImageInDataFile_StartPos >= 0 && m_lImageInDataFile_StartPos < oFileStr.Length)
							{
								Bitmap oBmpTemp = null;
								try
								{
									oFileStr.Position = m_lImageInDataFile_StartPos;
									byte[] baEnd = new byte[m_lImageInDataFile_Length];
									oFileStr.Read(baEnd, 0, baEnd.Length);
									MemoryStream oMemStr = new MemoryStream(baEnd, 0, baEnd.Length);
									Bitmap oBmp = new Bitmap(oMemStr);
									// A Bitmap built from a stream needs that stream to stay open
									// in GDI+, so the image is copied into a stream-independent
									// bitmap before the stream and the first bitmap are closed.
									oBmpTemp = new Bitmap(oBmp);
									oMemStr.Close();
									oMemStr = null;
									oBmp.Dispose();
									// Applies the owner's display processing to the copy; it is
									// passed by ref, so the processing may replace the bitmap
									// object.
									SequenzDataList.ImageProcess(ref oBmpTemp, SequenzDataList.DisplayImage_Process);
								}
								catch
								{
									System.Diagnostics.Trace.Write("Device_SequenzData.Image getter: Bilddaten oder Datei / Position sind fehlerhaft !");
									// Resetting the markers makes later calls use the in-memory
									// branch. The return below gives null unless the failure came
									// from ImageProcess; in that case the unprocessed copy is
									// returned.
									m_lImageInDataFile_StartPos = -1;
									m_lImageInDataFile_Length = -1;
								}
								return(oBmpTemp);
							}
				}
				else
				{
					// Decodes the cached bitmap only once; it is kept until SetImage replaces it
					// or Dispose releases it.
					if (m_oImageBitmap == null && m_oImageBitmapByteArray != null)
					{
						try
						{
							m_oImageBitmap = new Bitmap(new MemoryStream(m_oImageBitmapByteArray));
						}
						catch(Exception ex)
						{
							System.Diagnostics.Trace.WriteLine (ex.Message);
							m_oImageBitmapByteArray = null;
							m_oImageBitmap = null;
						}
					}
					if (m_oImageBitmap != null)
					{
						// Processing and returning a copy keeps the cached bitmap unchanged even
						// when the caller disposes the result.
						Bitmap oBmp = new Bitmap(m_oImageBitmap);
						SequenzDataList.ImageProcess(ref oBmp, m_itfSequenzDataList.DisplayImage_Process);
						return(oBmp);
					}
				}
				return(null);
			}
		}

		/// <summary>
		/// Decoded from m_oImageBitmapByteArray, owned by this object and released in Dispose.
		/// </summary>
		private Bitmap							m_oImageBitmap			= null;
		private uint							m_uiImageFormat			= 0;
		private int								m_iQuality				= 2;
		private uint							m_uiImageType			= 0;
		private Rectangle						m_oImageRectangle		= new Rectangle(0,0,0,0);

		/// <summary>
		/// The format, type, quality and rectangle setters raise ImageDataChanged, not DataChanged,
		/// and change only metadata, never the stored image bytes.
		/// </summary>
		public uint ImageFormat
		{
			get {return(m_uiImageFormat);}
			set 
			{
				if (m_uiImageFormat != value)
				{
					m_bModifiedFlag = true;
					m_uiImageFormat = value;
					ImageDataChanged_Raise();
				}
			}
		}

		public uint ImageType
		{
			get {return(m_uiImageType);}
			set 
			{
				if (m_uiImageType != value)
				{
					m_bModifiedFlag = true;
					m_uiImageType = value;
					ImageDataChanged_Raise();
				}
			}
		}

		public int ImageQuality
		{
			get {return(m_iQuality);}
			set 
			{
				if (m_iQuality != value)
				{
					m_bModifiedFlag = true;
					m_iQuality = value;
					ImageDataChanged_Raise();
				}
			}
		}

		public Rectangle ImageRectangle
		{
			get {return(m_oImageRectangle);}
			set 
			{
				// Rectangle is a struct, so this compares position and size by value.
				if (m_oImageRectangle != value)
				{
					m_bModifiedFlag = true;
					m_oImageRectangle = value;
					ImageDataChanged_Raise();
				}
			}
		}

		#endregion *** interface ISequenzData_Image ***

		#region *** interface ISequenzData_IO ***

		// gets raised when the IO data changes
		private EventHandler					eh_IODataChanged;
		public event EventHandler				IODataChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)] add	{eh_IODataChanged += value;} 
			[MethodImpl(MethodImplOptions.Synchronized)] remove	{eh_IODataChanged -= value;}
		}

		/// <summary>
		/// Created with the object, including deserialized and cloned objects, and never replaced,
		/// so IOList always returns the same instance.
		/// </summary>
		private Data.Device_SequenzData_IOList m_oSequenzData_IOList = new Data.Device_SequenzData_IOList();
		public ISequenzData_IOList IOList
		{
			get {return(m_oSequenzData_IOList);}
		}

		#endregion *** interface ISequenzData_IO ***
	}

	#endregion *** ISequenzData ***

	#region *** Device_SequenzData_IOList ***

	namespace Data
	{
		using System;
		using System.Collections;
		using System.Runtime.Serialization;

		using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
		using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100;

		/// <summary>
		/// Zusammenfassung für Device_SequenzData_IOList.
		/// </summary>
		public class Device_SequenzData_IOList: ISequenzData_IOList, IDisposable, ICloneable, ISerializable, IList, ICollection, IEnumerable
		{
			/// <summary>
			/// The parameterless constructor leaves SequenzData null; the overload below records
			/// the owning entry.
			/// </summary>
			public Device_SequenzData_IOList() {m_oaArrayList = new ArrayList();}
			public Device_SequenzData_IOList(Device_SequenzData oDevice_SequenzData) 
			{m_oaArrayList = new ArrayList(); m_itfSequenzData = oDevice_SequenzData;}
			protected Device_SequenzData_IOList(SerializationInfo oSerInfo, StreamingContext oStrmContext) 
			{m_oaArrayList = new ArrayList(); Deserialize(oSerInfo, oStrmContext);}
			~Device_SequenzData_IOList() {Dispose();}

			private ISequenzData m_itfSequenzData = null;

			/// <summary>
			/// Clear raises ListContentChanged, so each call, including the one from the finalizer,
			/// notifies subscribers again.
			/// </summary>
			public void Dispose()
			{
				Clear();
				m_itfSequenzData = null;
			}

			#region *** interface ISerializable -function implementation ***

			public void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext) {Serialize(oSerInfo, oStrmContext);}
			protected void Serialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
			{
				// The whole ArrayList is stored under one key, so every element must itself be
				// serializable for the formatter.
				oSerInfo.AddValue("Device_SequenzData_IOList", m_oaArrayList);
			}

			protected bool Deserialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
			{    
				bool bResult = true;
				try {m_oaArrayList = (ArrayList)oSerInfo.GetValue("Device_SequenzData_IOList", typeof(ArrayList));}
				catch(SerializationException){bResult=false;}
				return(bResult);
			}

			#endregion *** interface ISerializable -function implementation ***

			#region *** interface ISequenzData_IOList implementation ***

			/// <summary>
			/// Returns true and keeps nothing; SequenzData is set only by the constructor overload.
			/// </summary>
			public bool Initialize(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ISequenzData itfSequenzData)
			{
				return(true);
			}

			public ISequenzData SequenzData 
			{
				get {return(m_itfSequenzData);}
			}

			// gets raised when something in the list changes
			private EventHandler					eh_ListContentChanged;
			public event EventHandler				ListContentChanged
			{
				[MethodImpl(MethodImplOptions.Synchronized)] add	{eh_ListContentChanged += value;} 
				[MethodImpl(MethodImplOptions.Synchronized)] remove	{eh_ListContentChanged -= value;}
			}
			/// <summary>
			/// Passes null EventArgs, as the entry's own events do.
			/// </summary>
			protected void ListContentChanged_Raise() {if (eh_ListContentChanged != null) eh_ListContentChanged(this, null);}

			public int IndexOf(IDevice_Parameter_ID itfParaID)
			{
				throw new NotImplementedException();
			}

			public bool Contains(IDevice_Parameter_ID itfParaID)
			{
				throw new NotImplementedException();
			}
		
			public ISequenzData_IOData GetIOData(IDevice_Parameter_ID itfParaID)
			{
				throw new NotImplementedException();
			}

			public bool GetIODataValue(IDevice_Parameter_ID itfParaID, ref ValueType oValue)
			{
				throw new NotImplementedException();
			}
								
			public bool SetIODataValue(IDevice_Parameter_ID itfParaID, ValueType oValue)
			{
				throw new NotImplementedException();
			}
								
			/// <summary>
			/// Clears first, so passing this list itself leaves it empty, because Count is read
			/// after Clear. ListContentChanged fires once for Clear and once per added clone.
			/// Elements that are not ISequenzData_IOData are skipped, so the copy can be shorter
			/// than the source.
			/// </summary>
			public void CopyFrom(ISequenzData_IOList itfSequenzData_IOList)
			{
				Clear();
				if (itfSequenzData_IOList != null)
				{
					int iCount = itfSequenzData_IOList.Count;
					for (int i = 0; i < iCount; i++)
					{
						ISequenzData_IOData itfIOData_Source = itfSequenzData_IOList[i] as ISequenzData_IOData;
						if (itfIOData_Source != null)
							Add(itfIOData_Source.Clone());
					}
				}
			}						

			#endregion *** interface ISequenzData_IOList implementation ***

			#region *** interface IList - function implementation ***

			protected ArrayList m_oaArrayList = null;
			public int Add(object value) 
			{
				// Raised after the insert, so handlers already see the new Count.
				int iIndex = m_oaArrayList.Add(value);
				ListContentChanged_Raise();
				return(iIndex);
			}

			public bool Contains(object value) 
			{
				return (m_oaArrayList.Contains (value));
			}

			public void Clear() 
			{
				m_oaArrayList.Clear ();
				ListContentChanged_Raise();
			}

			public int IndexOf (object value) 
			{
				return (m_oaArrayList.IndexOf (value));
			}

			public void Insert (int index, object value) 
			{
				m_oaArrayList.Insert (index, value);
				ListContentChanged_Raise();
			}

			/// <summary>
			/// Raises ListContentChanged even when the value was not in the list and nothing
			/// changed.
			/// </summary>
			public void Remove (object value) 
			{
				m_oaArrayList.Remove (value);
				ListContentChanged_Raise();
			}

			public void RemoveAt (int index) 
			{
				m_oaArrayList.RemoveAt (index);
				ListContentChanged_Raise();
			}

			public bool IsReadOnly 
			{
				get {return (m_oaArrayList.IsReadOnly);}
			}

			public bool IsFixedSize 
			{
				get {return (m_oaArrayList.IsFixedSize);}
			}
			#endregion *** interface Ilist -function implementation ***

			#region *** interface ICollection -function implementation ***
			public void CopyTo (Array array, int index) 
			{
				throw (new NotImplementedException ());
			}

			public int Count 
			{
				get {return (m_oaArrayList.Count);}
			}

			public object SyncRoot 
			{
				get {return (m_oaArrayList.SyncRoot);}
			}
			#endregion *** interface ICollection -function implementation ***

			#region *** interface ICloneable -function implementation ***
			/// <summary>
			/// Produces a list without an owner whose items are clones made by CopyFrom, not shared
			/// references.
			/// </summary>
			public object Clone() 
			{
				Device_SequenzData_IOList oDevice_SequenzData_IOList_Clone = new Device_SequenzData_IOList();
				oDevice_SequenzData_IOList_Clone.CopyFrom(this);
				return(oDevice_SequenzData_IOList_Clone);
			}
			#endregion *** interface ICloneable -function implementation ***

			#region *** interface IEnumerable -function implementation ***
			public bool IsSynchronized 
			{
				get {return (m_oaArrayList.IsSynchronized);}
			}

			public IEnumerator GetEnumerator () 
			{
				return (m_oaArrayList.GetEnumerator());
			}
			#endregion *** interface IEnumerable -function implementation ***

			#region *** interface IList - indexer -implementation ***
			public object this[int index] 
			{
				get {return (m_oaArrayList[index]);}
				set
				{
					// Compares object references, so value types boxed separately always count as
					// different. For example, assigning 5 to an index twice raises the event both
					// times.
					if (m_oaArrayList[index] != value)
					{
						m_oaArrayList[index] = value;
						ListContentChanged_Raise();
					}
				}
			}
			#endregion *** interface IList - indexer -implementation ***
		}
	}

	#endregion *** Device_SequenzData_IOList ***
}
