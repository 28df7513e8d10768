namespace DorsaTra.Shared.WebServicesProxy.FileOperationsDevReference {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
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
        FileOperationsDevReference.LoadFileAndGetProgramDataResponse FileOperationsDevReference.FileOperationsSoap.LoadFileAndGetProgramData(FileOperationsDevReference.LoadFileAndGetProgramDataRequest request) {
            return base.Channel.LoadFileAndGetProgramData(request);
        }
        
        public string LoadFileAndGetProgramData(string Purpose, string SRA, string SRD, string OEM, string AppName, string App, string Pgm, ref string Lbl, bool ChkCID) {
            FileOperationsDevReference.LoadFileAndGetProgramDataRequest inValue = new FileOperationsDevReference.LoadFileAndGetProgramDataRequest();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEM = OEM;
            inValue.AppName = AppName;
            inValue.App = App;
            inValue.Pgm = Pgm;
            inValue.Lbl = Lbl;
            inValue.ChkCID = ChkCID;
            FileOperationsDevReference.LoadFileAndGetProgramDataResponse retVal = ((FileOperationsSoap)(this)).LoadFileAndGetProgramData(inValue);
            Lbl = retVal.Lbl;
            return retVal.LoadFileAndGetProgramDataResult;
        }
        
        public System.Threading.Tasks.Task<FileOperationsDevReference.LoadFileAndGetProgramDataResponse> LoadFileAndGetProgramDataAsync(FileOperationsDevReference.LoadFileAndGetProgramDataRequest request) {
            return base.Channel.LoadFileAndGetProgramDataAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FileOperationsDevReference.LoadFileAndGetProgramDataNewResponse FileOperationsDevReference.FileOperationsSoap.LoadFileAndGetProgramDataNew(FileOperationsDevReference.LoadFileAndGetProgramDataNewRequest request) {
            return base.Channel.LoadFileAndGetProgramDataNew(request);
        }
        
        public string LoadFileAndGetProgramDataNew(string Purpose, string SRA, string SRD, string OEM, string AppName, string App, string Pgm, ref string Lbl, bool ChkCID, bool bolGetNewByteStream) {
            FileOperationsDevReference.LoadFileAndGetProgramDataNewRequest inValue = new FileOperationsDevReference.LoadFileAndGetProgramDataNewRequest();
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
            FileOperationsDevReference.LoadFileAndGetProgramDataNewResponse retVal = ((FileOperationsSoap)(this)).LoadFileAndGetProgramDataNew(inValue);
            Lbl = retVal.Lbl;
            return retVal.LoadFileAndGetProgramDataNewResult;
        }
        
        public System.Threading.Tasks.Task<FileOperationsDevReference.LoadFileAndGetProgramDataNewResponse> LoadFileAndGetProgramDataNewAsync(FileOperationsDevReference.LoadFileAndGetProgramDataNewRequest request) {
            return base.Channel.LoadFileAndGetProgramDataNewAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FileOperationsDevReference.LoadFileAndGetProgramData_V1Response FileOperationsDevReference.FileOperationsSoap.LoadFileAndGetProgramData_V1(FileOperationsDevReference.LoadFileAndGetProgramData_V1Request request) {
            return base.Channel.LoadFileAndGetProgramData_V1(request);
        }
        
        public string LoadFileAndGetProgramData_V1(string Purpose, string SRA, string SRD, string OEM, string AppName, string App, string Pgm, ref string Lbl, bool ChkCID, bool bolGetNewByteStream) {
            FileOperationsDevReference.LoadFileAndGetProgramData_V1Request inValue = new FileOperationsDevReference.LoadFileAndGetProgramData_V1Request();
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
            FileOperationsDevReference.LoadFileAndGetProgramData_V1Response retVal = ((FileOperationsSoap)(this)).LoadFileAndGetProgramData_V1(inValue);
            Lbl = retVal.Lbl;
            return retVal.LoadFileAndGetProgramData_V1Result;
        }
        
        public System.Threading.Tasks.Task<FileOperationsDevReference.LoadFileAndGetProgramData_V1Response> LoadFileAndGetProgramData_V1Async(FileOperationsDevReference.LoadFileAndGetProgramData_V1Request request) {
            return base.Channel.LoadFileAndGetProgramData_V1Async(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FileOperationsDevReference.LoadFileAndGetProgramData_V2Response FileOperationsDevReference.FileOperationsSoap.LoadFileAndGetProgramData_V2(FileOperationsDevReference.LoadFileAndGetProgramData_V2Request request) {
            return base.Channel.LoadFileAndGetProgramData_V2(request);
        }
        
        public string LoadFileAndGetProgramData_V2(string Purpose, string SRA, string SRD, string OEM, string AppName, string App, string Pgm, ref string Lbl, bool ChkCID, bool bolGetNewByteStream) {
            FileOperationsDevReference.LoadFileAndGetProgramData_V2Request inValue = new FileOperationsDevReference.LoadFileAndGetProgramData_V2Request();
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
            FileOperationsDevReference.LoadFileAndGetProgramData_V2Response retVal = ((FileOperationsSoap)(this)).LoadFileAndGetProgramData_V2(inValue);
            Lbl = retVal.Lbl;
            return retVal.LoadFileAndGetProgramData_V2Result;
        }
        
        public System.Threading.Tasks.Task<FileOperationsDevReference.LoadFileAndGetProgramData_V2Response> LoadFileAndGetProgramData_V2Async(FileOperationsDevReference.LoadFileAndGetProgramData_V2Request request) {
            return base.Channel.LoadFileAndGetProgramData_V2Async(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FileOperationsDevReference.GetProgramDataResponse FileOperationsDevReference.FileOperationsSoap.GetProgramData(FileOperationsDevReference.GetProgramDataRequest request) {
            return base.Channel.GetProgramData(request);
        }
        
        public string GetProgramData(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, ref string Lbl, bool ChkCID) {
            FileOperationsDevReference.GetProgramDataRequest inValue = new FileOperationsDevReference.GetProgramDataRequest();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEM = OEM;
            inValue.App = App;
            inValue.Pgm = Pgm;
            inValue.Lbl = Lbl;
            inValue.ChkCID = ChkCID;
            FileOperationsDevReference.GetProgramDataResponse retVal = ((FileOperationsSoap)(this)).GetProgramData(inValue);
            Lbl = retVal.Lbl;
            return retVal.GetProgramDataResult;
        }
        
        public System.Threading.Tasks.Task<FileOperationsDevReference.GetProgramDataResponse> GetProgramDataAsync(FileOperationsDevReference.GetProgramDataRequest request) {
            return base.Channel.GetProgramDataAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FileOperationsDevReference.GetProgramDataNewResponse FileOperationsDevReference.FileOperationsSoap.GetProgramDataNew(FileOperationsDevReference.GetProgramDataNewRequest request) {
            return base.Channel.GetProgramDataNew(request);
        }
        
        public string GetProgramDataNew(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, ref string Lbl, bool ChkCID, bool bolGetNewByteStream) {
            FileOperationsDevReference.GetProgramDataNewRequest inValue = new FileOperationsDevReference.GetProgramDataNewRequest();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEM = OEM;
            inValue.App = App;
            inValue.Pgm = Pgm;
            inValue.Lbl = Lbl;
            inValue.ChkCID = ChkCID;
            inValue.bolGetNewByteStream = bolGetNewByteStream;
            FileOperationsDevReference.GetProgramDataNewResponse retVal = ((FileOperationsSoap)(this)).GetProgramDataNew(inValue);
            Lbl = retVal.Lbl;
            return retVal.GetProgramDataNewResult;
        }
        
        public System.Threading.Tasks.Task<FileOperationsDevReference.GetProgramDataNewResponse> GetProgramDataNewAsync(FileOperationsDevReference.GetProgramDataNewRequest request) {
            return base.Channel.GetProgramDataNewAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FileOperationsDevReference.GetProgramData_V1Response FileOperationsDevReference.FileOperationsSoap.GetProgramData_V1(FileOperationsDevReference.GetProgramData_V1Request request) {
            return base.Channel.GetProgramData_V1(request);
        }
        
        public string GetProgramData_V1(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, ref string Lbl, bool ChkCID, bool bolGetNewByteStream) {
            FileOperationsDevReference.GetProgramData_V1Request inValue = new FileOperationsDevReference.GetProgramData_V1Request();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEM = OEM;
            inValue.App = App;
            inValue.Pgm = Pgm;
            inValue.Lbl = Lbl;
            inValue.ChkCID = ChkCID;
            inValue.bolGetNewByteStream = bolGetNewByteStream;
            FileOperationsDevReference.GetProgramData_V1Response retVal = ((FileOperationsSoap)(this)).GetProgramData_V1(inValue);
            Lbl = retVal.Lbl;
            return retVal.GetProgramData_V1Result;
        }
        
        public System.Threading.Tasks.Task<FileOperationsDevReference.GetProgramData_V1Response> GetProgramData_V1Async(FileOperationsDevReference.GetProgramData_V1Request request) {
            return base.Channel.GetProgramData_V1Async(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FileOperationsDevReference.GetProgramData_V2Response FileOperationsDevReference.FileOperationsSoap.GetProgramData_V2(FileOperationsDevReference.GetProgramData_V2Request request) {
            return base.Channel.GetProgramData_V2(request);
        }
        
        public string GetProgramData_V2(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, ref string Lbl, bool ChkCID, bool bolGetNewByteStream) {
            FileOperationsDevReference.GetProgramData_V2Request inValue = new FileOperationsDevReference.GetProgramData_V2Request();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEM = OEM;
            inValue.App = App;
            inValue.Pgm = Pgm;
            inValue.Lbl = Lbl;
            inValue.ChkCID = ChkCID;
            inValue.bolGetNewByteStream = bolGetNewByteStream;
            FileOperationsDevReference.GetProgramData_V2Response retVal = ((FileOperationsSoap)(this)).GetProgramData_V2(inValue);
            Lbl = retVal.Lbl;
            return retVal.GetProgramData_V2Result;
        }
        
        public System.Threading.Tasks.Task<FileOperationsDevReference.GetProgramData_V2Response> GetProgramData_V2Async(FileOperationsDevReference.GetProgramData_V2Request request) {
            return base.Channel.GetProgramData_V2Async(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FileOperationsDevReference.GetProgramData2P3_V1Response FileOperationsDevReference.FileOperationsSoap.GetProgramData2P3_V1(FileOperationsDevReference.GetProgramData2P3_V1Request request) {
            return base.Channel.GetProgramData2P3_V1(request);
        }
        
        public string GetProgramData2P3_V1(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, ref string[] Lbl) {
            FileOperationsDevReference.GetProgramData2P3_V1Request inValue = new FileOperationsDevReference.GetProgramData2P3_V1Request();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEM = OEM;
            inValue.App = App;
            inValue.Pgm = Pgm;
            inValue.Lbl = Lbl;
            FileOperationsDevReference.GetProgramData2P3_V1Response retVal = ((FileOperationsSoap)(this)).GetProgramData2P3_V1(inValue);
            Lbl = retVal.Lbl;
            return retVal.GetProgramData2P3_V1Result;
        }
        
        public System.Threading.Tasks.Task<FileOperationsDevReference.GetProgramData2P3_V1Response> GetProgramData2P3_V1Async(FileOperationsDevReference.GetProgramData2P3_V1Request request) {
            return base.Channel.GetProgramData2P3_V1Async(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FileOperationsDevReference.GetProgramDataLegacyResponse FileOperationsDevReference.FileOperationsSoap.GetProgramDataLegacy(FileOperationsDevReference.GetProgramDataLegacyRequest request) {
            return base.Channel.GetProgramDataLegacy(request);
        }
        
        public string GetProgramDataLegacy(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, ref string[] Lbl, bool ChkCID) {
            FileOperationsDevReference.GetProgramDataLegacyRequest inValue = new FileOperationsDevReference.GetProgramDataLegacyRequest();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEM = OEM;
            inValue.App = App;
            inValue.Pgm = Pgm;
            inValue.Lbl = Lbl;
            inValue.ChkCID = ChkCID;
            FileOperationsDevReference.GetProgramDataLegacyResponse retVal = ((FileOperationsSoap)(this)).GetProgramDataLegacy(inValue);
            Lbl = retVal.Lbl;
            return retVal.GetProgramDataLegacyResult;
        }
        
        public System.Threading.Tasks.Task<FileOperationsDevReference.GetProgramDataLegacyResponse> GetProgramDataLegacyAsync(FileOperationsDevReference.GetProgramDataLegacyRequest request) {
            return base.Channel.GetProgramDataLegacyAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FileOperationsDevReference.GetProgramDataFromLineResponse FileOperationsDevReference.FileOperationsSoap.GetProgramDataFromLine(FileOperationsDevReference.GetProgramDataFromLineRequest request) {
            return base.Channel.GetProgramDataFromLine(request);
        }
        
        public string GetProgramDataFromLine(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, ref string[] Lbl) {
            FileOperationsDevReference.GetProgramDataFromLineRequest inValue = new FileOperationsDevReference.GetProgramDataFromLineRequest();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEM = OEM;
            inValue.App = App;
            inValue.Pgm = Pgm;
            inValue.Lbl = Lbl;
            FileOperationsDevReference.GetProgramDataFromLineResponse retVal = ((FileOperationsSoap)(this)).GetProgramDataFromLine(inValue);
            Lbl = retVal.Lbl;
            return retVal.GetProgramDataFromLineResult;
        }
        
        public System.Threading.Tasks.Task<FileOperationsDevReference.GetProgramDataFromLineResponse> GetProgramDataFromLineAsync(FileOperationsDevReference.GetProgramDataFromLineRequest request) {
            return base.Channel.GetProgramDataFromLineAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FileOperationsDevReference.GetProgramDataByPartNumberResponse FileOperationsDevReference.FileOperationsSoap.GetProgramDataByPartNumber(FileOperationsDevReference.GetProgramDataByPartNumberRequest request) {
            return base.Channel.GetProgramDataByPartNumber(request);
        }
        
        public string GetProgramDataByPartNumber(string Purpose, string SRA, string SRD, string OEM, string OEMPartNumber, ref string[] Lbl, bool ChkCID) {
            FileOperationsDevReference.GetProgramDataByPartNumberRequest inValue = new FileOperationsDevReference.GetProgramDataByPartNumberRequest();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEM = OEM;
            inValue.OEMPartNumber = OEMPartNumber;
            inValue.Lbl = Lbl;
            inValue.ChkCID = ChkCID;
            FileOperationsDevReference.GetProgramDataByPartNumberResponse retVal = ((FileOperationsSoap)(this)).GetProgramDataByPartNumber(inValue);
            Lbl = retVal.Lbl;
            return retVal.GetProgramDataByPartNumberResult;
        }
        
        public System.Threading.Tasks.Task<FileOperationsDevReference.GetProgramDataByPartNumberResponse> GetProgramDataByPartNumberAsync(FileOperationsDevReference.GetProgramDataByPartNumberRequest request) {
            return base.Channel.GetProgramDataByPartNumberAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FileOperationsDevReference.GetFilesListResponse FileOperationsDevReference.FileOperationsSoap.GetFilesList(FileOperationsDevReference.GetFilesListRequest request) {
            return base.Channel.GetFilesList(request);
        }
        
        public bool GetFilesList(string Purpose, string SRA, string SRD, string OEM, ref string FileList) {
            FileOperationsDevReference.GetFilesListRequest inValue = new FileOperationsDevReference.GetFilesListRequest();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEM = OEM;
            inValue.FileList = FileList;
            FileOperationsDevReference.GetFilesListResponse retVal = ((FileOperationsSoap)(this)).GetFilesList(inValue);
            FileList = retVal.FileList;
            return retVal.GetFilesListResult;
        }
        
        public System.Threading.Tasks.Task<FileOperationsDevReference.GetFilesListResponse> GetFilesListAsync(FileOperationsDevReference.GetFilesListRequest request) {
            return base.Channel.GetFilesListAsync(request);
        }
        
        public FileOperationsDevReference.ProgramMetadata[] GetFilesByOEMCode(string Purpose, string SRA, string SRD, string OEMCode) {
            return base.Channel.GetFilesByOEMCode(Purpose, SRA, SRD, OEMCode);
        }

        public System.Threading.Tasks.Task<FileOperationsDevReference.ProgramMetadata[]> GetFilesByOEMCodeAsync(string Purpose, string SRA, string SRD, string OEMCode) {
            return base.Channel.GetFilesByOEMCodeAsync(Purpose, SRA, SRD, OEMCode);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FileOperationsDevReference.GetOEMsListResponse FileOperationsDevReference.FileOperationsSoap.GetOEMsList(FileOperationsDevReference.GetOEMsListRequest request) {
            return base.Channel.GetOEMsList(request);
        }
        
        public void GetOEMsList(string Purpose, string SRA, string SRD, ref System.Data.DataSet List) {
            FileOperationsDevReference.GetOEMsListRequest inValue = new FileOperationsDevReference.GetOEMsListRequest();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.List = List;
            FileOperationsDevReference.GetOEMsListResponse retVal = ((FileOperationsSoap)(this)).GetOEMsList(inValue);
            List = retVal.List;
        }
        
        public System.Threading.Tasks.Task<FileOperationsDevReference.GetOEMsListResponse> GetOEMsListAsync(FileOperationsDevReference.GetOEMsListRequest request) {
            return base.Channel.GetOEMsListAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FileOperationsDevReference.GetMPTsListResponse FileOperationsDevReference.FileOperationsSoap.GetMPTsList(FileOperationsDevReference.GetMPTsListRequest request) {
            return base.Channel.GetMPTsList(request);
        }
        
        public void GetMPTsList(string Purpose, string SRA, string SRD, ref System.Data.DataSet List) {
            FileOperationsDevReference.GetMPTsListRequest inValue = new FileOperationsDevReference.GetMPTsListRequest();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.List = List;
            FileOperationsDevReference.GetMPTsListResponse retVal = ((FileOperationsSoap)(this)).GetMPTsList(inValue);
            List = retVal.List;
        }
        
        public System.Threading.Tasks.Task<FileOperationsDevReference.GetMPTsListResponse> GetMPTsListAsync(FileOperationsDevReference.GetMPTsListRequest request) {
            return base.Channel.GetMPTsListAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FileOperationsDevReference.GetPogramsMPTsListResponse FileOperationsDevReference.FileOperationsSoap.GetPogramsMPTsList(FileOperationsDevReference.GetPogramsMPTsListRequest request) {
            return base.Channel.GetPogramsMPTsList(request);
        }
        
        public void GetPogramsMPTsList(string Purpose, string SRA, string SRD, int OEMID, ref System.Data.DataSet List) {
            FileOperationsDevReference.GetPogramsMPTsListRequest inValue = new FileOperationsDevReference.GetPogramsMPTsListRequest();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEMID = OEMID;
            inValue.List = List;
            FileOperationsDevReference.GetPogramsMPTsListResponse retVal = ((FileOperationsSoap)(this)).GetPogramsMPTsList(inValue);
            List = retVal.List;
        }
        
        public System.Threading.Tasks.Task<FileOperationsDevReference.GetPogramsMPTsListResponse> GetPogramsMPTsListAsync(FileOperationsDevReference.GetPogramsMPTsListRequest request) {
            return base.Channel.GetPogramsMPTsListAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FileOperationsDevReference.GetPartsListResponse FileOperationsDevReference.FileOperationsSoap.GetPartsList(FileOperationsDevReference.GetPartsListRequest request) {
            return base.Channel.GetPartsList(request);
        }
        
        public void GetPartsList(string Purpose, string SRA, string SRD, int OEMID, ref System.Data.DataSet List) {
            FileOperationsDevReference.GetPartsListRequest inValue = new FileOperationsDevReference.GetPartsListRequest();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEMID = OEMID;
            inValue.List = List;
            FileOperationsDevReference.GetPartsListResponse retVal = ((FileOperationsSoap)(this)).GetPartsList(inValue);
            List = retVal.List;
        }
        
        public System.Threading.Tasks.Task<FileOperationsDevReference.GetPartsListResponse> GetPartsListAsync(FileOperationsDevReference.GetPartsListRequest request) {
            return base.Channel.GetPartsListAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FileOperationsDevReference.GetVoltsListResponse FileOperationsDevReference.FileOperationsSoap.GetVoltsList(FileOperationsDevReference.GetVoltsListRequest request) {
            return base.Channel.GetVoltsList(request);
        }
        
        public void GetVoltsList(string Purpose, string SRA, string SRD, int OEMID, int MPTID, ref System.Data.DataSet List) {
            FileOperationsDevReference.GetVoltsListRequest inValue = new FileOperationsDevReference.GetVoltsListRequest();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEMID = OEMID;
            inValue.MPTID = MPTID;
            inValue.List = List;
            FileOperationsDevReference.GetVoltsListResponse retVal = ((FileOperationsSoap)(this)).GetVoltsList(inValue);
            List = retVal.List;
        }
        
        public System.Threading.Tasks.Task<FileOperationsDevReference.GetVoltsListResponse> GetVoltsListAsync(FileOperationsDevReference.GetVoltsListRequest request) {
            return base.Channel.GetVoltsListAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FileOperationsDevReference.GetHPsListResponse FileOperationsDevReference.FileOperationsSoap.GetHPsList(FileOperationsDevReference.GetHPsListRequest request) {
            return base.Channel.GetHPsList(request);
        }
        
        public void GetHPsList(string Purpose, string SRA, string SRD, int OEMID, int MPTID, ref System.Data.DataSet List) {
            FileOperationsDevReference.GetHPsListRequest inValue = new FileOperationsDevReference.GetHPsListRequest();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEMID = OEMID;
            inValue.MPTID = MPTID;
            inValue.List = List;
            FileOperationsDevReference.GetHPsListResponse retVal = ((FileOperationsSoap)(this)).GetHPsList(inValue);
            List = retVal.List;
        }
        
        public System.Threading.Tasks.Task<FileOperationsDevReference.GetHPsListResponse> GetHPsListAsync(FileOperationsDevReference.GetHPsListRequest request) {
            return base.Channel.GetHPsListAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FileOperationsDevReference.GetAppsAndPgmsListByMPTResponse FileOperationsDevReference.FileOperationsSoap.GetAppsAndPgmsListByMPT(FileOperationsDevReference.GetAppsAndPgmsListByMPTRequest request) {
            return base.Channel.GetAppsAndPgmsListByMPT(request);
        }
        
        public void GetAppsAndPgmsListByMPT(string Purpose, string SRA, string SRD, int OEMID, int MPTID, ref System.Data.DataSet List) {
            FileOperationsDevReference.GetAppsAndPgmsListByMPTRequest inValue = new FileOperationsDevReference.GetAppsAndPgmsListByMPTRequest();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEMID = OEMID;
            inValue.MPTID = MPTID;
            inValue.List = List;
            FileOperationsDevReference.GetAppsAndPgmsListByMPTResponse retVal = ((FileOperationsSoap)(this)).GetAppsAndPgmsListByMPT(inValue);
            List = retVal.List;
        }
        
        public System.Threading.Tasks.Task<FileOperationsDevReference.GetAppsAndPgmsListByMPTResponse> GetAppsAndPgmsListByMPTAsync(FileOperationsDevReference.GetAppsAndPgmsListByMPTRequest request) {
            return base.Channel.GetAppsAndPgmsListByMPTAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FileOperationsDevReference.GetAppsAndPgmsListByPartNumberResponse FileOperationsDevReference.FileOperationsSoap.GetAppsAndPgmsListByPartNumber(FileOperationsDevReference.GetAppsAndPgmsListByPartNumberRequest request) {
            return base.Channel.GetAppsAndPgmsListByPartNumber(request);
        }
        
        public void GetAppsAndPgmsListByPartNumber(string Purpose, string SRA, string SRD, int OEMID, string PrtNbr, ref System.Data.DataSet List) {
            FileOperationsDevReference.GetAppsAndPgmsListByPartNumberRequest inValue = new FileOperationsDevReference.GetAppsAndPgmsListByPartNumberRequest();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEMID = OEMID;
            inValue.PrtNbr = PrtNbr;
            inValue.List = List;
            FileOperationsDevReference.GetAppsAndPgmsListByPartNumberResponse retVal = ((FileOperationsSoap)(this)).GetAppsAndPgmsListByPartNumber(inValue);
            List = retVal.List;
        }
        
        public System.Threading.Tasks.Task<FileOperationsDevReference.GetAppsAndPgmsListByPartNumberResponse> GetAppsAndPgmsListByPartNumberAsync(FileOperationsDevReference.GetAppsAndPgmsListByPartNumberRequest request) {
            return base.Channel.GetAppsAndPgmsListByPartNumberAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FileOperationsDevReference.GetAppsAndPgmsListByAppNamePgmNameResponse FileOperationsDevReference.FileOperationsSoap.GetAppsAndPgmsListByAppNamePgmName(FileOperationsDevReference.GetAppsAndPgmsListByAppNamePgmNameRequest request) {
            return base.Channel.GetAppsAndPgmsListByAppNamePgmName(request);
        }
        
        public void GetAppsAndPgmsListByAppNamePgmName(string Purpose, string SRA, string SRD, int OEMID, string AppName, string PgmName, ref System.Data.DataSet List) {
            FileOperationsDevReference.GetAppsAndPgmsListByAppNamePgmNameRequest inValue = new FileOperationsDevReference.GetAppsAndPgmsListByAppNamePgmNameRequest();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEMID = OEMID;
            inValue.AppName = AppName;
            inValue.PgmName = PgmName;
            inValue.List = List;
            FileOperationsDevReference.GetAppsAndPgmsListByAppNamePgmNameResponse retVal = ((FileOperationsSoap)(this)).GetAppsAndPgmsListByAppNamePgmName(inValue);
            List = retVal.List;
        }
        
        public System.Threading.Tasks.Task<FileOperationsDevReference.GetAppsAndPgmsListByAppNamePgmNameResponse> GetAppsAndPgmsListByAppNamePgmNameAsync(FileOperationsDevReference.GetAppsAndPgmsListByAppNamePgmNameRequest request) {
            return base.Channel.GetAppsAndPgmsListByAppNamePgmNameAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FileOperationsDevReference.GetProgramSummaryByAppNameResponse FileOperationsDevReference.FileOperationsSoap.GetProgramSummaryByAppName(FileOperationsDevReference.GetProgramSummaryByAppNameRequest request) {
            return base.Channel.GetProgramSummaryByAppName(request);
        }
        
        public void GetProgramSummaryByAppName(string Purpose, string SRA, string SRD, string OEM, string AppName, string PgmName, ref string MotorVolts, ref string MotorHP, ref string MotorProductType, ref string OEMPartNumber, ref string PgmNotes) {
            FileOperationsDevReference.GetProgramSummaryByAppNameRequest inValue = new FileOperationsDevReference.GetProgramSummaryByAppNameRequest();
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
            FileOperationsDevReference.GetProgramSummaryByAppNameResponse retVal = ((FileOperationsSoap)(this)).GetProgramSummaryByAppName(inValue);
            MotorVolts = retVal.MotorVolts;
            MotorHP = retVal.MotorHP;
            MotorProductType = retVal.MotorProductType;
            OEMPartNumber = retVal.OEMPartNumber;
            PgmNotes = retVal.PgmNotes;
        }
        
        public System.Threading.Tasks.Task<FileOperationsDevReference.GetProgramSummaryByAppNameResponse> GetProgramSummaryByAppNameAsync(FileOperationsDevReference.GetProgramSummaryByAppNameRequest request) {
            return base.Channel.GetProgramSummaryByAppNameAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FileOperationsDevReference.GetProgramSummaryByPartNumberResponse FileOperationsDevReference.FileOperationsSoap.GetProgramSummaryByPartNumber(FileOperationsDevReference.GetProgramSummaryByPartNumberRequest request) {
            return base.Channel.GetProgramSummaryByPartNumber(request);
        }
        
        public void GetProgramSummaryByPartNumber(string Purpose, string SRA, string SRD, string OEM, string PrtNbr, ref string MotorVolts, ref string MotorHP, ref string MotorProductType, ref string PgmNotes) {
            FileOperationsDevReference.GetProgramSummaryByPartNumberRequest inValue = new FileOperationsDevReference.GetProgramSummaryByPartNumberRequest();
            inValue.Purpose = Purpose;
            inValue.SRA = SRA;
            inValue.SRD = SRD;
            inValue.OEM = OEM;
            inValue.PrtNbr = PrtNbr;
            inValue.MotorVolts = MotorVolts;
            inValue.MotorHP = MotorHP;
            inValue.MotorProductType = MotorProductType;
            inValue.PgmNotes = PgmNotes;
            FileOperationsDevReference.GetProgramSummaryByPartNumberResponse retVal = ((FileOperationsSoap)(this)).GetProgramSummaryByPartNumber(inValue);
            MotorVolts = retVal.MotorVolts;
            MotorHP = retVal.MotorHP;
            MotorProductType = retVal.MotorProductType;
            PgmNotes = retVal.PgmNotes;
        }
        
        public System.Threading.Tasks.Task<FileOperationsDevReference.GetProgramSummaryByPartNumberResponse> GetProgramSummaryByPartNumberAsync(FileOperationsDevReference.GetProgramSummaryByPartNumberRequest request) {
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
