using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Windows.Forms;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	[Serializable()]
	public class MultiSequenzList : ISerializable, ICollection, IEnumerable, ICloneable
	{
		#region Variables and constructors

		protected bool m_bIsDisposed;

		IDevicePlugInModule_SBOX_M m_itfPlugInModule;

		ArrayList m_oaMultiSequenzArrayList;

		private int m_iSelectedMultiSequenz;

		public MultiSequenzList(IDevicePlugInModule_SBOX_M itfPlugInModule)
		{
			//save the plug in module interface reference for later use by the Setups (Inject() etc)
			m_itfPlugInModule = itfPlugInModule;

			//create array lists
			m_oaMultiSequenzArrayList = new ArrayList();
		}

		protected MultiSequenzList(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			//create array lists:
			//this is done to tell the compiler that we're safe for the compiler warning that we do not initialize in constructor.
			//The deserialize method does not do this.
			m_oaMultiSequenzArrayList = new ArrayList();
			// Deserialize drops the plug-in module, so Initialize must be called after loading
			// before items are used. Its false result on failure is not checked here.
			Deserialize(oSerInfo, oStrmContext);
		}

		~MultiSequenzList()
		{
			// Other managed objects may already be finalized here, so held sequences and subscribers
			// are not touched; only this instance is marked as disposed.
			m_bIsDisposed = true;

			m_oaMultiSequenzArrayList = null;
			m_itfPlugInModule = null;
		}

		public bool IsDisposed
		{
			get
			{
				return m_bIsDisposed;
			}
		}

		/// <summary>
		/// Disposes all items and releases the plug in module.
		/// </summary>
		public void Dispose()
		{
			// A second Dispose does nothing.
			if (m_bIsDisposed) return;
			m_bIsDisposed = true;

			Clear();

			//release plugin module
			m_itfPlugInModule = null;
		}

		/// <summary>
		/// Deserialize object
		/// </summary>
		/// <param name="oSerInfo"></param>
		/// <param name="oStrmContext"></param>
		/// <returns>True successful, else false</returns>
		protected bool Deserialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			bool bDeserializeOK = true;

			//release plugin module
			m_itfPlugInModule = null;

			try
			{
				//Delete all items
				Clear();

				// Restore data
				m_oaMultiSequenzArrayList = (ArrayList)oSerInfo.GetValue("MultiSequenzArrayList", typeof(ArrayList));
			}
			catch (SerializationException oExp)
			{
				Trace.WriteLine(oExp.ToString());

				//restore values
				m_oaMultiSequenzArrayList = new ArrayList();
				// On failure the list is left empty rather than partly restored.
				bDeserializeOK = false;
			}
			return bDeserializeOK;
		}

		/// <summary>
		/// Initialisiert die SeqenceList nach dem Laden der Sequenz aus einer Archivdatei.
		/// Die IDevicePlugInModule_SBOX_M muss für die Aktionen verfügbar gemacht werden.
		/// </summary>
		/// <param name="itfPlugInModule"></param>
		public void Initialize(IDevicePlugInModule_SBOX_M itfPlugInModule)
		{
			// Null is rejected here because every item is initialized with this module.
			if (itfPlugInModule == null)
			{
				throw new System.ArgumentNullException("IDevicePlugInModule_SBOX_M itfPlugInModule", "MultiSequenzList(): Initialize was called with null reference");
			}

			//save the plug in module interface refernece for later use by the Setups (Inject() etc)
			m_itfPlugInModule = itfPlugInModule;

			// Every element must be a MultiSequenz, otherwise the foreach cast throws.
			foreach (MultiSequenz oMSeq in m_oaMultiSequenzArrayList)
			{
				//init steps without refreshing user control, avoid invalid casts to step user controls
				oMSeq.Initialize(itfPlugInModule, false);
			}
		}

		/// <summary>
		/// Serialize Object
		/// </summary>
		/// <param name="oSerInfo"></param>
		/// <param name="oStrmContext"></param>
		protected void Serialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			oSerInfo.AddValue("MultiSequenzArrayList", m_oaMultiSequenzArrayList);
		}
		/// <summary>
		/// Serialize
		/// </summary>
		/// <param name="oSerInfo"></param>
		/// <param name="oStrmContext"></param>
		/// <remarks>Diese Methode ist für die Serialisierung notwendig.</remarks>
		public virtual void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			Serialize(oSerInfo, oStrmContext);
		}

		public IDevicePlugInModule_SBOX_M PlugInModule
		{
			get
			{
				return m_itfPlugInModule;
			}
		}
		#endregion

		#region List events and event raise

		public event System.EventHandler ListContentChanged;
		/// <summary>
		/// This raises the ListContentChanged event.
		/// </summary>
		protected virtual void ListContentChanged_Raise()
		{
			// EventArgs is passed as null, so handlers must not read e.
			if (ListContentChanged != null) ListContentChanged(this, null);
		}

		#endregion

		#region ICollection + IEnumerable + ICloneable

		public Int32 Count
		{
			get
			{
				return m_oaMultiSequenzArrayList.Count;
			}
		}

		public Boolean IsReadOnly
		{
			get
			{
				return m_oaMultiSequenzArrayList.IsReadOnly;
			}
		}

		/// <summary>
		/// Gets the element at the specified index.
		/// </summary>
		/// <param name="index">Place of the element to be get.</param>
		public MultiSequenz this[Int32 index]
		{
			get
			{
				return (MultiSequenz)m_oaMultiSequenzArrayList[index];
			}
			set
			{
				// This is a reference comparison, so assigning the same instance sets no flag and
				// raises no event.
				if (m_oaMultiSequenzArrayList[index] != value)
				{
					m_bModifiedFlag = true;

					m_oaMultiSequenzArrayList[index] = value;

					//raise the event
					ListContentChanged_Raise();
				}
			}
		}

		/// <summary>
		/// Removes the element at the specified index.
		/// </summary>
		/// <param name="index">Place of the element to be removed.</param>
		public void RemoveAt(Int32 index)
		{
			// The element is disposed before it leaves the list. Null or already disposed elements
			// are skipped.
			if ((m_oaMultiSequenzArrayList[index] != null) && (!((MultiSequenz)m_oaMultiSequenzArrayList[index]).IsDisposed))
			{
				((MultiSequenz)m_oaMultiSequenzArrayList[index]).Dispose();
			}

			m_oaMultiSequenzArrayList.RemoveAt(index);

			m_bModifiedFlag = true;

			//raise the event
			ListContentChanged_Raise();

			GC.Collect();
		}

		/// <summary>
		/// Inserts an element into the list at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which value should be inserted.</param>
		/// <param name="value">The Object to insert into the array.</param>
		public void Insert(Int32 index, MultiSequenz value)
		{
			//---INSERT
			m_oaMultiSequenzArrayList.Insert(index, value);
			m_bModifiedFlag = true;

			//raise the event
			ListContentChanged_Raise();
		}

		/// <summary>
		/// Removes the first occurrence of a speciﬁc object from the list.
		/// </summary>
		/// <param name="value">The Object to remove from the array.</param>
		public void Remove(MultiSequenz value)
		{
			//---REMOVE
			if (Contains(value))
			{
				value.Dispose();
				m_oaMultiSequenzArrayList.Remove(value);
				value = null;
				GC.Collect();
				m_bModifiedFlag = true;

				//raise the event
				ListContentChanged_Raise();
			}
		}

		/// <summary>
		/// Determines whether the list contains a specific value
		/// </summary>
		/// <param name="value">The Object to locate.</param>
		public Boolean Contains(MultiSequenz value)
		{
			return m_oaMultiSequenzArrayList.Contains(value);
		}

		/// <summary>
		/// Removes all elements from the list.
		/// </summary>
		public void Clear()
		{
			// lock and cleanup
			if (m_oaMultiSequenzArrayList != null)
			{
				Int32 iCount;
				Int32 iIndex;
				MultiSequenz oItem;
				// Handlers of ListContentChanged run while SyncRoot is still locked. The flag and
				// the event are set and raised even when the list was already empty.
				lock (m_oaMultiSequenzArrayList.SyncRoot)
				{
					iCount = m_oaMultiSequenzArrayList.Count;
					for (iIndex = 0; iIndex < iCount; iIndex++)
					{
						oItem = m_oaMultiSequenzArrayList[iIndex] as MultiSequenz;
						if (oItem != null) oItem.Dispose();
						oItem = null;
					}

					m_oaMultiSequenzArrayList.Clear();
					m_bModifiedFlag = true;

					//raise the event
					ListContentChanged_Raise();

				} // unlock
			}

			GC.Collect();
		}

		/// <summary>
		/// Determines the index of a specific item in the list.
		/// </summary>
		/// <param name="value">The Object to locate.</param>
		public Int32 IndexOf(MultiSequenz value)
		{
			return m_oaMultiSequenzArrayList.IndexOf(value);
		}

		/// <summary>
		/// Adds the specified element to the list.
		/// </summary>
		/// <param name="value">The object to be added.</param>
		/// <returns>The index of the added element of the list.</returns>
		public Int32 Add(MultiSequenz value)
		{
			m_bModifiedFlag = true;
			Int32 iReturn = m_oaMultiSequenzArrayList.Add(value);

			//raise the event
			ListContentChanged_Raise();

			return iReturn;
		}

		/// <summary>
		/// Gets a value indicating whether the list has a fixed size.
		/// </summary>
		public Boolean IsFixedSize
		{
			get
			{
				return m_oaMultiSequenzArrayList.IsFixedSize;
			}
		}

		public Boolean IsSynchronized
		{
			get
			{
				return m_oaMultiSequenzArrayList.IsSynchronized;
			}
		}

		/// <summary>
		/// Copies the entire ArrayList to a compatible one-dimensional Array, starting at the specified index of the target array.
		/// </summary>
		/// <param name="array">The one-dimensional Array that is the destination of the elements copied from ArrayList. The Array must have zero-based indexing.</param>
		/// <param name="index">The zero-based index in array at which copying begins.</param>
		public void CopyTo(Array array, Int32 index)
		{
			m_oaMultiSequenzArrayList.CopyTo(array, index);
		}

		public Object SyncRoot
		{
			get
			{
				return m_oaMultiSequenzArrayList.SyncRoot;
			}
		}

		public System.Collections.IEnumerator GetEnumerator()
		{
			return m_oaMultiSequenzArrayList.GetEnumerator();
		}

		public Object Clone()
		{
			// ArrayList.Clone makes a shallow copy. The result is an ArrayList, not a
			// MultiSequenzList, and it shares the same MultiSequenz instances.
			return m_oaMultiSequenzArrayList.Clone();
		}
		#endregion

		#region Selected Index and Change event

		public event System.EventHandler SelectedMultiSequenzChanged;

		public int SelectedMultiSequenzIndex
		{
			get
			{
				//a MultiSequenz might have been deleted
				if (m_iSelectedMultiSequenz >= Count)
				{
					// This keeps the index in range after removals without raising
					// SelectedMultiSequenzChanged. For example, a stored 4 with Count 3 becomes 2,
					// and on an empty list it becomes -1.
					m_iSelectedMultiSequenz = Count - 1;
				}

				return m_iSelectedMultiSequenz;
			}

			set
			{
				// Only -1 to Count-1 are accepted, and -1 means nothing is selected. Values
				// outside that range are silently ignored. The event is raised only when the index
				// really changes.
				if ((value >= -1) && (value < Count)
					&& (m_iSelectedMultiSequenz != value))
				{
					m_iSelectedMultiSequenz = value;
					//raise the event
					if (SelectedMultiSequenzChanged != null) SelectedMultiSequenzChanged(this, null);
				}
			}
		}

		public MultiSequenz SelectedMultiSequenz
		{
			get
			{
				if (m_oaMultiSequenzArrayList == null) return null;

				if ((SelectedMultiSequenzIndex < 0) || (SelectedMultiSequenzIndex >= m_oaMultiSequenzArrayList.Count)) return null;

				return (MultiSequenz)m_oaMultiSequenzArrayList[SelectedMultiSequenzIndex];
			}
			set
			{
				// A contained item selects its index and null clears the selection. An item that
				// is not in the list leaves the selection unchanged.
				if ((m_oaMultiSequenzArrayList != null) && m_oaMultiSequenzArrayList.Contains(value))
				{
					SelectedMultiSequenzIndex = IndexOf(value);
				}
				else if (value == null)
				{
					SelectedMultiSequenzIndex = -1;
				}
			}
		}

		public DeviceManager CurrentDeviceManager
		{
			get
			{
				// This returns null when no sequence is selected or the list is empty.
				MultiSequenz oMSeq = SelectedMultiSequenz;
				if (oMSeq == null)
				{
					return null;
				}
				return oMSeq.DeviceManager;
			}
		}

		#endregion

		#region List handling

		public void ClosePlugIn()
		{
			foreach (MultiSequenz oMSeq in m_oaMultiSequenzArrayList)
			{
				// Each item is closed before it is disposed. Clear then empties the list, sets the
				// modified flag and raises ListContentChanged.
				oMSeq.CloseMultiSequenz();
				oMSeq.Dispose();
			}
			Clear();
		}


		private bool m_bModifiedFlag;
		public bool ModifiedFlag
		{
			get
			{
				//test all items
				bool bModified = false;
				// This flag latches. Once any item reports a change, the list flag stays true even
				// if items are later removed, until it is set to false.
				foreach (MultiSequenz oMSeq in m_oaMultiSequenzArrayList)
				{
					if (oMSeq.ModifiedFlag)
					{
						bModified = true;
					}
				}
				if (bModified)
				{
					m_bModifiedFlag = true;
				}

				//return total modified flag
				return m_bModifiedFlag;
			}
			set
			{
				// Setting the flag is pushed down to every item, so setting it to false also
				// resets the per-item flags.
				m_bModifiedFlag = value;

				//test all items
				foreach (MultiSequenz oMSeq in m_oaMultiSequenzArrayList)
				{
					oMSeq.ModifiedFlag = value;
				}
			}
		}
		#endregion
	}
}
