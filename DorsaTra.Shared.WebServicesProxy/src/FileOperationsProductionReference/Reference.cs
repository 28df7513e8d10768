namespace DorsaTra.Shared.WebServicesProxy.FileOperationsProductionReference {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetOEMsList", WrapperNamespace="http://service.vendor.example/production/", IsWrapped=true)]
    public class GetOEMsListRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=3)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetOEMsListResponse", WrapperNamespace="http://service.vendor.example/production/", IsWrapped=true)]
    public class GetOEMsListResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=0)]
        public System.Data.DataSet List;
        
        public GetOEMsListResponse() {
        }
        
        public GetOEMsListResponse(System.Data.DataSet List) {
            this.List = List;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetMPTsList", WrapperNamespace="http://service.vendor.example/production/", IsWrapped=true)]
    public class GetMPTsListRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=3)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetMPTsListResponse", WrapperNamespace="http://service.vendor.example/production/", IsWrapped=true)]
    public class GetMPTsListResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=0)]
        public System.Data.DataSet List;
        
        public GetMPTsListResponse() {
        }
        
        public GetMPTsListResponse(System.Data.DataSet List) {
            this.List = List;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPogramsMPTsList", WrapperNamespace="http://service.vendor.example/production/", IsWrapped=true)]
    public class GetPogramsMPTsListRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=3)]
        public int OEMID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=4)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPogramsMPTsListResponse", WrapperNamespace="http://service.vendor.example/production/", IsWrapped=true)]
    public class GetPogramsMPTsListResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=0)]
        public System.Data.DataSet List;
        
        public GetPogramsMPTsListResponse() {
        }
        
        public GetPogramsMPTsListResponse(System.Data.DataSet List) {
            this.List = List;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPartsList", WrapperNamespace="http://service.vendor.example/production/", IsWrapped=true)]
    public class GetPartsListRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=3)]
        public int OEMID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=4)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPartsListResponse", WrapperNamespace="http://service.vendor.example/production/", IsWrapped=true)]
    public class GetPartsListResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=0)]
        public System.Data.DataSet List;
        
        public GetPartsListResponse() {
        }
        
        public GetPartsListResponse(System.Data.DataSet List) {
            this.List = List;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetVoltsList", WrapperNamespace="http://service.vendor.example/production/", IsWrapped=true)]
    public class GetVoltsListRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=3)]
        public int OEMID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=4)]
        public int MPTID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=5)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetVoltsListResponse", WrapperNamespace="http://service.vendor.example/production/", IsWrapped=true)]
    public class GetVoltsListResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=0)]
        public System.Data.DataSet List;
        
        public GetVoltsListResponse() {
        }
        
        public GetVoltsListResponse(System.Data.DataSet List) {
            this.List = List;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetHPsList", WrapperNamespace="http://service.vendor.example/production/", IsWrapped=true)]
    public class GetHPsListRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=3)]
        public int OEMID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=4)]
        public int MPTID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=5)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetHPsListResponse", WrapperNamespace="http://service.vendor.example/production/", IsWrapped=true)]
    public class GetHPsListResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=0)]
        public System.Data.DataSet List;
        
        public GetHPsListResponse() {
        }
        
        public GetHPsListResponse(System.Data.DataSet List) {
            this.List = List;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAppsAndPgmsListByMPT", WrapperNamespace="http://service.vendor.example/production/", IsWrapped=true)]
    public class GetAppsAndPgmsListByMPTRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=3)]
        public int OEMID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=4)]
        public int MPTID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=5)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAppsAndPgmsListByMPTResponse", WrapperNamespace="http://service.vendor.example/production/", IsWrapped=true)]
    public class GetAppsAndPgmsListByMPTResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=0)]
        public System.Data.DataSet List;
        
        public GetAppsAndPgmsListByMPTResponse() {
        }
        
        public GetAppsAndPgmsListByMPTResponse(System.Data.DataSet List) {
            this.List = List;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAppsAndPgmsListByPartNumber", WrapperNamespace="http://service.vendor.example/production/", IsWrapped=true)]
    public class GetAppsAndPgmsListByPartNumberRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=3)]
        public int OEMID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=4)]
        public string PrtNbr;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=5)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAppsAndPgmsListByPartNumberResponse", WrapperNamespace="http://service.vendor.example/production/", IsWrapped=true)]
    public class GetAppsAndPgmsListByPartNumberResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=0)]
        public System.Data.DataSet List;

        public GetAppsAndPgmsListByPartNumberResponse() {
        }
        
        public GetAppsAndPgmsListByPartNumberResponse(System.Data.DataSet List) {
            this.List = List;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAppsAndPgmsListByAppNamePgmName", WrapperNamespace="http://service.vendor.example/production/", IsWrapped=true)]
    public class GetAppsAndPgmsListByAppNamePgmNameRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=3)]
        public int OEMID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=4)]
        public string AppName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=5)]
        public string PgmName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=6)]
        public System.Data.DataSet List;
        
        public GetAppsAndPgmsListByAppNamePgmNameRequest() {
        }
        
        public GetAppsAndPgmsListByAppNamePgmNameRequest(string Purpose, string SRA, string SRD, int OEMID, string AppName, string PgmName, System.Data.DataSet List) {
            this.Purpose = Purpose;
            this.SRA = SRA;
            this.SRD = SRD;
            this.OEMID = OEMID;
            this.AppName = AppName;
            this.PgmName = PgmName;
            this.List = List;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAppsAndPgmsListByAppNamePgmNameResponse", WrapperNamespace="http://service.vendor.example/production/", IsWrapped=true)]
    public class GetAppsAndPgmsListByAppNamePgmNameResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=0)]
        public System.Data.DataSet List;
        
        public GetAppsAndPgmsListByAppNamePgmNameResponse() {
        }
        
        public GetAppsAndPgmsListByAppNamePgmNameResponse(System.Data.DataSet List) {
            this.List = List;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramSummaryByAppName", WrapperNamespace="http://service.vendor.example/production/", IsWrapped=true)]
    public class GetProgramSummaryByAppNameRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=3)]
        public string OEM;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=4)]
        public string AppName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=5)]
        public string PgmName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=6)]
        public string MotorVolts;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=7)]
        public string MotorHP;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=8)]
        public string MotorProductType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=9)]
        public string OEMPartNumber;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=10)]
        public string PgmNotes;
        
        public GetProgramSummaryByAppNameRequest() {
        }
        
        public GetProgramSummaryByAppNameRequest(string Purpose, string SRA, string SRD, string OEM, string AppName, string PgmName, string MotorVolts, string MotorHP, string MotorProductType, string OEMPartNumber, string PgmNotes) {
            this.Purpose = Purpose;
            this.SRA = SRA;
            this.SRD = SRD;
            this.OEM = OEM;
            this.AppName = AppName;
            this.PgmName = PgmName;
            this.MotorVolts = MotorVolts;
            this.MotorHP = MotorHP;
            this.MotorProductType = MotorProductType;
            this.OEMPartNumber = OEMPartNumber;
            this.PgmNotes = PgmNotes;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramSummaryByAppNameResponse", WrapperNamespace="http://service.vendor.example/production/", IsWrapped=true)]
    public class GetProgramSummaryByAppNameResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=0)]
        public string MotorVolts;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=1)]
        public string MotorHP;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=2)]
        public string MotorProductType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=3)]
        public string OEMPartNumber;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=4)]
        public string PgmNotes;
        
        public GetProgramSummaryByAppNameResponse() {
        }
        
        public GetProgramSummaryByAppNameResponse(string MotorVolts, string MotorHP, string MotorProductType, string OEMPartNumber, string PgmNotes) {
            this.MotorVolts = MotorVolts;
            this.MotorHP = MotorHP;
            this.MotorProductType = MotorProductType;
            this.OEMPartNumber = OEMPartNumber;
            this.PgmNotes = PgmNotes;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramSummaryByPartNumber", WrapperNamespace="http://service.vendor.example/production/", IsWrapped=true)]
    public class GetProgramSummaryByPartNumberRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=3)]
        public string OEM;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=4)]
        public string PrtNbr;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=5)]
        public string MotorVolts;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=6)]
        public string MotorHP;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=7)]
        public string MotorProductType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=8)]
        public string PgmNotes;
        
        public GetProgramSummaryByPartNumberRequest() {
        }
        
        public GetProgramSummaryByPartNumberRequest(string Purpose, string SRA, string SRD, string OEM, string PrtNbr, string MotorVolts, string MotorHP, string MotorProductType, string PgmNotes) {
            this.Purpose = Purpose;
            this.SRA = SRA;
            this.SRD = SRD;
            this.OEM = OEM;
            this.PrtNbr = PrtNbr;
            this.MotorVolts = MotorVolts;
            this.MotorHP = MotorHP;
            this.MotorProductType = MotorProductType;
            this.PgmNotes = PgmNotes;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramSummaryByPartNumberResponse", WrapperNamespace="http://service.vendor.example/production/", IsWrapped=true)]
    public class GetProgramSummaryByPartNumberResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=0)]
        public string MotorVolts;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=1)]
        public string MotorHP;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=2)]
        public string MotorProductType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.vendor.example/production/", Order=3)]
        public string PgmNotes;
        
        public GetProgramSummaryByPartNumberResponse() {
        }
        
        public GetProgramSummaryByPartNumberResponse(string MotorVolts, string MotorHP, string MotorProductType, string PgmNotes) {
            this.MotorVolts = MotorVolts;
            this.MotorHP = MotorHP;
            this.MotorProductType = MotorProductType;
            this.PgmNotes = PgmNotes;
        }
    }
}
