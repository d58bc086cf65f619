using System;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Translation;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Translation
{
	/// <summary>
	/// Translator class to control the translation of control text (caption, label...) of a
	/// control.
	/// </summary>
	[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
	public class Translator: IDisposable
	{
		#region Private member variables

		/// <summary>
		/// Non-public properties are searched too. If obj is null, has no property of this name, or
		/// the property has no setter, the constructor throws a NullReferenceException.
		/// </summary>
		private string m_TranslationKey;
		private bool m_Enabled = true;
		private TranslationItem m_TransItem;
		private TranslationTable m_TransTable;
		private ErrorIconAlignment m_ErrorIconAlignment = ErrorIconAlignment.MiddleLeft;

		private object                      m_Object;               //!< The owning object
		private PropertyInfo                m_PropInfo;             //!< PropertyInfo of object
		private bool                        m_TranslationError;     //!< If error in translating: Missing key
		private ErrorProvider               m_ErrorProvider;        //!< If error show error provider
		private Delegate                    m_SetDelegate;          //!< Delegate (Caption)
		private delegate void SetStringHandler(string val);         //!< Delegate for property set with string (Text, ...)

		#endregion Private member variables

		#region Static member functions allow pseudo-property setting from Win-Forms designer

		/// <summary>
		///  Allow to pseudo set the TranslationKey property from the winforms code
		///  generator, as this custom object can't be set with standard code generation.
		/// </summary>
		/// <param name="translator">Instance to set the TranslationKey</param>
		/// <param name="translationKey">The TranslationKey to set</param>
		public static void SetTranslationKey(Translator translator, string translationKey)
		{
			// Null is ignored, so generated code doesn't throw when no translator was created.
			if (translator != null)
			{
				translator.TranslationKey = translationKey;
			}
		}

		/// <summary>
		///  Allow to pseudo set the Enabled property from the winforms code
		///  generator, as this custom object can't be set with standard code generation.
		/// </summary>
		/// <param name="translator">Instance to set the Enabled</param>
		/// <param name="enabled">The Enabled value to set</param>
		public static void SetEnabled(Translator translator, bool enabled)
		{
			if (translator != null)
			{
				translator.Enabled = enabled;
			}
		}

		#endregion Static member functions allow pseudo-property setting from Win-Forms designer

		#region Events
		/// <summary>
		/// Event on changing translation error state.
		/// </summary>
		public event System.EventHandler TranslationErrorChanged;
		#endregion Events

		#region Consturctors
		/// <summary>
		/// Constructor for the <see cref="Translator" /> class.
		/// Initializes the instance with the assumption that the
		/// <paramref name="obj"/> has a property named "Text".
		/// </summary>
		/// <param name="obj">
		/// The object being translated (typically, a Windows
		/// Forms control), with an assumed "Text" property.
		/// </param>
		/// <exception cref="NullReferenceException">
		/// Thrown if <paramref name="obj"/> is
		/// <see langword="null"/>.
		/// </exception>
		/// <example>
		/// <code>
		/// // Typical example of constructor and setting a translation key.
		/// 
		/// private System.Windows.Forms.LinkLabel linkLabelMyLink;        // Label to be translated
		/// 
		/// public MyForm()
		/// {
		///     InitializeComponent();
		///     try
		///     {
		///         m_Translator = new Translator(linkLabelMyLink);			// Initial translator
		/// 
		///         m_Translator.TransTable = MyTranslationTable;			//
		///         m_Translator.TranslationKey =							// Translation key
		///             TranslateLogin.KeyOpLoginLinkLabelLoginAsUser;	        //
		/// }
		/// catch (Exception exc)
		/// {
		///     HandleException(exc);
		/// }
		/// </code>
		/// </example>
		public Translator(object obj) : this(obj, "Text")
		{
		}

		/// <summary>
		/// Constructor for the <see cref="Translator" /> class.
		/// Initializes the instance with the assumption that the
		/// <paramref name="obj"/> has a property named "Text".
		/// </summary>
		/// <param name="obj">
		/// The object being translated (typically, a Windows
		/// Forms control), with an assumed "Text" property.
		/// </param>
		/// <param name="enabled">
		/// Enabled: If false, the controls text is not translated.
		/// </param>
		/// <exception cref="NullReferenceException">
		/// Thrown if <paramref name="obj"/> is
		/// <see langword="null"/>.
		/// </exception>
		/// <example>
		/// <code>
		/// // Typical example of constructor and setting a translation key.
		/// 
		/// private System.Windows.Forms.LinkLabel linkLabelMyLink;        // Label to be translated
		/// 
		/// public MyForm()
		/// {
		///     InitializeComponent();
		///     try
		///     {
		///         m_Translator = new Translator(linkLabelMyLink);			// Initial translator
		/// 
		///         m_Translator.TransTable = MyTranslationTable;			//
		///         m_Translator.TranslationKey =							// Translation key
		///             TranslateLogin.KeyOpLoginLinkLabelLoginAsUser;	        //
		/// }
		/// catch (Exception exc)
		/// {
		///     HandleException(exc);
		/// }
		/// </code>
		/// </example>
		public Translator(object obj, bool enabled) : this(obj)
		{
			Enabled = enabled;
		}


		/// <summary>
		/// Constructor for the <see cref="Translator" /> class.
		/// </summary>
		/// <param name="obj">
		/// The object being translated.
		/// </param>
		/// <param name="propertyName">
		/// A string holding the name of the property to
		/// translate (usually <c>Text</c>).
		/// </param>
		/// <exception cref="NullReferenceException">
		/// Thrown if <paramref name="obj"/> is
		/// <see langword="null"/>.
		/// </exception>
		public Translator(object obj, string propertyName)
		{
			m_Object = obj;
			m_PropInfo = obj.GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			// The setter is bound once as a SetStringHandler so it can be passed to BeginInvoke.
			// It must take a single string, otherwise CreateDelegate throws an ArgumentException.
			m_SetDelegate = Delegate.CreateDelegate(typeof(SetStringHandler), m_Object, m_PropInfo.GetSetMethod(true).Name);
		}


		/// <summary>
		/// Constructor for the <see cref="Translator" /> class.
		/// </summary>
		/// <param name="obj">
		/// The object being translated.
		/// </param>
		/// <param name="propertyName">
		/// A string holding the name of the property to
		/// translate (usually <c>Text</c>).
		/// </param>
		/// <param name="enabled">
		/// Enabled: If false, the controls text is not translated.
		/// </param>
		/// <exception cref="NullReferenceException">
		/// Thrown if <paramref name="obj"/> is
		/// <see langword="null"/>.
		/// </exception>
		public Translator(object obj, string propertyName, bool enabled) : this(obj, propertyName)
		{
			Enabled = enabled;
		}
		#endregion Constructors

		#region Public Properties
		/// <summary>
		/// Is Enabled: If false, the controls text is not translated.
		/// </summary>
		[DefaultValue(true),
		Browsable(true)]
		public bool Enabled
		{
			get { return m_Enabled; }
			set
			{
				m_Enabled = value;
				// The item must be looked up before the property is written, because
				// UpdateTargetProperty reads m_TransItem and m_TranslationError. Disabling clears
				// any error but leaves the current text in place.
				UpdateTranslationItem();
				UpdateTargetProperty();
			}
		}

		/// <summary>
		/// Translation Error: If true, the translation is not possible.
		/// </summary>
		[Browsable(false)]
		public bool TranslationError
		{
			get { return m_TranslationError; }
		}

		/// <summary>
		/// Set field in protected to be able to raise events.
		/// </summary>
		/// <param name="translationError"></param>
		protected void SetTranslationError(bool translationError)
		{
			// The event fires only when the state actually flips, so repeated updates with the
			// same result stay silent.
			if (m_TranslationError != translationError)
			{
				m_TranslationError = translationError;
				OnTranslationErrorChanged(EventArgs.Empty);
			}
		}


		/// <summary>
		/// Raises the <see cref="TranslationErrorChanged" /> event.
		/// </summary>
		protected virtual void OnTranslationErrorChanged(EventArgs e)
		{
			if (TranslationErrorChanged != null)
			{
				TranslationErrorChanged(this, e);
			}
		}

		/// <summary>
		/// TranslationKey used to fetch the translated string from the resource.
		/// </summary>
		[DefaultValue(null),
		Browsable(true)]
		public string TranslationKey
		{
			get { return m_TranslationKey; }
			set
			{
				// An empty key is stored as null, so "" and null both mean no key and match the
				// designer default.
				if ((value != null) && (value.Length == 0))
				{
					value = null;
				}
				m_TranslationKey = value;
				UpdateTranslationItem();
				UpdateTargetProperty();
			}
		}

		/// <summary>
		/// TransTable: Translation Table.
		/// </summary>
		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TranslationTable TransTable
		{
			get { return m_TransTable; }
			set
			{
				// Detach from the old table first so it no longer pushes its language changes into
				// this control.
				if (m_TransTable != null)
				{
					m_TransTable.LanguageChanged -= new EventHandler(TransTable_LanguageOrTextChanged);
				}
				m_TransTable = value;
				if (m_TransTable != null)
				{
					m_TransTable.LanguageChanged += new EventHandler(TransTable_LanguageOrTextChanged);
				}
				UpdateTranslationItem();
				UpdateTargetProperty();
			}
		}


		/// <summary>
		/// ErrorIconAlignment: To configure the alignment of the error icon if necessary.
		/// </summary>
		[DefaultValue(ErrorIconAlignment.MiddleLeft),
		Browsable(true)]
		public ErrorIconAlignment ErrorIconAlignment
		{
			get { return m_ErrorIconAlignment; }
			set
			{
				m_ErrorIconAlignment = value;
				// Set the attribute
				Control control = m_Object as Control;
				if ((control != null) && (m_ErrorProvider != null))
				{
					// Applies the new alignment to an icon that is already shown.
					m_ErrorProvider.SetIconAlignment(control, m_ErrorIconAlignment);
				}
			}
		}

		/// <summary>
		/// ErrorProvider: The provider if done through automatically created object
		/// </summary>
		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ErrorProvider ErrorProvider
		{
			get { return m_ErrorProvider; }
			set
			{
				Control control = m_Object as Control;
				string error = null;

				// Move error tooltip
				if ((m_ErrorProvider != null) && (control != null))
				{
					// The current error text moves from the old provider to the new one. The old
					// one is cleared so the icon doesn't stay on it.
					error = m_ErrorProvider.GetError(control);
					m_ErrorProvider.SetError(control, "");
				}

				m_ErrorProvider = value;

				if ((m_ErrorProvider != null) && (control != null))
				{
					m_ErrorProvider.SetError(control, error);
				}
			}
		}

		#endregion Public Properties

		#region Public entries
		/// <summary>
		/// Api to reset the translator instance.
		/// </summary>
		public void Reset()
		{
			// Each setter also refreshes the item, the error and the text, and needs m_Object for
			// the error icon. The object and property are therefore dropped last.
			TransTable = null;
			TranslationKey = null;
			Enabled = false;
			m_Object = null;
			m_PropInfo = null;
		}
		#endregion Public entries

		#region Private entries

		public override string ToString()
		{
			if ((m_TranslationKey != null) && (m_TranslationKey.Length > 0))
			{
				string translationKey = "'" + m_TranslationKey + "'";
				// A disabled translator shows its key in parentheses, e.g. "('KeyOk')".
				if (!m_Enabled)
				{
					translationKey = "(" + translationKey + ")";
				}

				return translationKey;
			}
			return "<key not set>";
		}



		/// <summary>
		/// Updates the internal management for which TranslationItem is used as
		/// a source for the translated string.
		/// </summary>
		private void UpdateTranslationItem()
		{
			Control control = m_Object as Control;

			// First unsubscribe from any Text changes
			if (m_TransItem != null)
			{
				// Unsubscribe from the previous item before replacing it, otherwise its text
				// changes would keep updating this control.
				m_TransItem.TextChanged -= new EventHandler(TransTable_LanguageOrTextChanged);
			}

			// Then update the TransItem with the new TransItem from the
			// TranslationTable.
			if ((m_TransTable != null) &&
				(m_Enabled) &&
				(m_TranslationKey != null) &&
				(m_TranslationKey.Length > 0))
			{
				m_TransItem = m_TransTable[m_TranslationKey];
				// A key the table doesn't hold counts as a translation error.
				SetTranslationError(m_TransItem == null);
			}
			else
			{
				m_TransItem = null;
				SetTranslationError(false);
			}

			// After we get the new TransItem, subscribe to Text
			// changes.
			if (m_TransItem != null)
			{
				m_TransItem.TextChanged += new EventHandler(TransTable_LanguageOrTextChanged);
			}

			// Additionally, show error provider with error message
			// if needed.
			if (m_TranslationError)
			{
				if (control != null)
				{
					// The provider is created on first need and only for Control targets. Other
					// objects only get the error flag.
					if (m_ErrorProvider == null)
					{
						m_ErrorProvider = new ErrorProvider();
					}
					m_ErrorProvider.SetError(control, "Unable to translate '" + m_TranslationKey + "'");
					m_ErrorProvider.SetIconAlignment(control, m_ErrorIconAlignment);
				}
			}
			else
			{
				if ((m_ErrorProvider != null) && (control != null))
				{
					m_ErrorProvider.SetError(control, string.Empty);
				}
			}
		}


		/// <summary>
		/// Called by this class to update the Text of the Object being localized.
		/// Uses reflection to set the value of the property being localized
		/// (usually "Text").
		/// </summary>
		private void UpdateTargetProperty()
		{
			// Nothing is written while there is no entry or the translator is disabled, so the
			// control keeps its last text. The one exception is a missing key, whose raw text is
			// written below.
			if ((m_TransItem == null) || (!m_Enabled))
			{
				if (!m_TranslationError)
				{
					return;
				}
			}

			string translation;
			Control control = m_Object as Control;

			if ((m_TransItem != null) && (m_Enabled))
			{
				translation = m_TransItem.TranslatedMsg;
			}
			else
			{
				// Reached only on a translation error. The key itself becomes the text, e.g. key
				// "KeyOk" with no table entry makes the control read "KeyOk" next to the error
				// icon.
				translation = m_TranslationKey;
			}

			// Table events may arrive on another thread. The setter is then queued to the
			// control's UI thread, so the new text appears asynchronously, not before this method
			// returns.
			if ((control != null) && (control.InvokeRequired))
			{
				control.BeginInvoke(m_SetDelegate, new object[] { translation });
			}
			else
			{
				// Objects that are not controls are always written directly on the calling thread.
				m_PropInfo.SetValue(m_Object, translation, null);
			}
		}
		#endregion Private entries

		#region Private event handlers
		/// <summary>
		/// Event handler for the LanguageChanged and TextChanged events.
		/// </summary>
		private void TransTable_LanguageOrTextChanged(object sender, System.EventArgs e)
		{
			UpdateTargetProperty();
		}
		#endregion Private event handlers

		#region IDisposable Members

		/// <summary>
		/// Explicit cleanup, being overridden from Extended ProvideProperty.
		/// This is explicit clean up of any resourses we
		/// 've acquired, since we can't trust that finalization will
		/// happen in a timely fashion.
		/// </summary>
		public void Dispose()
		{
			Control control = m_Object as Control;

			// Unsubscribe from changes in language
			TransTable = null;

			// Remove Error
			if ((m_ErrorProvider != null) && (control != null))
			{
				m_ErrorProvider.SetError(control, null);
			}
		}

		#endregion
	}
}
