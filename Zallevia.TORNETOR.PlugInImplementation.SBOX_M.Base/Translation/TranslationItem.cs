using System;
using System.Collections.Specialized;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Translation {
    /// <summary>
    /// One text in several languages, selected by a zero-based index into Messages.
    /// </summary>
    public class TranslationItem {
        #region Events
        /// <summary>
        /// Gets fired every time <see cref="TranslatedMsg"/> is changed.
        /// </summary>
        public event EventHandler TextChanged; 
        #endregion Events

        #region Construction
        /// <summary>
        /// messages must be non-null with at least one entry. The first message also serves as the
        /// ID.
        /// </summary>
        public TranslationItem(string[] messages){
            m_Messages = new StringCollection();
            m_Messages.AddRange(messages);

            m_ID = messages[0];
        }

        public TranslationItem(string[] messages, string[] parameters)
            : this(messages) {
            m_Parameters = parameters;
        }

        public TranslationItem(string[] messages, string id){
            m_Messages = new StringCollection();
            m_Messages.AddRange(messages);

            m_ID = id;
        }

        public TranslationItem(string[] messages, string id, string[] parameters)
            : this(messages, id) {
            m_Parameters = parameters;
        }

        /// <summary>
        /// The ID from the XML item replaces the one taken from the first message. A parameter slot
        /// that no Index points to stays null. Duplicate indices keep the last Ref, and an Index at
        /// or beyond the count throws.
        /// </summary>
        public TranslationItem(string[] messages, ctTranslationItem item)
            : this(messages) {
            m_ID = item.ID;
            
            if (item.Parameter != null) {
                m_Parameters = new string[item.Parameter.Length];

                for (int i = 0, count = item.Parameter.Length; i < count; i++) {
                    m_Parameters[item.Parameter[i].Index] = item.Parameter[i].Ref;
                }
            }
        } 
        #endregion Construction

        #region Attributes
        private int m_CurrentLanguage;
        private string m_ID;
        private StringCollection m_Messages;
        private string [] m_Parameters;
        #endregion Attributes

        #region Properties
        public StringCollection Messages {
            get {
                return m_Messages;
            }
        }
        
        public string ID {
            get {
                return m_ID;
            }
        }

        public virtual string TranslatedMsg {
            get {
                // An index past the last message yields a fixed marker text instead of throwing.
                if (m_CurrentLanguage < m_Messages.Count) {
                    return m_Messages[m_CurrentLanguage];
                }
                else {
                    return "No translation entry!!!";
                }
            }
        }

        protected string [] Parameters {
            get {
                return m_Parameters;
            }
        }

        /// <summary>
        /// Gets or sets the current language (zero based).
        /// </summary>
        public int CurrentLanguage {
            get {
                return m_CurrentLanguage;
            }
            set {
                // The displayed text is captured before the switch, so TextChanged fires only when
                // the visible text actually differs. Two languages with equal text raise nothing.
                string oldText = TranslatedMsg;
                m_CurrentLanguage = value;

                if(oldText != TranslatedMsg){
                    OnTextChanged(EventArgs.Empty);
                }
            }
        } 
        #endregion Properties

        #region Functions
        /// <summary>
        /// Determines if msg exists in the collection.
        /// </summary>
        /// <param name="msg">The message for comparisson.</param>
        /// <returns>Returns true if msg exists in the collection.</returns>
        public bool Contains(string msg) {
            // The comparison is ordinal and case-sensitive across all languages.
            return m_Messages.Contains(msg);
        }

        /// <summary>
        /// Raises the <see cref="TextChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="System.EventArgs"/></param>
        protected virtual void OnTextChanged(EventArgs e) {
            // If any objects are registered to listen for events
            // then raise the event by invoking the delegate.
            if (null != TextChanged) {
                TextChanged(this, e);
            }
        } 
        #endregion Functions
    }
}
