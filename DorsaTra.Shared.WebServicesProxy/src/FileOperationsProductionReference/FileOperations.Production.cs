namespace DorsaTra.Shared.WebServicesProxy.FileOperationsProductionReference {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="LoadFileAndGetProgramData_V2Response", WrapperNamespace="http://programmer.service.example/production/", IsWrapped=true)]
    public partial class LoadFileAndGetProgramData_V2Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=0)]
        public string LoadFileAndGetProgramData_V2Result;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=1)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramData", WrapperNamespace="http://programmer.service.example/production/", IsWrapped=true)]
    public partial class GetProgramDataRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=3)]
        public string OEM;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=4)]
        public string App;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=5)]
        public string Pgm;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=6)]
        public string Lbl;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=7)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramDataResponse", WrapperNamespace="http://programmer.service.example/production/", IsWrapped=true)]
    public partial class GetProgramDataResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=0)]
        public string GetProgramDataResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=1)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramDataNew", WrapperNamespace="http://programmer.service.example/production/", IsWrapped=true)]
    public partial class GetProgramDataNewRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=3)]
        public string OEM;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=4)]
        public string App;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=5)]
        public string Pgm;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=6)]
        public string Lbl;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=7)]
        public bool ChkCID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=8)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramDataNewResponse", WrapperNamespace="http://programmer.service.example/production/", IsWrapped=true)]
    public partial class GetProgramDataNewResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=0)]
        public string GetProgramDataNewResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=1)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramData_V1", WrapperNamespace="http://programmer.service.example/production/", IsWrapped=true)]
    public partial class GetProgramData_V1Request {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=3)]
        public string OEM;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=4)]
        public string App;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=5)]
        public string Pgm;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=6)]
        public string Lbl;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=7)]
        public bool ChkCID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=8)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramData_V1Response", WrapperNamespace="http://programmer.service.example/production/", IsWrapped=true)]
    public partial class GetProgramData_V1Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=0)]
        public string GetProgramData_V1Result;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=1)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramData_V2", WrapperNamespace="http://programmer.service.example/production/", IsWrapped=true)]
    public partial class GetProgramData_V2Request {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=3)]
        public string OEM;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=4)]
        public string App;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=5)]
        public string Pgm;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=6)]
        public string Lbl;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=7)]
        public bool ChkCID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=8)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramData_V2Response", WrapperNamespace="http://programmer.service.example/production/", IsWrapped=true)]
    public partial class GetProgramData_V2Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=0)]
        public string GetProgramData_V2Result;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=1)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramData2P3_V1", WrapperNamespace="http://programmer.service.example/production/", IsWrapped=true)]
    public partial class GetProgramData2P3_V1Request {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=3)]
        public string OEM;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=4)]
        public string App;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=5)]
        public string Pgm;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=6)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramData2P3_V1Response", WrapperNamespace="http://programmer.service.example/production/", IsWrapped=true)]
    public partial class GetProgramData2P3_V1Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=0)]
        public string GetProgramData2P3_V1Result;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=1)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramDataLegacy", WrapperNamespace="http://programmer.service.example/production/", IsWrapped=true)]
    public partial class GetProgramDataLegacyRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=3)]
        public string OEM;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=4)]
        public string App;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=5)]
        public string Pgm;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=6)]
        public string[] Lbl;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=7)]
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramDataLegacyResponse", WrapperNamespace="http://programmer.service.example/production/", IsWrapped=true)]
    public partial class GetProgramDataLegacyResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=0)]
        public string GetProgramDataLegacyResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=1)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramDataFromLine", WrapperNamespace="http://programmer.service.example/production/", IsWrapped=true)]
    public partial class GetProgramDataFromLineRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=0)]
        public string Purpose;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=1)]
        public string SRA;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=3)]
        public string OEM;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=4)]
        public string App;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=5)]
        public string Pgm;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=6)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramDataFromLineResponse", WrapperNamespace="http://programmer.service.example/production/", IsWrapped=true)]
    public partial class GetProgramDataFromLineResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=0)]
        public string GetProgramDataFromLineResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=1)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramDataByPartNumber", WrapperNamespace="http://programmer.service.example/production/", IsWrapped=true)]
    public partial class GetProgramDataByPartNumberRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=0)]
        public string Purpose;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=1)]
        public string SRA;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=3)]
        public string OEM;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=4)]
        public string OEMPartNumber;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=5)]
        public string[] Lbl;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=6)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramDataByPartNumberResponse", WrapperNamespace="http://programmer.service.example/production/", IsWrapped=true)]
    public partial class GetProgramDataByPartNumberResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=0)]
        public string GetProgramDataByPartNumberResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=1)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetFilesList", WrapperNamespace="http://programmer.service.example/production/", IsWrapped=true)]
    public partial class GetFilesListRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=3)]
        public string OEM;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=4)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetFilesListResponse", WrapperNamespace="http://programmer.service.example/production/", IsWrapped=true)]
    public partial class GetFilesListResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=0)]
        public bool GetFilesListResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.service.example/production/", Order=1)]
        public string FileList;
        
        public GetFilesListResponse() {
        }
        
        public GetFilesListResponse(bool GetFilesListResult, string FileList) {
            this.GetFilesListResult = GetFilesListResult;
            this.FileList = FileList;
        }
    }

    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://programmer.service.example/production/")]
    public partial class ProgramMetadata : object, System.ComponentModel.INotifyPropertyChanged {
        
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
}
