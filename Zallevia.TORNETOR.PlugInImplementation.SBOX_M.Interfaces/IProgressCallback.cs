/*
 * Progress target passed to the device's long-running calls: it begins with or without a range,
 * moves by StepTo or Increment, shows text through InfoText, supports aborting through AllowAbort
 * and IsAborting, and ends with End, while ProgressIOEventHandler accepts ProgressIOEventArgs and
 * ProcessData and ProcessResult hold untyped payloads.
 */
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
    public interface IProgressCallback
    {
        void Begin(long minimum, long maximum);
        void Begin();
        bool IsLoaded { get; }                             
        void SetRange(long minimum, long maximum);
        long GetCurrentPosition();
        string InfoText { set; get; }
        void SetInfoText(string text);
        void StepTo(long val);
        void ProgressIOEventHandler(object sender, ProgressIOEventArgs e);

        void Increment(long val);
        
        bool AllowAbort { get; set; }
        bool IsAborting { get; }
        void End();

        object ProcessData
        {
            set;
            get;
        }

        object ProcessResult
        {
            set;
            get;
        }
    }
}
