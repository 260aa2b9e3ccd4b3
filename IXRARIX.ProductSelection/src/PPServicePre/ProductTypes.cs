namespace IXRARIX.ProductSelection.PPServicePre
{
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://visual-3d.com/")]
    public enum ProductTypes {
        
        Luminiare,
        
        Control,
    }
}
