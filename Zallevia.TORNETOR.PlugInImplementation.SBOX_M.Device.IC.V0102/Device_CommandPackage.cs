using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102
{
    /// <summary>
    /// Basisklasse für alle Befehle an das Device (Befehlspakete)
    /// </summary>
    public class Device_CommandPackage : Device_DataPackage //basisklasse für CommandPackage
    {
        /// <summary>
        /// Konstruktor für die Abarbeitung an alle Devices
        /// </summary>
        /// <param name="strPackageName">Paketname</param>
        public Device_CommandPackage(string strPackageName)
        {
            // Command packages use the "-C" prefix and have no request name, so they can only be
            // sent.
            m_strCommandName_Send = "-C" + strPackageName; //aus der Spezifikation
            m_strCommandName_Request = ""; //da ein CommandPackage nicht gefordert werden soll
            m_usiVersionSend = 0; //Standardvorbelegung
            m_usiVersionReceived = 0; //Standardvorbelegung
            m_usiHeaderDataSend = 0; //Standardvorbelegung
            m_usiHeaderDataReceived = 0; //Standardvorbelegung

            m_caErrorReply[0] = 0;
            m_caErrorReply[1] = 0;
        }       


        /// <summary>
        /// Destruktor
        /// </summary>
        ~Device_CommandPackage()
        {
            Dispose();
        }


        /// <summary>
        /// A command package has no request form. All request members return null or false or do
        /// nothing, so no request event is ever raised from here.
        /// </summary>
        public override byte[] GetRequestData()
        {
            return null; //geht hier nicht
        }

        /// <summary>
        /// fordert bei einem Device das Rückantwort-Paket an
        /// </summary>
        /// <param name="itfDevice_Communicator">das Device</param>
        public override bool RequestPackage(IDevice_Communicator itfDevice_Communicator)
        {
            return false; //geht hier nicht
        }

        /// <summary>
        /// Signal das Raise-Ereignis aus einem Datenpaket aus
        /// </summary>
        public override void RequestPackageAsync_Ready_Raise(object sender, RequestPackageAsync_Ready_EventArgs e)
        {
        }

        /// <summary>
        /// requested, ob der Befehl auf dem Device verarbeitet wurde
        /// </summary>
        /// <param name="itfDevice_Communicator">das Device</param>
        /// <returns>erfolg</returns>
        public override bool RequestPackageAsync(IDevice_Communicator itfDevice_Communicator)
        {
            return false; //geht hier nicht
        }
    }//class


}
