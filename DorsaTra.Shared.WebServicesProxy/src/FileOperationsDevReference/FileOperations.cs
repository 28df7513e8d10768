namespace DorsaTra.Shared.WebServicesProxy.FileOperationsDevReference {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="LoadFileAndGetProgramData", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public partial class LoadFileAndGetProgramDataRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=3)]
        public string OEM;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=4)]
        public string AppName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=5)]
        public string App;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=6)]
        public string Pgm;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=7)]
        public string Lbl;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=8)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="LoadFileAndGetProgramDataResponse", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public partial class LoadFileAndGetProgramDataResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public string LoadFileAndGetProgramDataResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=1)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="LoadFileAndGetProgramDataNew", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public partial class LoadFileAndGetProgramDataNewRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=3)]
        public string OEM;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=4)]
        public string AppName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=5)]
        public string App;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=6)]
        public string Pgm;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=7)]
        public string Lbl;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=8)]
        public bool ChkCID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=9)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="LoadFileAndGetProgramDataNewResponse", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public partial class LoadFileAndGetProgramDataNewResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public string LoadFileAndGetProgramDataNewResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=1)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="LoadFileAndGetProgramData_V1", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public partial class LoadFileAndGetProgramData_V1Request {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=3)]
        public string OEM;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=4)]
        public string AppName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=5)]
        public string App;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=6)]
        public string Pgm;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=7)]
        public string Lbl;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=8)]
        public bool ChkCID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=9)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="LoadFileAndGetProgramData_V1Response", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public partial class LoadFileAndGetProgramData_V1Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public string LoadFileAndGetProgramData_V1Result;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=1)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="LoadFileAndGetProgramData_V2", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public partial class LoadFileAndGetProgramData_V2Request {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=3)]
        public string OEM;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=4)]
        public string AppName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=5)]
        public string App;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=6)]
        public string Pgm;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=7)]
        public string Lbl;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=8)]
        public bool ChkCID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=9)]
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="LoadFileAndGetProgramData_V2Response", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public partial class LoadFileAndGetProgramData_V2Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public string LoadFileAndGetProgramData_V2Result;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=1)]
        public string Lbl;
        
        public LoadFileAndGetProgramData_V2Response() {
        }
        
        public LoadFileAndGetProgramData_V2Response(string LoadFileAndGetProgramData_V2Result, string Lbl) {
            this.LoadFileAndGetProgramData_V2Result = LoadFileAndGetProgramData_V2Result;
            this.Lbl = Lbl;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramData", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public partial class GetProgramDataRequest {
        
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
        public string Lbl;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=7)]
        public bool ChkCID;
        
        public GetProgramDataRequest() {
        }
        
        public GetProgramDataRequest(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, string Lbl, bool ChkCID) {
            this.Purpose = Purpose;
            this.SRA = SRA;
            this.SRD = SRD;
            this.OEM = OEM;
            this.App = App;
            this.Pgm = Pgm;
            this.Lbl = Lbl;
            this.ChkCID = ChkCID;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramDataResponse", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public partial class GetProgramDataResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public string GetProgramDataResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=1)]
        public string Lbl;
        
        public GetProgramDataResponse() {
        }
        
        public GetProgramDataResponse(string GetProgramDataResult, string Lbl) {
            this.GetProgramDataResult = GetProgramDataResult;
            this.Lbl = Lbl;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramDataNew", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public partial class GetProgramDataNewRequest {
        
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
        public string Lbl;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=7)]
        public bool ChkCID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=8)]
        public bool bolGetNewByteStream;
        
        public GetProgramDataNewRequest() {
        }
        
        public GetProgramDataNewRequest(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, string Lbl, bool ChkCID, bool bolGetNewByteStream) {
            this.Purpose = Purpose;
            this.SRA = SRA;
            this.SRD = SRD;
            this.OEM = OEM;
            this.App = App;
            this.Pgm = Pgm;
            this.Lbl = Lbl;
            this.ChkCID = ChkCID;
            this.bolGetNewByteStream = bolGetNewByteStream;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramDataNewResponse", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public partial class GetProgramDataNewResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public string GetProgramDataNewResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=1)]
        public string Lbl;
        
        public GetProgramDataNewResponse() {
        }
        
        public GetProgramDataNewResponse(string GetProgramDataNewResult, string Lbl) {
            this.GetProgramDataNewResult = GetProgramDataNewResult;
            this.Lbl = Lbl;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramData_V1", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public partial class GetProgramData_V1Request {
        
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
        public string Lbl;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=7)]
        public bool ChkCID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=8)]
        public bool bolGetNewByteStream;
        
        public GetProgramData_V1Request() {
        }
        
        public GetProgramData_V1Request(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, string Lbl, bool ChkCID, bool bolGetNewByteStream) {
            this.Purpose = Purpose;
            this.SRA = SRA;
            this.SRD = SRD;
            this.OEM = OEM;
            this.App = App;
            this.Pgm = Pgm;
            this.Lbl = Lbl;
            this.ChkCID = ChkCID;
            this.bolGetNewByteStream = bolGetNewByteStream;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramData_V1Response", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public partial class GetProgramData_V1Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public string GetProgramData_V1Result;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=1)]
        public string Lbl;
        
        public GetProgramData_V1Response() {
        }
        
        public GetProgramData_V1Response(string GetProgramData_V1Result, string Lbl) {
            this.GetProgramData_V1Result = GetProgramData_V1Result;
            this.Lbl = Lbl;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramData_V2", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public partial class GetProgramData_V2Request {
        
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
        public string Lbl;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=7)]
        public bool ChkCID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=8)]
        public bool bolGetNewByteStream;
        
        public GetProgramData_V2Request() {
        }
        
        public GetProgramData_V2Request(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, string Lbl, bool ChkCID, bool bolGetNewByteStream) {
            this.Purpose = Purpose;
            this.SRA = SRA;
            this.SRD = SRD;
            this.OEM = OEM;
            this.App = App;
            this.Pgm = Pgm;
            this.Lbl = Lbl;
            this.ChkCID = ChkCID;
            this.bolGetNewByteStream = bolGetNewByteStream;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramData_V2Response", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public partial class GetProgramData_V2Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public string GetProgramData_V2Result;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=1)]
        public string Lbl;
        
        public GetProgramData_V2Response() {
        }
        
        public GetProgramData_V2Response(string GetProgramData_V2Result, string Lbl) {
            this.GetProgramData_V2Result = GetProgramData_V2Result;
            this.Lbl = Lbl;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramData2P3_V1", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public partial class GetProgramData2P3_V1Request {
        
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
        
        public GetProgramData2P3_V1Request() {
        }
        
        public GetProgramData2P3_V1Request(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, string[] Lbl) {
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramData2P3_V1Response", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public partial class GetProgramData2P3_V1Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public string GetProgramData2P3_V1Result;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=1)]
        public string[] Lbl;
        
        public GetProgramData2P3_V1Response() {
        }
        
        public GetProgramData2P3_V1Response(string GetProgramData2P3_V1Result, string[] Lbl) {
            this.GetProgramData2P3_V1Result = GetProgramData2P3_V1Result;
            this.Lbl = Lbl;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramDataLegacy", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public partial class GetProgramDataLegacyRequest {
        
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
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=7)]
        public bool ChkCID;
        
        public GetProgramDataLegacyRequest() {
        }
        
        public GetProgramDataLegacyRequest(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, string[] Lbl, bool ChkCID) {
            this.Purpose = Purpose;
            this.SRA = SRA;
            this.SRD = SRD;
            this.OEM = OEM;
            this.App = App;
            this.Pgm = Pgm;
            this.Lbl = Lbl;
            this.ChkCID = ChkCID;
        }
    }
}
