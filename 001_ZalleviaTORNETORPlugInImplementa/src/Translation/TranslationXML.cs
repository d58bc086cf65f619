using System;
using System.Xml;
using System.Xml.Serialization;
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Translation
{
/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Translation")]
	[System.Xml.Serialization.XmlRootAttribute("TranslationTable", Namespace="http://Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Translation", IsNullable=false)]
	public class ctTranslationTable {
    
    /// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute("Language")]
		public ctLanguage[] Language;
    
    /// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute("Item")]
		public ctTranslationItem[] Item;
    
    /// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string Version;
	}
    
    /// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Translation")]
	public class ctLanguage {
    
    /// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string ID;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Description;
    }
    
    /// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Translation")]
	public class ctParameter {
    
    /// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public int Index;
    
    /// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string Ref;
    }
    
    /// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Translation")]
	public class ctTranslation {
    
    /// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string Language;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Content;
    }
	
    /// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Translation")]
	public class ctTranslationItem {
    
    /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Translation")]
		public ctTranslation[] Translation;
    /// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute("Parameter")]
		public ctParameter[] Parameter;
    
    /// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string ID;
	}
}
