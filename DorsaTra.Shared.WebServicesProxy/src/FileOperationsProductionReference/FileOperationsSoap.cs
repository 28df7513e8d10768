namespace DorsaTra.Shared.WebServicesProxy.FileOperationsProductionReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://service.files.example/production/", ConfigurationName="FileOperationsProductionReference.FileOperationsSoap")]
    public interface FileOperationsSoap {

        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/LoadFile", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool LoadFile(string Purpose, string SRA, string SRD, string OEM, string AppName, string App);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/LoadFile", ReplyAction="*")]
        System.Threading.Tasks.Task<bool> LoadFileAsync(string Purpose, string SRA, string SRD, string OEM, string AppName, string App);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/LoadFileAndGetProgramData", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        LoadFileAndGetProgramDataResponse LoadFileAndGetProgramData(LoadFileAndGetProgramDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/LoadFileAndGetProgramData", ReplyAction="*")]
        System.Threading.Tasks.Task<LoadFileAndGetProgramDataResponse> LoadFileAndGetProgramDataAsync(LoadFileAndGetProgramDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/LoadFileAndGetProgramDataNew", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        LoadFileAndGetProgramDataNewResponse LoadFileAndGetProgramDataNew(LoadFileAndGetProgramDataNewRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/LoadFileAndGetProgramDataNew", ReplyAction="*")]
        System.Threading.Tasks.Task<LoadFileAndGetProgramDataNewResponse> LoadFileAndGetProgramDataNewAsync(LoadFileAndGetProgramDataNewRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/LoadFileAndGetProgramData_V1", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        LoadFileAndGetProgramData_V1Response LoadFileAndGetProgramData_V1(LoadFileAndGetProgramData_V1Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/LoadFileAndGetProgramData_V1", ReplyAction="*")]
        System.Threading.Tasks.Task<LoadFileAndGetProgramData_V1Response> LoadFileAndGetProgramData_V1Async(LoadFileAndGetProgramData_V1Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/LoadFileAndGetProgramData_V2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        LoadFileAndGetProgramData_V2Response LoadFileAndGetProgramData_V2(LoadFileAndGetProgramData_V2Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/LoadFileAndGetProgramData_V2", ReplyAction="*")]
        System.Threading.Tasks.Task<LoadFileAndGetProgramData_V2Response> LoadFileAndGetProgramData_V2Async(LoadFileAndGetProgramData_V2Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetProgramData", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetProgramDataResponse GetProgramData(GetProgramDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetProgramData", ReplyAction="*")]
        System.Threading.Tasks.Task<GetProgramDataResponse> GetProgramDataAsync(GetProgramDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetProgramDataNew", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetProgramDataNewResponse GetProgramDataNew(GetProgramDataNewRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetProgramDataNew", ReplyAction="*")]
        System.Threading.Tasks.Task<GetProgramDataNewResponse> GetProgramDataNewAsync(GetProgramDataNewRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetProgramData_V1", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetProgramData_V1Response GetProgramData_V1(GetProgramData_V1Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetProgramData_V1", ReplyAction="*")]
        System.Threading.Tasks.Task<GetProgramData_V1Response> GetProgramData_V1Async(GetProgramData_V1Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetProgramData_V2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetProgramData_V2Response GetProgramData_V2(GetProgramData_V2Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetProgramData_V2", ReplyAction="*")]
        System.Threading.Tasks.Task<GetProgramData_V2Response> GetProgramData_V2Async(GetProgramData_V2Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetProgramData2P3_V1", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetProgramData2P3_V1Response GetProgramData2P3_V1(GetProgramData2P3_V1Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetProgramData2P3_V1", ReplyAction="*")]
        System.Threading.Tasks.Task<GetProgramData2P3_V1Response> GetProgramData2P3_V1Async(GetProgramData2P3_V1Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetProgramDataLegacy", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetProgramDataLegacyResponse GetProgramDataLegacy(GetProgramDataLegacyRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetProgramDataLegacy", ReplyAction="*")]
        System.Threading.Tasks.Task<GetProgramDataLegacyResponse> GetProgramDataLegacyAsync(GetProgramDataLegacyRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetProgramDataFromLine", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetProgramDataFromLineResponse GetProgramDataFromLine(GetProgramDataFromLineRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetProgramDataFromLine", ReplyAction="*")]
        System.Threading.Tasks.Task<GetProgramDataFromLineResponse> GetProgramDataFromLineAsync(GetProgramDataFromLineRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetProgramDataByPartNumber", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetProgramDataByPartNumberResponse GetProgramDataByPartNumber(GetProgramDataByPartNumberRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetProgramDataByPartNumber", ReplyAction="*")]
        System.Threading.Tasks.Task<GetProgramDataByPartNumberResponse> GetProgramDataByPartNumberAsync(GetProgramDataByPartNumberRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetFilesList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetFilesListResponse GetFilesList(GetFilesListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetFilesList", ReplyAction="*")]
        System.Threading.Tasks.Task<GetFilesListResponse> GetFilesListAsync(GetFilesListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetFilesByOEMCode", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ProgramMetadata[] GetFilesByOEMCode(string Purpose, string SRA, string SRD, string OEMCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetFilesByOEMCode", ReplyAction="*")]
        System.Threading.Tasks.Task<ProgramMetadata[]> GetFilesByOEMCodeAsync(string Purpose, string SRA, string SRD, string OEMCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetOEMsList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetOEMsListResponse GetOEMsList(GetOEMsListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetOEMsList", ReplyAction="*")]
        System.Threading.Tasks.Task<GetOEMsListResponse> GetOEMsListAsync(GetOEMsListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetMPTsList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetMPTsListResponse GetMPTsList(GetMPTsListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetMPTsList", ReplyAction="*")]
        System.Threading.Tasks.Task<GetMPTsListResponse> GetMPTsListAsync(GetMPTsListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetPogramsMPTsList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetPogramsMPTsListResponse GetPogramsMPTsList(GetPogramsMPTsListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetPogramsMPTsList", ReplyAction="*")]
        System.Threading.Tasks.Task<GetPogramsMPTsListResponse> GetPogramsMPTsListAsync(GetPogramsMPTsListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetPartsList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetPartsListResponse GetPartsList(GetPartsListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetPartsList", ReplyAction="*")]
        System.Threading.Tasks.Task<GetPartsListResponse> GetPartsListAsync(GetPartsListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetVoltsList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetVoltsListResponse GetVoltsList(GetVoltsListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetVoltsList", ReplyAction="*")]
        System.Threading.Tasks.Task<GetVoltsListResponse> GetVoltsListAsync(GetVoltsListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetHPsList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetHPsListResponse GetHPsList(GetHPsListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetHPsList", ReplyAction="*")]
        System.Threading.Tasks.Task<GetHPsListResponse> GetHPsListAsync(GetHPsListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetAppsAndPgmsListByMPT", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetAppsAndPgmsListByMPTResponse GetAppsAndPgmsListByMPT(GetAppsAndPgmsListByMPTRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetAppsAndPgmsListByMPT", ReplyAction="*")]
        System.Threading.Tasks.Task<GetAppsAndPgmsListByMPTResponse> GetAppsAndPgmsListByMPTAsync(GetAppsAndPgmsListByMPTRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetAppsAndPgmsListByPartNumber", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetAppsAndPgmsListByPartNumberResponse GetAppsAndPgmsListByPartNumber(GetAppsAndPgmsListByPartNumberRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetAppsAndPgmsListByPartNumber", ReplyAction="*")]
        System.Threading.Tasks.Task<GetAppsAndPgmsListByPartNumberResponse> GetAppsAndPgmsListByPartNumberAsync(GetAppsAndPgmsListByPartNumberRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetAppsAndPgmsListByAppNamePgmName", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetAppsAndPgmsListByAppNamePgmNameResponse GetAppsAndPgmsListByAppNamePgmName(GetAppsAndPgmsListByAppNamePgmNameRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetAppsAndPgmsListByAppNamePgmName", ReplyAction="*")]
        System.Threading.Tasks.Task<GetAppsAndPgmsListByAppNamePgmNameResponse> GetAppsAndPgmsListByAppNamePgmNameAsync(GetAppsAndPgmsListByAppNamePgmNameRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetProgramSummaryByAppName", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetProgramSummaryByAppNameResponse GetProgramSummaryByAppName(GetProgramSummaryByAppNameRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetProgramSummaryByAppName", ReplyAction="*")]
        System.Threading.Tasks.Task<GetProgramSummaryByAppNameResponse> GetProgramSummaryByAppNameAsync(GetProgramSummaryByAppNameRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetProgramSummaryByPartNumber", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetProgramSummaryByPartNumberResponse GetProgramSummaryByPartNumber(GetProgramSummaryByPartNumberRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/GetProgramSummaryByPartNumber", ReplyAction="*")]
        System.Threading.Tasks.Task<GetProgramSummaryByPartNumberResponse> GetProgramSummaryByPartNumberAsync(GetProgramSummaryByPartNumberRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/DeleteProgram", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void DeleteProgram(string Purpose, string SRA, string SRD, string OEM, string AppName, string PgmName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://service.files.example/production/DeleteProgram", ReplyAction="*")]
        System.Threading.Tasks.Task DeleteProgramAsync(string Purpose, string SRA, string SRD, string OEM, string AppName, string PgmName);
    }
}
