/*
 * One recorded data set belonging to an ISequenzDataList, bound through Initialize and read back
 * through SequenzDataList; it holds a counter, a trigger time and two durations, can draw itself
 * onto a Graphics with a given font for export, and is disposable, cloneable and serializable.
 */
using System;
using System.Runtime.Serialization;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
    public interface ISequenzData : IDisposable, ICloneable, ISerializable
    {
		bool Initialize(ISequenzDataList itfISequenzDataList);
		ISequenzDataList SequenzDataList
		{
			get;
		}

		bool ModifiedFlag { get; set; }
        event EventHandler DataChanged;

        //Values
        long Counter { get; set; }
        DateTime Time { get; set; }					// Time Of Trigger
        TimeSpan TimeSpan_Duration { get; set; }	// Dauer des Records
        TimeSpan TimeSpan_TimeToTrigger { get; set; }	// Zeit bis zum Auslösen

        void ExportData_Draw(System.Drawing.Graphics oBmpGrafics, System.Drawing.Font oFont);

        bool IsDisposed();
    }
}
