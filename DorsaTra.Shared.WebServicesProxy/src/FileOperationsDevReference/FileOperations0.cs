namespace DorsaTra.Shared.WebServicesProxy.FileOperationsDevReference {
    using System.Data;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAppsAndPgmsListByAppNamePgmName", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public class GetAppsAndPgmsListByAppNamePgmNameRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=3)]
        public int OEMID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=4)]
        public string AppName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=5)]
        public string PgmName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=6)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAppsAndPgmsListByAppNamePgmNameResponse", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public class GetAppsAndPgmsListByAppNamePgmNameResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public System.Data.DataSet List;
        
        public GetAppsAndPgmsListByAppNamePgmNameResponse() {
        }
        
        public GetAppsAndPgmsListByAppNamePgmNameResponse(System.Data.DataSet List) {
            this.List = List;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramSummaryByAppName", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public class GetProgramSummaryByAppNameRequest {
        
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
        public string PgmName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=6)]
        public string MotorVolts;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=7)]
        public string MotorHP;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=8)]
        public string MotorProductType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=9)]
        public string OEMPartNumber;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=10)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramSummaryByAppNameResponse", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public class GetProgramSummaryByAppNameResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public string MotorVolts;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=1)]
        public string MotorHP;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=2)]
        public string MotorProductType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=3)]
        public string OEMPartNumber;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=4)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramSummaryByPartNumber", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public class GetProgramSummaryByPartNumberRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public string Purpose;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=1)]
        public string SRA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=2)]
        public string SRD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=3)]
        public string OEM;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=4)]
        public string PrtNbr;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=5)]
        public string MotorVolts;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=6)]
        public string MotorHP;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=7)]
        public string MotorProductType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=8)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProgramSummaryByPartNumberResponse", WrapperNamespace="http://programmer.vendor.example/development/", IsWrapped=true)]
    public class GetProgramSummaryByPartNumberResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=0)]
        public string MotorVolts;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=1)]
        public string MotorHP;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=2)]
        public string MotorProductType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://programmer.vendor.example/development/", Order=3)]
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
