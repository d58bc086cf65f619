/*
 * Keeps one recorded frame of a sequence. It holds a counter, a capture time and two time spans,
 * image metadata, a list of IO values, and the image itself, either as bytes in memory or as an
 * offset and length in the owning list's open file stream. The owning list, bound by Initialize,
 * supplies that stream, the export style and positions, image processing, and the device used for
 * names and translated labels. Setters set the modified flag and raise DataChanged or
 * ImageDataChanged only when the value really changes. SetImage stores an image and the Image
 * getter returns a new processed Bitmap on each call; serialization and Clone copy the values but
 * not the owning list.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.Serialization;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101.Data;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101
{
	[Serializable()]
	public partial class Device_SequenzData : ISequenzData_V0101 , ISequenzData_Image , ISequenzData_IO , ISequenzData , IDisposable , ICloneable , ISerializable
	{
        #region Members
        #region == IDisposable ===================================================================
        /// <summary>
        /// Set once by Dispose and checked at its start, so the finalizer and an explicit Dispose
        /// call release resources only once.
        /// </summary>
        protected bool m_bIsDisposed = false;
        #endregion
        #region == Verknüpfungen ===================================================================
        /// <summary>
        /// Owning list, null until Initialize and again after Dispose. While it is null, the Image
        /// getter returns null and SetImage keeps images in memory only.
        /// </summary>
        ISequenzDataList m_itfSequenzDataList = null;   //!< Interface der Sequenz-Device-Liste
        #endregion
        #region == Daten des ISequenzData_Base-Interface===========================================================
        /// <summary>
        /// Set by every setter whose value changes and by SetImage. Only the ModifiedFlag setter
        /// clears it, and it is neither serialized nor copied by Clone.
        /// </summary>
        bool m_bModifiedFlag = false;       //!< zeigt Daten geändert (True) oder nicht (False)
        #endregion
        #region == Daten des ISequenzData_Image-Interface==========================================================
        /// <summary>
        /// Byte offset of the image in the owning list's file stream. -1 means the image is not in
        /// the file; the Image getter reads the file only when both this and the length are at
        /// least 0.
        /// </summary>
        long m_lImageInDataFile_StartPos = -1;  //!< Startposition der Bilddaten in der Datei
        /// <summary>
        /// Byte count of the image in the file stream, paired with the start position. Both are -1
        /// when the image is kept in memory.
        /// </summary>
        long m_lImageInDataFile_Length = -1;    //!< Länge der Bilddaten in der Datei
        /// <summary>
        /// Image bytes kept in memory. SetImage sets this to null after writing an image to the
        /// file, so at most one of memory and file holds the current image.
        /// </summary>
        byte[] m_oImageBitmapByteArray = null;  //!< Byte-Array des Bildes im Bitmap-Format
        /// <summary>
        /// Bitmap decoded from the byte array and cached. The Image getter never hands it out
        /// directly, only processed copies of it.
        /// </summary>
        Bitmap m_oImageBitmap = null;          //!< Bildobjekt-Member
        /// <summary>
        /// Starts at 2. The setter does not check any range, so any int is stored as given.
        /// </summary>
        int m_iQuality = (int)2;                //!< Bildqualität des Device: "0"schlecht,..."4"sehr gut
        #endregion
        #region == Daten des ISequenzData_IO-Interface========================================================
        /// <summary>
        /// Created by the field initializer for every constructor. Initialize later binds it to
        /// this object, and the deserialization constructor replaces it.
        /// </summary>
        Device_SequenzData_IOList m_oSequenzData_IOList = new Device_SequenzData_IOList();
        #endregion
        #endregion

        #region [Ctor] / [Dtor]
        /// <summary>
        /// Used by Clone. The new object has no owning list and its IO list is not bound until
        /// Initialize is called.
        /// </summary>
        public Device_SequenzData ()
        {
        }
        /// <summary>
        /// Ctor: Sequenzdaten der Liste (noch nicht in die Liste eingefügt)
        /// </summary>
        public Device_SequenzData ( Device_SequenzDataList oDevice_SequenzDataList ) : this ()
        {
            // Only stores the list reference and binds the IO list. The object is not added to the
            // list here.
            Initialize ( oDevice_SequenzDataList );
        }
        //------------------------------------------------------------------------------------
        /// <summary>
        /// Deserialization - Constructor / "Ctor": Rekonstruktion aus bzw. über Serialisierung
        /// </summary>
        /// <param name="oSerInfo">Serialisierungsobjekt: hält Daten holen und ablegen</param>
        /// <param name="oStrmContext">Serialisierungstream</param>
        //.....................................................................................
        protected Device_SequenzData ( SerializationInfo oSerInfo, StreamingContext oStrmContext )
        {
            //........................................................................
            // IO-Datenliste erzeugen
            m_oSequenzData_IOList = new Device_SequenzData_IOList ( this );
            // Daten einlesen
            Deserialize ( oSerInfo , oStrmContext );
        }
        //////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Dtor: Referenzierung löschen, ggf. ist danach das Objekt ungültig
        /// </summary>
        //.....................................................................................
        ~Device_SequenzData ()
        {
            // Because Dispose checks its flag first, this does nothing more when Dispose was
            // already called explicitly.
            Dispose ();
        }
        #endregion
        #region [IDisposable]
        // ===================================================================================
        /// <summary>
        /// Prüft ob sich das Object im ungültigen Zustand befindet (bereits freigegeben)
        /// </summary>
        /// <returns>Ergebnis der Abfrage. True = IsDisposed, False = OK</returns>
        //.....................................................................................
        public bool IsDisposed ()
        {
            // True from the first Dispose call on. After that, SequenzDataList and IOList return
            // null.
            return m_bIsDisposed;
        }
        // ===================================================================================
        /// <summary>
        /// Freigabe des Objects und der zugehörigen Ressourcen
        /// </summary>
        //.....................................................................................
        public void Dispose ()
        {
            // A repeated call returns here, so the IO list and Bitmap are never disposed twice.
            if ( m_bIsDisposed )
                return;
            //..................................................................
            m_bIsDisposed = true;
            //..................................................................
            // Verknüpfungen lösen
            m_itfSequenzDataList = null;
            // The IO list is owned by this object and disposed with it. Code holding the reference
            // from IOList must not use it afterwards.
            if ( m_oSequenzData_IOList != null )
            {
                // Disposes the IO list before the reference to it is dropped.
                m_oSequenzData_IOList.Dispose ();
                // From here on the IOList property returns null.
                m_oSequenzData_IOList = null;
            }
            //..................................................................
            // Bildobjekt
            if ( m_oImageBitmap != null )
            {
                // Releases the cached GDI+ Bitmap. Bitmaps that Image returned earlier are
                // separate copies and are not affected.
                m_oImageBitmap.Dispose ();
                m_oImageBitmap = null;
            }
            // Drops the in-memory bytes. An image stored in the list's file is left as it is; only
            // the offsets in this object stop being used.
            m_oImageBitmapByteArray = null;
        }
        #endregion
        #region [Init]
        //////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Initialisierung: Setzt die Liste und initialisiert die IO-Liste
        /// </summary>
        /// <param name="itfISequenzDataList">Sequenzdatenliste</param>
        /// <returns>Ergebnis der Initialisierung</returns>
        // -------------------------------------------------------------------
        public bool Initialize ( ISequenzDataList itfISequenzDataList )
        {
            // Zeiger speichern
            m_itfSequenzDataList = itfISequenzDataList;

            //.........................................................................
            // IO-Datenliste initialisieren
            m_oSequenzData_IOList.Initialize ( this );

            // Always returns true. A second call rebinds the object to another list and
            // initializes the IO list again with this object.
            return ( true );
        }
        #endregion
        //////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Liefert die zugehörige Baugruppendatenliste
        /// </summary>
        /// <returns>Zeiger auf Baugruppendatenliste</returns>
        // -------------------------------------------------------------------
        public ISequenzDataList SequenzDataList
        {
            // Reads the reference set by Initialize. The export and image methods check it for
            // null before they use it.
            get
            {
                // Returns null before Initialize and after Dispose.
                return ( m_itfSequenzDataList );
            }
		}

        #region [ISerializable]
        #region Methods
        /// <summary>
        /// Serialisierung: Legt die Daten des Objekts im Serialisierungsobjekt ab
        /// </summary>
        /// <param name="oSerInfo">Serialisierungsobjekt: hält Daten holen und ablegen</param>
        /// <param name="oStrmContext">Serialisierungstream</param>
        //...............................................................................
        public void GetObjectData ( SerializationInfo oSerInfo , StreamingContext oStrmContext )
        {
            // Delegates to Serialize so the key set is kept in one place.
            Serialize ( oSerInfo , oStrmContext );
        }
        //////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Serialisierung: Legt die Daten des Objekts im Serialisierungsobjekt ab
        /// </summary>
        /// <param name="oSerInfo">Serialisierungsobjekt: hält Daten holen und ablegen</param>
        /// <param name="oStrmContext">Serialisierungstream</param>
        //...............................................................................
        protected void Serialize ( SerializationInfo oSerInfo , StreamingContext oStrmContext )
        {
            // Every key written here must be read with the same name and type in Deserialize. The
            // modified flag, the owning list and the cached Bitmap are not written; the Bitmap is
            // rebuilt from the byte array by the Image getter.
            oSerInfo.AddValue ( "Counter" , m_lCounter );

            // DateTime and TimeSpan values are written as structs. Deserialize reads Time with
            // GetDateTime and the two spans with GetValue.
            oSerInfo.AddValue ( "Time" , m_oTime );
            oSerInfo.AddValue ( "TimeSpan_Duration" , m_oTimeSpan_Duration );
            oSerInfo.AddValue ( "TimeSpan_TimeToTrigger" , m_oTimeSpan_TimeToTrigger );

            // Both are uint, so Deserialize must read them with GetUInt32.
            oSerInfo.AddValue ( "ImageType" , m_uiImageType );
            oSerInfo.AddValue ( "ImageFormat" , m_uiImageFormat );
            oSerInfo.AddValue ( "ImageQuality" , m_iQuality );
            // Null when the image lives in the file. In that case only the two offsets below
            // describe the image, and they are useful only with the same .sbov file.
            oSerInfo.AddValue ( "ImageBitmapByteArray" , m_oImageBitmapByteArray );

            // Written as long and read back with GetInt64. The value -1 means the image is not in
            // the file.
            oSerInfo.AddValue ( "ImageInDataFile_StartPos" , m_lImageInDataFile_StartPos );
            oSerInfo.AddValue ( "ImageInDataFile_Length" , m_lImageInDataFile_Length );
            // Rectangle is a struct and is read back with GetValue and a cast.
            oSerInfo.AddValue ( "ImageRectangle" , m_oImageRectangle );

            // The IO list is written as a nested object; its own serialization decides what it
            // contains.
            oSerInfo.AddValue ( "SequenzData_IOList" , m_oSequenzData_IOList );
        }
        /// <summary>
        /// Deserialisierung: liest die von Serialize abgelegten Daten
        /// </summary>
        protected bool Deserialize ( SerializationInfo oSerInfo , StreamingContext oStrmContext )
        {
            // Becomes false when a read throws SerializationException, for example when a key is
            // missing. Fields read before the failure keep their new values and later ones keep
            // their defaults. The deserialization constructor ignores the result.
            bool bResult = true;
            try
            {
                // Keys are read in the order they were written. The order matters only because a
                // failure stops all reads after it.
                m_lCounter = oSerInfo.GetInt64 ( "Counter" );
                m_oTime = oSerInfo.GetDateTime ( "Time" );
                // GetValue returns object, so the struct has to be cast back to TimeSpan.
                m_oTimeSpan_Duration = ( TimeSpan ) oSerInfo.GetValue ( "TimeSpan_Duration" , typeof ( TimeSpan ) );
                m_oTimeSpan_TimeToTrigger = ( TimeSpan ) oSerInfo.GetValue ( "TimeSpan_TimeToTrigger" , typeof ( TimeSpan ) );
                m_uiImageType = oSerInfo.GetUInt32 ( "ImageType" );
                m_uiImageFormat = oSerInfo.GetUInt32 ( "ImageFormat" );
                m_iQuality = oSerInfo.GetInt32 ( "ImageQuality" );
                // Null comes back when the image was stored in the file at serialization time.
                m_oImageBitmapByteArray = ( byte[] ) oSerInfo.GetValue ( "ImageBitmapByteArray" , typeof ( byte[] ) );
                m_lImageInDataFile_StartPos = oSerInfo.GetInt64 ( "ImageInDataFile_StartPos" );
                m_lImageInDataFile_Length = oSerInfo.GetInt64 ( "ImageInDataFile_Length" );
                // Restores the image position and size that the ImageRectangle property exposes.
                m_oImageRectangle = ( Rectangle ) oSerInfo.GetValue ( "ImageRectangle" , typeof ( Rectangle ) );
                // Replaces the IO list that the constructor created for this object with the one
                // from the stream.
                m_oSequenzData_IOList = ( Device_SequenzData_IOList ) oSerInfo.GetValue ( "SequenzData_IOList" , typeof ( Device_SequenzData_IOList ) );
            }
            catch ( SerializationException oException )
            {
                // The failure is only traced. The caller still gets a usable object with partly
                // restored fields.
                System.Diagnostics.Trace.WriteLine ( oException.ToString () );
                // Signals that some fields kept their default values.
                bResult = false;
            }
            // Makes sure IOList is never null after deserialization, whether the read failed or a
            // null list was stored.
            if ( m_oSequenzData_IOList == null )
                m_oSequenzData_IOList = new Device_SequenzData_IOList ( this );
            // True only when all keys were read without a SerializationException.
            return ( bResult );
        }
        //////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Liefert eine Kopie des Sequenzdaten-Objektes
        /// </summary>
        /// <returns>Kopie des Objektes</returns>
        //...............................................................................
        public object Clone ()
        {
            // Created with the parameterless constructor, so the copy has no owning list. Its
            // Image getter returns null until Initialize is called on it.
            Device_SequenzData oCopy = new Device_SequenzData ();
            //........................................................................
            oCopy.Counter = m_lCounter;

            // Values are copied through the property setters of the new object. Its ModifiedFlag
            // therefore ends up true as soon as any copied value differs from the field's default,
            // for example any Time other than default(DateTime).
            oCopy.Time = m_oTime;
            oCopy.TimeSpan_Duration = m_oTimeSpan_Duration;
            oCopy.TimeSpan_TimeToTrigger = m_oTimeSpan_TimeToTrigger;

            // Image type, format and quality are plain values and are copied as they are.
            oCopy.ImageType = m_uiImageType;
            oCopy.ImageFormat = m_uiImageFormat;
            oCopy.ImageQuality = m_iQuality;
            // When there are no bytes, the copy keeps a null array as well.
            if ( m_oImageBitmapByteArray != null )
            {
                // Allocates a new array of the same size through the setter, so the two objects
                // never share one array.
                oCopy.ImageBitmapByteArray = new byte[m_oImageBitmapByteArray.Length];
                // Fills the new array through the getter, which returns the array just assigned.
                // The cached Bitmap is not copied; the copy decodes its own one on demand.
                m_oImageBitmapByteArray.CopyTo ( oCopy.ImageBitmapByteArray , 0 );
            }

            // File offsets are copied as values, so both objects point at the same bytes in the
            // file. They are meaningful only when the copy is bound to a list using the same file
            // stream.
            oCopy.ImageInDataFile_StartPos = m_lImageInDataFile_StartPos;
            oCopy.ImageInDataFile_Length = m_lImageInDataFile_Length;
            // Rectangle is a struct, so this is a value copy.
            oCopy.ImageRectangle = m_oImageRectangle;

            // kopiert die IO-Liste
            oCopy.IOList.CopyFrom ( m_oSequenzData_IOList );

            // The caller owns the copy and is responsible for binding it with Initialize and for
            // disposing it.
            return ( oCopy );
        }
        #endregion
        #endregion
        #region [ISequenzData_Base]
        #region == Event: Ereignis ändern =====================================================
        /// <summary>
        /// Backing delegate for DataChanged. The add and remove accessors change it under a lock,
        /// and DataChanged_Raise reads it directly.
        /// </summary>
        event EventHandler m_evDataChanged;

        /// <summary>
        /// Raised when Time, the two time spans or Counter change. Changes to image fields raise
        /// ImageDataChanged instead.
        /// </summary>
        public event EventHandler DataChanged
        {
            // Synchronized on an instance member locks this object while the handler is added or
            // removed.
            [MethodImpl ( MethodImplOptions.Synchronized )]
            add
            {
                // Combines the new handler into the backing delegate.
                m_evDataChanged += value;
            }
            // Same lock as add, so adding and removing at the same time cannot lose a handler.
            [MethodImpl ( MethodImplOptions.Synchronized )]
            remove
            {
                // Removes the handler from the backing delegate.
                m_evDataChanged -= value;
            }
        }
        //.................................................................................
        protected void DataChanged_Raise ()
        {
            // With no subscribers the field is null and nothing is raised. Subscribers receive
            // this object as sender and a null EventArgs.
            if ( m_evDataChanged != null )
                m_evDataChanged ( this , null );
        }
        #endregion
        #region == Daten = Datensatz-Modified-Flag ==================================================
        /// <summary>
        /// Property: setzt / liefert das SequenzData-Modified-Flag
        /// </summary>
        public bool ModifiedFlag
        {
            // Reports whether any tracked value has changed since the flag was last cleared.
            get
            {
                // Returns the flag that setters and SetImage set.
                return ( m_bModifiedFlag );
            }
            // Plain assignment that raises no event. Callers use it to clear the flag, for example
            // after saving.
            set
            {
                // Setting the flag to true by hand is also possible.
                m_bModifiedFlag = value;
            }
        }
        #endregion
		#region == Daten = Zeitpunkt ==================================================
		//..............................................................................
		// Member-Attribut
        System.DateTime m_oTime;       //!< Zeitpunkt
		//--------------------------------------------------------------------------------
		public System.DateTime Time
		{
			// Absolute capture time. ExportData_Draw passes it to FormatDateTime and subtracts the
			// reference time from it.
			get
			{
                // Returns the stored DateTime.
                return ( m_oTime );
			}
			// The setter only acts on a real change.
			set
			{
                // Assigning an equal value sets no flag and raises no event.
                if ( m_oTime != value )
                {
                    // Marks the record as changed before the new value is stored.
                    m_bModifiedFlag = true;
                    // Stores the new value so handlers of the event below see it.
                    m_oTime = value;
                    // Raised last, so handlers read the new value through the getter.
                    DataChanged_Raise ();
                }
			}
		}
        #endregion
        #region == Daten = Dauer ==================================================
        //..............................................................................
        // Member-Attribut
        System.TimeSpan m_oTimeSpan_Duration;       //!< Zeitdauer
        //--------------------------------------------------------------------------------
        public System.TimeSpan TimeSpan_Duration
        {
            // Duration value; it is serialized and cloned but not drawn by the export methods.
            get
            {
                // Returns the stored TimeSpan.
                return ( m_oTimeSpan_Duration );
            }
            // The setter only acts on a real change.
            set
            {
                // Assigning an equal value sets no flag and raises no event.
                if ( m_oTimeSpan_Duration != value )
                {
                    // Marks the record as changed.
                    m_bModifiedFlag = true;
                    // Stores the new duration.
                    m_oTimeSpan_Duration = value;
                    // Raised after the value is stored.
                    DataChanged_Raise ();
                }
            }
        }
        #endregion
        #region == Daten = Zeitdifferenz ==================================================
        //..............................................................................
        // Member-Attribut
        System.TimeSpan m_oTimeSpan_TimeToTrigger;       //!< Zeitpunkt relativ
        //--------------------------------------------------------------------------------
        public System.TimeSpan TimeSpan_TimeToTrigger
        {
            // Offset of the image relative to the trigger, drawn by ExportData_Draw through
            // FormatTimeSpan.
            get
            {
                // Returns the stored TimeSpan.
                return ( m_oTimeSpan_TimeToTrigger );
            }
            // The setter only acts on a real change.
            set
            {
                // Assigning an equal value sets no flag and raises no event.
                if ( m_oTimeSpan_TimeToTrigger != value )
                {
                    // Marks the record as changed.
                    m_bModifiedFlag = true;
                    // Stores the new offset.
                    m_oTimeSpan_TimeToTrigger = value;
                    // Raised after the value is stored.
                    DataChanged_Raise ();
                }
            }
        }
		#endregion
		#region == Daten = Bildnummer / Index des Bildes innerhalb der Datenliste ==================================================
		//..............................................................................
		// Member-Attribut
		long m_lCounter = (long)0;              //!< Bildnummer
		//--------------------------------------------------------------------------------
		public long Counter
		{
			// Image number, drawn by ExportData_Draw under its title.
			get
			{
				// Returns the stored image number.
				return(m_lCounter);
			}
			// Same pattern as the other setters: flag, value, then DataChanged.
			set
			{
				// Assigning an equal value sets no flag and raises no event.
				if ( m_lCounter != value )
				{
					// Daten geändert
					m_bModifiedFlag = true;
					// Neuen Wert zuweisen
					m_lCounter = value;
                    // Ereignis auslösen
                    DataChanged_Raise ();
				}
			}
        }
        #endregion
        #region == Export der Sequenz-Bilddatenliste ==================================================
        #region -requests-
        // ===================================================================================
        /// <summary>
        /// Ermittelt die Min-Größe des Zeichnungsbereiches einer Device-Instanz
        /// </summary>
        /// <param name="oFont">Schriftart</param>
        /// <param name="uiTimeFormat">Zeitformat</param>
        /// <returns>Ergebnisgröße</returns>
        //........................................................................
        public Size ExportData_GetSize ( Font oFont , uint uiTimeFormat )
        {
            // Returned as 0 by 0 when there is no owning list, so the caller reserves no space.
            Size oSizeResult = new Size ( 0 , 0 );
            //........................................................................
            // kann ohne Device- und Tab-Basisinstanz nicht arbeiten
            if ( SequenzDataList == null )
                return ( oSizeResult );
            //........................................................................
            // --- Titelüberschrift ---
            int iSize_Height = 5;
            // Row height is the font size in points rounded to an int plus 3 pixels; a 9 pt font
            // gives (int)9.5 = 9, plus 3 = 12. ExportData_Draw uses the same formula, so reserved
            // and drawn rows match. Height = 5 plus rows per style bit: 2 for bit 1, 9 for bit 2,
            // IO count plus 1 for bit 4, 5 for bit 8. Style 15 with 3 IO entries and 12 px rows
            // gives 5+24+108+48+60 = 245 by 250.
            int iSize_Height_Line = ( int ) ( oFont.SizeInPoints + 0.5 ) + 3;
            // ggf. detaillierte Werte
            int iExportData_Style = SequenzDataList.ExportData_Style;
            //....................................................................
            // Device-Name
            if ( ( iExportData_Style & 1 ) == 1 && SequenzDataList != null && SequenzDataList.Device != null )
                iSize_Height += 2 * iSize_Height_Line;
            // Zeitdifferenzen = Zeit der Bildaufnahme
            if ( ( iExportData_Style & 2 ) == 2 )
                iSize_Height += 9 * iSize_Height_Line;
            // IO-Data-Liste
            if ( ( iExportData_Style & 4 ) == 4 )
                iSize_Height += iSize_Height_Line + m_oSequenzData_IOList.Count * iSize_Height_Line;
            // Device-Parameter
            if ( ( iExportData_Style & 8 ) == 8 )
                iSize_Height += 5 * iSize_Height_Line;
            //....................................................................
            // ergebnis
            oSizeResult.Width = 250;
            // Reserves the largest number of rows ExportData_Draw can use for each bit.
            // ExportData_Draw may use fewer rows, for example when it skips the absolute time row
            // or IO entries of another type.
            oSizeResult.Height = iSize_Height;
            // The width is always 250 pixels, whatever the text length.
            return ( oSizeResult );
        }
        #endregion
        #region -actions-
        // =====================================================================================
        // überladen
        public void ExportData_Draw ( Graphics oBmpGrafics , Font oFont )
        {
            // Passes zero start and reference times and format 0. Since ExportData_Draw checks the
            // Ticks for zero, the absolute time row and the reference-relative row are left out.
            ExportData_Draw ( oBmpGrafics , oFont , new DateTime(0) , new DateTime(0) , (uint)0 );
        }
        //////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Zeichnet die aktuelle Device-Instanz in einer übergebenen Bitmap
        /// Alle automatische Parameter werden von der Funktion aus den Basisinstanzen geholt
        /// siehe => [ExportData_Style] [ExportData_Pos] [ExportData_Color] [ExportData_Brush]
        /// </summary>
        /// <param name="oBmpGrafics">IGDI-Objekt für die Zeichnungsausgabe</param>
        /// <param name="oFont">Schriftart</param>
        /// <param name="oStart">Referenzzeitpunkt des Exportstartes</param>
        /// <param name="oReferenceTime">Referenzzeitpunkt</param>
        /// <param name="uiTimeFormat">Zeitformat</param>
        //...........................................................................
        public void ExportData_Draw ( Graphics oBmpGrafics , Font oFont , DateTime oStart , DateTime oReferenceTime , uint uiTimeFormat )
        {
            // Holds the number of IO entries for the IO section.
            int iCnt;

            // kann ohne Device- und Tab-Basisinstanz nicht arbeiten
            if ( SequenzDataList == null || SequenzDataList.Device == null )
                return;

            // Dimensionierung der Darstellung
            Color oColorText = Color.FromArgb ( 0 , 153 , 255 );
            // All text rows use this one brush.
            SolidBrush oBrushText = new SolidBrush ( oColorText );
            // Titles start 10 pixels right of ExportData_Pos; values are indented a further 5
            // pixels.
            int iLinePos_x = 10;
            // Starts at 5, the same top margin that ExportData_GetSize adds.
            int iLinePos_y = 5;
            // Same row height formula as ExportData_GetSize.
            int iSize_Height_Line = ( int ) ( oFont.SizeInPoints + 0.5 ) + 3;
            //....................................................................
            // Titel, ggf. detaillierte Werte einbeziehen
            int iExportData_Style = SequenzDataList.ExportData_Style;
            // Device-Name
            if ( ( iExportData_Style & 1 ) == 1 )
            {
                // Text zeichnen
                oBmpGrafics.DrawString ( ( ( IDevice_NetworkProperties ) SequenzDataList.Device ).DeviceName , oFont , oBrushText , SequenzDataList.ExportData_Pos.X + iLinePos_x , ( float ) ( SequenzDataList.ExportData_Pos.Y + iLinePos_y ) );
                // The device name takes one row.
                iLinePos_y += iSize_Height_Line;
                // A second row is left blank, matching the 2 rows ExportData_GetSize reserves for
                // bit 1.
                iLinePos_y += iSize_Height_Line;
            }
            // Zeitdifferenzen = Zeit der Bildaufnahme
            if ( ( iExportData_Style & 2 ) == 2 )
            {
                // Reused for each title and value text in this section.
                string sImageCounterText;
                // Titeltext
                sImageCounterText = ( ( ITranslation_Provider ) SequenzDataList.Device ).Translate ( "CommonTitle.ImageNumber" , "Bildnummer" );
                // Titles are drawn at the section's left edge.
                oBmpGrafics.DrawString ( sImageCounterText , oFont , oBrushText , SequenzDataList.ExportData_Pos.X + iLinePos_x , ( float ) ( SequenzDataList.ExportData_Pos.Y + iLinePos_y ) );
                iLinePos_y += iSize_Height_Line;
                //................................................................
                sImageCounterText = Counter.ToString ();
                // The counter value is drawn indented by 5 pixels under its title.
                oBmpGrafics.DrawString ( sImageCounterText , oFont , oBrushText , SequenzDataList.ExportData_Pos.X + iLinePos_x + 5 , ( float ) ( SequenzDataList.ExportData_Pos.Y + iLinePos_y ) );
                iLinePos_y += iSize_Height_Line;
                //................................................................
                // nur wenn Startzeit und Referenzzeitpunkt nicht 0 sind
                if ( oStart.Ticks != 0 && oReferenceTime.Ticks != 0 )
                {
                    // Titeltext
                    sImageCounterText = ( ( ITranslation_Provider ) SequenzDataList.Device ).Translate ( "CommonTitle.ImageTime" , "Bildzeit (absolut)" );
                    // Title for the absolute image time.
                    oBmpGrafics.DrawString ( sImageCounterText , oFont , oBrushText , SequenzDataList.ExportData_Pos.X + iLinePos_x , ( float ) ( SequenzDataList.ExportData_Pos.Y + iLinePos_y ) );
                    iLinePos_y += iSize_Height_Line;
                    //................................................................
                    sImageCounterText = FormatDateTime ( Time , uiTimeFormat , oStart , oReferenceTime );
                    // The formatted time is drawn indented under its title.
                    oBmpGrafics.DrawString ( sImageCounterText , oFont , oBrushText , SequenzDataList.ExportData_Pos.X + iLinePos_x + 5 , ( float ) ( SequenzDataList.ExportData_Pos.Y + iLinePos_y ) );
                    iLinePos_y += iSize_Height_Line;
                }
                //....................................................................
                // Titeltext
                sImageCounterText = ( ( ITranslation_Provider ) SequenzDataList.Device ).Translate ( "CommonTitle.ImageTimeToTrigger" , "Bildzeit (relativ zu Trigger)" );
                // This title and value pair is always drawn when bit 2 is set.
                oBmpGrafics.DrawString ( sImageCounterText , oFont , oBrushText , SequenzDataList.ExportData_Pos.X + iLinePos_x , ( float ) ( SequenzDataList.ExportData_Pos.Y + iLinePos_y ) );
                iLinePos_y += iSize_Height_Line;
                //................................................................
                sImageCounterText = FormatTimeSpan ( TimeSpan_TimeToTrigger );
                // The offset text is drawn indented under its title.
                oBmpGrafics.DrawString ( sImageCounterText , oFont , oBrushText , SequenzDataList.ExportData_Pos.X + iLinePos_x + 5 , ( float ) ( SequenzDataList.ExportData_Pos.Y + iLinePos_y ) );
                iLinePos_y += iSize_Height_Line;
                //................................................................
                // nur wenn Referenzzeitpunkt nicht 0 sind
                if ( oReferenceTime.Ticks != 0 )
                {
                    // Titeltext
                    sImageCounterText = ( ( ITranslation_Provider ) SequenzDataList.Device ).Translate ( "CommonTitle.ImageTimeToReference" , "Bildzeit (relativ zu 0-Marke)" );
                    // Title for the time relative to the reference time.
                    oBmpGrafics.DrawString ( sImageCounterText , oFont , oBrushText , SequenzDataList.ExportData_Pos.X + iLinePos_x , ( float ) ( SequenzDataList.ExportData_Pos.Y + iLinePos_y ) );
                    iLinePos_y += iSize_Height_Line;
                    //................................................................
                    sImageCounterText = FormatTimeSpan ( Time - oReferenceTime );
                    // The relative time is drawn indented under its title.
                    oBmpGrafics.DrawString ( sImageCounterText , oFont , oBrushText , SequenzDataList.ExportData_Pos.X + iLinePos_x + 5 , ( float ) ( SequenzDataList.ExportData_Pos.Y + iLinePos_y ) );
                    iLinePos_y += iSize_Height_Line;
                }
                //....................................................................
                // 1 Leerzeile
                iLinePos_y += iSize_Height_Line;
            }
            // IO-Data-Liste
            if ( ( iExportData_Style & 4 ) == 4 )
            {
                // Anzahl IO-Daten
                iCnt = m_oSequenzData_IOList.Count;
                // With no IO entries only the blank row below is added, while ExportData_GetSize
                // reserves that one row as well.
                if ( iCnt > 0 )
                {
                    // A value whose text is "0" gets a black dot.
                    Color oColorIOTrue = Color.Black;
                    // A value whose text is "1" gets a yellow dot.
                    Color oColorIOFalse = Color.Yellow;
                    // Brush for the "0" dots.
                    SolidBrush oBrushIOTrue = new SolidBrush ( oColorIOTrue );
                    // Brush for the "1" dots.
                    SolidBrush oBrushIOFalse = new SolidBrush ( oColorIOFalse );

                    // Cast target for each entry of the IO list.
                    Device_SequenzData_IOData oDeviceSequenzDataIOObject = null;
                    // Entries are drawn in list order, one row each.
                    for ( int i = 0 ; i < iCnt ; i++ )
                    {
                        // Entries of another type are skipped and do not move the row down.
                        oDeviceSequenzDataIOObject = m_oSequenzData_IOList[i] as Device_SequenzData_IOData;
                        // Only entries of type Device_SequenzData_IOData are drawn.
                        if ( oDeviceSequenzDataIOObject != null )
                        {
                            // X position of the dot; the name text starts 10 pixels to its right.
                            int iPosX = ( SequenzDataList.ExportData_Pos.X + iLinePos_x );
                            // Y position of the current row.
                            int iPosY = ( SequenzDataList.ExportData_Pos.Y + iLinePos_y );
                            // Values are compared as text. Any text other than exactly "0" or "1",
                            // such as "2", gets no dot, only the name and value text.
                            string sText = ( oDeviceSequenzDataIOObject ).Value.ToString ();
                            // wenn Bit wahr => gelben Punkt zeichnen
                            if ( sText == "0" )
                                oBmpGrafics.FillEllipse ( oBrushIOTrue , iPosX , iPosY + 5 , 10 , 10 );
                            else if ( sText == "1" )
                                oBmpGrafics.FillEllipse ( oBrushIOFalse , iPosX , iPosY + 5 , 10 , 10 );

                            // Daten ausgeben
                            oBmpGrafics.DrawString ( (oDeviceSequenzDataIOObject).Name + ": " + sText , oFont , oBrushText , ( ( float ) ( iPosX + 10 ) ) , ( float ) ( iPosY ) );
                            // Moves down one row for each drawn entry.
                            iLinePos_y += iSize_Height_Line;
                        }
                    }
                }
                //....................................................................
                // 1 Leerzeile
                iLinePos_y += iSize_Height_Line;
            }
            // Device-Parameter
            if ( ( iExportData_Style & 8 ) == 8 )
            {
                // Parameters are drawn only when the device's parameter list is this concrete
                // type. Otherwise this section draws nothing, not even a blank row.
                Device_ParameterList oDeviceParameterList = SequenzDataList.Device.Device_ParameterList as Device_ParameterList;
                // Section is skipped when the cast fails.
                if ( oDeviceParameterList != null )
                {
                    // Framerate-Name
                    string sControlName = ( ( ITranslation_Provider ) SequenzDataList.Device ).Translate ( "Device_PropertyCtrl.m_oLblFrameRate" , "Bildrate" );
                    // Text zeichnen
                    oBmpGrafics.DrawString ( sControlName , oFont , oBrushText , SequenzDataList.ExportData_Pos.X + iLinePos_x , ( float ) ( SequenzDataList.ExportData_Pos.Y + iLinePos_y ) );
                    // Moves below the frame rate title.
                    iLinePos_y += iSize_Height_Line;
                    // Framerate-Wert
                    sControlName = oDeviceParameterList.FrameRate.ToString ();
                    // The value is drawn indented under its title.
                    oBmpGrafics.DrawString ( sControlName , oFont , oBrushText , SequenzDataList.ExportData_Pos.X + iLinePos_x + 5 , ( float ) ( SequenzDataList.ExportData_Pos.Y + iLinePos_y ) );
                    // Moves below the frame rate value.
                    iLinePos_y += iSize_Height_Line;
                    //......................................................................................................
                    // Belichtungszeit-Name
                    sControlName = ( ( ITranslation_Provider ) SequenzDataList.Device ).Translate ( "Device_PropertyCtrl.m_oLblExposureTime" , "Belichtungszeit [µs]" );
                    // The exposure time title is drawn at the left edge.
                    oBmpGrafics.DrawString ( sControlName , oFont , oBrushText , SequenzDataList.ExportData_Pos.X + iLinePos_x , ( float ) ( SequenzDataList.ExportData_Pos.Y + iLinePos_y ) );
                    // Moves below the exposure time title.
                    iLinePos_y += iSize_Height_Line;
                    // Belichtungszeit-Wert
                    sControlName = oDeviceParameterList.ExposureTime.ToString ();
                    // The value is drawn indented under its title.
                    oBmpGrafics.DrawString ( sControlName , oFont , oBrushText , SequenzDataList.ExportData_Pos.X + iLinePos_x + 5 , ( float ) ( SequenzDataList.ExportData_Pos.Y + iLinePos_y ) );
                    // Moves below the exposure time value.
                    iLinePos_y += iSize_Height_Line;

                    // A blank row after the parameters, giving the 5 rows ExportData_GetSize
                    // reserves for bit 8.
                    iLinePos_y += iSize_Height_Line;
                    //......................................................................................................
                }
            }
        }
        //////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Zeichnet das aktuelle Device-Bild in einer übergebenen Bitmap
        /// Alle automatische Parameter werden von der Funktion aus den Basisinstanzen geholt
        /// siehe => [ExportImage_Style] [ExportImage_Pos] [ExportImage_Data]
        /// </summary>
        /// <param name="oBmpGrafics">IGDI-Objekt für die Zeichnungsausgabe</param>
        //...........................................................................
        public void ExportImage_Draw ( Graphics oBmpGrafics )
        {
            //....................................................................
            // kann ohne Device- und Tab-Basisinstanz nicht arbeiten
            if ( SequenzDataList == null )
                return;
            //....................................................................
            if ( SequenzDataList.ExportImage_Style == 0 )
            {
                // Bild holen
                Bitmap oExportImage = Image;
                // Null when there is no image or reading it failed; then nothing is drawn.
                if ( oExportImage != null )
                {
                    // Zeichnen des Device-Tab-Bildes
                    oBmpGrafics.DrawImage ( oExportImage , SequenzDataList.ExportImage_Pos );
                    // Image returns a new Bitmap on each call, so it is disposed here once drawn.
                    // The cached Bitmap of this object is not affected.
                    oExportImage.Dispose();
                    // Drops the reference to the disposed copy.
                    oExportImage = null;
                }
            }
        }
        #endregion
        #endregion
        #endregion
        //////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Stellt das Zeit-Textfeld mit dem angegebenen Format dar
        /// </summary>
        /// <param name="oTime">Zeitobjekt</param>
        /// <param name="uiFormat">Zeitformat des Eigenschaftsfensters</param>
        /// <param name="oStart">Startzeit des Bildes</param>
        /// <param name="oMarker">Markenzeit des Bildes</param>
        /// <returns>Ergebnis der Formatierung</returns>
        //.............................................................................
        public string FormatDateTime ( DateTime oTime , uint uiFormat , DateTime oStart , DateTime oMarker )
        {
            // Unknown format values use the same text as format 0.
            switch ( uiFormat )
            {
                // Format 0 is full date and time text.
                case 0:
                    // Default DateTime text of the current culture, followed by a dot and six
                    // fractional digits.
                    return ( oTime.ToString () + "." + oTime.ToString ( "ffffff" ) );
                // Format 1 is the long time of day.
                case 1:
                    // Long time pattern "T", then six fractional digits.
                    return ( oTime.ToString ( "T" ) + "." + oTime.ToString ( "ffffff" ) );
                // Format 2 shows only the seconds within the minute.
                case 2:
                    // Hours and minutes are replaced by "..". {0:d2} pads the seconds to two
                    // digits, so 12:34:05.123456 becomes "..:05.123456".
                    return ( "..:" + String.Format ( "{0:d2}" , oTime.Second ) + "." + oTime.ToString ( "ffffff" ) );
                // Format 3 is seconds since the export start.
                case 3:
                    // Seconds since oStart with six decimals; 2.5 s after the start gives
                    // "..:2.500000", and a time before oStart gives a negative number.
                    return ( "..:" + String.Format ( "{0:f6}" , ( oTime - oStart ).TotalSeconds ) );
                // Format 4 is seconds since the marker time.
                case 4:
                    // Same as format 3, but measured from oMarker, the reference time that
                    // ExportData_Draw passes.
                    return ( "..:" + String.Format ( "{0:f6}" , ( oTime - oMarker ).TotalSeconds ) );
                // Any other value falls back to the form of format 0.
                default:
                    // Same text as case 0.
                    return ( oTime.ToString () + "." + oTime.ToString ( "ffffff" ) );
            }
        }
        //////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Formatiert einen Zeitspanne
        /// </summary>
        /// <param name="oTimeSpan">Zeitspanne</param>
        /// <returns>Ergebnis der Formatierung</returns>
        //.............................................................................
        public string FormatTimeSpan ( System.TimeSpan oTimeSpan )
        {
            // TimeSpan.ToString writes seven fractional digits whenever the span has a fraction.
            string oTimeSpanStr = oTimeSpan.ToString ();
            // letzte Dezimalstelle entfernen
            int iStrLen = oTimeSpanStr.Length;
            // Removes the last character; "00:00:01.2345678" becomes "00:00:01.234567". A span
            // without a fraction such as "00:00:01" has exactly 8 characters and is left as it is.
            if ( iStrLen > 8 )
                oTimeSpanStr = oTimeSpanStr.Remove ( iStrLen - 1 , 1 );

            // Returns the shortened text.
            return ( oTimeSpanStr );
        }
        #region [ISequenzData_Image]
        #region == Event: Ereignis ändern =====================================================
        /// <summary>
        /// Backing delegate for ImageDataChanged, raised by the image setters and by SetImage.
        /// </summary>
        event EventHandler m_evImageDataChanged ;
        //---------------------------------------------------------------------------------------
        public event EventHandler ImageDataChanged
        {
            // Locks this object while a handler is added, like the other events.
            [MethodImpl ( MethodImplOptions.Synchronized )]
            add
            {
                // Combines the new handler into the backing delegate.
                m_evImageDataChanged += value;
            }
            // Same lock for removing a handler.
            [MethodImpl ( MethodImplOptions.Synchronized )]
            remove
            {
                // Removes the handler from the backing delegate.
                m_evImageDataChanged -= value;
            }
        }
        //.................................................................................
        protected void ImageDataChanged_Raise ()
        {
            // Sender is this object and the EventArgs are null.
            if ( m_evImageDataChanged != null )
                m_evImageDataChanged ( this , null );
        }
        #endregion
        #region == Daten des aktuellen Device-Bild  =============================================
        // --- Startpostion der Bilddaten in der Datei ---
        public long ImageInDataFile_StartPos
        {
            // Offset in the file; -1 when the image is in memory.
            get
            {
                // Returns the stored offset.
                return ( m_lImageInDataFile_StartPos );
            }
            // Setting the offset does not read or write the file; the Image getter uses it on its
            // next call.
            set
            {
                // The Image getter uses the file only when this and ImageInDataFile_Length are
                // both at least 0, so setting just one of them has no effect on reading.
                if ( m_lImageInDataFile_StartPos != value )
                {
                    // Daten geändert
                    m_bModifiedFlag = true;
                    // Neuen Wert setzen
                    m_lImageInDataFile_StartPos = value;
                    // Ereignis auslösen
                    ImageDataChanged_Raise ();
                }
            }
        }
        // --- Startpostion der Bilddaten in der Datei ---

        // --- Länge der Bilddaten in der Datei ---
        public long ImageInDataFile_Length
        {
            // Byte count in the file; -1 when the image is in memory.
            get
            {
                // Returns the stored length.
                return ( m_lImageInDataFile_Length );
            }
            // Setting the length does not touch the file.
            set
            {
                    // Assigning an equal value sets no flag and raises no event.
                    if ( m_lImageInDataFile_Length != value )
                    {
                        // Daten geändert
                        m_bModifiedFlag = true;
                        // Neuen Wert setzen
                        m_lImageInDataFile_Length = value;
                        // Ereignis auslösen
                        ImageDataChanged_Raise ();
                    }
                }
        }
        // --- Länge der Bilddaten in der Datei ---

        // --- Bilddaten als Byte-Stream ---
        public System.Byte[] ImageBitmapByteArray
        {
            // Returns the stored array itself, not a copy.
            get
            {
                // Null when the image is in the file or decoding failed.
                return ( m_oImageBitmapByteArray );
            }
            // The setter replaces the array reference only.
            set
            {
                // Arrays are compared by reference: a different array with equal content counts as
                // a change, but changing the current array's bytes in place raises nothing. The
                // setter leaves m_oImageBitmap as it is, and the Image getter decodes the array
                // only while that cache is null.
                if ( m_oImageBitmapByteArray != value )
                {
                    // Daten geändert
                    m_bModifiedFlag = true;
                    // Neuen Wert setzen
                    m_oImageBitmapByteArray = value;
                    // Ereignis auslösen
                    ImageDataChanged_Raise ();
                }
            }
        }
        // ===================================================================================
        /// <summary>
        /// Setzt das Device-Bild und erzeugt ggf. direkt ein Bitmap
        /// Je nach Konfiguration wird das Device-Bild in eine Datei geschrieben
        /// oder nur im Speicher aufgenommen.
        /// </summary>
        /// <param name="baImageData">Bilddaten (BMP=komprimiert/solo)</param>
        //.......................................................................
        public void SetImage ( byte[] baImageData )
        {
            //...................................................................
            // Zugehörige Sequenzdatenliste ?
            if ( m_itfSequenzDataList != null )
            {
                // Sequenzdatensatzdatei (.sbov-Datei)
                System.IO.FileStream fsSequenzDataListFile_Stream = m_itfSequenzDataList.SequenzDataListFile_Stream;
                // Sequenzdatensatzdatei (.sbov-Datei) vorhanden ?
                if ( fsSequenzDataListFile_Stream != null )
                {
                    // Datei auch zum Schreiben freigegeben ?
                    if ( fsSequenzDataListFile_Stream.CanWrite == true )
                    {
                        // bisher größte Position der .sbov-Datei ermitteln
                        long lMaxLen = fsSequenzDataListFile_Stream.Length;
                        // 1. Prüfung:
                        // wurden schon Bilder in die .sbov-Datei mit einer bestimmten Position geschrieben,
                        // und diese maximale Länge von 2 GB erreicht ?
                        if ( lMaxLen >= 2000000000 )
                            throw new DeviceException ( SequenzDataList.Device , "File limit of .sbov file is reached" );

                        // 2. Prüfung:
                        // wenn gleich maximalen Länge, ist die Start-Length-Postion für dieses gewünschte Bild identisch,
                        // fall die .sbov-Datei bisher vollkommen ohne ein Bild ist, wird der Start-Length-Postion für dieses Bild auf 0 gesetzt.
                        m_lImageInDataFile_StartPos = lMaxLen;

                        // The file length before the write becomes the image's start position. A
                        // 1,000,000-byte file and a 230,000-byte image give StartPos 1,000,000 and
                        // Length 230,000, and the file grows to 1,230,000. The size limit is
                        // checked before the write, so the last accepted image may end past
                        // 2,000,000,000 bytes. If the write fails, StartPos already holds the new
                        // offset while the length keeps its earlier value.
                        try
                        {
                            // Dateiposition auf das neue Ende setzen
                            fsSequenzDataListFile_Stream.Position = lMaxLen;
                            // Bilddaten anhängen
                            fsSequenzDataListFile_Stream.Write ( baImageData , 0 , baImageData.Length );
                            // Bildlänge merken
                            m_lImageInDataFile_Length = baImageData.Length;
                        }
                        catch ( Exception oException )
                        {
                            // Any write failure, including null image data, is wrapped with the
                            // original exception as the inner exception.
                            throw new DeviceException ( SequenzDataList.Device , "Could not write to .sbov file" , oException );
                        }

                        // 3. Aktion:
                        // Byte-Array löschen, weil die aktuellen Bilddaten direkt in einer Datei liegen
                        m_oImageBitmapByteArray = null;
                        // Bitmap zurücksetzen
                        m_oImageBitmap = null;
                        // Daten geändert
                        m_bModifiedFlag = true;
                        // Ereignis auslösen
                        ImageDataChanged_Raise ();
                        // In file mode nothing stays in memory; the Image getter reads the file on
                        // each call.
                        return;
                    }
                    else
                    {
                        // An open stream that cannot be written causes an exception; there is no
                        // fallback to keeping the image in memory.
                        throw new DeviceException ( SequenzDataList.Device , "Could not write to .sbov file since it is write protected" );
                    }
                }
            }
            //....................................................................
            // ohne Sequenzdatensatzdatei wird das Bild nur im Speicher abgelegt
            // Position löschen
            m_lImageInDataFile_StartPos = -1;
            // Reached when there is no owning list or the list has no file stream. Both offsets
            // are set to -1 so the Image getter uses the memory path.
            m_lImageInDataFile_Length = -1;

            // Array + Bitmap erstellen
            try
            {
                // The array is stored by reference, so later changes to the caller's array change
                // the stored image.
                m_oImageBitmapByteArray = baImageData;
                // Null data stores no bytes and creates no Bitmap, but the record is still marked
                // changed and the event is raised.
                if ( m_oImageBitmapByteArray != null )
                    m_oImageBitmap = new Bitmap ( new MemoryStream ( m_oImageBitmapByteArray ) );
                // Daten geändert
                m_bModifiedFlag = true;
                // Ereignis auslösen
                ImageDataChanged_Raise ();
			}
			catch ( Exception oException )
			{
                // On a decoding failure the bytes are dropped, the offsets stay -1 and no event is
                // raised.
                System.Diagnostics.Trace.Write ( "Device_SequenzData.SetImage() : Bilddaten sind fehlerhaft !" );
                // bei Fehler wird die Datenarray-Instanz gelöscht
                m_oImageBitmapByteArray = null;
                // The owning list may be null on this path, so the device is passed only when a
                // list is bound.
                throw new DeviceException ( SequenzDataList != null ? SequenzDataList.Device : null , "Could not create Bitmap from received data" , oException );
			}
        }
        // ===================================================================================
        /// <summary>
        /// Liefert das gespeicherte Device-Bild
        /// </summary>
        /// <returns>Bild</returns>
        //.......................................................................
        public Bitmap Image
        {
            // Returns null while no owning list is bound, even when bytes are in memory. Every
            // non-null result is a new Bitmap processed by the list's ImageProcess, which the
            // caller must dispose. Disposing it does not affect the cached m_oImageBitmap. When
            // the file offsets are set but the stream is missing, unreadable or shorter than
            // StartPos, the getter falls through to the memory path.
            get
            {
                // SequenzData in eine Liste eingebunden ?
                if ( m_itfSequenzDataList == null )
                    return ( null );

                //........................................................................
                // Ist das Bild und die Position innerhalb der .sbov-Datei ?
                if ( m_lImageInDataFile_Length >= 0 && m_lImageInDataFile_StartPos >= 0 )
                {
                    // Sequenzdatensatzdatei (.sbov-Datei)
                    System.IO.FileStream fsSequenzDataListFile_Stream = m_itfSequenzDataList.SequenzDataListFile_Stream;
                    // Sequenzdatensatzdatei (.sbov-Datei) vorhanden ?
                    if ( fsSequenzDataListFile_Stream != null && fsSequenzDataListFile_Stream.CanRead == true && m_lImageInDataFile_StartPos >= 0 && m_lImageInDataFile_StartPos < fsSequenzDataListFile_Stream.Length )
                    {
                        // Stays null if reading or decoding fails, and then null is returned.
                        Bitmap oDeviceImage = null;
                        // Moves the position of the shared stream, so any other code using it has
                        // to set its own position first, as SetImage does.
                        try
                        {
                            // Bilddatenstrom von der Bildposition an
                            fsSequenzDataListFile_Stream.Position = m_lImageInDataFile_StartPos;
                            // Array der Länge des Bildes anlegen
                            byte[] baImageData = new byte[m_lImageInDataFile_Length];
                            // Datenstrom auslesen und speichern
                            fsSequenzDataListFile_Stream.Read ( baImageData , 0 , baImageData.Length );
                            // temporäre Bimap aus den geholtenBilddaten erzeugen
                            MemoryStream oMemoryStream = new MemoryStream ( baImageData , 0 , baImageData.Length );
                            // Decoded from a temporary MemoryStream. GDI+ needs that stream for as
                            // long as the Bitmap lives, so the copy made next is returned instead,
                            // and the stream and the temporary Bitmap are then released.
                            Bitmap oTempBitmap = new Bitmap ( oMemoryStream );
                            // fertiges Bild erzeugen
                            oDeviceImage = new Bitmap ( oTempBitmap );
                            // temporäre Objekte wieder löschen
                            oMemoryStream.Close ();
                            // Drops the reference to the closed stream.
                            oMemoryStream = null;

                            // Releases the temporary Bitmap, which is still tied to the closed
                            // stream.
                            oTempBitmap.Dispose ();
                            // Drops the reference to the disposed temporary Bitmap.
                            oTempBitmap = null;

                            // Bildbearbeitung gemäß Anzeigeeinstellung
                            (this.SequenzDataList).ImageProcess ( ref oDeviceImage , (this.SequenzDataList).DisplayImage_Process );
                        }
                        catch
                        {
                            // After any failure the offsets are set to -1, so later calls no
                            // longer read the file. With no bytes in memory they then return null.
                            // If only ImageProcess failed, the copy made before it is returned
                            // unprocessed.
                            System.Diagnostics.Trace.Write ( "Device_SequenzData.Image getter: Bilddaten oder Datei / Position sind fehlerhaft !" );
                            // bei Fehler wird die Position gelöscht um erneuten GET auszuschalten
                            m_lImageInDataFile_StartPos = -1;
                            // Both offsets are cleared together, matching the check at the top of
                            // the getter.
                            m_lImageInDataFile_Length = -1;
                        }
                        // Kopie des DeviceImages
                        return ( oDeviceImage );
                    }
                }

                //........................................................................
                // Wenn das Byte-Array vom Bild vorhanden ist + kein Bitmap erzeugt wurde, wird die Bitmap erstellt
                if ( m_oImageBitmap == null && m_oImageBitmapByteArray != null )
                {
                    // Decoding happens lazily, for example after deserialization or Clone, where
                    // only the bytes exist.
                    try
                    {
                        // Each call of the getter returns a processed copy of this cached Bitmap.
                        m_oImageBitmap = new Bitmap ( new MemoryStream ( m_oImageBitmapByteArray ) );
                    }
                    catch ( System.Exception e )
                    {
                        // The error is traced instead of being passed to the caller.
                        System.Diagnostics.Trace.WriteLine ( e.Message );
                        // Bad bytes are dropped so decoding is not tried again on every call.
                        m_oImageBitmapByteArray = null;
                        // With no cache and no bytes, the getter returns null.
                        m_oImageBitmap = null;
                    }
                }

                //........................................................................
                // Kopie des gespeicherten Bildes liefern
                if ( m_oImageBitmap != null )
                {
                    // Kopie des DeviceImages
                    Bitmap oTempBitmap = new Bitmap ( m_oImageBitmap );
                    // Bildmanipulation
                    (this.SequenzDataList).ImageProcess ( ref oTempBitmap , m_itfSequenzDataList.DisplayImage_Process );
                    // Kopie des DeviceImages
                    return ( oTempBitmap );
                }

                //........................................................................
                return ( null );
            }
        }
        #endregion
        #region == Daten des aktuellen Device-Bild-Format  =============================================
        //..............................................................................
        // Member-Attribute
        uint m_uiImageFormat;       //!< Bildformat
        /// <summary>
        /// Both values are serialized and cloned. The setters accept any uint, so the documented
        /// codes are not checked here.
        /// </summary>
        uint m_uiImageType;         //!< Bildtyp
        /// <summary>
        /// Diese Methode setzt das Bildformat.
        /// </summary>
        /// <param name="uiFormat">Bildformat
        /// Definition der Bildformate:
        /// 0: eingebettet in SBOX-Datei (komprimiert)
        /// 1: eingebettet in SBOX-Datei (solo)
        /// 2: separate Datei BitmapFile-Format (BMP)
        /// 3: seperate Datei AVI-Format</param>
        //....................................................................
        public uint ImageFormat
        {
            //....................................................................
            get
            {
                // Returns the stored format code.
                return ( m_uiImageFormat );
            }
            //....................................................................
            set
            {
                // Assigning an equal value sets no flag and raises no event. A change raises
                // ImageDataChanged, not DataChanged.
                if ( m_uiImageFormat != value )
                {
                    // Daten geändert
                    m_bModifiedFlag = true;
                    // Bildformat setzen
                    m_uiImageFormat = value;
                    // Ereignis auslösen
                    ImageDataChanged_Raise ();
                }
            }
        }
        // -----------------------------------------------------------------
        /// <summary>
        /// Diese Methode setzt den Bildtyp.
        /// </summary>
        /// <param name="uiType">Bildformat
        /// Definition der Bildtypen:
        /// 0: MAP (+ Y-Offset + Rahmen )
        /// 1: SBOV (+ Y-Offset + Rahmen )
        /// 2: DIB (+ Rahmen)
        /// 3: AVI (+ Rahmen)
        /// 4: CONTROL (+ Rahmen)
        /// 5: RAW
        /// 6: VIDEO</param>
		//....................................................................
        public uint ImageType
        {
            //....................................................................
            get
            {
                // Returns the stored type code.
                return ( m_uiImageType );
            }
            //....................................................................
            set
            {
                // Assigning an equal value sets no flag and raises no event.
                if ( m_uiImageType != value )
                {
                    // Daten geändert
                    m_bModifiedFlag = true;
                    // Bildformat setzen
                    m_uiImageType = value;
                    // Ereignis auslösen
                    ImageDataChanged_Raise ();
                }
            }
        }
        #endregion
        #region == Daten des aktuellen Device-Bild-Qualität  =============================================
        /// <summary>
        /// Diese Methode setzt die Bildqualität.
        /// </summary>
        /// <param name="iQuality">Bildqualität
        /// Definition der Bildtypen:
        /// 0: schlechteste
        /// ...: Zwischenwerte
        /// 4: beste</param>
		//....................................................................
        public int ImageQuality
        {
            //....................................................................
            get
            {
                // Returns the stored quality.
                return ( m_iQuality );
            }
            //....................................................................
            set
            {
                // The 0 to 4 range is not enforced; a value such as 7 is stored as given.
                if ( m_iQuality != value )
                {
                    // Daten geändert
                    m_bModifiedFlag = true;
                    // Bildformat setzen
                    m_iQuality = value;
                    // Ereignis auslösen
                    ImageDataChanged_Raise ();
                }
            }
        }
        #endregion
        #region == Daten des ImageRectangle  =============================================
        // --- Rectangle des Bildes ---
		// Member-Objekt
        System.Drawing.Rectangle m_oImageRectangle;  //!< enthält die Position/Größe des Bildes
        //--------------------------------------------------------------------------------
        public Rectangle ImageRectangle
        {
            // Position and size of the image, serialized and cloned with the other image fields.
            get
            {
                // Returns the stored rectangle.
                return ( m_oImageRectangle );
            }
            // The setter acts only on a real change.
            set
            {
                // Rectangle equality compares X, Y, Width and Height, so an identical rectangle
                // raises nothing.
                if ( m_oImageRectangle != value )
                {
                    // Daten geändert
                    m_bModifiedFlag = true;
                    // Neuen Wert zuweisen
                    m_oImageRectangle = value;
                    // Ereignis auslösen
                    ImageDataChanged_Raise ();
                }
            }
        }
        #endregion
        #endregion
        #region [ISequenzData_IO]
        #region == Event: IOData geändert ==================================================
        /// <summary>
        /// Backing delegate for IODataChanged. Unlike the other two events, it is raised through a
        /// public virtual method.
        /// </summary>
        event System.EventHandler m_evIODataChanged;
        //.....................................................................................
        // Ereignis "Events"-Publisher, public, mit Sender (object sender)
        public event System.EventHandler IODataChanged
        {
            // Locks this object while a handler is added.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                // Combines the new handler into the backing delegate.
                m_evIODataChanged += value;
            }
            // -----------------------------------------------------------------
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                // Removes the handler under the same lock as add.
                m_evIODataChanged -= value;
            }
        }
        // -------------------------------------------------------------------
        public virtual void IODataChanged_Raise ( object sender, EventArgs e )
        {
            // Ereignisinformation an aktuellen Event-Subscribers schicken (sender)
            if ( m_evIODataChanged != null )
                m_evIODataChanged ( sender , e );
        }

        #endregion
        #region == IOData-Liste ==================================================
        /// <summary>
        ///  Liefert das Sequenzdaten-IOList-Objekt.
        /// </summary>
        /// <returns name="Sequenzdaten-IOList-Objekt">Referenz auf das Sequenzdaten-IOList-Objekt </returns>
        //--------------------------------------------------------------------------------
        public ISequenzData_IOList IOList
        {
            // Returns the concrete IO list through its interface.
            get
            {
                // Null after Dispose; Deserialize makes sure it is non-null after deserialization.
                return ( m_oSequenzData_IOList );
            }
        }

        #endregion
        #endregion
    }
}
