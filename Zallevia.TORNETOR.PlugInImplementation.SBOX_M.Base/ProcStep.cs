using System.ComponentModel;
using System.Windows.Forms;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// Prozess-Schritt-User-Control.
	/// Implementiert die Grundfunktionalitäten für ein User-Control 
	/// mit bei jeglichen Prozess-Schritten aktuell notwendigen Elementen.
	/// (1.1.1	Laden der Ansteuerung (Bitmuster)
	/// 2.1.1	Geber-Stiftung auf gesteckt und angeschlossen
	/// 3.1.1	Initialisierung erfolgreich
	/// 4.1.1	Reset gedrückt und Auslass vorhanden
	/// 5.1.1	Test-PC an Port1 angeschlossen)
	/// </summary>
	public class ProcStep : System.Windows.Forms.UserControl
	{
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Standardkonstruktor
		/// </summary>
		public ProcStep()
		{
			// Dieser Aufruf ist für den Designer erforderlich.
			InitializeComponent();
		}

		/// <summary> 
		/// Die verwendeten Ressourcen werden bereinigt.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Child components are disposed only on an explicit Dispose. A finalizer call passes
			// false and must not touch other managed objects.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			// The base control is disposed in both cases so it releases its own resources.
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
