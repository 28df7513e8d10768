// Added: ProgramMetadata of the FileOperations .asmx proxy (GetFilesByOEMCode returns ProgramMetadata[]); was present only in
// the two WCF reference namespaces. Same members, in the proxy's namespace.
namespace DorsaTra.Shared.WebServicesProxy {
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://programmer.melvavel-service.example/production/")]
    public partial class ProgramMetadata {
        
        public int PMID { get; set; }
        
        public int OEMID { get; set; }
        
        public string PrtNbr { get; set; }
        
        public string FileName { get; set; }
        
        public string PgmName { get; set; }
        
        public int MPTID { get; set; }
        
        public string HorsePower { get; set; }
        
        public string Volts { get; set; }
        
        public System.DateTime LastUpdateDate { get; set; }
    }
}
