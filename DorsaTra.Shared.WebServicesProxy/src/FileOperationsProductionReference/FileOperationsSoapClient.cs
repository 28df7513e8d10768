namespace DorsaTra.Shared.WebServicesProxy.FileOperationsProductionReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class FileOperationsSoapClient : System.ServiceModel.ClientBase<FileOperationsSoap>, FileOperationsSoap {

        public FileOperationsSoapClient() {
        }

        public FileOperationsSoapClient(string endpointConfigurationName) :
                base(endpointConfigurationName) {
        }

        public FileOperationsSoapClient(string endpointConfigurationName, string remoteAddress) :
                base(endpointConfigurationName, remoteAddress) {
        }

        public FileOperationsSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
                base(endpointConfigurationName, remoteAddress) {
        }

        public FileOperationsSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress) {
        }

        public bool LoadFile(string Purpose, string SRA, string SRD, string OEM, string AppName, string App) {
            return base.Channel.LoadFile(Purpose, SRA, SRD, OEM, AppName, App);
        }

        public System.Threading.Tasks.Task<bool> LoadFileAsync(string Purpose, string SRA, string SRD, string OEM, string AppName, string App) {
            return base.Channel.LoadFileAsync(Purpose, SRA, SRD, OEM, AppName, App);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        LoadFileAndGetProgramDataResponse FileOperationsSoap.LoadFileAndGetProgramData(LoadFileAndGetProgramDataRequest request) {
            return base.Channel.LoadFileAndGetProgramData(request);
        }

        public string LoadFileAndGetProgramData(string Purpose, string SRA, string SRD, string OEM, string AppName, string App, string Pgm, ref string Lbl, bool ChkCID) {
            LoadFileAndGetProgramDataRequest inValue = new LoadFileAndGetProgramDataRequest();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEM = OEM;
            inValue.AppName = AppName;
            inValue.App = App;
            inValue.Pgm = Pgm;
            inValue.Lbl = Lbl;
            inValue.ChkCID = ChkCID;
            LoadFileAndGetProgramDataResponse retVal = ((FileOperationsSoap)(this)).LoadFileAndGetProgramData(inValue);
            Lbl = retVal.Lbl;
            return retVal.LoadFileAndGetProgramDataResult;
        }

        public System.Threading.Tasks.Task<LoadFileAndGetProgramDataResponse> LoadFileAndGetProgramDataAsync(LoadFileAndGetProgramDataRequest request) {
            return base.Channel.LoadFileAndGetProgramDataAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        LoadFileAndGetProgramDataNewResponse FileOperationsSoap.LoadFileAndGetProgramDataNew(LoadFileAndGetProgramDataNewRequest request) {
            return base.Channel.LoadFileAndGetProgramDataNew(request);
        }

        public string LoadFileAndGetProgramDataNew(string Purpose, string SRA, string SRD, string OEM, string AppName, string App, string Pgm, ref string Lbl, bool ChkCID, bool bolGetNewByteStream) {
            LoadFileAndGetProgramDataNewRequest inValue = new LoadFileAndGetProgramDataNewRequest();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEM = OEM;
            inValue.AppName = AppName;
            inValue.App = App;
            inValue.Pgm = Pgm;
            inValue.Lbl = Lbl;
            inValue.ChkCID = ChkCID;
            inValue.bolGetNewByteStream = bolGetNewByteStream;
            LoadFileAndGetProgramDataNewResponse retVal = ((FileOperationsSoap)(this)).LoadFileAndGetProgramDataNew(inValue);
            Lbl = retVal.Lbl;
            return retVal.LoadFileAndGetProgramDataNewResult;
        }

        public System.Threading.Tasks.Task<LoadFileAndGetProgramDataNewResponse> LoadFileAndGetProgramDataNewAsync(LoadFileAndGetProgramDataNewRequest request) {
            return base.Channel.LoadFileAndGetProgramDataNewAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        LoadFileAndGetProgramData_V1Response FileOperationsSoap.LoadFileAndGetProgramData_V1(LoadFileAndGetProgramData_V1Request request) {
            return base.Channel.LoadFileAndGetProgramData_V1(request);
        }

        public string LoadFileAndGetProgramData_V1(string Purpose, string SRA, string SRD, string OEM, string AppName, string App, string Pgm, ref string Lbl, bool ChkCID, bool bolGetNewByteStream) {
            LoadFileAndGetProgramData_V1Request inValue = new LoadFileAndGetProgramData_V1Request();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEM = OEM;
            inValue.AppName = AppName;
            inValue.App = App;
            inValue.Pgm = Pgm;
            inValue.Lbl = Lbl;
            inValue.ChkCID = ChkCID;
            inValue.bolGetNewByteStream = bolGetNewByteStream;
            LoadFileAndGetProgramData_V1Response retVal = ((FileOperationsSoap)(this)).LoadFileAndGetProgramData_V1(inValue);
            Lbl = retVal.Lbl;
            return retVal.LoadFileAndGetProgramData_V1Result;
        }

        public System.Threading.Tasks.Task<LoadFileAndGetProgramData_V1Response> LoadFileAndGetProgramData_V1Async(LoadFileAndGetProgramData_V1Request request) {
            return base.Channel.LoadFileAndGetProgramData_V1Async(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        LoadFileAndGetProgramData_V2Response FileOperationsSoap.LoadFileAndGetProgramData_V2(LoadFileAndGetProgramData_V2Request request) {
            return base.Channel.LoadFileAndGetProgramData_V2(request);
        }

        public string LoadFileAndGetProgramData_V2(string Purpose, string SRA, string SRD, string OEM, string AppName, string App, string Pgm, ref string Lbl, bool ChkCID, bool bolGetNewByteStream) {
            LoadFileAndGetProgramData_V2Request inValue = new LoadFileAndGetProgramData_V2Request();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEM = OEM;
            inValue.AppName = AppName;
            inValue.App = App;
            inValue.Pgm = Pgm;
            inValue.Lbl = Lbl;
            inValue.ChkCID = ChkCID;
            inValue.bolGetNewByteStream = bolGetNewByteStream;
            LoadFileAndGetProgramData_V2Response retVal = ((FileOperationsSoap)(this)).LoadFileAndGetProgramData_V2(inValue);
            Lbl = retVal.Lbl;
            return retVal.LoadFileAndGetProgramData_V2Result;
        }

        public System.Threading.Tasks.Task<LoadFileAndGetProgramData_V2Response> LoadFileAndGetProgramData_V2Async(LoadFileAndGetProgramData_V2Request request) {
            return base.Channel.LoadFileAndGetProgramData_V2Async(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetProgramDataResponse FileOperationsSoap.GetProgramData(GetProgramDataRequest request) {
            return base.Channel.GetProgramData(request);
        }

        public string GetProgramData(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, ref string Lbl, bool ChkCID) {
            GetProgramDataRequest inValue = new GetProgramDataRequest();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEM = OEM;
            inValue.App = App;
            inValue.Pgm = Pgm;
            inValue.Lbl = Lbl;
            inValue.ChkCID = ChkCID;
            GetProgramDataResponse retVal = ((FileOperationsSoap)(this)).GetProgramData(inValue);
            Lbl = retVal.Lbl;
            return retVal.GetProgramDataResult;
        }

        public System.Threading.Tasks.Task<GetProgramDataResponse> GetProgramDataAsync(GetProgramDataRequest request) {
            return base.Channel.GetProgramDataAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetProgramDataNewResponse FileOperationsSoap.GetProgramDataNew(GetProgramDataNewRequest request) {
            return base.Channel.GetProgramDataNew(request);
        }

        public string GetProgramDataNew(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, ref string Lbl, bool ChkCID, bool bolGetNewByteStream) {
            GetProgramDataNewRequest inValue = new GetProgramDataNewRequest();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEM = OEM;
            inValue.App = App;
            inValue.Pgm = Pgm;
            inValue.Lbl = Lbl;
            inValue.ChkCID = ChkCID;
            inValue.bolGetNewByteStream = bolGetNewByteStream;
            GetProgramDataNewResponse retVal = ((FileOperationsSoap)(this)).GetProgramDataNew(inValue);
            Lbl = retVal.Lbl;
            return retVal.GetProgramDataNewResult;
        }

        public System.Threading.Tasks.Task<GetProgramDataNewResponse> GetProgramDataNewAsync(GetProgramDataNewRequest request) {
            return base.Channel.GetProgramDataNewAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetProgramData_V1Response FileOperationsSoap.GetProgramData_V1(GetProgramData_V1Request request) {
            return base.Channel.GetProgramData_V1(request);
        }

        public string GetProgramData_V1(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, ref string Lbl, bool ChkCID, bool bolGetNewByteStream) {
            GetProgramData_V1Request inValue = new GetProgramData_V1Request();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEM = OEM;
            inValue.App = App;
            inValue.Pgm = Pgm;
            inValue.Lbl = Lbl;
            inValue.ChkCID = ChkCID;
            inValue.bolGetNewByteStream = bolGetNewByteStream;
            GetProgramData_V1Response retVal = ((FileOperationsSoap)(this)).GetProgramData_V1(inValue);
            Lbl = retVal.Lbl;
            return retVal.GetProgramData_V1Result;
        }

        public System.Threading.Tasks.Task<GetProgramData_V1Response> GetProgramData_V1Async(GetProgramData_V1Request request) {
            return base.Channel.GetProgramData_V1Async(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetProgramData_V2Response FileOperationsSoap.GetProgramData_V2(GetProgramData_V2Request request) {
            return base.Channel.GetProgramData_V2(request);
        }

        public string GetProgramData_V2(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, ref string Lbl, bool ChkCID, bool bolGetNewByteStream) {
            GetProgramData_V2Request inValue = new GetProgramData_V2Request();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEM = OEM;
            inValue.App = App;
            inValue.Pgm = Pgm;
            inValue.Lbl = Lbl;
            inValue.ChkCID = ChkCID;
            inValue.bolGetNewByteStream = bolGetNewByteStream;
            GetProgramData_V2Response retVal = ((FileOperationsSoap)(this)).GetProgramData_V2(inValue);
            Lbl = retVal.Lbl;
            return retVal.GetProgramData_V2Result;
        }

        public System.Threading.Tasks.Task<GetProgramData_V2Response> GetProgramData_V2Async(GetProgramData_V2Request request) {
            return base.Channel.GetProgramData_V2Async(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetProgramData2P3_V1Response FileOperationsSoap.GetProgramData2P3_V1(GetProgramData2P3_V1Request request) {
            return base.Channel.GetProgramData2P3_V1(request);
        }

        public string GetProgramData2P3_V1(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, ref string[] Lbl) {
            GetProgramData2P3_V1Request inValue = new GetProgramData2P3_V1Request();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEM = OEM;
            inValue.App = App;
            inValue.Pgm = Pgm;
            inValue.Lbl = Lbl;
            GetProgramData2P3_V1Response retVal = ((FileOperationsSoap)(this)).GetProgramData2P3_V1(inValue);
            Lbl = retVal.Lbl;
            return retVal.GetProgramData2P3_V1Result;
        }

        public System.Threading.Tasks.Task<GetProgramData2P3_V1Response> GetProgramData2P3_V1Async(GetProgramData2P3_V1Request request) {
            return base.Channel.GetProgramData2P3_V1Async(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetProgramDataLegacyResponse FileOperationsSoap.GetProgramDataLegacy(GetProgramDataLegacyRequest request) {
            return base.Channel.GetProgramDataLegacy(request);
        }

        public string GetProgramDataLegacy(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, ref string[] Lbl, bool ChkCID) {
            GetProgramDataLegacyRequest inValue = new GetProgramDataLegacyRequest();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEM = OEM;
            inValue.App = App;
            inValue.Pgm = Pgm;
            inValue.Lbl = Lbl;
            inValue.ChkCID = ChkCID;
            GetProgramDataLegacyResponse retVal = ((FileOperationsSoap)(this)).GetProgramDataLegacy(inValue);
            Lbl = retVal.Lbl;
            return retVal.GetProgramDataLegacyResult;
        }

        public System.Threading.Tasks.Task<GetProgramDataLegacyResponse> GetProgramDataLegacyAsync(GetProgramDataLegacyRequest request) {
            return base.Channel.GetProgramDataLegacyAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetProgramDataFromLineResponse FileOperationsSoap.GetProgramDataFromLine(GetProgramDataFromLineRequest request) {
            return base.Channel.GetProgramDataFromLine(request);
        }

        public string GetProgramDataFromLine(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, ref string[] Lbl) {
            GetProgramDataFromLineRequest inValue = new GetProgramDataFromLineRequest();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEM = OEM;
            inValue.App = App;
            inValue.Pgm = Pgm;
            inValue.Lbl = Lbl;
            GetProgramDataFromLineResponse retVal = ((FileOperationsSoap)(this)).GetProgramDataFromLine(inValue);
            Lbl = retVal.Lbl;
            return retVal.GetProgramDataFromLineResult;
        }

        public System.Threading.Tasks.Task<GetProgramDataFromLineResponse> GetProgramDataFromLineAsync(GetProgramDataFromLineRequest request) {
            return base.Channel.GetProgramDataFromLineAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetProgramDataByPartNumberResponse FileOperationsSoap.GetProgramDataByPartNumber(GetProgramDataByPartNumberRequest request) {
            return base.Channel.GetProgramDataByPartNumber(request);
        }

        public string GetProgramDataByPartNumber(string Purpose, string SRA, string SRD, string OEM, string OEMPartNumber, ref string[] Lbl, bool ChkCID) {
            GetProgramDataByPartNumberRequest inValue = new GetProgramDataByPartNumberRequest();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEM = OEM;
            inValue.OEMPartNumber = OEMPartNumber;
            inValue.Lbl = Lbl;
            inValue.ChkCID = ChkCID;
            GetProgramDataByPartNumberResponse retVal = ((FileOperationsSoap)(this)).GetProgramDataByPartNumber(inValue);
            Lbl = retVal.Lbl;
            return retVal.GetProgramDataByPartNumberResult;
        }

        public System.Threading.Tasks.Task<GetProgramDataByPartNumberResponse> GetProgramDataByPartNumberAsync(GetProgramDataByPartNumberRequest request) {
            return base.Channel.GetProgramDataByPartNumberAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetFilesListResponse FileOperationsSoap.GetFilesList(GetFilesListRequest request) {
            return base.Channel.GetFilesList(request);
        }

        public bool GetFilesList(string Purpose, string SRA, string SRD, string OEM, ref string FileList) {
            GetFilesListRequest inValue = new GetFilesListRequest();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEM = OEM;
            inValue.FileList = FileList;
            GetFilesListResponse retVal = ((FileOperationsSoap)(this)).GetFilesList(inValue);
            FileList = retVal.FileList;
            return retVal.GetFilesListResult;
        }

        public System.Threading.Tasks.Task<GetFilesListResponse> GetFilesListAsync(GetFilesListRequest request) {
            return base.Channel.GetFilesListAsync(request);
        }

        public ProgramMetadata[] GetFilesByOEMCode(string Purpose, string SRA, string SRD, string OEMCode) {
            return base.Channel.GetFilesByOEMCode(Purpose, SRA, SRD, OEMCode);
        }

        public System.Threading.Tasks.Task<ProgramMetadata[]> GetFilesByOEMCodeAsync(string Purpose, string SRA, string SRD, string OEMCode) {
            return base.Channel.GetFilesByOEMCodeAsync(Purpose, SRA, SRD, OEMCode);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetOEMsListResponse FileOperationsSoap.GetOEMsList(GetOEMsListRequest request) {
            return base.Channel.GetOEMsList(request);
        }

        public void GetOEMsList(string Purpose, string SRA, string SRD, ref System.Data.DataSet List) {
            GetOEMsListRequest inValue = new GetOEMsListRequest();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.List = List;
            GetOEMsListResponse retVal = ((FileOperationsSoap)(this)).GetOEMsList(inValue);
            List = retVal.List;
        }

        public System.Threading.Tasks.Task<GetOEMsListResponse> GetOEMsListAsync(GetOEMsListRequest request) {
            return base.Channel.GetOEMsListAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetMPTsListResponse FileOperationsSoap.GetMPTsList(GetMPTsListRequest request) {
            return base.Channel.GetMPTsList(request);
        }

        public void GetMPTsList(string Purpose, string SRA, string SRD, ref System.Data.DataSet List) {
            GetMPTsListRequest inValue = new GetMPTsListRequest();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.List = List;
            GetMPTsListResponse retVal = ((FileOperationsSoap)(this)).GetMPTsList(inValue);
            List = retVal.List;
        }

        public System.Threading.Tasks.Task<GetMPTsListResponse> GetMPTsListAsync(GetMPTsListRequest request) {
            return base.Channel.GetMPTsListAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetPogramsMPTsListResponse FileOperationsSoap.GetPogramsMPTsList(GetPogramsMPTsListRequest request) {
            return base.Channel.GetPogramsMPTsList(request);
        }

        public void GetPogramsMPTsList(string Purpose, string SRA, string SRD, int OEMID, ref System.Data.DataSet List) {
            GetPogramsMPTsListRequest inValue = new GetPogramsMPTsListRequest();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEMID = OEMID;
            inValue.List = List;
            GetPogramsMPTsListResponse retVal = ((FileOperationsSoap)(this)).GetPogramsMPTsList(inValue);
            List = retVal.List;
        }

        public System.Threading.Tasks.Task<GetPogramsMPTsListResponse> GetPogramsMPTsListAsync(GetPogramsMPTsListRequest request) {
            return base.Channel.GetPogramsMPTsListAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetPartsListResponse FileOperationsSoap.GetPartsList(GetPartsListRequest request) {
            return base.Channel.GetPartsList(request);
        }

        public void GetPartsList(string Purpose, string SRA, string SRD, int OEMID, ref System.Data.DataSet List) {
            GetPartsListRequest inValue = new GetPartsListRequest();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEMID = OEMID;
            inValue.List = List;
            GetPartsListResponse retVal = ((FileOperationsSoap)(this)).GetPartsList(inValue);
            List = retVal.List;
        }

        public System.Threading.Tasks.Task<GetPartsListResponse> GetPartsListAsync(GetPartsListRequest request) {
            return base.Channel.GetPartsListAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetVoltsListResponse FileOperationsSoap.GetVoltsList(GetVoltsListRequest request) {
            return base.Channel.GetVoltsList(request);
        }

        public void GetVoltsList(string Purpose, string SRA, string SRD, int OEMID, int MPTID, ref System.Data.DataSet List) {
            GetVoltsListRequest inValue = new GetVoltsListRequest();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEMID = OEMID;
            inValue.MPTID = MPTID;
            inValue.List = List;
            GetVoltsListResponse retVal = ((FileOperationsSoap)(this)).GetVoltsList(inValue);
            List = retVal.List;
        }

        public System.Threading.Tasks.Task<GetVoltsListResponse> GetVoltsListAsync(GetVoltsListRequest request) {
            return base.Channel.GetVoltsListAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetHPsListResponse FileOperationsSoap.GetHPsList(GetHPsListRequest request) {
            return base.Channel.GetHPsList(request);
        }

        public void GetHPsList(string Purpose, string SRA, string SRD, int OEMID, int MPTID, ref System.Data.DataSet List) {
            GetHPsListRequest inValue = new GetHPsListRequest();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEMID = OEMID;
            inValue.MPTID = MPTID;
            inValue.List = List;
            GetHPsListResponse retVal = ((FileOperationsSoap)(this)).GetHPsList(inValue);
            List = retVal.List;
        }

        public System.Threading.Tasks.Task<GetHPsListResponse> GetHPsListAsync(GetHPsListRequest request) {
            return base.Channel.GetHPsListAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAppsAndPgmsListByMPTResponse FileOperationsSoap.GetAppsAndPgmsListByMPT(GetAppsAndPgmsListByMPTRequest request) {
            return base.Channel.GetAppsAndPgmsListByMPT(request);
        }

        public void GetAppsAndPgmsListByMPT(string Purpose, string SRA, string SRD, int OEMID, int MPTID, ref System.Data.DataSet List) {
            GetAppsAndPgmsListByMPTRequest inValue = new GetAppsAndPgmsListByMPTRequest();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEMID = OEMID;
            inValue.MPTID = MPTID;
            inValue.List = List;
            GetAppsAndPgmsListByMPTResponse retVal = ((FileOperationsSoap)(this)).GetAppsAndPgmsListByMPT(inValue);
            List = retVal.List;
        }

        public System.Threading.Tasks.Task<GetAppsAndPgmsListByMPTResponse> GetAppsAndPgmsListByMPTAsync(GetAppsAndPgmsListByMPTRequest request) {
            return base.Channel.GetAppsAndPgmsListByMPTAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAppsAndPgmsListByPartNumberResponse FileOperationsSoap.GetAppsAndPgmsListByPartNumber(GetAppsAndPgmsListByPartNumberRequest request) {
            return base.Channel.GetAppsAndPgmsListByPartNumber(request);
        }

        public void GetAppsAndPgmsListByPartNumber(string Purpose, string SRA, string SRD, int OEMID, string PrtNbr, ref System.Data.DataSet List) {
            GetAppsAndPgmsListByPartNumberRequest inValue = new GetAppsAndPgmsListByPartNumberRequest();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEMID = OEMID;
            inValue.PrtNbr = PrtNbr;
            inValue.List = List;
            GetAppsAndPgmsListByPartNumberResponse retVal = ((FileOperationsSoap)(this)).GetAppsAndPgmsListByPartNumber(inValue);
            List = retVal.List;
        }

        public System.Threading.Tasks.Task<GetAppsAndPgmsListByPartNumberResponse> GetAppsAndPgmsListByPartNumberAsync(GetAppsAndPgmsListByPartNumberRequest request) {
            return base.Channel.GetAppsAndPgmsListByPartNumberAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAppsAndPgmsListByAppNamePgmNameResponse FileOperationsSoap.GetAppsAndPgmsListByAppNamePgmName(GetAppsAndPgmsListByAppNamePgmNameRequest request) {
            return base.Channel.GetAppsAndPgmsListByAppNamePgmName(request);
        }

        public void GetAppsAndPgmsListByAppNamePgmName(string Purpose, string SRA, string SRD, int OEMID, string AppName, string PgmName, ref System.Data.DataSet List) {
            GetAppsAndPgmsListByAppNamePgmNameRequest inValue = new GetAppsAndPgmsListByAppNamePgmNameRequest();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEMID = OEMID;
            inValue.AppName = AppName;
            inValue.PgmName = PgmName;
            inValue.List = List;
            GetAppsAndPgmsListByAppNamePgmNameResponse retVal = ((FileOperationsSoap)(this)).GetAppsAndPgmsListByAppNamePgmName(inValue);
            List = retVal.List;
        }

        public System.Threading.Tasks.Task<GetAppsAndPgmsListByAppNamePgmNameResponse> GetAppsAndPgmsListByAppNamePgmNameAsync(GetAppsAndPgmsListByAppNamePgmNameRequest request) {
            return base.Channel.GetAppsAndPgmsListByAppNamePgmNameAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetProgramSummaryByAppNameResponse FileOperationsSoap.GetProgramSummaryByAppName(GetProgramSummaryByAppNameRequest request) {
            return base.Channel.GetProgramSummaryByAppName(request);
        }

        public void GetProgramSummaryByAppName(string Purpose, string SRA, string SRD, string OEM, string AppName, string PgmName, ref string MotorVolts, ref string MotorHP, ref string MotorProductType, ref string OEMPartNumber, ref string PgmNotes) {
            GetProgramSummaryByAppNameRequest inValue = new GetProgramSummaryByAppNameRequest();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEM = OEM;
            inValue.AppName = AppName;
            inValue.PgmName = PgmName;
            inValue.MotorVolts = MotorVolts;
            inValue.MotorHP = MotorHP;
            inValue.MotorProductType = MotorProductType;
            inValue.OEMPartNumber = OEMPartNumber;
            inValue.PgmNotes = PgmNotes;
            GetProgramSummaryByAppNameResponse retVal = ((FileOperationsSoap)(this)).GetProgramSummaryByAppName(inValue);
            MotorVolts = retVal.MotorVolts;
            MotorHP = retVal.MotorHP;
            MotorProductType = retVal.MotorProductType;
            OEMPartNumber = retVal.OEMPartNumber;
            PgmNotes = retVal.PgmNotes;
        }

        public System.Threading.Tasks.Task<GetProgramSummaryByAppNameResponse> GetProgramSummaryByAppNameAsync(GetProgramSummaryByAppNameRequest request) {
            return base.Channel.GetProgramSummaryByAppNameAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetProgramSummaryByPartNumberResponse FileOperationsSoap.GetProgramSummaryByPartNumber(GetProgramSummaryByPartNumberRequest request) {
            return base.Channel.GetProgramSummaryByPartNumber(request);
        }

        public void GetProgramSummaryByPartNumber(string Purpose, string SRA, string SRD, string OEM, string PrtNbr, ref string MotorVolts, ref string MotorHP, ref string MotorProductType, ref string PgmNotes) {
            GetProgramSummaryByPartNumberRequest inValue = new GetProgramSummaryByPartNumberRequest();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEM = OEM;
            inValue.PrtNbr = PrtNbr;
            inValue.MotorVolts = MotorVolts;
            inValue.MotorHP = MotorHP;
            inValue.MotorProductType = MotorProductType;
            inValue.PgmNotes = PgmNotes;
            GetProgramSummaryByPartNumberResponse retVal = ((FileOperationsSoap)(this)).GetProgramSummaryByPartNumber(inValue);
            MotorVolts = retVal.MotorVolts;
            MotorHP = retVal.MotorHP;
            MotorProductType = retVal.MotorProductType;
            PgmNotes = retVal.PgmNotes;
        }

        public System.Threading.Tasks.Task<GetProgramSummaryByPartNumberResponse> GetProgramSummaryByPartNumberAsync(GetProgramSummaryByPartNumberRequest request) {
            return base.Channel.GetProgramSummaryByPartNumberAsync(request);
        }

        public void DeleteProgram(string Purpose, string SRA, string SRD, string OEM, string AppName, string PgmName) {
            base.Channel.DeleteProgram(Purpose, SRA, SRD, OEM, AppName, PgmName);
        }

        public System.Threading.Tasks.Task DeleteProgramAsync(string Purpose, string SRA, string SRD, string OEM, string AppName, string PgmName) {
            return base.Channel.DeleteProgramAsync(Purpose, SRA, SRD, OEM, AppName, PgmName);
        }
    }
}
