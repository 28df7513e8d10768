#pragma warning disable 1591

namespace DorsaTra.Shared.WebServicesProxy.FileOperationsDevReference {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://programmer.vendor.example/development/")]
    public class ProgramMetadata : object, System.ComponentModel.INotifyPropertyChanged {
        
        private int pMIDField;
        
        private int oEMIDField;
        
        private string prtNbrField;
        
        private string fileNameField;
        
        private string pgmNameField;
        
        private int mPTIDField;
        
        private string horsePowerField;
        
        private string voltsField;
        
        private System.DateTime lastUpdateDateField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int PMID {
            get {
                return this.pMIDField;
            }
            set {
                this.pMIDField = value;
                this.RaisePropertyChanged("PMID");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int OEMID {
            get {
                return this.oEMIDField;
            }
            set {
                this.oEMIDField = value;
                this.RaisePropertyChanged("OEMID");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string PrtNbr {
            get {
                return this.prtNbrField;
            }
            set {
                this.prtNbrField = value;
                this.RaisePropertyChanged("PrtNbr");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string FileName {
            get {
                return this.fileNameField;
            }
            set {
                this.fileNameField = value;
                this.RaisePropertyChanged("FileName");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string PgmName {
            get {
                return this.pgmNameField;
            }
            set {
                this.pgmNameField = value;
                this.RaisePropertyChanged("PgmName");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public int MPTID {
            get {
                return this.mPTIDField;
            }
            set {
                this.mPTIDField = value;
                this.RaisePropertyChanged("MPTID");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string HorsePower {
            get {
                return this.horsePowerField;
            }
            set {
                this.horsePowerField = value;
                this.RaisePropertyChanged("HorsePower");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string Volts {
            get {
                return this.voltsField;
            }
            set {
                this.voltsField = value;
                this.RaisePropertyChanged("Volts");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public System.DateTime LastUpdateDate {
            get {
                return this.lastUpdateDateField;
            }
            set {
                this.lastUpdateDateField = value;
                this.RaisePropertyChanged("LastUpdateDate");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramDataLegacyResponse", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public class GetProgramDataLegacyResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public string GetProgramDataLegacyResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=1)]
        public string[] Lbl;
        
        public GetProgramDataLegacyResponse() {
        }
        
        public GetProgramDataLegacyResponse(string GetProgramDataLegacyResult, string[] Lbl) {
            this.GetProgramDataLegacyResult = GetProgramDataLegacyResult;
            this.Lbl = Lbl;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramDataFromLine", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public class GetProgramDataFromLineRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=3)]
        public string OEM;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=4)]
        public string App;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=5)]
        public string Pgm;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=6)]
        public string[] Lbl;
        
        public GetProgramDataFromLineRequest() {
        }
        
        public GetProgramDataFromLineRequest(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, string[] Lbl) {
            this.Purpose = Purpose;
            this.SRA = SRA;
            this.SRD = SRD;
            this.OEM = OEM;
            this.App = App;
            this.Pgm = Pgm;
            this.Lbl = Lbl;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramDataFromLineResponse", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public class GetProgramDataFromLineResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public string GetProgramDataFromLineResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=1)]
        public string[] Lbl;
        
        public GetProgramDataFromLineResponse() {
        }
        
        public GetProgramDataFromLineResponse(string GetProgramDataFromLineResult, string[] Lbl) {
            this.GetProgramDataFromLineResult = GetProgramDataFromLineResult;
            this.Lbl = Lbl;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramDataByPartNumber", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public class GetProgramDataByPartNumberRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=3)]
        public string OEM;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=4)]
        public string OEMPartNumber;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=5)]
        public string[] Lbl;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=6)]
        public bool ChkCID;
        
        public GetProgramDataByPartNumberRequest() {
        }
        
        public GetProgramDataByPartNumberRequest(string Purpose, string SRA, string SRD, string OEM, string OEMPartNumber, string[] Lbl, bool ChkCID) {
            this.Purpose = Purpose;
            this.SRA = SRA;
            this.SRD = SRD;
            this.OEM = OEM;
            this.OEMPartNumber = OEMPartNumber;
            this.Lbl = Lbl;
            this.ChkCID = ChkCID;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramDataByPartNumberResponse", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public class GetProgramDataByPartNumberResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public string GetProgramDataByPartNumberResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=1)]
        public string[] Lbl;
        
        public GetProgramDataByPartNumberResponse() {
        }
        
        public GetProgramDataByPartNumberResponse(string GetProgramDataByPartNumberResult, string[] Lbl) {
            this.GetProgramDataByPartNumberResult = GetProgramDataByPartNumberResult;
            this.Lbl = Lbl;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetFilesList", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public class GetFilesListRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=3)]
        public string OEM;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=4)]
        public string FileList;
        
        public GetFilesListRequest() {
        }
        
        public GetFilesListRequest(string Purpose, string SRA, string SRD, string OEM, string FileList) {
            this.Purpose = Purpose;
            this.SRA = SRA;
            this.SRD = SRD;
            this.OEM = OEM;
            this.FileList = FileList;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetFilesListResponse", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public class GetFilesListResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public bool GetFilesListResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=1)]
        public string FileList;
        
        public GetFilesListResponse() {
        }
        
        public GetFilesListResponse(bool GetFilesListResult, string FileList) {
            this.GetFilesListResult = GetFilesListResult;
            this.FileList = FileList;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetOEMsList", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public class GetOEMsListRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=3)]
        public System.Data.DataSet List;
        
        public GetOEMsListRequest() {
        }
        
        public GetOEMsListRequest(string Purpose, string SRA, string SRD, System.Data.DataSet List) {
            this.Purpose = Purpose;
            this.SRA = SRA;
            this.SRD = SRD;
            this.List = List;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetOEMsListResponse", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public class GetOEMsListResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public System.Data.DataSet List;
        
        public GetOEMsListResponse() {
        }
        
        public GetOEMsListResponse(System.Data.DataSet List) {
            this.List = List;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetMPTsList", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public class GetMPTsListRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=3)]
        public System.Data.DataSet List;
        
        public GetMPTsListRequest() {
        }
        
        public GetMPTsListRequest(string Purpose, string SRA, string SRD, System.Data.DataSet List) {
            this.Purpose = Purpose;
            this.SRA = SRA;
            this.SRD = SRD;
            this.List = List;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetMPTsListResponse", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public class GetMPTsListResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public System.Data.DataSet List;
        
        public GetMPTsListResponse() {
        }
        
        public GetMPTsListResponse(System.Data.DataSet List) {
            this.List = List;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPogramsMPTsList", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public class GetPogramsMPTsListRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=3)]
        public int OEMID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=4)]
        public System.Data.DataSet List;
        
        public GetPogramsMPTsListRequest() {
        }
        
        public GetPogramsMPTsListRequest(string Purpose, string SRA, string SRD, int OEMID, System.Data.DataSet List) {
            this.Purpose = Purpose;
            this.SRA = SRA;
            this.SRD = SRD;
            this.OEMID = OEMID;
            this.List = List;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPogramsMPTsListResponse", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public class GetPogramsMPTsListResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public System.Data.DataSet List;
        
        public GetPogramsMPTsListResponse() {
        }
        
        public GetPogramsMPTsListResponse(System.Data.DataSet List) {
            this.List = List;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPartsList", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public class GetPartsListRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=3)]
        public int OEMID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=4)]
        public System.Data.DataSet List;
        
        public GetPartsListRequest() {
        }
        
        public GetPartsListRequest(string Purpose, string SRA, string SRD, int OEMID, System.Data.DataSet List) {
            this.Purpose = Purpose;
            this.SRA = SRA;
            this.SRD = SRD;
            this.OEMID = OEMID;
            this.List = List;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPartsListResponse", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public class GetPartsListResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public System.Data.DataSet List;
        
        public GetPartsListResponse() {
        }
        
        public GetPartsListResponse(System.Data.DataSet List) {
            this.List = List;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetVoltsList", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public class GetVoltsListRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=3)]
        public int OEMID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=4)]
        public int MPTID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=5)]
        public System.Data.DataSet List;
        
        public GetVoltsListRequest() {
        }
        
        public GetVoltsListRequest(string Purpose, string SRA, string SRD, int OEMID, int MPTID, System.Data.DataSet List) {
            this.Purpose = Purpose;
            this.SRA = SRA;
            this.SRD = SRD;
            this.OEMID = OEMID;
            this.MPTID = MPTID;
            this.List = List;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetVoltsListResponse", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public class GetVoltsListResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public System.Data.DataSet List;
        
        public GetVoltsListResponse() {
        }
        
        public GetVoltsListResponse(System.Data.DataSet List) {
            this.List = List;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetHPsList", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public class GetHPsListRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=3)]
        public int OEMID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=4)]
        public int MPTID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=5)]
        public System.Data.DataSet List;
        
        public GetHPsListRequest() {
        }
        
        public GetHPsListRequest(string Purpose, string SRA, string SRD, int OEMID, int MPTID, System.Data.DataSet List) {
            this.Purpose = Purpose;
            this.SRA = SRA;
            this.SRD = SRD;
            this.OEMID = OEMID;
            this.MPTID = MPTID;
            this.List = List;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetHPsListResponse", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public class GetHPsListResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public System.Data.DataSet List;
        
        public GetHPsListResponse() {
        }
        
        public GetHPsListResponse(System.Data.DataSet List) {
            this.List = List;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAppsAndPgmsListByMPT", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public class GetAppsAndPgmsListByMPTRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=3)]
        public int OEMID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=4)]
        public int MPTID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=5)]
        public System.Data.DataSet List;
        
        public GetAppsAndPgmsListByMPTRequest() {
        }
        
        public GetAppsAndPgmsListByMPTRequest(string Purpose, string SRA, string SRD, int OEMID, int MPTID, System.Data.DataSet List) {
            this.Purpose = Purpose;
            this.SRA = SRA;
            this.SRD = SRD;
            this.OEMID = OEMID;
            this.MPTID = MPTID;
            this.List = List;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAppsAndPgmsListByMPTResponse", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public class GetAppsAndPgmsListByMPTResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public System.Data.DataSet List;
        
        public GetAppsAndPgmsListByMPTResponse() {
        }
        
        public GetAppsAndPgmsListByMPTResponse(System.Data.DataSet List) {
            this.List = List;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAppsAndPgmsListByPartNumber", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public class GetAppsAndPgmsListByPartNumberRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=3)]
        public int OEMID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=4)]
        public string PrtNbr;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=5)]
        public System.Data.DataSet List;
        
        public GetAppsAndPgmsListByPartNumberRequest() {
        }
        
        public GetAppsAndPgmsListByPartNumberRequest(string Purpose, string SRA, string SRD, int OEMID, string PrtNbr, System.Data.DataSet List) {
            this.Purpose = Purpose;
            this.SRA = SRA;
            this.SRD = SRD;
            this.OEMID = OEMID;
            this.PrtNbr = PrtNbr;
            this.List = List;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAppsAndPgmsListByPartNumberResponse", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public class GetAppsAndPgmsListByPartNumberResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public System.Data.DataSet List;
        
        public GetAppsAndPgmsListByPartNumberResponse() {
        }
        
        public GetAppsAndPgmsListByPartNumberResponse(System.Data.DataSet List) {
            this.List = List;
        }
    }
}

#pragma warning restore 1591
