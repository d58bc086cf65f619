/*
 * Stores one integer and round-trips it through .NET serialization via ISerializable.
 * GetObjectData hands off to Serialize, which writes the value under the key "m_iAbschnitt_Para1".
 * The protected serialization constructor hands off to Deserialize, which reads the value back
 * under the same key. The range-checked property and Abschnitt_Func are not part of that path.
 */
using System;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
    [System.Serializable]
    public class KlassenVorlage : System.Runtime.Serialization.ISerializable
    {
        // Members declaration
        private int m_iAbschnitt_Para1;	

        // Class constructor to initialize members
        public KlassenVorlage(int iPara1)
        {
            m_iAbschnitt_Para1 = iPara1;	
        }

        // Message protocol for deserilaization
        protected KlassenVorlage(System.Runtime.Serialization.SerializationInfo oSerInfo, System.Runtime.Serialization.StreamingContext oStrmContext)
        {
            // The return value of Deserialize is ignored here, so a missing entry still builds the
            // object, with the field at 0 and only a trace line written.
            Deserialize(oSerInfo, oStrmContext);
        }

        // Class destructor to dispose members
        ~KlassenVorlage()
        {
            Dispose();		// Dispose class components
        }

        // Dispose member class objects
        public void Dispose()
        {
        }

        // Message protocol for deserilaization
        protected bool Deserialize(System.Runtime.Serialization.SerializationInfo oSerInfo, System.Runtime.Serialization.StreamingContext oStrmContext)
        {
            bool bOK = true;
            try 
            {
                // GetInt32 throws SerializationException when the key is absent, and this key must
                // match the one written in Serialize.
                m_iAbschnitt_Para1 = oSerInfo.GetInt32("m_iAbschnitt_Para1");	
            }
            catch(System.Runtime.Serialization.SerializationException oSerEx) 
            {
                System.Diagnostics.Trace.WriteLine(oSerEx.ToString());
                // On failure the field falls back to 0 and the method reports false.
                m_iAbschnitt_Para1 = 0;	
                bOK = false;
            }
            return(bOK);
        }

        // Message protocol for serilaization
        protected void Serialize(System.Runtime.Serialization.SerializationInfo oSerInfo, System.Runtime.Serialization.StreamingContext oStrmContext)
        {
            oSerInfo.AddValue("m_iAbschnitt_Para1", m_iAbschnitt_Para1);
        }

        // Message protocol for serilaization
        public virtual void GetObjectData(System.Runtime.Serialization.SerializationInfo oSerInfo, System.Runtime.Serialization.StreamingContext oStrmContext)
        {
            // Subclasses that override this virtual method must still reach Serialize, or the
            // field is not stored.
            Serialize(oSerInfo, oStrmContext);
        }

        // Class properties
        public int p_iAbschnitt_Para1 {get{return(m_iAbschnitt_Para1);} set{if((value >= 0) && (value < 10000)) {m_iAbschnitt_Para1 = value;}} }

        // Class methods
        public bool Abschnitt_Func(int iPara1)
        {
            return(false);
        }
    }
}
