namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
	#region Interface    ------------------------------------------------------------------------

	//steuert, wie die jpg-Daten dargestellt werden
	//Diese Funktion wird benötigt, wenn das Bild gedreht bzw. gespiegelt darzustellen ist
	//bzw. wenn ein Export bzgl. Grösse und Position des Bildes im SequenzDiagram einzustellen ist
	public enum eImageProcess
	{
		/// <summary>
		/// The values 0 to 7 follow the order of System.Drawing.RotateFlipType; values 8 and above
		/// do not line up with it, so cast with care.
		/// </summary>
		RotateNoneFlipNone = 0,
		Rotate90FlipNone = 1,
		Rotate180FlipNone = 2,
		Rotate270FlipNone = 3,
		RotateNoneFlipY = 4,
		RotateNoneFlipX = 5,
		RotateNoneFlipXY = 6,
		Rotate90FlipX = 7,
		Rotate180FlipX = 8,
		Rotate270FlipX = 9,
		Rotate90FlipY = 10,
		Rotate180FlipY = 11,
		Rotate270FlipY = 12,
		Rotate90FlipXY = 13,
		Rotate180FlipXY = 14,
		Rotate270FlipXY = 15
	}
	#endregion Interface    ---------------------------------------------------------------------  
}
