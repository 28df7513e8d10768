// Added: the LoadFileAndGetProgramData{,New,_V1,_V2} message contracts FileOperationsSoap/FileOperationsSoapClient use were
// missing from the Production reference; same shape as the Development reference, in the namespace of FileOperations.Production.cs.
namespace DorsaTra.Shared.WebServicesProxy.FileOperationsProductionReference {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="LoadFileAndGetProgramData", WrapperNamespace="http://programmer.service.example/production/", IsWrapped=true)]
    public partial class LoadFileAndGetProgramDataRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=3)]
        public string OEM;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=4)]
        public string AppName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=5)]
        public string App;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=6)]
        public string Pgm;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=7)]
        public string Lbl;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=8)]
        public bool ChkCID;
        
        public LoadFileAndGetProgramDataRequest() {
        }
        
        public LoadFileAndGetProgramDataRequest(string Purpose, string SRA, string SRD, string OEM, string AppName, string App, string Pgm, string Lbl, bool ChkCID) {
            this.Purpose = Purpose;
            this.SRA = SRA;
            this.SRD = SRD;
            this.OEM = OEM;
            this.AppName = AppName;
            this.App = App;
            this.Pgm = Pgm;
            this.Lbl = Lbl;
            this.ChkCID = ChkCID;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="LoadFileAndGetProgramDataResponse", WrapperNamespace="http://programmer.service.example/production/", IsWrapped=true)]
    public partial class LoadFileAndGetProgramDataResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=0)]
        public string LoadFileAndGetProgramDataResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=1)]
        public string Lbl;
        
        public LoadFileAndGetProgramDataResponse() {
        }
        
        public LoadFileAndGetProgramDataResponse(string LoadFileAndGetProgramDataResult, string Lbl) {
            this.LoadFileAndGetProgramDataResult = LoadFileAndGetProgramDataResult;
            this.Lbl = Lbl;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="LoadFileAndGetProgramDataNew", WrapperNamespace="http://programmer.service.example/production/", IsWrapped=true)]
    public partial class LoadFileAndGetProgramDataNewRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=3)]
        public string OEM;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=4)]
        public string AppName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=5)]
        public string App;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=6)]
        public string Pgm;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=7)]
        public string Lbl;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=8)]
        public bool ChkCID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=9)]
        public bool bolGetNewByteStream;
        
        public LoadFileAndGetProgramDataNewRequest() {
        }
        
        public LoadFileAndGetProgramDataNewRequest(string Purpose, string SRA, string SRD, string OEM, string AppName, string App, string Pgm, string Lbl, bool ChkCID, bool bolGetNewByteStream) {
            this.Purpose = Purpose;
            this.SRA = SRA;
            this.SRD = SRD;
            this.OEM = OEM;
            this.AppName = AppName;
            this.App = App;
            this.Pgm = Pgm;
            this.Lbl = Lbl;
            this.ChkCID = ChkCID;
            this.bolGetNewByteStream = bolGetNewByteStream;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="LoadFileAndGetProgramDataNewResponse", WrapperNamespace="http://programmer.service.example/production/", IsWrapped=true)]
    public partial class LoadFileAndGetProgramDataNewResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=0)]
        public string LoadFileAndGetProgramDataNewResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=1)]
        public string Lbl;
        
        public LoadFileAndGetProgramDataNewResponse() {
        }
        
        public LoadFileAndGetProgramDataNewResponse(string LoadFileAndGetProgramDataNewResult, string Lbl) {
            this.LoadFileAndGetProgramDataNewResult = LoadFileAndGetProgramDataNewResult;
            this.Lbl = Lbl;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="LoadFileAndGetProgramData_V1", WrapperNamespace="http://programmer.service.example/production/", IsWrapped=true)]
    public partial class LoadFileAndGetProgramData_V1Request {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=3)]
        public string OEM;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=4)]
        public string AppName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=5)]
        public string App;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=6)]
        public string Pgm;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=7)]
        public string Lbl;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=8)]
        public bool ChkCID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=9)]
        public bool bolGetNewByteStream;
        
        public LoadFileAndGetProgramData_V1Request() {
        }
        
        public LoadFileAndGetProgramData_V1Request(string Purpose, string SRA, string SRD, string OEM, string AppName, string App, string Pgm, string Lbl, bool ChkCID, bool bolGetNewByteStream) {
            this.Purpose = Purpose;
            this.SRA = SRA;
            this.SRD = SRD;
            this.OEM = OEM;
            this.AppName = AppName;
            this.App = App;
            this.Pgm = Pgm;
            this.Lbl = Lbl;
            this.ChkCID = ChkCID;
            this.bolGetNewByteStream = bolGetNewByteStream;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="LoadFileAndGetProgramData_V1Response", WrapperNamespace="http://programmer.service.example/production/", IsWrapped=true)]
    public partial class LoadFileAndGetProgramData_V1Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=0)]
        public string LoadFileAndGetProgramData_V1Result;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=1)]
        public string Lbl;
        
        public LoadFileAndGetProgramData_V1Response() {
        }
        
        public LoadFileAndGetProgramData_V1Response(string LoadFileAndGetProgramData_V1Result, string Lbl) {
            this.LoadFileAndGetProgramData_V1Result = LoadFileAndGetProgramData_V1Result;
            this.Lbl = Lbl;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="LoadFileAndGetProgramData_V2", WrapperNamespace="http://programmer.service.example/production/", IsWrapped=true)]
    public partial class LoadFileAndGetProgramData_V2Request {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=3)]
        public string OEM;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=4)]
        public string AppName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=5)]
        public string App;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=6)]
        public string Pgm;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=7)]
        public string Lbl;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=8)]
        public bool ChkCID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=9)]
        public bool bolGetNewByteStream;
        
        public LoadFileAndGetProgramData_V2Request() {
        }
        
        public LoadFileAndGetProgramData_V2Request(string Purpose, string SRA, string SRD, string OEM, string AppName, string App, string Pgm, string Lbl, bool ChkCID, bool bolGetNewByteStream) {
            this.Purpose = Purpose;
            this.SRA = SRA;
            this.SRD = SRD;
            this.OEM = OEM;
            this.AppName = AppName;
            this.App = App;
            this.Pgm = Pgm;
            this.Lbl = Lbl;
            this.ChkCID = ChkCID;
            this.bolGetNewByteStream = bolGetNewByteStream;
        }
    }
    
}
