using System;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Diagnostics;
using System.Collections;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// Identifikation Systeminformationen (Netzwerkeigenschaftenliste)<br></br>
	/// -----------------------------------------------------------------------<br></br>
	/// Grundimplementation einer Auflistung von <see cref="Interfaces.IDevice_NetworkProperties">IDevice_NetworkProperties</see>.
	/// Es kann über einen 0-basierenden Index auf die einzelnen Objekte zuegegriffen werden.
	/// Weiter kann die Serialisierung der Auflistung ausgeführt werden.
	/// </summary>
	[Serializable]
	public class Device_NetworkPropertyList : ISerializable, System.Collections.ICollection,
		                                      System.Collections.IEnumerable, System.ICloneable
	{
		#region member variables

		/// <summary> 
		/// <para type="description">Eigenschaftsliste</para>
		/// </summary>
		private ArrayList m_oaArrayList;

		/// <summary>
		/// <para type="description">Eventhandler</para>
		/// </summary>
		public event EventHandler ListContentChanged;
		#endregion member variables

		/// <summary>
		/// Default-Konstruktor für <see cref="Device_NetworkPropertyList">Device_NetworkPropertyList</see>
		/// </summary>
		public Device_NetworkPropertyList()
		{
			// create empty list
			m_oaArrayList = new ArrayList();
		}


		/// <summary>
		/// Serialisierungskonstruktor für die Auflistung
		/// </summary>
		/// <param name="oSerInfo">SerializationInformation</param>
		/// <param name="oStrmContext">StreamingContext</param>
		protected Device_NetworkPropertyList(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			// create empty list
			m_oaArrayList = new ArrayList();
			// deserialize
			Deserialize(oSerInfo, oStrmContext);
		}


		/// <summary>
		/// <para type="description">Destruktor.</para>
		/// </summary>
		~Device_NetworkPropertyList()
		{
			// free resources
			Dispose();
		}


		/// <summary>
		/// Freigabe aller Ressourcen
		/// </summary>
		public void Dispose()
		{
			// Clears the list without raising ListContentChanged, unlike Clear(). The finalizer
			// also calls this.
			if (m_oaArrayList != null)
			{
				m_oaArrayList.Clear();
			}
		}


		/// <summary>
		/// Deserialisierung
		/// </summary>
		/// <param name="oSerInfo">Serialisierungsinformation</param>
		/// <param name="oStrmContext">Streamcontext</param>
		/// <returns>true - ok / false - nicht ok</returns>
		protected bool Deserialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			bool oRetVal = true;

			try
			{
				// The key must match the name written in Serialize. If it is missing or
				// unreadable, the list starts empty and false is returned; the serialization
				// constructor ignores that result.
				m_oaArrayList = (ArrayList)oSerInfo.GetValue("m_oaArrayList", typeof(ArrayList));
			}
			catch (SerializationException e)
			{
				// log exception
				Trace.WriteLine(e.ToString());
				// create empty list
				m_oaArrayList = new ArrayList();
				// return with "Not OK"
				oRetVal = false;
			}

			return (oRetVal);
		}


		/// <summary>
		/// Serialisierung
		/// </summary>
		/// <param name="oSerInfo">Serialisierungsinformation</param>
		/// <param name="oStrmContext">Streamcontext</param>
		protected void Serialize(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			// The whole ArrayList is stored under one key, so its elements are serialized along
			// with it.
			oSerInfo.AddValue("m_oaArrayList", m_oaArrayList);
		}


		/// <summary>
		/// Serialisierung
		/// </summary>
		/// <param name="oSerInfo">Serialisierungsinformation</param>
		/// <param name="oStrmContext">Streamcontext</param>
		public virtual void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext)
		{
			Serialize(oSerInfo, oStrmContext);
		}


		/// <summary>
		/// ListContentChanged_Raise löst den ListContentChanged-Event aus.
		/// </summary>
		protected void ListContentChanged_Raise()
		{
			// raise event
			if (ListContentChanged != null)
			{
				// Handlers receive null instead of EventArgs, so they must not use e. The event is
				// raised synchronously after the list has changed.
				ListContentChanged(this, null);
			}
		}

		// --------------------------------------------------------

		#region ICollection-Members
		/// <summary>
		/// Anzahl der Elemente in der Auflistung
		/// <br></br>
		/// (ICollection)
		/// </summary>
		public int Count
		{
			get
			{
				return (m_oaArrayList.Count);
			}
		}

		/// <summary>
		/// Ist die Auflistung schreibgeschützt ?
		/// <br></br>
		/// (ICollection)
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				return (m_oaArrayList.IsReadOnly);
			}
		}
		#endregion ICollection-Members

		// --------------------------------------------------------

		#region IList-Members
		/// <summary>
		/// Element mit dem Index <paramref name="index">index</paramref>
		/// <br></br>
		/// (IList)
		/// </summary>
		public IDevice_NetworkProperties this[int index]
		{
			get
			{
				return ((IDevice_NetworkProperties)m_oaArrayList[index]);
			}
			// This compares references. Assigning the same instance raises nothing, while an equal
			// but distinct instance replaces it and raises the event. A bad index throws before
			// any event.
			set
			{
				// is new value unequal to current element?
				if (m_oaArrayList[index] != value)
				{
					// store new value
					m_oaArrayList[index] = value;
					// raise event
					ListContentChanged_Raise();
				}
			}
		}

		/// <summary>
		/// Entfernt das Element mit dem Index <paramref name="index">index</paramref>
		/// von der Auflistung.
		/// <br></br>
		/// (IList)
		/// </summary>
		/// <param name="index">Zu entfernender Index</param>
		public void RemoveAt(int index)
		{
			// An invalid index throws here, so the event is raised only after a real removal.
			m_oaArrayList.RemoveAt(index);
			// raise event
			ListContentChanged_Raise();
		}

		/// <summary>
		/// Fügt <paramref name="value">value</paramref> vor dem Element mit dem Index <paramref name="index">index</paramref> ein.
		/// <br></br>
		/// (IList)
		/// </summary>
		/// <param name="value">Einzufügendes Element</param>
		public void Insert(int index, IDevice_NetworkProperties value)
		{
			m_oaArrayList.Insert(index, value);
			// raise event
			ListContentChanged_Raise();
		}

		/// <summary>
		/// Entfernt das erste Vorkommen des Elementes
		/// <paramref name="value">value</paramref> 
		/// von der Auflistung.
		/// <br></br>
		/// (IList)
		/// </summary>
		/// <param name="value">Zu entfernendes Element</param>
		public void Remove(IDevice_NetworkProperties value)
		{
			// The event is raised even when value was not in the list and nothing was removed.
			m_oaArrayList.Remove(value);
			// raise event
			ListContentChanged_Raise();
		}

		/// <summary>
		/// Gibt an, ob die Auflistung ein bestimmtes Element enthält.
		/// <br></br>
		/// (IList)
		/// </summary>
		/// <param name="value">Zu überprüfendes Element</param>
		/// <returns>true wenn das Element vorhanden ist.</returns>
		public bool Contains(IDevice_NetworkProperties value)
		{
			// first search for the identical element
			if (m_oaArrayList.Contains(value))
			{
				return true;
			}

			// second search for an element of the same kind
			foreach (IDevice_NetworkProperties oProcProp in m_oaArrayList)
			{
				// Falls back to IsSame, so Contains can return true while IndexOf returns -1 for
				// the same value.
				if (oProcProp.IsSame(value))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Entfernt alle Elemente von der Auflistung.
		/// <br></br>
		/// (IList)
		/// </summary>
		public void Clear()
		{
			// Raised even when the list was already empty.
			m_oaArrayList.Clear();
			// raise event
			ListContentChanged_Raise();
		}

		/// <summary>
		/// Gibt du Index der ersten Oberstufung von <paramref name="value">value</paramref> zurück.
		/// Gibt -1 zurück, wenn die Auflistung <paramref name="value">value</paramref> nicht enthält.
		/// <br></br>
		/// (IList)
		/// </summary>
		/// <param name="value">Element dessen Indext gesucht wird</param>
		/// <returns>Der nullbasierende Index des ersten Vorkommens von <paramref name="value">value</paramref> in der Auflistung oder -1, wenn sie in der Auflistung nicht enthalten ist.</returns>
		public int IndexOf(IDevice_NetworkProperties value)
		{
			// Uses Equals only, not IsSame.
			return (m_oaArrayList.IndexOf(value));
		}

		/// <summary>
		/// Fügt der Auflistung ein Element hinzu.
		/// <br></br>
		/// (IList)
		/// </summary>
		/// <param name="value">Einzufügendes Element</param>
		/// <returns>Index des hinzugefügten Elementes</returns>
		public int Add(IDevice_NetworkProperties value)
		{
			// Adding first means handlers already see the new Count. The returned index is that of
			// the new element.
			int iRetVal = m_oaArrayList.Add(value);
			// raise event
			ListContentChanged_Raise();

			return iRetVal;
		}

		/// <summary>
		/// Wenn true, hat die Auflistung eine feste Größe.
		/// <br></br>
		/// (IList)
		/// </summary>
		public bool IsFixedSize
		{
			get
			{
				return m_oaArrayList.IsFixedSize;
			}
		}
		#endregion IList-Members

		// --------------------------------------------------------

		#region ICollection-Members
		/// <summary>
		/// Gibt an, ob der Zugriff auf die Auflistung syncronisiert (Threadsicher) ist
		/// <br></br>
		/// (ICollection)
		/// </summary>
		public bool IsSynchronized
		{
			get
			{
				// The list is never a synchronized wrapper. Callers sharing it between threads
				// have to lock SyncRoot themselves.
				return m_oaArrayList.IsSynchronized;
			}
		}


		/// <summary>
		/// Kopiert die gesamte Auflistung in das kompatible, index-basierenden Array des Typs <see cref="Array">Array</see>.
		/// <br></br>
		/// (ICollection)
		/// </summary>
		/// <param name="array">Zielarray, in welches die Auflistung kopiert werden soll.</param>
		/// <param name="index">Index im Zielarray, ab welchem die Auflistung hinzugefügt werden soll.</param>
		public void CopyTo(Array array, int index)
		{
			m_oaArrayList.CopyTo(array, index);
		}

		/// <summary>
		/// Ruft ein Objekt ab, mit dem der Zugriff auf die Auflistung syncronisiert (Threadsicher) werden kann
		/// <br></br>
		/// (ICollection)
		/// </summary>
		public object SyncRoot
		{
			get
			{
				return m_oaArrayList.SyncRoot;
			}
		}
		#endregion ICollection-Members

		// --------------------------------------------------------

		#region IEnumerable-Members
		/// <summary>
		/// Gibt einen typspezifischen Enumerator zurück, mit dem die Auflistung durchlaufen werden kann.
		/// <br></br>
		/// (IEnumerable)
		/// </summary>
		/// <returns>Enumerator der die Auflistung durchläuft.</returns>
		public IEnumerator GetEnumerator()
		{
			// Changing the list during enumeration makes the enumerator throw an
			// InvalidOperationException.
			return (m_oaArrayList.GetEnumerator());
		}
		#endregion IEnumerable-Members

		// --------------------------------------------------------

		#region IClonable-Member
		/// <summary>
		/// Erstellt eine flache Kopie des Auflistungsobjektes.
		/// <br></br>
		/// (IClonable)
		/// </summary>
		/// <returns>Kopierte Auflistung des Objektes</returns>
		public object Clone()
		{
			// Returns a shallow Device_NetworkPropertyList copy. Its elements are the same
			// instances, and it starts without event handlers.
			Device_NetworkPropertyList oClone = new Device_NetworkPropertyList();
			oClone.m_oaArrayList = (ArrayList)m_oaArrayList.Clone();
			return (oClone);
		}
		#endregion IClonable-Member
	}
}
