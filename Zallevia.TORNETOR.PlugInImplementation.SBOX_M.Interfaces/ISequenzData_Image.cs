using System;
using System.Runtime.Serialization;
using System.Drawing;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
	#region Interface ---------------------------------------------------------------------------------

	/// <summary>
	/// Interface-Definition für klasse SequenzData_Image
	/// </summary>
	public interface ISequenzData_Image : ISequenzData, IDisposable, ICloneable, ISerializable
	{
        //Event für den zugriff von aussen
        event EventHandler ImageDataChanged;

        //gibt den BildTyp zurück
        uint ImageType { get; }

        //gibt den BildFormat zurück
        uint ImageFormat { get; }

        //gibt die BildQualität zurück
        Int32 ImageQuality { get; }

        //gibt die Rechtec-Daten zurück
        Rectangle ImageRectangle { get; }

        //gibt das Bitmap zurück
        Bitmap Image { get; }
	
        /// <summary>
        /// Draws the image onto a Graphics that the caller supplies, so the caller keeps ownership
        /// of it and must dispose it.
        /// </summary>
        void ExportImage_Draw(Graphics oBmpGrafics);
	}

	#endregion Interface ------------------------------------------------------------------------------
}
