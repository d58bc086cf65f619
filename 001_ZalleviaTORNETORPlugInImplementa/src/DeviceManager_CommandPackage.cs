/*
 * Specialises the data package as a send-only command: the send name gets the prefix "-C", the
 * request name stays empty, and each request member is overridden to do nothing and return null or
 * false. Only the inherited send path (GetSendData, SendPackage, SendPackageAsync) reaches the
 * device.
 */
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
    public class DeviceManager_CommandPackage : DeviceManager_DataPackage
    {
        #region "Konstruktion/Destruktion"
        /// <summary>
        /// Konstruktor
        /// </summary>
        public DeviceManager_CommandPackage(string strPackageName)
        {
            // No name is passed to the base, so the parameterless base constructor runs first and
            // blanks both names. GetSendData later pads or cuts "-C" plus the name to 8 bytes, so
            // "AB" goes out as "-CAB____".
            this.m_strCommandName_Send = "-C" + strPackageName;
            this.m_strCommandName_Request = "";
            this.m_usiVersionSend = 0;
            this.m_usiVersionReceived = 0;
            this.m_usiHeaderDataSend = 0;
            this.m_usiHeaderDataReceived = 0;
            this.m_caErrorReply[0] = 0;
            this.m_caErrorReply[1] = 0;

        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~DeviceManager_CommandPackage()
        {
            this.Dispose();
        }
        #endregion
        

        #region "DataPackageMethoden"

        public override byte[] GetRequestData()
        {
            return null;
        }

        public override bool RequestPackage(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Communicator itfDevice_Communicator)
        {
            return false;
        }

        public override void RequestPackageAsync_Ready_Raise(object sender, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.RequestPackageAsync_Ready_EventArgs e)
        {
        }

        public override bool RequestPackageAsync(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Communicator itfDevice_Communicator)
        {
            return false;
        }
        #endregion
    }
}
