/*
 * Keeps an ordered, untyped list of IDevice_NetworkProperties in an ArrayList and raises
 * ListContentChanged after each indexer change, insert, add, remove or clear. Binary serialization
 * writes the whole list under one key in GetObjectData and reads it back in the protected
 * constructor. If that value cannot be read, the list starts empty. Membership tests also accept
 * entries that match by IsSame, but IndexOf does not.
 */
using System;
using System.Xml.Serialization;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	[Serializable()]
	public class Device_NetworkPropertyList : System.Runtime.Serialization.ISerializable, System.Collections.ICollection , System.ICloneable
	{
		/// <summary>
		/// Sole storage for the entries; both constructors assign it, and Deserialize may replace
		/// it with the deserialized instance.
		/// </summary>
		private System.Collections.ArrayList m_oaArrayList = null;

		#region constructor/destructor
		
		public Device_NetworkPropertyList()
		{
			m_oaArrayList = new System.Collections.ArrayList();
		}

		// Special serialization constructor for deserialization
		protected Device_NetworkPropertyList(System.Runtime.Serialization.SerializationInfo oSerInfo, System.Runtime.Serialization.StreamingContext oStrmContext) {
            // Deserialize replaces this list on success and on a SerializationException; its false
            // result is ignored, so a failed read gives an empty list.
            m_oaArrayList = new System.Collections.ArrayList();
            Deserialize(oSerInfo, oStrmContext);
		}
		
		~Device_NetworkPropertyList()
		{
			// The finalizer only empties the list and releases nothing else.
			Dispose();
		}

		public void Dispose()
		{

			if(m_oaArrayList != null)
				m_oaArrayList.Clear();
		}
		#endregion
        

		#region serialization
		
		protected bool Deserialize(System.Runtime.Serialization.SerializationInfo oSerInfo, System.Runtime.Serialization.StreamingContext oStrmContext) 
		{
			bool boReturn = true;
			try 
			{
				// The key must match the one written in Serialize, and the stored value must be an
				// ArrayList for the cast to succeed.
				m_oaArrayList =(System.Collections.ArrayList) oSerInfo.GetValue("m_oaArrayList", typeof(System.Collections.ArrayList));
			}
			catch(System.Runtime.Serialization.SerializationException exp) 
			{
				// A missing or unreadable value is traced, not rethrown; the object goes on with
				// no entries and the method returns false.
				System.Diagnostics.Trace.WriteLine(exp.ToString());
				m_oaArrayList = new System.Collections.ArrayList();
				boReturn = false;
			}
			return boReturn;
		}

		protected void Serialize(System.Runtime.Serialization.SerializationInfo oSerInfo, System.Runtime.Serialization.StreamingContext oStrmContext)
		{
			//Serialisieren bzw. Deserialisieren der einzelne Elemente
            oSerInfo.AddValue("m_oaArrayList", m_oaArrayList);
		}

		public virtual void GetObjectData(System.Runtime.Serialization.SerializationInfo oSerInfo, System.Runtime.Serialization.StreamingContext oStrmContext)
		{
			Serialize(oSerInfo, oStrmContext);
		}
		#endregion

		#region home made
		public event System.EventHandler ListContentChanged;

		protected void ListContentChanged_Raise()
		{
			// Handlers receive null instead of an EventArgs instance.
			if (ListContentChanged != null)
				ListContentChanged(this, null);
		}
		#endregion

		#region System.Collections.CollectionBase
		public int Count { get{return m_oaArrayList.Count;}}

		public IDevice_NetworkProperties this[int index] { get { return (IDevice_NetworkProperties) m_oaArrayList[index];} 
													   // The != compares references, so assigning the same
													   // instance again raises no event.
													   set { if (m_oaArrayList[index] != value) {m_oaArrayList[index] = value; ListContentChanged_Raise();}}}

		public bool IsReadOnly{ get{ return m_oaArrayList.IsReadOnly;}}
		
		// Returns a value indicating whether the ArrayList has a fixed size.
		public bool IsFixedSize{ get{ return m_oaArrayList.IsFixedSize;}}
		
		public void RemoveAt(int index) { m_oaArrayList.RemoveAt(index); ListContentChanged_Raise();}
		
		public void Insert(int index, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties value){ m_oaArrayList.Insert(index, value); ListContentChanged_Raise();}

		/// <summary>
		/// The event fires even when the value was not found and nothing was removed.
		/// </summary>
		public void Remove(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties value) { m_oaArrayList.Remove(value); ListContentChanged_Raise();}

		/// <summary>
		/// Checks Equals through ArrayList.Contains first, then IsSame on each entry; a distinct
		/// object that is IsSame-equal returns true here, while IndexOf returns -1 for it.
		/// </summary>
		public bool Contains(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties value) 
		{ 
			if(m_oaArrayList.Contains(value))
				return true;

			foreach(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties oDNP in m_oaArrayList)
				if(oDNP.IsSame(value))
					return true;

			return false;
		}
		
		/// <summary>
		/// Raises the event even when the list was already empty.
		/// </summary>
		public void Clear(){ m_oaArrayList.Clear(); ListContentChanged_Raise();}
		
		public int IndexOf(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties value){ return m_oaArrayList.IndexOf(value);}
		
		public int Add(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_NetworkProperties value)
		{
			// The returned index is where the ArrayList placed the value, which equals the Count
			// before the call.
			int iReturn = m_oaArrayList.Add(value);
			ListContentChanged_Raise();
			return iReturn;
		}
		#endregion 
		#region System.Collections.ICollection
		// Returns a value indicating whether the ICollection is synchronized.
		public bool IsSynchronized{ get{ return m_oaArrayList.IsSynchronized;}}
		
		// Copies the entire collection to a compatible one-dimensional array, starting at the given index.
		public void CopyTo(System.Array array, int index){ m_oaArrayList.CopyTo(array, index);}
		
		// Returns an object that can be used to synchronize access to the ICollection.
		public object SyncRoot{ get{ return m_oaArrayList.SyncRoot;}}

		/// <summary>
		/// Enumerates the inner list directly, so changing the collection during a foreach makes
		/// the enumerator throw.
		/// </summary>
		public System.Collections.IEnumerator GetEnumerator(){ return m_oaArrayList.GetEnumerator();}
		#endregion
		#region System.ICloneable
		/// <summary>
		/// Returns a shallow Device_NetworkPropertyList copy, with the same elements and without
		/// event handlers, and raises no event.
		/// </summary>
		public object Clone(){ Device_NetworkPropertyList oClone = new Device_NetworkPropertyList(); oClone.m_oaArrayList = (System.Collections.ArrayList)m_oaArrayList.Clone(); return oClone;}
		#endregion

	}
}
