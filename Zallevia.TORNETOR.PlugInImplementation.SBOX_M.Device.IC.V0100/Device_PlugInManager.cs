using System;
using System.Runtime.Serialization;
using System.Reflection;
using System.Windows.Forms;
using System.IO;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100
{
    /// <summary>
    /// Common plugin implementation.
    /// Creates the device and the sequence data list of this plugin.
    /// </summary>
    [Serializable]
    public class Device_PlugInManager : IDevice_PlugInManager, ICloneable, ISerializable
    {
        #region Constructor / Destructor

        /// <summary>
        /// Runs once per AppDomain, before first use of this type, so the plug-in folder is added
        /// to the probing path before any supporting library is loaded.
        /// </summary>
        static Device_PlugInManager()
        {
            // required to handle proper assemly resolution at run-time
            FileInfo f = new FileInfo(Assembly.GetExecutingAssembly().Location);
            // Guards against an empty folder name, which would add nothing useful to the probing
            // path.
            if (f.DirectoryName.Length > 0)
            {
                // Assemblies loaded from the global assembly cache have no plug-in folder of their
                // own, so nothing is appended for them.
                if (!Assembly.GetExecutingAssembly().GlobalAssemblyCache)
                {
                    // Lets the runtime find dependencies placed next to this assembly rather than
                    // only in the host's base folder. AppendPrivatePath is obsolete and only
                    // affects loads made after this call.
                    AppDomain.CurrentDomain.AppendPrivatePath(f.DirectoryName);
                }
            }
        }

        /// <summary>
        /// Default Constructor.
        /// This is required for serializing this class!
        /// </summary>
        public Device_PlugInManager() 
            : base()
        {

        }

        /// <summary>
        /// Deserializing Constructor.
        /// This is required for serializing this class!
        /// </summary>
        protected Device_PlugInManager(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            // restore all data members to their serialized value
            this.Deserialize(oSerInfo, oStrmContext);
        }

        #endregion Constructor / Destructor

        #region ISerializable

        /// <summary>
        /// Serialization of this instance.
        /// </summary>
        /// <param name="oSerInfo"></param>
        /// <param name="oStrmContext"></param>
        public void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            // Writing and reading must stay in step: any member added to Serialize needs a
            // matching read in Deserialize.
            this.Serialize(oSerInfo, oStrmContext);
        }

        /// <summary>
        /// Restores the serialized data members.
        /// </summary>
        /// <param name="oSerInfo"></param>
        /// <param name="oStrmContext"></param>
        /// <returns>True if reading is done with success, false otherwise.</returns>
        protected bool Deserialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            // There are no data members, so restoring always succeeds.
            return true;
        }

        /// <summary>
        /// Clones the current instance.
        /// </summary>
        /// <returns>A new plugin manager.</returns>
        public object Clone()
        {

            // The instance holds no state, so a fresh object is an exact copy.
            return new Device_PlugInManager();
        }

        /// <summary>
        /// Writes the data members to be serialized.
        /// </summary>
        /// <param name="oSerInfo"></param>
        /// <param name="oStrmContext"></param>
        protected void Serialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {

        }


        #endregion ISerializable

        #region IDevice_PlugInManager Members

        /// <summary>
        /// Creates a new sequence data list.
        /// </summary>
        /// <returns>The new sequence data list.</returns>
        public ISequenzDataList CreateSequenceDataList()
        {
            // Each call returns a new, independent list; nothing is cached or shared.
            return (ISequenzDataList)new Device_SequenzDataList();
        }

        /// <summary>
        /// Creates a new device.
        /// </summary>
        /// <returns>The new device.</returns>
        public Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice CreateDevice()
        {
            return (IDevice)new Device_Device();
        }


        #endregion
    }
}
