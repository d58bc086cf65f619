/*
 * Holds one message in several languages, indexed by language position, together with an
 * identifier and optional parameter strings. CurrentLanguage picks the index, and TranslatedMsg
 * returns the text at that index or a fixed fallback text when the index is past the end. Setting
 * CurrentLanguage raises TextChanged only when the returned text actually differs. Depending on
 * the constructor, the ID comes from the first message, an explicit id, or a ctTranslationItem.
 */
using System;
using System.Collections.Specialized;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Translation
{

    // TranslationItem ------>
    public class TranslationItem
    {
        private int m_CurrentLanguage;			// Index of the current Language
        private string m_ID;					// Identifier of the entry
        private StringCollection m_Messages;	// Output: Messages in N languages
        private string[] m_Parameters;			// Parameters for "%0" in "m_Messages"

        public event EventHandler TextChanged;

        // TranslationItem member functions-->
        public TranslationItem(string[] messages)
        {
            m_Messages = new StringCollection();	// Messages.Count=0
            m_Messages.AddRange(messages);		// E.g. "MSG1" 
            // An empty messages array makes this index throw IndexOutOfRangeException.
            m_ID = messages[0];						// E.g. ID = "MSG1"
        }

        public TranslationItem(string[] messages, string[] parameters) : base()
        {
            m_Messages = new StringCollection();	// Messages.Count=0
            m_Messages.AddRange(messages);		// E.g. "MSG1" 
            m_ID = messages[0];						// E.g. ID = "MSG1"

            m_Parameters = parameters;			// Parameters for "%0" in "m_Messages"
        }

        public TranslationItem(string[] messages, string id)
        {
            m_Messages = new StringCollection();	// Messages.Count=0
            m_Messages.AddRange(messages);		// E.g. "MSG1" 
            m_ID = id;							// E.g. ID = "MSG1"
        }

        public TranslationItem(string[] messages, string id, string[] parameters) : base()
        {
            m_Messages = new StringCollection();	// Messages.Count=0
            m_Messages.AddRange(messages);		// E.g. "MSG1" 
            m_ID = id;							// E.g. ID = "MSG1"

            m_Parameters = parameters;			// Parameters for "%0" in "m_Messages"
        }

        /// <summary>
        /// The chained constructor first sets the ID from messages[0], and the body then overwrites
        /// it with item.ID.
        /// </summary>
        public TranslationItem(string[] messages, ctTranslationItem item) : this(messages)
        {
            m_ID = item.ID;
            if(item.Parameter != null)
            {
                int l = item.Parameter.Length;
                m_Parameters = new string[l];
                for(int i=0; i<l; i++)
                {
                    // Each Ref goes into the slot given by its Index, not into array order. For
                    // example, entries with Index 1 and Index 0 give [second Ref, first Ref]. An
                    // Index outside 0..Length-1 throws, and a repeated Index leaves some slot
                    // null.
                    m_Parameters[item.Parameter[i].Index] = item.Parameter[i].Ref;
                }
            }
        }

        public StringCollection Messages
        {
            get
            {
                return m_Messages;
            }
        }

        public string ID
        {
            get
            {
                return m_ID;
            }
        }

        public virtual string TranslatedMsg
        {
            get
            {
                // Only the upper bound is checked, so with 3 messages an index of 3 or more yields
                // the fallback text.
                if(m_CurrentLanguage < m_Messages.Count)
                    return m_Messages[m_CurrentLanguage];
                else
                    return "No translation entry!!!";
            }
        }

        protected string[] Parameters
        {
            get
            {
                return m_Parameters;
            }
        }

        public int CurrentLanguage
        {
            set
            {
                // The old text is read before the index changes. Because of this, two languages
                // with identical text, or two indexes that both give the fallback, raise no event.
                string oldTranslation = TranslatedMsg;
                m_CurrentLanguage = value;
                if(oldTranslation != TranslatedMsg)
                    OnTextChanged(EventArgs.Empty);
            }
            get
            {
                return m_CurrentLanguage;
            }
        }

        public bool Contains(string msg)
        {
            // Matches against the texts of every language, not against the ID.
            return m_Messages.Contains(msg);
        }

        protected virtual void OnTextChanged(EventArgs e)
        {
            if(TextChanged != null) TextChanged(this, e);
        }
    }
}
