/*
 * These classes map a translation table in XML onto objects through XmlSerializer, all in one XML
 * namespace. The root TranslationTable element holds repeated Language and Item elements and a
 * Version attribute. Each item holds per-language Translation elements and Parameter elements, and
 * every scalar field is read from an attribute. TranslationItem takes an item's ID and puts each
 * parameter's Ref into an array at the slot named by its Index.
 */
using System;
using System.Web;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Serialization;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Translation {
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Translation")]
    [System.Xml.Serialization.XmlRootAttribute(ElementName="TranslationTable", Namespace="http://Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Translation", IsNullable=false)]
    public class ctTranslationTable {
        
        /// <summary>
        /// The repeated elements sit directly under the root, with no wrapping element around the
        /// array.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Language")]
        public ctLanguage[] Language;
        
        [System.Xml.Serialization.XmlElementAttribute("Item")]
        public ctTranslationItem[] Item;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Version;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Translation")]
    public class ctLanguage {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ID;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Description;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Translation")]
    public class ctParameter {
        
        /// <summary>
        /// TranslationItem uses this as a zero-based array slot, sized by the count of Parameter
        /// elements. So three parameters need Index values 0, 1 and 2.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Index;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Ref;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Translation")]
    public class ctTranslation {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Language;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Content;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Translation")]
    public class ctTranslationItem {
        
        [System.Xml.Serialization.XmlElementAttribute("Translation")]
        public ctTranslation[] Translation;
        
        [System.Xml.Serialization.XmlElementAttribute("Parameter")]
        public ctParameter[] Parameter;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ID;
    }
}
