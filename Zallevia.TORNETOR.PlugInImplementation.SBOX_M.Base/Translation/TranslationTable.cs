/*
 * Keeps translated messages as an ordered list of TranslationItem objects, with one message per
 * language slot, and reads them from or writes them to an XML file through XmlSerializer and the
 * ct* types. The position of a language in the language list is the index of its message in every
 * item's message array. Loading adds languages from the file in order of first appearance, then
 * builds each item's array in that order. Setting the current language pushes the index to every
 * item and raises LanguageChanged.
 */
using System;
using System.Collections.Specialized;
using System.Collections;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Translation
{
	public class TranslationTable : CollectionBase
	{
		private int m_CurrentLanguage;
		/// <summary>
		/// Maps item ID to item for Contains; Hashtable.Add throws on a duplicate ID, so Add and
		/// Insert reject a second item with the same ID before it reaches the list.
		/// </summary>
		private Hashtable m_InnerHashtable;
		/// <summary>
		/// Order matters: index i here is slot i in each item's messages array.
		/// </summary>
		private StringCollection m_Languages;
		
		public event EventHandler LanguageChanged;

		protected bool m_bIsDisposed                                        = false;

		/// <summary>
		/// Seeds EN and DE as slots 0 and 1, so languages read from a file are appended after them.
		/// </summary>
		private TranslationTable() : this(new string[] {"EN", "DE"})
		{
		}

		public TranslationTable(string[] languages)
		{
			m_InnerHashtable	= new Hashtable();
			m_Languages			= new StringCollection();
			m_Languages.AddRange(languages);
		}

		public TranslationTable(string sTranslationTableFile) : this() 
		{
			this.Initialize(sTranslationTableFile);
		}

		#region Properties

		public bool IsDisposed { get { return m_bIsDisposed; } }

		#endregion
						
		#region Methods

		/// <summary>
		/// A second call returns at once; afterwards the language list and hashtable are null, so
		/// the table should not be used again.
		/// </summary>
		public void Dispose()
		{
			if (m_bIsDisposed == true) return;

			m_bIsDisposed = true;

			this.m_Languages.Clear();
			this.m_Languages = null;

			this.m_InnerHashtable.Clear();
			this.m_InnerHashtable = null;
		}

		/// <summary>
		/// Returns null for a null provider; otherwise whatever the provider registered for this
		/// type, cast to TranslationTable.
		/// </summary>
		public static TranslationTable GetTranslationTable(IServiceProvider provider)
		{
			if (provider != null) {
				return (TranslationTable)provider.GetService(typeof(TranslationTable));
			}
			return null;
		}

		private void Initialize(string sTranslationTableFile)
		{
			ctTranslationTable translationTable = null;

			// open the translationtable
			XmlSerializer deserializer = new XmlSerializer(typeof(ctTranslationTable));
			XmlTextReader textReader = null;
			XmlValidatingReader validatingReader = null;
			try
			{
				// A null XmlResolver keeps the reader from fetching external resources, and no
				// schema validation is done; the finally block closes both readers even if
				// deserializing throws, and the exception still reaches the caller.
				textReader = new XmlTextReader(sTranslationTableFile);
				textReader.XmlResolver = null;

				validatingReader = new XmlValidatingReader(textReader);
				validatingReader.ValidationType = ValidationType.None;
				validatingReader.XmlResolver = null;
				translationTable = (ctTranslationTable)deserializer.Deserialize(validatingReader);

			}
			finally
			{
				if (validatingReader != null) validatingReader.Close();
				if (textReader != null) textReader.Close();
			}

			#region read the translationtable
			this.Clear();
			// A file with no items leaves the table empty and also skips its language list.
			if (
				(translationTable != null) &&
				(translationTable.Item != null)
				)
			{
				// read languages
				if (translationTable.Language != null)
				{
					foreach (ctLanguage language in translationTable.Language)
					{
						if (this.m_Languages.IndexOf(language.ID)< 0)
						{
							this.m_Languages.Add(language.ID);
						}
					}
				}

				// read translationitems
				int iTranslationItemCount = translationTable.Item.Length;
				// The first pass adds every unseen language so the messages array below is sized
				// to the final language count.
				for(int i=0;i<iTranslationItemCount;i++)
				{
					int iTranslationCount = translationTable.Item[i].Translation.Length;
					for(int j=0;j<iTranslationCount;j++)
					{
						ctTranslation ctransl = translationTable.Item[i].Translation[j];
						int iLangNumber = m_Languages.IndexOf(ctransl.Language);
						if (iLangNumber< 0)
						{
							this.m_Languages.Add(ctransl.Language);
							iLangNumber = m_Languages.IndexOf(ctransl.Language);
						}
					}

					// Example: with EN, DE and an item holding only FR and EN, FR becomes slot 2,
					// the array has length 3, and the DE slot stays null.
					string[] messages = new string[this.m_Languages.Count];
					for(int j=0;j<iTranslationCount;j++)
					{
						ctTranslation ctransl = translationTable.Item[i].Translation[j];
						int iLangNumber = m_Languages.IndexOf(ctransl.Language);
						if (iLangNumber< 0)
						{
							throw new TransException("TranslationTable.Initialize(): language '" + ctransl.Language + "' not defined!");
						}
						else
						{
							messages[iLangNumber] = ctransl.Content;
						}
					}
					// Goes through Add, which gives the new item the current language and
					// registers its ID.
					this.Add(messages, translationTable.Item[i]);
				}
			}
			#endregion
		}

		/// <summary>
		/// Looks the ID up by linear scan and returns null when no item has that ID.
		/// </summary>
		public string Translate(string id)
		{
			TranslationItem item = this[id];
			if (item != null) 
				return this[id].TranslatedMsg;

			return null;
		}

		public void CopyTo(TranslationItem[] array, int index) 
		{
			this.List.CopyTo(array, index);
		}	
		#endregion

		#region Indexer, Properties
		public StringCollection Languages
		{
			get 
			{
				return m_Languages;
			}
		}

		public string CurrentLanguageName
		{
            get
            {
                // Throws if the current index is past the end of the language list.
                return this.m_Languages[this.m_CurrentLanguage];
            }
		}


		public int CurrentLanguage
		{
			get
			{
				return m_CurrentLanguage;
			}
			set
			{
				// Only a different value is applied, with no range check, and it is copied to
				// every item before the event fires.
				if (m_CurrentLanguage != value)
				{
					this.m_CurrentLanguage = value;
					// set CurrentLanguage for all TranslationItem-Objects
					int length = Count;
					for (int i = 0; i < length; i++)
					{
						this[i].CurrentLanguage = m_CurrentLanguage;
					}

					OnLanguageChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// An unknown name selects slot 0; with EN, DE, asking for FR selects EN.
		/// </summary>
		public void SetLanguage(string newLanguage)
		{
			int ilang = this.m_Languages.IndexOf(newLanguage);
			// fallback ... first language
			if (ilang < 0) ilang = 0;

			this.CurrentLanguage =  ilang;
		}

		protected virtual void OnLanguageChanged(EventArgs e) 
		{
			if(LanguageChanged != null) 
			{
				LanguageChanged(this, e);
			}
		}

		/// <summary>
		/// Uses a linear scan of the list rather than the hashtable and returns the first item with
		/// a matching ID.
		/// </summary>
		public TranslationItem this[string id]
		{
			get 
			{
				int inpos = this.IndexOf(id);
				if (inpos >= 0)
					return this[inpos];
				else 
					return null;
			}
		}

		public TranslationItem this[int index] 
		{
			get 
			{
				return (TranslationItem)InnerList[index];
			}
			set 
			{
				// The setter neither sets the item's current language nor updates the hashtable.
				List[index] = value;
			}
		}
		#endregion
		
		#region Methods
				
		public void Insert(int index, TranslationItem value) 
		{
			value.CurrentLanguage = m_CurrentLanguage;
			this.m_InnerHashtable.Add(value.ID, value);
			// InnerList bypasses CollectionBase's OnInsert and OnValidate hooks.
			InnerList.Insert(index, value);
		}

		public void Remove(TranslationItem value) 
		{
			List.Remove(value);
			this.m_InnerHashtable.Remove(value.ID);
		}

		public bool Contains(TranslationItem value) 
		{
			return this.m_InnerHashtable.ContainsKey(value.ID);
		}

		/// <summary>
		/// The null check avoids Hashtable.ContainsKey throwing on a null key.
		/// </summary>
		public bool Contains(string text)
		{
			if (text == null) return false;
			return this.m_InnerHashtable.ContainsKey(text);
		}

		public int IndexOf(string value)
		{
			int iLstCount = List.Count;
			for(int i=0;i<iLstCount;i++)
			{
				if (((TranslationItem)List[i]).ID == value)
				{
					return i;
				}
			}
			return -1;
		}

		public int IndexOf(TranslationItem value) 
		{
			// Find the 0 based index of the requested entry. Returns -1 if
			// Not found.
			return List.IndexOf(value);
		}

		public virtual int Add(TranslationItem value) 
		{
			// set the item's CurrentLanguage value to the corrent value
			value.CurrentLanguage = m_CurrentLanguage;
            // The hashtable entry is added first, so a duplicate ID throws before the list
            // changes.
            this.m_InnerHashtable.Add(value.ID, value);
            return this.List.Add(value);
        }

		public virtual int Add(string[] messages) 
		{
			TranslationItem item = new TranslationItem(messages);
			return this.Add(item);
		}

		public virtual void Add(string[] messages, ctTranslationItem item)
		{
			this.Add(new TranslationItem(messages, item));
		}

		#endregion

		#region Save!!

		/// <summary>
		/// Rebuilds the serializable objects from the current list and language order and
		/// overwrites the file.
		/// </summary>
		public void Write(string sTranslationTableFile)
		{
			ctTranslationTable translationTable = new ctTranslationTable();

			ctLanguage[] languages = new ctLanguage[m_Languages.Count];
			int iLangIndx;
			for(iLangIndx=0;iLangIndx<m_Languages.Count;iLangIndx++)
			{
				if (languages[iLangIndx] == null)
					languages[iLangIndx] = new ctLanguage();
				
				languages[iLangIndx].ID = m_Languages[iLangIndx];
			}
			translationTable.Language = languages;

			ctTranslationItem[] items = new ctTranslationItem[this.List.Count];
			int iItemCount = this.List.Count;
			for(int i=0;i<iItemCount;i++)
			{
				TranslationItem item = this[i];
				if (item != null)
				{
					if (items[i] == null)
						items[i] = new ctTranslationItem();

					items[i].ID = item.ID;
					ctTranslation[] translations = new ctTranslation[this.m_Languages.Count];
					// Slot j gets language j; if an item has fewer messages than there are
					// languages, the remaining slots stay null, and null messages are written as
					// empty strings.
					for(int j = 0; j < item.Messages.Count && j < m_Languages.Count; j++)
					{
						if (translations[j] == null)
							translations[j] = new ctTranslation();
						translations[j].Language = this.m_Languages[j];
                        
						if (item.Messages[j] != null)
						{
							translations[j].Content  = item.Messages[j].ToString();
						}
						else
						{
							translations[j].Content  = "";
						}
					}
					items[i].Translation = translations;
				}
			}

			translationTable.Item = items;

			XmlSerializer serializer = 
				new XmlSerializer(typeof(ctTranslationTable));

			// Open the existing file for writing.
			System.IO.FileStream stream = null;
			try
			{
				// File.Create truncates an existing file, and the finally block closes the stream
				// even if serialization fails.
				stream = System.IO.File.Create( sTranslationTableFile ) ;
				serializer.Serialize(stream, translationTable);
			}
			finally
			{
				if (stream != null) stream.Close();
			}
		}

		#endregion
	}
}
