using System;
using System.Runtime.Serialization;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using System.Reflection;
using System.IO;


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102
{
	[Serializable()]

	public class Device_PlugInManager : IDevice_PlugInManager, ICloneable, ISerializable
	{
        // Suchpfad ergänzen, damit Lib gefunden und geladen werden kann (auch wenn Sie nicht im System-LoaderPath gesucht wird)
        static Device_PlugInManager()
        {
            // Location is this plug-in's own file, so its folder is where the companion libraries
            // are looked for.
            FileInfo csDestFiFi = new FileInfo(Assembly.GetExecutingAssembly().Location);
            // Only a folder outside the global assembly cache is added. A cached copy of this
            // assembly sits in the cache's own folder, not beside its companion libraries.
            if ((csDestFiFi.DirectoryName.Length > 0) && (!Assembly.GetExecutingAssembly().GlobalAssemblyCache))
            {
                AppDomain domain = AppDomain.CurrentDomain;
                // This runs once, before the first use of the type, so the folder is on the
                // probing path before CreateDevice or CreateSequenceDataList need those libraries.
                domain.AppendPrivatePath(csDestFiFi.DirectoryName);
            }
        }
        // Konstruktor
        public Device_PlugInManager()
        {
        }
        // Destruktor
        ~Device_PlugInManager()
        {
        }
        //Deserialisierungs-Konstruktor (der Konstruktor wird bei der Deserialisierung aufgerufen)
        protected Device_PlugInManager(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            // No state is read back; the object is rebuilt like one from the default constructor.
            Deserialize(oSerInfo, oStrmContext);
        }

        /// <summary>
        /// Serialisierung (die Funktion wird von der Serialisierung aufgerufen)
        /// </summary>
        /// <param name="oSerInfo">Contains information that is needed to serialize or
        /// deserialize an object of type Device_PlugInManager.</param>
        /// <param name="oStrmContext">Describes the source and destination of a
        /// given serialized Device_PlugInManager stream, and provides an additional
        /// caller-defined context.</param>
        public void GetObjectData(SerializationInfo oSerInfo,StreamingContext oStrmContext)
        {
            Serialize(oSerInfo, oStrmContext);
        }

        /// <summary>
        /// Deserialisierung (die Funktion wird vom Deserialisierungs-Konstruktor aufgerufen)
        /// </summary>
        /// <param name="oSerInfo">Contains information that is needed for deserializing an
        /// object of type Device_PlugInManager.</param>
        /// <param name="oStrmContext">Describes the source and destination of a
        /// given serialized Device_PlugInManager stream, and provides an additional
        /// caller-defined context.</param>
        protected bool Deserialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            return true;
        }
		

		/// <summary>
		/// Erzeugt eine Kopie des aufrufenden Objekts.
		/// </summary>
		/// <returns>Clone des aufrufenden Objekts.</returns>
		public Object Clone()
		{
			// The class has no fields, so a fresh instance is a full copy.
			return new Device_PlugInManager();
		}

        /// <summary>
        /// Serialisierung (die Funktion wird von GetObjectData aufgerufen)
        /// </summary>
        /// <param name="oSerInfo">Contains information that is needed to serialize or
        /// deserialize an object of type Device_PlugInManager.</param>
        /// <param name="oStrmContext">Describes the source and destination of a
        /// given serialized Device_PlugInManager stream, and provides an additional
        /// caller-defined context.</param>
        protected void Serialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
        }

        /// <summary>
        /// SequenzDataList erstellen 
        /// </summary>
        /// <returns>Neues SequenzDataList Objekt.</returns>   
        public ISequenzDataList CreateSequenceDataList()
        {
            return new Device_SequenzDataList();  
        }

        /// <summary>
        /// Device erstellen 
        /// </summary>
        /// <returns>Neues Device Objekt.</returns>   
        public IDevice CreateDevice()
        {
            // Every call returns a new device, and none is cached or shared.
            return new Device_Device();
        }

    }		
}
