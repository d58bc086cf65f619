/*
 * Stores one integer and saves and restores it through .NET ISerializable. GetObjectData hands off
 * to Serialize, which writes the field under its own name. The protected serialization constructor
 * calls Deserialize, which reads it back under that same key, so the two key strings must stay
 * identical. The finalizer calls Dispose, which does nothing.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
    /// <summary>
    /// Template file for developing classes with Dispose, Serialization & Co.
    /// </summary>
    [Serializable]
    public class KlassenVorlage : System.Runtime.Serialization.ISerializable
    {
        #region + member field(s)

        int m_iAbschnitt_Para1;

        #endregion


        #region + construction + destruction

        public KlassenVorlage(int iPara1)
        {
            m_iAbschnitt_Para1 = iPara1;
        }

        protected KlassenVorlage(System.Runtime.Serialization.SerializationInfo oSerInfo, System.Runtime.Serialization.StreamingContext oStrmContext)
        {
            Deserialize(oSerInfo, oStrmContext);
        }

        ~KlassenVorlage()
        {
            Dispose();
        }

        public void Dispose()
        {}

        #endregion
        

        #region + serialization

        protected Boolean Deserialize(System.Runtime.Serialization.SerializationInfo oSerInfo, System.Runtime.Serialization.StreamingContext oStrmContext)
        {
            Boolean blnSuccess = true;

            try
            {
                m_iAbschnitt_Para1 = oSerInfo.GetInt32("m_iAbschnitt_Para1");
            }
            catch (System.Runtime.Serialization.SerializationException x)
            {
                // When the read throws a SerializationException, the field falls back to 0 and
                // false is returned. The serialization constructor ignores this result, so the
                // object is still built.
                Trace.WriteLine(x.ToString());

                m_iAbschnitt_Para1 = 0;

                blnSuccess = false;
            }

            return blnSuccess;
        }

        protected void Serialize(System.Runtime.Serialization.SerializationInfo oSerInfo, System.Runtime.Serialization.StreamingContext oStrmContext)
        {
            oSerInfo.AddValue("m_iAbschnitt_Para1", m_iAbschnitt_Para1);
        }

        public virtual void GetObjectData(System.Runtime.Serialization.SerializationInfo oSerInfo, System.Runtime.Serialization.StreamingContext oStrmContext)
        {
            Serialize(oSerInfo, oStrmContext);
        }

        #endregion


        #region + property ... {Get; Set;}

        public int p_iAbschnitt_Para1
        {
            get { return m_iAbschnitt_Para1;}

            set {
                // Values outside 0 to 9999 are silently dropped: for example, 10000 or -1 leave
                // the field unchanged. The constructor and Deserialize skip this check, so the
                // field can still hold any int.
                if (value >= 0 && value < 10000)
                    m_iAbschnitt_Para1 = value;
            }
        }

        #endregion


        #region + method ...

        public Boolean Abschnitt_Func(Int32 iPara1)
        {
            return false;
        }

        #endregion

    }
}
