namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101
{
    using System;
    using System.Reflection;
    using System.Windows.Forms;
    using System.Runtime.Serialization;
    using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
    using System.IO;

    #region Plug-In for version V0101
    /// <summary>
    /// <b>Device_PlugInManager</b>: Implementation of IPlugInManager for managing device plug-in for
    /// <LI>Version  = 1.1,
    /// <LI>PlugType = Device,
    /// <LI>Protocol = IC.
    /// </summary>
    [Serializable]
    public class Device_PlugInManager : Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_PlugInManager, ICloneable, ISerializable
    {
        /// <summary>
        /// Runs once per AppDomain, before the first use of this type, so the probe path is
        /// extended before the host loads any assembly this plug-in references.
        /// </summary>
        static Device_PlugInManager() 
        { 
            System.IO.FileInfo oAssemblyFileInfo = new System.IO.FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location); 
            // Skipped for a GAC-loaded copy, whose location is the cache folder.
            if (oAssemblyFileInfo.DirectoryName.Length > 0 && !System.Reflection.Assembly.GetExecutingAssembly().GlobalAssemblyCache) 
            {
                // Lets the runtime resolve dependent assemblies from the plug-in's own folder
                // instead of only the host's base directory.
                System.AppDomain.CurrentDomain.AppendPrivatePath(oAssemblyFileInfo.DirectoryName); 
            }
        }

        public Device_PlugInManager() {}
        
        /// <summary>
        /// Required by ISerializable: the formatter calls this constructor when rebuilding the
        /// object.
        /// </summary>
        protected Device_PlugInManager(SerializationInfo oSerInfo, StreamingContext oStrmContext) { Deserialize(oSerInfo, oStrmContext); }
        public void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext) { Serialize(oSerInfo, oStrmContext); }

        protected bool Deserialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            // No fields are read, so a deserialized manager equals a newly constructed one.
            return(true);
        }
        
        /// <summary>
        /// <b>Clone</b>: Create a new instance of my class and copy all properties to it.
        /// </summary>
        /// <returns>New Device_PlugInManager instance.</returns>
        public object Clone()
        {
            // The class holds no state, so a fresh instance is a complete copy.
            return(new Device_PlugInManager());
        }
        
        protected void Serialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
        }
        /// <summary>
        /// <b>CreateSequenceDataList</b>: Create a sequence data list instance.
        /// </summary>
        /// <returns>New Device_SequenzDataList instance.</returns>
        public Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ISequenzDataList CreateSequenceDataList()
        {
            // Each call yields a new, independent list; callers never share one.
            return((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ISequenzDataList) new Device_SequenzDataList());
        }
        /// <summary>
        /// <b>CreateDevice</b>: Create a device instance.
        /// </summary>
        /// <returns>New Device_Device instance.</returns>
        public Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice CreateDevice()
        {
            return((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice) new Device_Device());
        }
    }

    #endregion

}
