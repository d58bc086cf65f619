/*
 * Keeps one string property of an object, "Text" by default, in step with an entry of a
 * TranslationTable. When a table, a non-empty key and Enabled are all set, UpdateTranslationItem
 * looks up the key. UpdateTargetProperty then writes the item's TranslatedMsg into the property,
 * by reflection or through Control.BeginInvoke off the UI thread. A missing key sets
 * TranslationError, shows an ErrorProvider icon on a Control target and writes the raw key
 * instead. The setters of Enabled, TranslationKey and TransTable each run the lookup and then the
 * write, and the LanguageChanged and TextChanged events rerun the write.
 */
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Translation
{
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    /// <summary>
    /// ExpandableObjectConverter lets a property grid unfold the translator into its browsable
    /// properties.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(ExpandableObjectConverter))]
    public class Translator : IDisposable
    {
        private bool m_Enabled = true;
        private System.Windows.Forms.ErrorIconAlignment m_ErrorIconAlignment = ErrorIconAlignment.MiddleLeft;
        private string m_TranslationKey;
        private TranslationItem m_TransItem;
        private TranslationTable m_TransTable;
        private object m_Object;
        private PropertyInfo m_PropInfo;
        private bool m_TranslationError;
        private ErrorProvider m_ErrorProvider;
        private Delegate m_SetDelegate;
        private EventHandler m_TranslationErrorChanged;

        public event EventHandler TranslationErrorChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_TranslationErrorChanged = (EventHandler)Delegate.Combine(m_TranslationErrorChanged, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_TranslationErrorChanged = (EventHandler)Delegate.Remove(m_TranslationErrorChanged, value);
            }
        }

        /// <summary>
        /// Targets the "Text" property.
        /// </summary>
        public Translator(object obj) : this(obj, "Text")
        {
        }

        /// <summary>
        /// Setting Enabled here already runs the update pair, which with no table or key only
        /// clears the error state.
        /// </summary>
        public Translator(object obj, bool enabled) : this(obj)
        {
            this.Enabled = enabled;
        }

        public Translator(object obj, string propertyName)
        {
            this.m_Object = obj;
            // Public and non-public instance properties are found. The property must exist and
            // have a setter, or the next line throws.
            this.m_PropInfo = obj.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            // The setter is bound as a SetStringHandler for cross-thread writes, so the property
            // must be of type string.
            this.m_SetDelegate = Delegate.CreateDelegate(typeof(SetStringHandler), this.m_Object, this.m_PropInfo.GetSetMethod(true).Name);
        }

        public Translator(object obj, string propertyName, bool enabled) : this(obj, propertyName)
        {
            this.Enabled = enabled;
        }

        [Browsable(true), DefaultValue(true)]
        public bool Enabled
        {
            get
            {
                return this.m_Enabled;
            }
            set
            {
                this.m_Enabled = value;
                this.UpdateTranslationItem();
                this.UpdateTargetProperty();
            }
        }

        [Browsable(false)]
        public bool TranslationError
        {
            get
            {
                return this.m_TranslationError;
            }
        }

        protected void SetTranslationError(bool translationError)
        {
            // The event fires only on an actual change, not on every update.
            if (this.m_TranslationError != translationError)
            {
                this.m_TranslationError = translationError;
                this.OnTranslationErrorChanged(EventArgs.Empty);
            }
        }

        protected virtual void OnTranslationErrorChanged(EventArgs e)
        {
            if (this.m_TranslationErrorChanged != null)
            {
                this.m_TranslationErrorChanged(this, e);
            }
        }

        [Browsable(true), DefaultValue((string)null)]
        public string TranslationKey
        {
            get
            {
                return this.m_TranslationKey;
            }
            set
            {
                // An empty key is stored as null, so "" and null both mean the key is not set.
                if ((value != null) && (value.Length == 0))
                {
                    value = null;
                }
                this.m_TranslationKey = value;
                this.UpdateTranslationItem();
                this.UpdateTargetProperty();
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TranslationTable TransTable
        {
            get
            {
                return this.m_TransTable;
            }
            set
            {
                // The handler is removed from the old table before it is added to the new one, so
                // a translator never listens to two tables, or twice to one.
                if (this.m_TransTable != null)
                {
                    this.m_TransTable.LanguageChanged -= new EventHandler(this.TransTable_LanguageOrTextChanged);
                }
                this.m_TransTable = value;
                if (this.m_TransTable != null)
                {
                    this.m_TransTable.LanguageChanged += new EventHandler(this.TransTable_LanguageOrTextChanged);
                }
                this.UpdateTranslationItem();
                this.UpdateTargetProperty();
            }
        }

        [DefaultValue(ErrorIconAlignment.MiddleLeft), Browsable(true)]
        public System.Windows.Forms.ErrorIconAlignment ErrorIconAlignment
        {
            get
            {
                return this.m_ErrorIconAlignment;
            }
            set
            {
                this.m_ErrorIconAlignment = value;
                Control m_Object = this.m_Object as Control;
                // Applies only to a provider that already exists. A provider created later by
                // UpdateTranslationItem picks up the stored alignment.
                if ((m_Object != null) && (this.m_ErrorProvider != null))
                {
                    this.m_ErrorProvider.SetIconAlignment(m_Object, this.m_ErrorIconAlignment);
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ErrorProvider ErrorProvider
        {
            get
            {
                return this.m_ErrorProvider;
            }
            set
            {
                Control m_Object = this.m_Object as Control;
                string error = null;
                // The current error text moves to the new provider: the old one is cleared, and
                // the new one gets the same text, or null if there was none.
                if ((this.m_ErrorProvider != null) && (m_Object != null))
                {
                    error = this.m_ErrorProvider.GetError(m_Object);
                    this.m_ErrorProvider.SetError(m_Object, "");
                }
                this.m_ErrorProvider = value;
                if ((this.m_ErrorProvider != null) && (m_Object != null))
                {
                    this.m_ErrorProvider.SetError(m_Object, error);
                }
            }
        }

        public static void SetTranslationKey(Translator translator, string translationKey)
        {
            if (translator != null)
            {
                translator.TranslationKey = translationKey;
            }
        }

        public static void SetEnabled(Translator translator, bool enabled)
        {
            if (translator != null)
            {
                translator.Enabled = enabled;
            }
        }

        /// <summary>
        /// The three setters run while the object and property are still set, so the error icon is
        /// cleared before the target is dropped.
        /// </summary>
        public void Reset()
        {
            this.TransTable = null;
            this.TranslationKey = null;
            this.Enabled = false;
            this.m_Object = null;
            this.m_PropInfo = null;
        }

        public override string ToString()
        {
            // Disabled translators show their key in parentheses, e.g. "('OK')" instead of "'OK'".
            if ((this.m_TranslationKey != null) && (this.m_TranslationKey.Length > 0))
            {
                string translationKey = "'" + this.m_TranslationKey + "'";
                if (!this.m_Enabled)
                {
                    translationKey = "(" + translationKey + ")";
                }
                return translationKey;
            }
            return "<key not set>";
        }

        private void UpdateTranslationItem()
        {
            Control m_Object = this.m_Object as Control;
            if (this.m_TransItem != null)
            {
                // Detaches from the previous item before choosing a new one, so only the current
                // item's TextChanged reaches this translator.
                this.m_TransItem.TextChanged -= new EventHandler(this.TransTable_LanguageOrTextChanged);
            }
            if (((this.m_TransTable != null) && this.m_Enabled) && ((this.m_TranslationKey != null) && (this.m_TranslationKey.Length > 0)))
            {
                this.m_TransItem = this.m_TransTable[this.m_TranslationKey];
                // A null result from the table's indexer counts as a missing key.
                this.SetTranslationError(this.m_TransItem == null);
            }
            else
            {
                this.m_TransItem = null;
                this.SetTranslationError(false);
            }
            if (this.m_TransItem != null)
            {
                this.m_TransItem.TextChanged += new EventHandler(this.TransTable_LanguageOrTextChanged);
            }
            if (this.m_TranslationError)
            {
                if (m_Object != null)
                {
                    // The ErrorProvider is created on the first error for a Control target.
                    if (this.m_ErrorProvider == null)
                    {
                        this.m_ErrorProvider = new ErrorProvider();
                    }
                    this.m_ErrorProvider.SetError(m_Object, "Unable to translate '" + this.m_TranslationKey + "'");
                    this.m_ErrorProvider.SetIconAlignment(m_Object, this.m_ErrorIconAlignment);
                }
            }
            else if ((this.m_ErrorProvider != null) && (m_Object != null))
            {
                this.m_ErrorProvider.SetError(m_Object, string.Empty);
            }
        }

        private void UpdateTargetProperty()
        {
            // Nothing is written when the translator is disabled or has no key or table, so the
            // property keeps its last text.
            if (((this.m_TransItem != null) && this.m_Enabled) || this.m_TranslationError)
            {
                string text;
                Control control = this.m_Object as Control;
                if ((this.m_TransItem != null) && this.m_Enabled)
                {
                    text = this.m_TransItem.TranslatedMsg;
                }
                else
                {
                    // On a missing key the key itself is written, so the untranslated entry is
                    // visible in the UI.
                    text = this.m_TranslationKey;
                }
                // Non-Control targets and calls on the UI thread are set directly. Otherwise the
                // write is queued and may happen after this method returns.
                if ((control == null) || !control.InvokeRequired)
                {
                    this.m_PropInfo.SetValue(this.m_Object, text, null);
                }
                else
                {
                    control.BeginInvoke(this.m_SetDelegate, new object[] { text });
                }
            }
        }

        /// <summary>
        /// Serves both the table's LanguageChanged and the item's TextChanged. The item is not
        /// looked up again; only its TranslatedMsg is re-read.
        /// </summary>
        private void TransTable_LanguageOrTextChanged(object sender, EventArgs e)
        {
            this.UpdateTargetProperty();
        }

        public void Dispose()
        {
            Control m_Object = this.m_Object as Control;
            // Clearing the table runs UpdateTranslationItem, which also detaches the item handler
            // and clears the translation error.
            this.TransTable = null;
            if ((this.m_ErrorProvider != null) && (m_Object != null))
            {
                this.m_ErrorProvider.SetError(m_Object, null);
            }
        }

        /// <summary>
        /// Matches a string property setter, so it can be passed to BeginInvoke.
        /// </summary>
        private delegate void SetStringHandler(string val);
    }
}
