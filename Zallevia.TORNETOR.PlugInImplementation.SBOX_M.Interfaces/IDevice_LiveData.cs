namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
	#region Interface ---------------------------------------------------------------------------------

	//LiveMode (Permanent ohne pause, Automatic mit pause)
	public enum eDevice_LiveMode
	{
		/// <summary>
		/// Permanent streams without pause, while Automatic pauses between updates.
		/// </summary>
		Permanent = 0,
		Automatic = 1
	}

	//Status des liveDatas
	public enum eDevice_LiveStatus
	{
		Off = 0,
		On = 1
	}

	#endregion Interface ------------------------------------------------------------------------------
}
