/*
 * Keeps an ordered list of IDevice objects tied to one DeviceManager and passes the usual list
 * operations to an inner ArrayList. Most changes raise ListContentChanged afterwards so listeners
 * can refresh. Serialization writes only the inner ArrayList under the key "m_oaArrayList", and
 * Deserialize reads it back and raises the event. Contains matches more loosely than IndexOf and
 * Remove, because it also accepts devices of the same type that report IsSame.
 */
using System;
using System.Runtime.Serialization;
using System.Collections;
using System.Windows.Forms;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using System.Diagnostics;



namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
    [Serializable]
    public class DeviceList : ICollection, ICloneable, ISerializable
    {

        #region Constructors & Destructors
        /// <summary>
        /// Rejects a null manager with ArgumentNullException before anything is stored, so a list
        /// built this way always has a manager.
        /// </summary>
        public DeviceList(DeviceManager oDeviceManagerRef)
        {
            
            if (oDeviceManagerRef == null)
            {
                throw new ArgumentNullException("DeviceList oDeviceManagerRef", "DeviceList(): Contructor was called with null reference");
            }

            this.m_oDeviceManager = oDeviceManagerRef;

            m_oaArrayList = new ArrayList();
        }

        /// <summary>
        /// No manager is set here, so m_oDeviceManager stays null for lists restored through this
        /// constructor.
        /// </summary>
        protected DeviceList(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            m_oaArrayList = new ArrayList();
            Deserialize(oSerInfo, oStrmContext);
        }

        /// <summary>
        /// Checks the manager first, so nothing is read from the serialized data when the manager
        /// is null.
        /// </summary>
        protected DeviceList
        (
            DeviceManager oDeviceManagerRef,
            SerializationInfo oSerInfo,
            StreamingContext oStrmContext
        )
        {
            
            if (oDeviceManagerRef == null)
            {
                throw new ArgumentNullException("DeviceList oDeviceManagerRef", "DeviceList(): Contructor was called with null reference");
            }

            this.m_oDeviceManager = oDeviceManagerRef;

            m_oaArrayList = new ArrayList();
            Deserialize(oSerInfo, oStrmContext);
        }

        /// <summary>
        /// The finalizer empties the list through Dispose, which raises ListContentChanged, and
        /// then drops both references.
        /// </summary>
        ~DeviceList()
        {
            Dispose();

            m_oDeviceManager = null;
            m_oaArrayList = null;
        }

        /// <summary>
        /// Clear raises ListContentChanged even when the list is already empty.
        /// </summary>
        public void Dispose()
        {
            if (m_oaArrayList != null)
            {
                Clear();
            }
        }
        #endregion

        #region Interface ISerializable
        protected bool Deserialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            bool bReturn = true;
            try
            {
                // A missing or unreadable entry throws SerializationException; the handler below
                // falls back to an empty list and returns false.
                m_oaArrayList = (ArrayList)oSerInfo.GetValue("m_oaArrayList", typeof(ArrayList));

            }
            catch (SerializationException oEx)
            {
                System.Diagnostics.Trace.WriteLine(oEx.ToString());

                // default
                m_oaArrayList = new ArrayList();

                // Set return state
                bReturn = false;
            }

            // Raised on success and on failure, so listeners see the restored list or the empty
            // one either way.
            ListContentChanged_Raise();

            return bReturn;
        }


        /// <summary>
        /// Writes under the same key that Deserialize reads, so renaming the key on only one side
        /// breaks round trips.
        /// </summary>
        protected void Serialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            oSerInfo.AddValue("m_oaArrayList", this.m_oaArrayList);
        }

        public virtual void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext)
        {
            //
            // Serialize all members
            //
            Serialize(oSerInfo, oStrmContext);
        }
        #endregion

        #region C# events definition
        #region List Content changed event: ListContentChanged
        /// <summary>
        /// Provide the event "ListContentChanged"
        /// </summary>
        public event EventHandler ListContentChanged;
        protected virtual void ListContentChanged_Raise()
        {
            if (ListContentChanged != null)
            {
                // Listeners receive null instead of EventArgs.Empty, so handlers must not read the
                // event arguments.
                ListContentChanged(this, null);
            }
        }
        #endregion
        #endregion

        #region IList Members
        public int Count { get { return m_oaArrayList.Count; } }
        public bool IsReadOnly { get { return m_oaArrayList.IsReadOnly; } }

        public IDevice this[int index]
        {
            get
            {
                return (IDevice)m_oaArrayList[index];
            }
            set
            {
                m_oaArrayList[index] = value;
                // Only clearing a slot to null notifies listeners; replacing one device with
                // another raises no event.
                if (value == null)
                {
                    ListContentChanged_Raise();
                }
            }
        }

        public void RemoveAt(int index)
        {
            m_oaArrayList.RemoveAt(index);
            ListContentChanged_Raise();
        }

        public void Insert(int index, IDevice value)
        {
            m_oaArrayList.Insert(index, value);
            ListContentChanged_Raise();
        }

        public void Remove(IDevice value)
        {

            m_oaArrayList.Remove(value);
            ListContentChanged_Raise();
        }

        public bool Contains(IDevice value)
        {
            // ArrayList.Contains uses Equals; the loop compares by type and IsSame only when that
            // check fails.
            if (m_oaArrayList.Contains(value))
            {
                return true;
            }
            else
            {
                foreach (IDevice oDevice in this.m_oaArrayList)
                {
                    // Any stored element whose runtime type equals the argument's type must
                    // implement IDevice_NetworkProperties, or the cast throws
                    // InvalidCastException.
                    if ((oDevice.GetType() == value.GetType()) && ((IDevice_NetworkProperties)oDevice).IsSame((IDevice_NetworkProperties)value))
                    {
                        return true;
                    }
                }
                return false;
            }

        }

        public void Clear()
        {
            m_oaArrayList.Clear();
            ListContentChanged_Raise();
        }

        /// <summary>
        /// Uses Equals only, so a device that Contains accepts through IsSame can still give -1
        /// here.
        /// </summary>
        public int IndexOf(IDevice value)
        {
            return m_oaArrayList.IndexOf(value);
        }

        public int Add(IDevice value)
        {
            // ArrayList.Add returns the new element's index; for a list holding 2 devices it
            // returns 2.
            int iReturn = m_oaArrayList.Add(value);
            ListContentChanged_Raise();
            return iReturn;
        }

        public bool IsFixedSize { get { return m_oaArrayList.IsFixedSize; } }
        #endregion

        #region ICollection Members
        public bool IsSynchronized { get { return m_oaArrayList.IsSynchronized; } }
        public void CopyTo(Array array, int index) { m_oaArrayList.CopyTo(array, index); }
        public object SyncRoot { get { return m_oaArrayList.SyncRoot; } }
        #endregion


        #region IEnumerable Members
        public System.Collections.IEnumerator GetEnumerator()
        {
            return m_oaArrayList.GetEnumerator();
        }
        #endregion

        #region ICloneable Members
        /// <summary>
        /// Returns a shallow ArrayList copy, not a DeviceList: the devices are shared, and neither
        /// the manager nor the event handlers are copied.
        /// </summary>
        public object Clone()
        {
            return m_oaArrayList.Clone();
        }
        #endregion

        #region Private variables
        // If we have more than one device Manager then
        // we have to add some additional code. This is 
        // only a precaution for possible future scenarios.
        private DeviceManager m_oDeviceManager;

        /// <summary>
        /// Every constructor creates it, and Deserialize replaces it with an empty list when
        /// reading fails.
        /// </summary>
        private ArrayList m_oaArrayList;
        #endregion

    }//   class DeviceList : ICollection
}//   namespace
