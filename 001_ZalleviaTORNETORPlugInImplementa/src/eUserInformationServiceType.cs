/*
 * Numeric codes for user-information service types; ProgramStartStop at 0x18 equals Recorded |
 * Error bitwise.
 */
using System.Windows.Forms;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
  public enum eUserInformationServiceType : int
  {
    Off = 0, Recorded = 0x08, Error = 0x10, ProgramStartStop = 0x18, ProgramDiagnosis = 0x20
  } // end of enum eUserInformationServiceType
}
