namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
	using System;

	#region Interface ---------------------------------------------------------------------------------

	/// <summary>
	/// Defines methods to provide translation support.
	/// </summary>
	/// <remarks>
	/// Die Daten welche zur Übersetzung verwendet werden, müssen dem Assembly geliefert werden.
	/// Für jede Übersetzung wird ein separater Ordner erstellt in welchem die Daten abgelegt werden sollen. Der Ordner sollte so aussehen:
	/// <Lanquage-Name>.xml
	/// Ein Beispiel der XML-File
	/// 
	/// <Translation type="list">
	///	<language key="de">
	///		<Text id="TORNETOR.Translation.Example.1">Hallo</Text>
	///		<Text id="TORNETOR.Translation.Example.2">Hallo</Text>
	///	</language >
	///	<language key="en">
	///		<Text id="TORNETOR.Translation.Example.1">Hello</Text>
	///		<Text id="TORNETOR.Translation.Example.2">Hallo</Text>
	///	</language >
	///	<language key="fr">
	///		<Text id="TORNETOR.Translation.Example.1">Bonjour</Text>
	///		<Text id="TORNETOR.Translation.Example.2">Hallo</Text>
	///	</language >
	///	</Translation>
	/// 
	/// </remarks>
	public interface ITranslation_Host : ITranslation_Provider
	{
		/// <summary>
		/// Loads the translation files from the given folder; returns false when translation
		/// support cannot be set up.
		/// </summary>
		bool CreateTranslationSupport(string strTranslationPath);


		//event for implement new transleter
		//delegate needed to register method
		//will be fired when the language has changed
		event EventHandler LanguageChanged;

		//Getter and Setter for language
		string Language { get; set; }
	}

	/// <summary>
	/// Defines methods to provide translation support.
	/// </summary>
	/// <remarks>
	/// Die Daten welche zur Übersetzung verwendet werden, müssen dem Assembly geliefert werden.
	/// Für jede Übersetzung wird ein separater Ordner erstellt in welchem die Daten abgelegt werden sollen. Der Ordner sollte so aussehen:
	/// <Lanquage-Name>.xml
	/// Ein Beispiel der XML-File
	/// 
	/// <Translation type="list">
	///	<language key="de">
	///		<Text id="TORNETOR.Translation.Example.1">Hallo</Text>
	///		<Text id="TORNETOR.Translation.Example.2">Hallo</Text>
	///	</language >
	///	<language key="en">
	///		<Text id="TORNETOR.Translation.Example.1">Hello</Text>
	///		<Text id="TORNETOR.Translation.Example.2">Hallo</Text>
	///	</language >
	///	<language key="fr">
	///		<Text id="TORNETOR.Translation.Example.1">Bonjour</Text>
	///		<Text id="TORNETOR.Translation.Example.2">Hallo</Text>
	///	</language >
	///	</Translation>
	/// 
	/// </remarks>
	
	public interface ITranslation_Provider
	{
		/// <summary>
		/// Without a default the fallback text for an unknown id is up to the implementation; the
		/// overload below lets the caller choose it.
		/// </summary>
		string Translate(string strID);
		/// <summary>
		/// strDefault is returned when strID has no entry for the current language.
		/// </summary>
		string Translate(string strID, string strDefault);

		/// <summary>
		/// A host derives from provider, so a host may return itself here.
		/// </summary>
		ITranslation_Host Translation_Host
		{
			get;
		}
	}

	#endregion Interface ------------------------------------------------------------------------------
}
