/*
 * Two serializable list classes each wrap a private ArrayList together with one integer section
 * value. Their typed indexer, Add, Insert, Remove, Contains and IndexOf pass straight through to
 * that ArrayList, as do the untyped ICollection members. GetObjectData writes the integer and the
 * whole ArrayList under two fixed keys. The protected constructor reads those keys back and
 * tolerates either one being missing. Clone copies only the list structure, so the element objects
 * stay shared between original and copy.
 */
using System; 
using System.Collections; 
using System.Runtime.Serialization; 
using System.Diagnostics; 
using System.Windows.Forms; 
using System.Data;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces; 
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101; 

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base 
{
	// damit der Serializer die Transferobjekte findet,
	// müssen sie serialisierbar sein, also [Serializable()]
	// und ISerialisable implementieren
	[Serializable()]
	public class ProcStepList : System.Runtime.Serialization.ISerializable, System.Collections.ICollection, System.Collections.IEnumerable, System.ICloneable
	{ 
		/// <summary>
		/// Holds plain objects, so the element type is enforced only by the typed parameters of
		/// Add, Insert and the indexer setter.
		/// </summary>
		private ArrayList m_oaArrayList; 
		private int m_iAbschnitt_Para1;

		/// <summary>
		/// The constructor stores iPara1 unchecked, so values that the property setter would
		/// reject, such as -5, are kept as given.
		/// </summary>
		public ProcStepList( int iPara1 ) 
		{ 
			m_oaArrayList=new ArrayList();
			m_iAbschnitt_Para1 = iPara1;
		} 
	
		protected ProcStepList ( System.Runtime.Serialization.SerializationInfo oSerInfo,
			System.Runtime.Serialization.StreamingContext oStrmContext ) 
		{ 
			// Creating the list before Deserialize means that if the "m_oaArrayList" entry is
			// missing, the object ends up with an empty list instead of null.
			m_oaArrayList=new ArrayList(); 
			Deserialize( oSerInfo, oStrmContext ); 
		} 
		~ProcStepList() 
		{ 
			// The finalizer only empties the backing list.
			Dispose(); 
		}

		public void Dispose() 
		{ 
			m_oaArrayList.Clear(); 
		} 
		
		#region implementation of ISerializable

		/// <summary>
		/// Each key is read in its own try block, so a missing first entry does not skip the
		/// second. The result is false if either read failed, and the constructor ignores it.
		/// </summary>
		protected bool Deserialize ( SerializationInfo oSerInfo, 
			StreamingContext oStrmContext ) 
		{
			bool fRet = true;
			// Zukunftssicher machen für noch nicht definierte Daten
			try
			{
				m_iAbschnitt_Para1 = oSerInfo.GetInt32("m_iAbschnitt_Para1");
			}
			catch (SerializationException exp )
			{
				Trace.WriteLine( exp.ToString() );
				// The fallback 0 lies inside the 0..9999 range the property setter accepts.
				m_iAbschnitt_Para1 = 0;
				fRet = false;
			}

			try
			{ 
				// The stored value must be an ArrayList, or the cast throws InvalidCastException,
				// which this catch does not handle.
				m_oaArrayList = (ArrayList) oSerInfo.GetValue("m_oaArrayList",typeof(ArrayList));				
			} 
			catch( SerializationException exp ) 
			{ 
				Trace.WriteLine( exp.ToString() );
				fRet = false;
			} 
			return fRet; 
		} 
	
		protected void Serialize ( SerializationInfo oSerInfo,
			StreamingContext oStrmContext ) 
		{
			// These key names must match the ones Deserialize reads, or round-tripping loses the
			// data.
			oSerInfo.AddValue("m_iAbschnitt_Para1",m_iAbschnitt_Para1);
			oSerInfo.AddValue("m_oaArrayList",m_oaArrayList); 
		}

		/// <summary> 
		/// hat zwar die public funktion, greift aber intern auf die protected
		/// für die Serialisierung zurück. 
		/// </summary> 
		public virtual void GetObjectData ( SerializationInfo oSerInfo,
			StreamingContext oStrmContext )  
		{
			// Serialization formatters call this ISerializable method, which forwards to the
			// protected Serialize.
			Serialize( oSerInfo, oStrmContext ); 
		}

		#endregion implementation of ISerializable

		#region interface ICollection

		public int Count
		{
			get
			{
				return m_oaArrayList.Count; 
			}
		}

		#endregion interface ICollection

		#region interface IList

		public bool IsReadOnly
		{
			get
			{
				return m_oaArrayList.IsReadOnly; 
			}
		}

		public ProcStep this[int index]
		{
			get
			{
				// The cast throws InvalidCastException if the stored element is not a ProcStep. An
				// index outside 0..Count-1 throws ArgumentOutOfRangeException.
				return (ProcStep) m_oaArrayList[index]; 
			}
			set
			{
				m_oaArrayList[index] = value; 
			}
		}

		public void RemoveAt(int index)
		{
			m_oaArrayList.RemoveAt(index);
		}

		public void Insert(int index, ProcStep value)
		{
			m_oaArrayList.Insert(index,value);
		}

		public void Remove(ProcStep value)
		{
			// Removes only the first element equal to value, and does nothing if none matches.
			m_oaArrayList.Remove(value);
		}

		public bool Contains(ProcStep value)
		{
			return m_oaArrayList.Contains(value);
		}

		public void Clear()
		{
			m_oaArrayList.Clear();
		}

		public int IndexOf(ProcStep value)
		{
			// Returns -1 when value is not in the list.
			return m_oaArrayList.IndexOf(value);
		}

		public int Add(ProcStep value)
		{
			// Returns the zero-based position of the new element, for example 0 on an empty list
			// and 3 when three elements were already present.
			return m_oaArrayList.Add(value);
		}

		#endregion interface IList

		#region interface ICollection
		public bool IsFixedSize
		{
			get 
			{ 
				return m_oaArrayList.IsFixedSize;
			}
		}
		public bool IsSynchronized
		{
			get
			{
				return m_oaArrayList.IsSynchronized;
			}
		}

		public void CopyTo(System.Array array, int index)
		{
			// Copies the elements in list order into array, starting at array[index].
			m_oaArrayList.CopyTo(array,index);
		}

		public object SyncRoot
		{
			get
			{
				return m_oaArrayList.SyncRoot;
			}
		}

		#endregion interface ICollection

		#region interface IEnumerable,IEnumerator

		public System.Collections.IEnumerator GetEnumerator()
		{
			// Changing the list while this enumerator is in use makes its next MoveNext throw
			// InvalidOperationException.
			return m_oaArrayList.GetEnumerator();
		}
		#endregion interface IEnumerable,IEnumerator

		/// <summary>
		/// shallow Kopie 
		/// </summary>
		/// <returns></returns>
		#region interface IClonable
		public object Clone()
		{
			// The clone keeps the same section value and gets its own ArrayList, so Add or Remove
			// on one list does not affect the other, but both refer to the same ProcStep objects.
			ProcStepList oClone = new ProcStepList( m_iAbschnitt_Para1 );
			oClone.m_oaArrayList = (ArrayList) m_oaArrayList.Clone(); 
			return oClone;
		}

		#endregion interface IClonable

		public int Abschnitt_Para1 {
			get 
			{
				return this.m_iAbschnitt_Para1;
			}
			set
			{	
				// Out-of-range values are silently ignored: setting 10000 or -1 keeps the previous
				// value, while 9999 is stored.
				if (value >= 0 && value < 10000)
				{
					m_iAbschnitt_Para1 = value;
				}
			}
		}

		public bool Abschnitt_Func(int iPara1)
		{
			return false;
		}


	} // end class
	
	

} // end namespace


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base 
{
		/// <summary>
		/// Has the same fields, serialization keys and forwarding members as ProcStepList, with the
		/// typed members using KlassenVorlage instead.
		/// </summary>
		[Serializable()]
		public class ListKlassenVorlage : System.Runtime.Serialization.ISerializable, System.Collections.ICollection, System.Collections.IEnumerable, System.ICloneable
		{
			private ArrayList m_oaArrayList; 
			private int m_iAbschnitt_Para1;

			public ListKlassenVorlage( int iPara1  ) 
			{ 
				m_oaArrayList=new ArrayList();
				m_iAbschnitt_Para1 = iPara1;

			} 
	
			protected ListKlassenVorlage ( System.Runtime.Serialization.SerializationInfo oSerInfo,
				System.Runtime.Serialization.StreamingContext oStrmContext ) 
			{ 
				// As in ProcStepList, this empty list survives when the "m_oaArrayList" entry is
				// missing from the serialized data.
				m_oaArrayList=new ArrayList(); 
				Deserialize( oSerInfo, oStrmContext ); 
			} 
			~ListKlassenVorlage() 
			{ 
				Dispose(); 
			}

			public void Dispose() 
			{ 
				m_oaArrayList.Clear(); 
			} 
		
			#region implementation of ISerializable

			protected bool Deserialize ( SerializationInfo oSerInfo, 
				StreamingContext oStrmContext ) 
			{
				bool fRet = true;
				// Zukunftssicher machen für noch nicht definierte Daten
				try
				{
					// A missing entry leads to the catch below, which sets 0 and makes the method
					// return false.
					m_iAbschnitt_Para1 = oSerInfo.GetInt32("m_iAbschnitt_Para1");
				}
				catch (SerializationException exp )
				{
					Trace.WriteLine( exp.ToString() );
					m_iAbschnitt_Para1 = 0;
					fRet = false;
				}

				try
				{ 
					// Replaces the list created in the constructor only when the read succeeds.
					m_oaArrayList = (ArrayList) oSerInfo.GetValue("m_oaArrayList",typeof(ArrayList));				
				} 
				catch( SerializationException exp ) 
				{ 
					Trace.WriteLine( exp.ToString() );
					fRet = false;
				} 
				return fRet; 
			} 
	
			protected void Serialize ( SerializationInfo oSerInfo,
				StreamingContext oStrmContext ) 
			{
				oSerInfo.AddValue("m_iAbschnitt_Para1",m_iAbschnitt_Para1);
				oSerInfo.AddValue("m_oaArrayList",m_oaArrayList); 
			}

			/// <summary> 
			/// hat zwar die public funktion, greift aber intern auf die protected
			/// für die Serialisierung zurück. 
			/// </summary> 
			public virtual void GetObjectData ( SerializationInfo oSerInfo,
				StreamingContext oStrmContext )  
			{
				Serialize( oSerInfo, oStrmContext ); 
			}

			#endregion implementation of ISerializable

			#region interface ICollection

			public int Count
			{
				get
				{
					return m_oaArrayList.Count; 
				}
			}

			#endregion interface ICollection

			#region interface IList

			public bool IsReadOnly
			{
				get
				{
					return m_oaArrayList.IsReadOnly; 
				}
			}

			public KlassenVorlage this[int index]
			{
				get
				{
					// Throws InvalidCastException when the element is not a KlassenVorlage.
					return (KlassenVorlage) m_oaArrayList[index]; 
				}
				set
				{
					m_oaArrayList[index] = value; 
				}
			}

			public void RemoveAt(int index)
			{
				m_oaArrayList.RemoveAt(index);
			}

			public void Insert(int index, KlassenVorlage value)
			{
				m_oaArrayList.Insert(index,value);
			}

			public void Remove(KlassenVorlage value)
			{
				m_oaArrayList.Remove(value);
			}

			public bool Contains(KlassenVorlage value)
			{
				return m_oaArrayList.Contains(value);
			}

			public void Clear()
			{
				m_oaArrayList.Clear();
			}

			public int IndexOf(KlassenVorlage value)
			{
				return m_oaArrayList.IndexOf(value);
			}

			public int Add(KlassenVorlage value)
			{
				// Returns the index at which value was appended.
				return m_oaArrayList.Add(value);
			}

			#endregion interface IList

			#region interface ICollection
			public bool IsFixedSize
			{
				get 
				{ 
					return m_oaArrayList.IsFixedSize;
				}
			}
			public bool IsSynchronized
			{
				get
				{
					return m_oaArrayList.IsSynchronized;
				}
			}

			public void CopyTo(System.Array array, int index)
			{
				m_oaArrayList.CopyTo(array,index);
			}

			public object SyncRoot
			{
				get
				{
					return m_oaArrayList.SyncRoot;
				}
			}

			#endregion interface ICollection

			#region interface IEnumerable,IEnumerator

			public System.Collections.IEnumerator GetEnumerator()
			{
				return m_oaArrayList.GetEnumerator();
			}
			#endregion interface IEnumerable,IEnumerator

			/// <summary>
			/// shallow Kopie 
			/// </summary>
			/// <returns></returns>
			#region interface IClonable
			public object Clone()
			{
				// Returns the copied ArrayList itself, not a ListKlassenVorlage, so callers
				// receive the shared elements without the section value.
				return m_oaArrayList.Clone(); 
			}

			#endregion interface IClonable

			public int p_iAbschnitt_Para1 {
				get 
				{
					return this.m_iAbschnitt_Para1;
				}
				set
				{	
					// Same 0..9999 acceptance rule as Abschnitt_Para1 in ProcStepList; other
					// values leave the field unchanged.
					if (value >= 0 && value < 10000)
					{
						m_iAbschnitt_Para1 = value;
					}
				}
			}

			public bool Abschnitt_Func(int iPara1)
			{
				return false;
			}


		} // end class
	
	} // end namespace
