namespace DorsaTra.Shared.WebServicesProxy.FileOperationsDevReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://programmer.vendor.example/development/", ConfigurationName="FileOperationsDevReference.FileOperationsSoap")]
    public interface FileOperationsSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/LoadFile", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool LoadFile(string Purpose, string SRA, string SRD, string OEM, string AppName, string App);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/LoadFile", ReplyAction="*")]
        System.Threading.Tasks.Task<bool> LoadFileAsync(string Purpose, string SRA, string SRD, string OEM, string AppName, string App);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/LoadFileAndGetProgramData", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        LoadFileAndGetProgramDataResponse LoadFileAndGetProgramData(LoadFileAndGetProgramDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/LoadFileAndGetProgramData", ReplyAction="*")]
        System.Threading.Tasks.Task<LoadFileAndGetProgramDataResponse> LoadFileAndGetProgramDataAsync(LoadFileAndGetProgramDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/LoadFileAndGetProgramDataNew", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        LoadFileAndGetProgramDataNewResponse LoadFileAndGetProgramDataNew(LoadFileAndGetProgramDataNewRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/LoadFileAndGetProgramDataNew", ReplyAction="*")]
        System.Threading.Tasks.Task<LoadFileAndGetProgramDataNewResponse> LoadFileAndGetProgramDataNewAsync(LoadFileAndGetProgramDataNewRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/LoadFileAndGetProgramData_V1", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        LoadFileAndGetProgramData_V1Response LoadFileAndGetProgramData_V1(LoadFileAndGetProgramData_V1Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/LoadFileAndGetProgramData_V1", ReplyAction="*")]
        System.Threading.Tasks.Task<LoadFileAndGetProgramData_V1Response> LoadFileAndGetProgramData_V1Async(LoadFileAndGetProgramData_V1Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/LoadFileAndGetProgramData_V2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        LoadFileAndGetProgramData_V2Response LoadFileAndGetProgramData_V2(LoadFileAndGetProgramData_V2Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/LoadFileAndGetProgramData_V2", ReplyAction="*")]
        System.Threading.Tasks.Task<LoadFileAndGetProgramData_V2Response> LoadFileAndGetProgramData_V2Async(LoadFileAndGetProgramData_V2Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetProgramData", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetProgramDataResponse GetProgramData(GetProgramDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetProgramData", ReplyAction="*")]
        System.Threading.Tasks.Task<GetProgramDataResponse> GetProgramDataAsync(GetProgramDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetProgramDataNew", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetProgramDataNewResponse GetProgramDataNew(GetProgramDataNewRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetProgramDataNew", ReplyAction="*")]
        System.Threading.Tasks.Task<GetProgramDataNewResponse> GetProgramDataNewAsync(GetProgramDataNewRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetProgramData_V1", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetProgramData_V1Response GetProgramData_V1(GetProgramData_V1Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetProgramData_V1", ReplyAction="*")]
        System.Threading.Tasks.Task<GetProgramData_V1Response> GetProgramData_V1Async(GetProgramData_V1Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetProgramData_V2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetProgramData_V2Response GetProgramData_V2(GetProgramData_V2Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetProgramData_V2", ReplyAction="*")]
        System.Threading.Tasks.Task<GetProgramData_V2Response> GetProgramData_V2Async(GetProgramData_V2Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetProgramData2P3_V1", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetProgramData2P3_V1Response GetProgramData2P3_V1(GetProgramData2P3_V1Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetProgramData2P3_V1", ReplyAction="*")]
        System.Threading.Tasks.Task<GetProgramData2P3_V1Response> GetProgramData2P3_V1Async(GetProgramData2P3_V1Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetProgramDataLegacy", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetProgramDataLegacyResponse GetProgramDataLegacy(GetProgramDataLegacyRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetProgramDataLegacy", ReplyAction="*")]
        System.Threading.Tasks.Task<GetProgramDataLegacyResponse> GetProgramDataLegacyAsync(GetProgramDataLegacyRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetProgramDataFromLine", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetProgramDataFromLineResponse GetProgramDataFromLine(GetProgramDataFromLineRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetProgramDataFromLine", ReplyAction="*")]
        System.Threading.Tasks.Task<GetProgramDataFromLineResponse> GetProgramDataFromLineAsync(GetProgramDataFromLineRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetProgramDataByPartNumber", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetProgramDataByPartNumberResponse GetProgramDataByPartNumber(GetProgramDataByPartNumberRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetProgramDataByPartNumber", ReplyAction="*")]
        System.Threading.Tasks.Task<GetProgramDataByPartNumberResponse> GetProgramDataByPartNumberAsync(GetProgramDataByPartNumberRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetFilesList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetFilesListResponse GetFilesList(GetFilesListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetFilesList", ReplyAction="*")]
        System.Threading.Tasks.Task<GetFilesListResponse> GetFilesListAsync(GetFilesListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetFilesByOEMCode", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ProgramMetadata[] GetFilesByOEMCode(string Purpose, string SRA, string SRD, string OEMCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetFilesByOEMCode", ReplyAction="*")]
        System.Threading.Tasks.Task<ProgramMetadata[]> GetFilesByOEMCodeAsync(string Purpose, string SRA, string SRD, string OEMCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetOEMsList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetOEMsListResponse GetOEMsList(GetOEMsListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetOEMsList", ReplyAction="*")]
        System.Threading.Tasks.Task<GetOEMsListResponse> GetOEMsListAsync(GetOEMsListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetMPTsList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetMPTsListResponse GetMPTsList(GetMPTsListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetMPTsList", ReplyAction="*")]
        System.Threading.Tasks.Task<GetMPTsListResponse> GetMPTsListAsync(GetMPTsListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetPogramsMPTsList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetPogramsMPTsListResponse GetPogramsMPTsList(GetPogramsMPTsListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetPogramsMPTsList", ReplyAction="*")]
        System.Threading.Tasks.Task<GetPogramsMPTsListResponse> GetPogramsMPTsListAsync(GetPogramsMPTsListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetPartsList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetPartsListResponse GetPartsList(GetPartsListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetPartsList", ReplyAction="*")]
        System.Threading.Tasks.Task<GetPartsListResponse> GetPartsListAsync(GetPartsListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetVoltsList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetVoltsListResponse GetVoltsList(GetVoltsListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetVoltsList", ReplyAction="*")]
        System.Threading.Tasks.Task<GetVoltsListResponse> GetVoltsListAsync(GetVoltsListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetHPsList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetHPsListResponse GetHPsList(GetHPsListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetHPsList", ReplyAction="*")]
        System.Threading.Tasks.Task<GetHPsListResponse> GetHPsListAsync(GetHPsListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetAppsAndPgmsListByMPT", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetAppsAndPgmsListByMPTResponse GetAppsAndPgmsListByMPT(GetAppsAndPgmsListByMPTRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetAppsAndPgmsListByMPT", ReplyAction="*")]
        System.Threading.Tasks.Task<GetAppsAndPgmsListByMPTResponse> GetAppsAndPgmsListByMPTAsync(GetAppsAndPgmsListByMPTRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetAppsAndPgmsListByPartNumber", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetAppsAndPgmsListByPartNumberResponse GetAppsAndPgmsListByPartNumber(GetAppsAndPgmsListByPartNumberRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetAppsAndPgmsListByPartNumber", ReplyAction="*")]
        System.Threading.Tasks.Task<GetAppsAndPgmsListByPartNumberResponse> GetAppsAndPgmsListByPartNumberAsync(GetAppsAndPgmsListByPartNumberRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetAppsAndPgmsListByAppNamePgmName", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetAppsAndPgmsListByAppNamePgmNameResponse GetAppsAndPgmsListByAppNamePgmName(GetAppsAndPgmsListByAppNamePgmNameRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetAppsAndPgmsListByAppNamePgmName", ReplyAction="*")]
        System.Threading.Tasks.Task<GetAppsAndPgmsListByAppNamePgmNameResponse> GetAppsAndPgmsListByAppNamePgmNameAsync(GetAppsAndPgmsListByAppNamePgmNameRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetProgramSummaryByAppName", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetProgramSummaryByAppNameResponse GetProgramSummaryByAppName(GetProgramSummaryByAppNameRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetProgramSummaryByAppName", ReplyAction="*")]
        System.Threading.Tasks.Task<GetProgramSummaryByAppNameResponse> GetProgramSummaryByAppNameAsync(GetProgramSummaryByAppNameRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetProgramSummaryByPartNumber", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetProgramSummaryByPartNumberResponse GetProgramSummaryByPartNumber(GetProgramSummaryByPartNumberRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/GetProgramSummaryByPartNumber", ReplyAction="*")]
        System.Threading.Tasks.Task<GetProgramSummaryByPartNumberResponse> GetProgramSummaryByPartNumberAsync(GetProgramSummaryByPartNumberRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/DeleteProgram", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void DeleteProgram(string Purpose, string SRA, string SRD, string OEM, string AppName, string PgmName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://programmer.vendor.example/development/DeleteProgram", ReplyAction="*")]
        System.Threading.Tasks.Task DeleteProgramAsync(string Purpose, string SRA, string SRD, string OEM, string AppName, string PgmName);
    }
}

namespace DorsaTra.Shared.WebServicesProxy {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void GetAppsAndPgmsListByMPTCompletedEventHandler(object sender, GetAppsAndPgmsListByMPTCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void GetAppsAndPgmsListByPartNumberCompletedEventHandler(object sender, GetAppsAndPgmsListByPartNumberCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void GetMELVAVELProgrammerLinkRandomDurationCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void GetMELVAVELProgrammerLinkSetDurationCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void GetFilesByOEMCodeCompletedEventHandler(object sender, GetFilesByOEMCodeCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void GetFilesListCompletedEventHandler(object sender, GetFilesListCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void GetHPsListCompletedEventHandler(object sender, GetHPsListCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void GetMPTsListCompletedEventHandler(object sender, GetMPTsListCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void GetOEMsListCompletedEventHandler(object sender, GetOEMsListCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void GetPartsListCompletedEventHandler(object sender, GetPartsListCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void GetPogramsMPTsListCompletedEventHandler(object sender, GetPogramsMPTsListCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void GetProgramData2P3_V1CompletedEventHandler(object sender, GetProgramData2P3_V1CompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void GetProgramDataByPartNumberCompletedEventHandler(object sender, GetProgramDataByPartNumberCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void GetProgramDataByPartNumber_V3CompletedEventHandler(object sender, GetProgramDataByPartNumber_V3CompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void GetProgramDataCompletedEventHandler(object sender, GetProgramDataCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void GetProgramDataFromLineCompletedEventHandler(object sender, GetProgramDataFromLineCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void GetProgramDataLegacyCompletedEventHandler(object sender, GetProgramDataLegacyCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void GetProgramDataNewCompletedEventHandler(object sender, GetProgramDataNewCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void GetProgramData_V1CompletedEventHandler(object sender, GetProgramData_V1CompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void GetProgramData_V2CompletedEventHandler(object sender, GetProgramData_V2CompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void GetProgramData_V3CompletedEventHandler(object sender, GetProgramData_V3CompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void GetProgramSummaryByAppNameCompletedEventHandler(object sender, GetProgramSummaryByAppNameCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void GetProgramSummaryByPartNumberCompletedEventHandler(object sender, GetProgramSummaryByPartNumberCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void GetRawFileContentsCompletedEventHandler(object sender, GetRawFileContentsCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void GetValidationCodeRandomDurationCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void GetValidationCodeSetDurationCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void GetVoltsListCompletedEventHandler(object sender, GetVoltsListCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void IsCodeValidCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void LoadFileAndGetProgramDataCompletedEventHandler(object sender, LoadFileAndGetProgramDataCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void LoadFileAndGetProgramDataNewCompletedEventHandler(object sender, LoadFileAndGetProgramDataNewCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void LoadFileAndGetProgramData_V1CompletedEventHandler(object sender, LoadFileAndGetProgramData_V1CompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void LoadFileAndGetProgramData_V2CompletedEventHandler(object sender, LoadFileAndGetProgramData_V2CompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void LoadFileAndGetProgramData_V3CompletedEventHandler(object sender, LoadFileAndGetProgramData_V3CompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void LoadFileCompletedEventHandler(object sender, LoadFileCompletedEventArgs e);
}
