using System.Data;
namespace DorsaTra.Shared.WebServicesProxy {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="FileOperationsSoap", Namespace="https://programmer.melvavel-service.example/production/")]
    public class FileOperations : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback LoadFileOperationCompleted;

        private System.Threading.SendOrPostCallback LoadFileAndGetProgramDataOperationCompleted;

        private System.Threading.SendOrPostCallback LoadFileAndGetProgramDataNewOperationCompleted;

        private System.Threading.SendOrPostCallback LoadFileAndGetProgramData_V1OperationCompleted;

        private System.Threading.SendOrPostCallback LoadFileAndGetProgramData_V2OperationCompleted;

        private System.Threading.SendOrPostCallback LoadFileAndGetProgramData_V3OperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProgramDataOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProgramDataNewOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProgramData_V1OperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProgramData_V2OperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProgramData_V3OperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProgramData2P3_V1OperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProgramDataLegacyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProgramDataFromLineOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProgramDataByPartNumberOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProgramDataByPartNumber_V3OperationCompleted;
        
        private System.Threading.SendOrPostCallback GetFilesListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetFilesByOEMCodeOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetOEMsListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetMPTsListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPogramsMPTsListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPartsListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVoltsListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetHPsListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAppsAndPgmsListByMPTOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAppsAndPgmsListByPartNumberOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAppsAndPgmsListByAppNamePgmNameOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetRawFileContentsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProgramSummaryByAppNameOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProgramSummaryByPartNumberOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteProgramOperationCompleted;
        
        /// <remarks/>
        public FileOperations() {
            // The appSettings key "FileOperationsUrl", when present, points the proxy at another service (wsdl.exe /appsettingurlkey form).
            // Read from the program's configuration file itself: under Mono, System.Web.Services swaps the configuration
            // system behind ConfigurationManager.AppSettings for the web one, which does not hold the program's keys.
            string urlSetting = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None).AppSettings.Settings["FileOperationsUrl"]?.Value;
            if ((urlSetting != null)) {
                this.Url = urlSetting;
            }
            else {
                this.Url = "https://programmer.melvavel-service.example/production/fileoperations.asmx";
            }
        }
        
        /// <remarks/>
        public event LoadFileCompletedEventHandler LoadFileCompleted;

        /// <remarks/>
        public event LoadFileAndGetProgramDataCompletedEventHandler LoadFileAndGetProgramDataCompleted;

        /// <remarks/>
        public event LoadFileAndGetProgramDataNewCompletedEventHandler LoadFileAndGetProgramDataNewCompleted;

        /// <remarks/>
        public event LoadFileAndGetProgramData_V1CompletedEventHandler LoadFileAndGetProgramData_V1Completed;

        /// <remarks/>
        public event LoadFileAndGetProgramData_V2CompletedEventHandler LoadFileAndGetProgramData_V2Completed;

        /// <remarks/>
        public event LoadFileAndGetProgramData_V3CompletedEventHandler LoadFileAndGetProgramData_V3Completed;
        
        /// <remarks/>
        public event GetProgramDataCompletedEventHandler GetProgramDataCompleted;
        
        /// <remarks/>
        public event GetProgramDataNewCompletedEventHandler GetProgramDataNewCompleted;
        
        /// <remarks/>
        public event GetProgramData_V1CompletedEventHandler GetProgramData_V1Completed;
        
        /// <remarks/>
        public event GetProgramData_V2CompletedEventHandler GetProgramData_V2Completed;
        
        /// <remarks/>
        public event GetProgramData_V3CompletedEventHandler GetProgramData_V3Completed;
        
        /// <remarks/>
        public event GetProgramData2P3_V1CompletedEventHandler GetProgramData2P3_V1Completed;
        
        /// <remarks/>
        public event GetProgramDataLegacyCompletedEventHandler GetProgramDataLegacyCompleted;
        
        /// <remarks/>
        public event GetProgramDataFromLineCompletedEventHandler GetProgramDataFromLineCompleted;
        
        /// <remarks/>
        public event GetProgramDataByPartNumberCompletedEventHandler GetProgramDataByPartNumberCompleted;
        
        /// <remarks/>
        public event GetProgramDataByPartNumber_V3CompletedEventHandler GetProgramDataByPartNumber_V3Completed;
        
        /// <remarks/>
        public event GetFilesListCompletedEventHandler GetFilesListCompleted;
        
        /// <remarks/>
        public event GetFilesByOEMCodeCompletedEventHandler GetFilesByOEMCodeCompleted;
        
        /// <remarks/>
        public event GetOEMsListCompletedEventHandler GetOEMsListCompleted;
        
        /// <remarks/>
        public event GetMPTsListCompletedEventHandler GetMPTsListCompleted;
        
        /// <remarks/>
        public event GetPogramsMPTsListCompletedEventHandler GetPogramsMPTsListCompleted;
        
        /// <remarks/>
        public event GetPartsListCompletedEventHandler GetPartsListCompleted;
        
        /// <remarks/>
        public event GetVoltsListCompletedEventHandler GetVoltsListCompleted;
        
        /// <remarks/>
        public event GetHPsListCompletedEventHandler GetHPsListCompleted;
        
        /// <remarks/>
        public event GetAppsAndPgmsListByMPTCompletedEventHandler GetAppsAndPgmsListByMPTCompleted;
        
        /// <remarks/>
        public event GetAppsAndPgmsListByPartNumberCompletedEventHandler GetAppsAndPgmsListByPartNumberCompleted;
        
        /// <remarks/>
        public event GetAppsAndPgmsListByAppNamePgmNameCompletedEventHandler GetAppsAndPgmsListByAppNamePgmNameCompleted;
        
        /// <remarks/>
        public event GetRawFileContentsCompletedEventHandler GetRawFileContentsCompleted;
        
        /// <remarks/>
        public event GetProgramSummaryByAppNameCompletedEventHandler GetProgramSummaryByAppNameCompleted;
        
        /// <remarks/>
        public event GetProgramSummaryByPartNumberCompletedEventHandler GetProgramSummaryByPartNumberCompleted;
        
        /// <remarks/>
        public event DeleteProgramCompletedEventHandler DeleteProgramCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://programmer.melvavel-service.example/production/LoadFile", RequestNamespace="https://programmer.melvavel-service.example/production/", ResponseNamespace="https://programmer.melvavel-service.example/production/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool LoadFile(string Purpose, string SRA, string SRD, string OEM, string AppName, string App) {
            object[] results = this.Invoke("LoadFile", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        AppName,
                        App});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadFile(string Purpose, string SRA, string SRD, string OEM, string AppName, string App, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadFile", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        AppName,
                        App}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndLoadFile(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void LoadFileAsync(string Purpose, string SRA, string SRD, string OEM, string AppName, string App) {
            this.LoadFileAsync(Purpose, SRA, SRD, OEM, AppName, App, null);
        }
        
        /// <remarks/>
        public void LoadFileAsync(string Purpose, string SRA, string SRD, string OEM, string AppName, string App, object userState) {
            if ((this.LoadFileOperationCompleted == null)) {
                this.LoadFileOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLoadFileOperationCompleted);
            }
            this.InvokeAsync("LoadFile", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        AppName,
                        App}, this.LoadFileOperationCompleted, userState);
        }
        
        private void OnLoadFileOperationCompleted(object arg) {
            if ((this.LoadFileCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LoadFileCompleted(this, new LoadFileCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://programmer.melvavel-service.example/production/LoadFileAndGetProgramData", RequestNamespace="https://programmer.melvavel-service.example/production/", ResponseNamespace="https://programmer.melvavel-service.example/production/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string LoadFileAndGetProgramData(string Purpose, string SRA, string SRD, string OEM, string AppName, string App, string Pgm, ref string Lbl, bool ChkCID) {
            object[] results = this.Invoke("LoadFileAndGetProgramData", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        AppName,
                        App,
                        Pgm,
                        Lbl,
                        ChkCID});
            Lbl = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadFileAndGetProgramData(string Purpose, string SRA, string SRD, string OEM, string AppName, string App, string Pgm, string Lbl, bool ChkCID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadFileAndGetProgramData", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        AppName,
                        App,
                        Pgm,
                        Lbl,
                        ChkCID}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndLoadFileAndGetProgramData(System.IAsyncResult asyncResult, out string Lbl) {
            object[] results = this.EndInvoke(asyncResult);
            Lbl = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void LoadFileAndGetProgramDataAsync(string Purpose, string SRA, string SRD, string OEM, string AppName, string App, string Pgm, string Lbl, bool ChkCID) {
            this.LoadFileAndGetProgramDataAsync(Purpose, SRA, SRD, OEM, AppName, App, Pgm, Lbl, ChkCID, null);
        }
        
        /// <remarks/>
        public void LoadFileAndGetProgramDataAsync(string Purpose, string SRA, string SRD, string OEM, string AppName, string App, string Pgm, string Lbl, bool ChkCID, object userState) {
            if ((this.LoadFileAndGetProgramDataOperationCompleted == null)) {
                this.LoadFileAndGetProgramDataOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLoadFileAndGetProgramDataOperationCompleted);
            }
            this.InvokeAsync("LoadFileAndGetProgramData", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        AppName,
                        App,
                        Pgm,
                        Lbl,
                        ChkCID}, this.LoadFileAndGetProgramDataOperationCompleted, userState);
        }
        
        private void OnLoadFileAndGetProgramDataOperationCompleted(object arg) {
            if ((this.LoadFileAndGetProgramDataCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LoadFileAndGetProgramDataCompleted(this, new LoadFileAndGetProgramDataCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://programmer.melvavel-service.example/production/LoadFileAndGetProgramDataNew", RequestNamespace="https://programmer.melvavel-service.example/production/", ResponseNamespace="https://programmer.melvavel-service.example/production/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string LoadFileAndGetProgramDataNew(string Purpose, string SRA, string SRD, string OEM, string AppName, string App, string Pgm, ref string Lbl, bool ChkCID, bool bolGetNewByteStream) {
            object[] results = this.Invoke("LoadFileAndGetProgramDataNew", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        AppName,
                        App,
                        Pgm,
                        Lbl,
                        ChkCID,
                        bolGetNewByteStream});
            Lbl = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadFileAndGetProgramDataNew(string Purpose, string SRA, string SRD, string OEM, string AppName, string App, string Pgm, string Lbl, bool ChkCID, bool bolGetNewByteStream, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadFileAndGetProgramDataNew", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        AppName,
                        App,
                        Pgm,
                        Lbl,
                        ChkCID,
                        bolGetNewByteStream}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndLoadFileAndGetProgramDataNew(System.IAsyncResult asyncResult, out string Lbl) {
            object[] results = this.EndInvoke(asyncResult);
            Lbl = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void LoadFileAndGetProgramDataNewAsync(string Purpose, string SRA, string SRD, string OEM, string AppName, string App, string Pgm, string Lbl, bool ChkCID, bool bolGetNewByteStream) {
            this.LoadFileAndGetProgramDataNewAsync(Purpose, SRA, SRD, OEM, AppName, App, Pgm, Lbl, ChkCID, bolGetNewByteStream, null);
        }
        
        /// <remarks/>
        public void LoadFileAndGetProgramDataNewAsync(string Purpose, string SRA, string SRD, string OEM, string AppName, string App, string Pgm, string Lbl, bool ChkCID, bool bolGetNewByteStream, object userState) {
            if ((this.LoadFileAndGetProgramDataNewOperationCompleted == null)) {
                this.LoadFileAndGetProgramDataNewOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLoadFileAndGetProgramDataNewOperationCompleted);
            }
            this.InvokeAsync("LoadFileAndGetProgramDataNew", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        AppName,
                        App,
                        Pgm,
                        Lbl,
                        ChkCID,
                        bolGetNewByteStream}, this.LoadFileAndGetProgramDataNewOperationCompleted, userState);
        }
        
        private void OnLoadFileAndGetProgramDataNewOperationCompleted(object arg) {
            if ((this.LoadFileAndGetProgramDataNewCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LoadFileAndGetProgramDataNewCompleted(this, new LoadFileAndGetProgramDataNewCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://programmer.melvavel-service.example/production/LoadFileAndGetProgramData_V1", RequestNamespace="https://programmer.melvavel-service.example/production/", ResponseNamespace="https://programmer.melvavel-service.example/production/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string LoadFileAndGetProgramData_V1(string Purpose, string SRA, string SRD, string OEM, string AppName, string App, string Pgm, ref string Lbl, bool ChkCID, bool bolGetNewByteStream) {
            object[] results = this.Invoke("LoadFileAndGetProgramData_V1", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        AppName,
                        App,
                        Pgm,
                        Lbl,
                        ChkCID,
                        bolGetNewByteStream});
            Lbl = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadFileAndGetProgramData_V1(string Purpose, string SRA, string SRD, string OEM, string AppName, string App, string Pgm, string Lbl, bool ChkCID, bool bolGetNewByteStream, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadFileAndGetProgramData_V1", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        AppName,
                        App,
                        Pgm,
                        Lbl,
                        ChkCID,
                        bolGetNewByteStream}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndLoadFileAndGetProgramData_V1(System.IAsyncResult asyncResult, out string Lbl) {
            object[] results = this.EndInvoke(asyncResult);
            Lbl = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void LoadFileAndGetProgramData_V1Async(string Purpose, string SRA, string SRD, string OEM, string AppName, string App, string Pgm, string Lbl, bool ChkCID, bool bolGetNewByteStream) {
            this.LoadFileAndGetProgramData_V1Async(Purpose, SRA, SRD, OEM, AppName, App, Pgm, Lbl, ChkCID, bolGetNewByteStream, null);
        }
        
        /// <remarks/>
        public void LoadFileAndGetProgramData_V1Async(string Purpose, string SRA, string SRD, string OEM, string AppName, string App, string Pgm, string Lbl, bool ChkCID, bool bolGetNewByteStream, object userState) {
            if ((this.LoadFileAndGetProgramData_V1OperationCompleted == null)) {
                this.LoadFileAndGetProgramData_V1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnLoadFileAndGetProgramData_V1OperationCompleted);
            }
            this.InvokeAsync("LoadFileAndGetProgramData_V1", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        AppName,
                        App,
                        Pgm,
                        Lbl,
                        ChkCID,
                        bolGetNewByteStream}, this.LoadFileAndGetProgramData_V1OperationCompleted, userState);
        }
        
        private void OnLoadFileAndGetProgramData_V1OperationCompleted(object arg) {
            if ((this.LoadFileAndGetProgramData_V1Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LoadFileAndGetProgramData_V1Completed(this, new LoadFileAndGetProgramData_V1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://programmer.melvavel-service.example/production/LoadFileAndGetProgramData_V2", RequestNamespace="https://programmer.melvavel-service.example/production/", ResponseNamespace="https://programmer.melvavel-service.example/production/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string LoadFileAndGetProgramData_V2(string Purpose, string SRA, string SRD, string OEM, string AppName, string App, string Pgm, ref string Lbl, bool ChkCID, bool bolGetNewByteStream) {
            object[] results = this.Invoke("LoadFileAndGetProgramData_V2", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        AppName,
                        App,
                        Pgm,
                        Lbl,
                        ChkCID,
                        bolGetNewByteStream});
            Lbl = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadFileAndGetProgramData_V2(string Purpose, string SRA, string SRD, string OEM, string AppName, string App, string Pgm, string Lbl, bool ChkCID, bool bolGetNewByteStream, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadFileAndGetProgramData_V2", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        AppName,
                        App,
                        Pgm,
                        Lbl,
                        ChkCID,
                        bolGetNewByteStream}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndLoadFileAndGetProgramData_V2(System.IAsyncResult asyncResult, out string Lbl) {
            object[] results = this.EndInvoke(asyncResult);
            Lbl = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void LoadFileAndGetProgramData_V2Async(string Purpose, string SRA, string SRD, string OEM, string AppName, string App, string Pgm, string Lbl, bool ChkCID, bool bolGetNewByteStream) {
            this.LoadFileAndGetProgramData_V2Async(Purpose, SRA, SRD, OEM, AppName, App, Pgm, Lbl, ChkCID, bolGetNewByteStream, null);
        }
        
        /// <remarks/>
        public void LoadFileAndGetProgramData_V2Async(string Purpose, string SRA, string SRD, string OEM, string AppName, string App, string Pgm, string Lbl, bool ChkCID, bool bolGetNewByteStream, object userState) {
            if ((this.LoadFileAndGetProgramData_V2OperationCompleted == null)) {
                this.LoadFileAndGetProgramData_V2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnLoadFileAndGetProgramData_V2OperationCompleted);
            }
            this.InvokeAsync("LoadFileAndGetProgramData_V2", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        AppName,
                        App,
                        Pgm,
                        Lbl,
                        ChkCID,
                        bolGetNewByteStream}, this.LoadFileAndGetProgramData_V2OperationCompleted, userState);
        }
        
        private void OnLoadFileAndGetProgramData_V2OperationCompleted(object arg) {
            if ((this.LoadFileAndGetProgramData_V2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LoadFileAndGetProgramData_V2Completed(this, new LoadFileAndGetProgramData_V2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://programmer.melvavel-service.example/production/LoadFileAndGetProgramData_V3", RequestNamespace="https://programmer.melvavel-service.example/production/", ResponseNamespace="https://programmer.melvavel-service.example/production/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string LoadFileAndGetProgramData_V3(string Purpose, string SRA, string SRD, string OEM, string AppName, string App, string Pgm, ref string Lbl, bool ChkCID, bool bolGetNewByteStream) {
            object[] results = this.Invoke("LoadFileAndGetProgramData_V3", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        AppName,
                        App,
                        Pgm,
                        Lbl,
                        ChkCID,
                        bolGetNewByteStream});
            Lbl = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginLoadFileAndGetProgramData_V3(string Purpose, string SRA, string SRD, string OEM, string AppName, string App, string Pgm, string Lbl, bool ChkCID, bool bolGetNewByteStream, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadFileAndGetProgramData_V3", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        AppName,
                        App,
                        Pgm,
                        Lbl,
                        ChkCID,
                        bolGetNewByteStream}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndLoadFileAndGetProgramData_V3(System.IAsyncResult asyncResult, out string Lbl) {
            object[] results = this.EndInvoke(asyncResult);
            Lbl = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void LoadFileAndGetProgramData_V3Async(string Purpose, string SRA, string SRD, string OEM, string AppName, string App, string Pgm, string Lbl, bool ChkCID, bool bolGetNewByteStream) {
            this.LoadFileAndGetProgramData_V3Async(Purpose, SRA, SRD, OEM, AppName, App, Pgm, Lbl, ChkCID, bolGetNewByteStream, null);
        }
        
        /// <remarks/>
        public void LoadFileAndGetProgramData_V3Async(string Purpose, string SRA, string SRD, string OEM, string AppName, string App, string Pgm, string Lbl, bool ChkCID, bool bolGetNewByteStream, object userState) {
            if ((this.LoadFileAndGetProgramData_V3OperationCompleted == null)) {
                this.LoadFileAndGetProgramData_V3OperationCompleted = new System.Threading.SendOrPostCallback(this.OnLoadFileAndGetProgramData_V3OperationCompleted);
            }
            this.InvokeAsync("LoadFileAndGetProgramData_V3", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        AppName,
                        App,
                        Pgm,
                        Lbl,
                        ChkCID,
                        bolGetNewByteStream}, this.LoadFileAndGetProgramData_V3OperationCompleted, userState);
        }
        
        private void OnLoadFileAndGetProgramData_V3OperationCompleted(object arg) {
            if ((this.LoadFileAndGetProgramData_V3Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LoadFileAndGetProgramData_V3Completed(this, new LoadFileAndGetProgramData_V3CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://programmer.melvavel-service.example/production/GetProgramData", RequestNamespace="https://programmer.melvavel-service.example/production/", ResponseNamespace="https://programmer.melvavel-service.example/production/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetProgramData(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, ref string Lbl, bool ChkCID) {
            object[] results = this.Invoke("GetProgramData", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        App,
                        Pgm,
                        Lbl,
                        ChkCID});
            Lbl = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetProgramData(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, string Lbl, bool ChkCID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetProgramData", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        App,
                        Pgm,
                        Lbl,
                        ChkCID}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndGetProgramData(System.IAsyncResult asyncResult, out string Lbl) {
            object[] results = this.EndInvoke(asyncResult);
            Lbl = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void GetProgramDataAsync(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, string Lbl, bool ChkCID) {
            this.GetProgramDataAsync(Purpose, SRA, SRD, OEM, App, Pgm, Lbl, ChkCID, null);
        }
        
        /// <remarks/>
        public void GetProgramDataAsync(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, string Lbl, bool ChkCID, object userState) {
            if ((this.GetProgramDataOperationCompleted == null)) {
                this.GetProgramDataOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProgramDataOperationCompleted);
            }
            this.InvokeAsync("GetProgramData", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        App,
                        Pgm,
                        Lbl,
                        ChkCID}, this.GetProgramDataOperationCompleted, userState);
        }
        
        private void OnGetProgramDataOperationCompleted(object arg) {
            if ((this.GetProgramDataCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetProgramDataCompleted(this, new GetProgramDataCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://programmer.melvavel-service.example/production/GetProgramDataNew", RequestNamespace="https://programmer.melvavel-service.example/production/", ResponseNamespace="https://programmer.melvavel-service.example/production/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetProgramDataNew(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, ref string Lbl, bool ChkCID, bool bolGetNewByteStream) {
            object[] results = this.Invoke("GetProgramDataNew", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        App,
                        Pgm,
                        Lbl,
                        ChkCID,
                        bolGetNewByteStream});
            Lbl = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetProgramDataNew(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, string Lbl, bool ChkCID, bool bolGetNewByteStream, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetProgramDataNew", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        App,
                        Pgm,
                        Lbl,
                        ChkCID,
                        bolGetNewByteStream}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndGetProgramDataNew(System.IAsyncResult asyncResult, out string Lbl) {
            object[] results = this.EndInvoke(asyncResult);
            Lbl = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void GetProgramDataNewAsync(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, string Lbl, bool ChkCID, bool bolGetNewByteStream) {
            this.GetProgramDataNewAsync(Purpose, SRA, SRD, OEM, App, Pgm, Lbl, ChkCID, bolGetNewByteStream, null);
        }
        
        /// <remarks/>
        public void GetProgramDataNewAsync(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, string Lbl, bool ChkCID, bool bolGetNewByteStream, object userState) {
            if ((this.GetProgramDataNewOperationCompleted == null)) {
                this.GetProgramDataNewOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProgramDataNewOperationCompleted);
            }
            this.InvokeAsync("GetProgramDataNew", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        App,
                        Pgm,
                        Lbl,
                        ChkCID,
                        bolGetNewByteStream}, this.GetProgramDataNewOperationCompleted, userState);
        }
        
        private void OnGetProgramDataNewOperationCompleted(object arg) {
            if ((this.GetProgramDataNewCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetProgramDataNewCompleted(this, new GetProgramDataNewCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://programmer.melvavel-service.example/production/GetProgramData_V1", RequestNamespace="https://programmer.melvavel-service.example/production/", ResponseNamespace="https://programmer.melvavel-service.example/production/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetProgramData_V1(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, ref string Lbl, bool ChkCID, bool bolGetNewByteStream) {
            object[] results = this.Invoke("GetProgramData_V1", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        App,
                        Pgm,
                        Lbl,
                        ChkCID,
                        bolGetNewByteStream});
            Lbl = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetProgramData_V1(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, string Lbl, bool ChkCID, bool bolGetNewByteStream, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetProgramData_V1", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        App,
                        Pgm,
                        Lbl,
                        ChkCID,
                        bolGetNewByteStream}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndGetProgramData_V1(System.IAsyncResult asyncResult, out string Lbl) {
            object[] results = this.EndInvoke(asyncResult);
            Lbl = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void GetProgramData_V1Async(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, string Lbl, bool ChkCID, bool bolGetNewByteStream) {
            this.GetProgramData_V1Async(Purpose, SRA, SRD, OEM, App, Pgm, Lbl, ChkCID, bolGetNewByteStream, null);
        }
        
        /// <remarks/>
        public void GetProgramData_V1Async(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, string Lbl, bool ChkCID, bool bolGetNewByteStream, object userState) {
            if ((this.GetProgramData_V1OperationCompleted == null)) {
                this.GetProgramData_V1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProgramData_V1OperationCompleted);
            }
            this.InvokeAsync("GetProgramData_V1", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        App,
                        Pgm,
                        Lbl,
                        ChkCID,
                        bolGetNewByteStream}, this.GetProgramData_V1OperationCompleted, userState);
        }
        
        private void OnGetProgramData_V1OperationCompleted(object arg) {
            if ((this.GetProgramData_V1Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetProgramData_V1Completed(this, new GetProgramData_V1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://programmer.melvavel-service.example/production/GetProgramData_V2", RequestNamespace="https://programmer.melvavel-service.example/production/", ResponseNamespace="https://programmer.melvavel-service.example/production/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetProgramData_V2(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, ref string Lbl, bool ChkCID, bool bolGetNewByteStream) {
            object[] results = this.Invoke("GetProgramData_V2", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        App,
                        Pgm,
                        Lbl,
                        ChkCID,
                        bolGetNewByteStream});
            Lbl = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetProgramData_V2(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, string Lbl, bool ChkCID, bool bolGetNewByteStream, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetProgramData_V2", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        App,
                        Pgm,
                        Lbl,
                        ChkCID,
                        bolGetNewByteStream}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndGetProgramData_V2(System.IAsyncResult asyncResult, out string Lbl) {
            object[] results = this.EndInvoke(asyncResult);
            Lbl = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void GetProgramData_V2Async(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, string Lbl, bool ChkCID, bool bolGetNewByteStream) {
            this.GetProgramData_V2Async(Purpose, SRA, SRD, OEM, App, Pgm, Lbl, ChkCID, bolGetNewByteStream, null);
        }
        
        /// <remarks/>
        public void GetProgramData_V2Async(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, string Lbl, bool ChkCID, bool bolGetNewByteStream, object userState) {
            if ((this.GetProgramData_V2OperationCompleted == null)) {
                this.GetProgramData_V2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProgramData_V2OperationCompleted);
            }
            this.InvokeAsync("GetProgramData_V2", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        App,
                        Pgm,
                        Lbl,
                        ChkCID,
                        bolGetNewByteStream}, this.GetProgramData_V2OperationCompleted, userState);
        }
        
        private void OnGetProgramData_V2OperationCompleted(object arg) {
            if ((this.GetProgramData_V2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetProgramData_V2Completed(this, new GetProgramData_V2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://programmer.melvavel-service.example/production/GetProgramData_V3", RequestNamespace="https://programmer.melvavel-service.example/production/", ResponseNamespace="https://programmer.melvavel-service.example/production/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetProgramData_V3(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, ref string Lbl, bool ChkCID, bool bolGetNewByteStream) {
            object[] results = this.Invoke("GetProgramData_V3", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        App,
                        Pgm,
                        Lbl,
                        ChkCID,
                        bolGetNewByteStream});
            Lbl = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetProgramData_V3(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, string Lbl, bool ChkCID, bool bolGetNewByteStream, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetProgramData_V3", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        App,
                        Pgm,
                        Lbl,
                        ChkCID,
                        bolGetNewByteStream}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndGetProgramData_V3(System.IAsyncResult asyncResult, out string Lbl) {
            object[] results = this.EndInvoke(asyncResult);
            Lbl = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void GetProgramData_V3Async(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, string Lbl, bool ChkCID, bool bolGetNewByteStream) {
            this.GetProgramData_V3Async(Purpose, SRA, SRD, OEM, App, Pgm, Lbl, ChkCID, bolGetNewByteStream, null);
        }
        
        /// <remarks/>
        public void GetProgramData_V3Async(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, string Lbl, bool ChkCID, bool bolGetNewByteStream, object userState) {
            if ((this.GetProgramData_V3OperationCompleted == null)) {
                this.GetProgramData_V3OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProgramData_V3OperationCompleted);
            }
            this.InvokeAsync("GetProgramData_V3", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        App,
                        Pgm,
                        Lbl,
                        ChkCID,
                        bolGetNewByteStream}, this.GetProgramData_V3OperationCompleted, userState);
        }
        
        private void OnGetProgramData_V3OperationCompleted(object arg) {
            if ((this.GetProgramData_V3Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetProgramData_V3Completed(this, new GetProgramData_V3CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://programmer.melvavel-service.example/production/GetProgramData2P3_V1", RequestNamespace="https://programmer.melvavel-service.example/production/", ResponseNamespace="https://programmer.melvavel-service.example/production/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetProgramData2P3_V1(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, ref string[] Lbl) {
            object[] results = this.Invoke("GetProgramData2P3_V1", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        App,
                        Pgm,
                        Lbl});
            Lbl = ((string[])(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetProgramData2P3_V1(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, string[] Lbl, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetProgramData2P3_V1", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        App,
                        Pgm,
                        Lbl}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndGetProgramData2P3_V1(System.IAsyncResult asyncResult, out string[] Lbl) {
            object[] results = this.EndInvoke(asyncResult);
            Lbl = ((string[])(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void GetProgramData2P3_V1Async(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, string[] Lbl) {
            this.GetProgramData2P3_V1Async(Purpose, SRA, SRD, OEM, App, Pgm, Lbl, null);
        }
        
        /// <remarks/>
        public void GetProgramData2P3_V1Async(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, string[] Lbl, object userState) {
            if ((this.GetProgramData2P3_V1OperationCompleted == null)) {
                this.GetProgramData2P3_V1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProgramData2P3_V1OperationCompleted);
            }
            this.InvokeAsync("GetProgramData2P3_V1", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        App,
                        Pgm,
                        Lbl}, this.GetProgramData2P3_V1OperationCompleted, userState);
        }
        
        private void OnGetProgramData2P3_V1OperationCompleted(object arg) {
            if ((this.GetProgramData2P3_V1Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetProgramData2P3_V1Completed(this, new GetProgramData2P3_V1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://programmer.melvavel-service.example/production/GetProgramDataLegacy", RequestNamespace="https://programmer.melvavel-service.example/production/", ResponseNamespace="https://programmer.melvavel-service.example/production/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetProgramDataLegacy(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, ref string[] Lbl, bool ChkCID) {
            object[] results = this.Invoke("GetProgramDataLegacy", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        App,
                        Pgm,
                        Lbl,
                        ChkCID});
            Lbl = ((string[])(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetProgramDataLegacy(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, string[] Lbl, bool ChkCID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetProgramDataLegacy", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        App,
                        Pgm,
                        Lbl,
                        ChkCID}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndGetProgramDataLegacy(System.IAsyncResult asyncResult, out string[] Lbl) {
            object[] results = this.EndInvoke(asyncResult);
            Lbl = ((string[])(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void GetProgramDataLegacyAsync(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, string[] Lbl, bool ChkCID) {
            this.GetProgramDataLegacyAsync(Purpose, SRA, SRD, OEM, App, Pgm, Lbl, ChkCID, null);
        }
        
        /// <remarks/>
        public void GetProgramDataLegacyAsync(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, string[] Lbl, bool ChkCID, object userState) {
            if ((this.GetProgramDataLegacyOperationCompleted == null)) {
                this.GetProgramDataLegacyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProgramDataLegacyOperationCompleted);
            }
            this.InvokeAsync("GetProgramDataLegacy", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        App,
                        Pgm,
                        Lbl,
                        ChkCID}, this.GetProgramDataLegacyOperationCompleted, userState);
        }
        
        private void OnGetProgramDataLegacyOperationCompleted(object arg) {
            if ((this.GetProgramDataLegacyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetProgramDataLegacyCompleted(this, new GetProgramDataLegacyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://programmer.melvavel-service.example/production/GetProgramDataFromLine", RequestNamespace="https://programmer.melvavel-service.example/production/", ResponseNamespace="https://programmer.melvavel-service.example/production/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetProgramDataFromLine(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, ref string[] Lbl) {
            object[] results = this.Invoke("GetProgramDataFromLine", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        App,
                        Pgm,
                        Lbl});
            Lbl = ((string[])(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetProgramDataFromLine(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, string[] Lbl, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetProgramDataFromLine", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        App,
                        Pgm,
                        Lbl}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndGetProgramDataFromLine(System.IAsyncResult asyncResult, out string[] Lbl) {
            object[] results = this.EndInvoke(asyncResult);
            Lbl = ((string[])(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void GetProgramDataFromLineAsync(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, string[] Lbl) {
            this.GetProgramDataFromLineAsync(Purpose, SRA, SRD, OEM, App, Pgm, Lbl, null);
        }
        
        /// <remarks/>
        public void GetProgramDataFromLineAsync(string Purpose, string SRA, string SRD, string OEM, string App, string Pgm, string[] Lbl, object userState) {
            if ((this.GetProgramDataFromLineOperationCompleted == null)) {
                this.GetProgramDataFromLineOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProgramDataFromLineOperationCompleted);
            }
            this.InvokeAsync("GetProgramDataFromLine", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        App,
                        Pgm,
                        Lbl}, this.GetProgramDataFromLineOperationCompleted, userState);
        }
        
        private void OnGetProgramDataFromLineOperationCompleted(object arg) {
            if ((this.GetProgramDataFromLineCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetProgramDataFromLineCompleted(this, new GetProgramDataFromLineCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://programmer.melvavel-service.example/production/GetProgramDataByPartNumber", RequestNamespace="https://programmer.melvavel-service.example/production/", ResponseNamespace="https://programmer.melvavel-service.example/production/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetProgramDataByPartNumber(string Purpose, string SRA, string SRD, string OEM, string OEMPartNumber, ref string[] Lbl, bool ChkCID) {
            object[] results = this.Invoke("GetProgramDataByPartNumber", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        OEMPartNumber,
                        Lbl,
                        ChkCID});
            Lbl = ((string[])(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetProgramDataByPartNumber(string Purpose, string SRA, string SRD, string OEM, string OEMPartNumber, string[] Lbl, bool ChkCID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetProgramDataByPartNumber", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        OEMPartNumber,
                        Lbl,
                        ChkCID}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndGetProgramDataByPartNumber(System.IAsyncResult asyncResult, out string[] Lbl) {
            object[] results = this.EndInvoke(asyncResult);
            Lbl = ((string[])(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void GetProgramDataByPartNumberAsync(string Purpose, string SRA, string SRD, string OEM, string OEMPartNumber, string[] Lbl, bool ChkCID) {
            this.GetProgramDataByPartNumberAsync(Purpose, SRA, SRD, OEM, OEMPartNumber, Lbl, ChkCID, null);
        }
        
        /// <remarks/>
        public void GetProgramDataByPartNumberAsync(string Purpose, string SRA, string SRD, string OEM, string OEMPartNumber, string[] Lbl, bool ChkCID, object userState) {
            if ((this.GetProgramDataByPartNumberOperationCompleted == null)) {
                this.GetProgramDataByPartNumberOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProgramDataByPartNumberOperationCompleted);
            }
            this.InvokeAsync("GetProgramDataByPartNumber", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        OEMPartNumber,
                        Lbl,
                        ChkCID}, this.GetProgramDataByPartNumberOperationCompleted, userState);
        }
        
        private void OnGetProgramDataByPartNumberOperationCompleted(object arg) {
            if ((this.GetProgramDataByPartNumberCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetProgramDataByPartNumberCompleted(this, new GetProgramDataByPartNumberCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://programmer.melvavel-service.example/production/GetProgramDataByPartNumber_V3", RequestNamespace="https://programmer.melvavel-service.example/production/", ResponseNamespace="https://programmer.melvavel-service.example/production/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetProgramDataByPartNumber_V3(string Purpose, string SRA, string SRD, string OEM, string OEMPartNumber, ref string[] Lbl, bool ChkCID) {
            object[] results = this.Invoke("GetProgramDataByPartNumber_V3", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        OEMPartNumber,
                        Lbl,
                        ChkCID});
            Lbl = ((string[])(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetProgramDataByPartNumber_V3(string Purpose, string SRA, string SRD, string OEM, string OEMPartNumber, string[] Lbl, bool ChkCID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetProgramDataByPartNumber_V3", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        OEMPartNumber,
                        Lbl,
                        ChkCID}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndGetProgramDataByPartNumber_V3(System.IAsyncResult asyncResult, out string[] Lbl) {
            object[] results = this.EndInvoke(asyncResult);
            Lbl = ((string[])(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void GetProgramDataByPartNumber_V3Async(string Purpose, string SRA, string SRD, string OEM, string OEMPartNumber, string[] Lbl, bool ChkCID) {
            this.GetProgramDataByPartNumber_V3Async(Purpose, SRA, SRD, OEM, OEMPartNumber, Lbl, ChkCID, null);
        }
        
        /// <remarks/>
        public void GetProgramDataByPartNumber_V3Async(string Purpose, string SRA, string SRD, string OEM, string OEMPartNumber, string[] Lbl, bool ChkCID, object userState) {
            if ((this.GetProgramDataByPartNumber_V3OperationCompleted == null)) {
                this.GetProgramDataByPartNumber_V3OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProgramDataByPartNumber_V3OperationCompleted);
            }
            this.InvokeAsync("GetProgramDataByPartNumber_V3", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        OEMPartNumber,
                        Lbl,
                        ChkCID}, this.GetProgramDataByPartNumber_V3OperationCompleted, userState);
        }
        
        private void OnGetProgramDataByPartNumber_V3OperationCompleted(object arg) {
            if ((this.GetProgramDataByPartNumber_V3Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetProgramDataByPartNumber_V3Completed(this, new GetProgramDataByPartNumber_V3CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://programmer.melvavel-service.example/production/GetFilesList", RequestNamespace="https://programmer.melvavel-service.example/production/", ResponseNamespace="https://programmer.melvavel-service.example/production/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetFilesList(string Purpose, string SRA, string SRD, string OEM, ref string FileList) {
            object[] results = this.Invoke("GetFilesList", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        FileList});
            FileList = ((string)(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetFilesList(string Purpose, string SRA, string SRD, string OEM, string FileList, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetFilesList", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        FileList}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndGetFilesList(System.IAsyncResult asyncResult, out string FileList) {
            object[] results = this.EndInvoke(asyncResult);
            FileList = ((string)(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void GetFilesListAsync(string Purpose, string SRA, string SRD, string OEM, string FileList) {
            this.GetFilesListAsync(Purpose, SRA, SRD, OEM, FileList, null);
        }
        
        /// <remarks/>
        public void GetFilesListAsync(string Purpose, string SRA, string SRD, string OEM, string FileList, object userState) {
            if ((this.GetFilesListOperationCompleted == null)) {
                this.GetFilesListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetFilesListOperationCompleted);
            }
            this.InvokeAsync("GetFilesList", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        FileList}, this.GetFilesListOperationCompleted, userState);
        }
        
        private void OnGetFilesListOperationCompleted(object arg) {
            if ((this.GetFilesListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetFilesListCompleted(this, new GetFilesListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://programmer.melvavel-service.example/production/GetFilesByOEMCode", RequestNamespace="https://programmer.melvavel-service.example/production/", ResponseNamespace="https://programmer.melvavel-service.example/production/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ProgramMetadata[] GetFilesByOEMCode(string Purpose, string SRA, string SRD, string OEMCode) {
            object[] results = this.Invoke("GetFilesByOEMCode", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEMCode});
            return ((ProgramMetadata[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetFilesByOEMCode(string Purpose, string SRA, string SRD, string OEMCode, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetFilesByOEMCode", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEMCode}, callback, asyncState);
        }
        
        /// <remarks/>
        public ProgramMetadata[] EndGetFilesByOEMCode(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ProgramMetadata[])(results[0]));
        }
        
        /// <remarks/>
        public void GetFilesByOEMCodeAsync(string Purpose, string SRA, string SRD, string OEMCode) {
            this.GetFilesByOEMCodeAsync(Purpose, SRA, SRD, OEMCode, null);
        }
        
        /// <remarks/>
        public void GetFilesByOEMCodeAsync(string Purpose, string SRA, string SRD, string OEMCode, object userState) {
            if ((this.GetFilesByOEMCodeOperationCompleted == null)) {
                this.GetFilesByOEMCodeOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetFilesByOEMCodeOperationCompleted);
            }
            this.InvokeAsync("GetFilesByOEMCode", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEMCode}, this.GetFilesByOEMCodeOperationCompleted, userState);
        }
        
        private void OnGetFilesByOEMCodeOperationCompleted(object arg) {
            if ((this.GetFilesByOEMCodeCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetFilesByOEMCodeCompleted(this, new GetFilesByOEMCodeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://programmer.melvavel-service.example/production/GetOEMsList", RequestNamespace="https://programmer.melvavel-service.example/production/", ResponseNamespace="https://programmer.melvavel-service.example/production/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetOEMsList(string Purpose, string SRA, string SRD, ref System.Data.DataSet List) {
            object[] results = this.Invoke("GetOEMsList", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        List});
            List = ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetOEMsList(string Purpose, string SRA, string SRD, System.Data.DataSet List, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetOEMsList", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        List}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndGetOEMsList(System.IAsyncResult asyncResult, out System.Data.DataSet List) {
            object[] results = this.EndInvoke(asyncResult);
            List = ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        public void GetOEMsListAsync(string Purpose, string SRA, string SRD, System.Data.DataSet List) {
            this.GetOEMsListAsync(Purpose, SRA, SRD, List, null);
        }
        
        /// <remarks/>
        public void GetOEMsListAsync(string Purpose, string SRA, string SRD, System.Data.DataSet List, object userState) {
            if ((this.GetOEMsListOperationCompleted == null)) {
                this.GetOEMsListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetOEMsListOperationCompleted);
            }
            this.InvokeAsync("GetOEMsList", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        List}, this.GetOEMsListOperationCompleted, userState);
        }
        
        private void OnGetOEMsListOperationCompleted(object arg) {
            if ((this.GetOEMsListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetOEMsListCompleted(this, new GetOEMsListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://programmer.melvavel-service.example/production/GetMPTsList", RequestNamespace="https://programmer.melvavel-service.example/production/", ResponseNamespace="https://programmer.melvavel-service.example/production/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetMPTsList(string Purpose, string SRA, string SRD, ref System.Data.DataSet List) {
            object[] results = this.Invoke("GetMPTsList", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        List});
            List = ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetMPTsList(string Purpose, string SRA, string SRD, System.Data.DataSet List, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetMPTsList", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        List}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndGetMPTsList(System.IAsyncResult asyncResult, out System.Data.DataSet List) {
            object[] results = this.EndInvoke(asyncResult);
            List = ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        public void GetMPTsListAsync(string Purpose, string SRA, string SRD, System.Data.DataSet List) {
            this.GetMPTsListAsync(Purpose, SRA, SRD, List, null);
        }
        
        /// <remarks/>
        public void GetMPTsListAsync(string Purpose, string SRA, string SRD, System.Data.DataSet List, object userState) {
            if ((this.GetMPTsListOperationCompleted == null)) {
                this.GetMPTsListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetMPTsListOperationCompleted);
            }
            this.InvokeAsync("GetMPTsList", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        List}, this.GetMPTsListOperationCompleted, userState);
        }
        
        private void OnGetMPTsListOperationCompleted(object arg) {
            if ((this.GetMPTsListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetMPTsListCompleted(this, new GetMPTsListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://programmer.melvavel-service.example/production/GetPogramsMPTsList", RequestNamespace="https://programmer.melvavel-service.example/production/", ResponseNamespace="https://programmer.melvavel-service.example/production/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetPogramsMPTsList(string Purpose, string SRA, string SRD, int OEMID, ref System.Data.DataSet List) {
            object[] results = this.Invoke("GetPogramsMPTsList", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEMID,
                        List});
            List = ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetPogramsMPTsList(string Purpose, string SRA, string SRD, int OEMID, System.Data.DataSet List, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetPogramsMPTsList", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEMID,
                        List}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndGetPogramsMPTsList(System.IAsyncResult asyncResult, out System.Data.DataSet List) {
            object[] results = this.EndInvoke(asyncResult);
            List = ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        public void GetPogramsMPTsListAsync(string Purpose, string SRA, string SRD, int OEMID, System.Data.DataSet List) {
            this.GetPogramsMPTsListAsync(Purpose, SRA, SRD, OEMID, List, null);
        }
        
        /// <remarks/>
        public void GetPogramsMPTsListAsync(string Purpose, string SRA, string SRD, int OEMID, System.Data.DataSet List, object userState) {
            if ((this.GetPogramsMPTsListOperationCompleted == null)) {
                this.GetPogramsMPTsListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPogramsMPTsListOperationCompleted);
            }
            this.InvokeAsync("GetPogramsMPTsList", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEMID,
                        List}, this.GetPogramsMPTsListOperationCompleted, userState);
        }
        
        private void OnGetPogramsMPTsListOperationCompleted(object arg) {
            if ((this.GetPogramsMPTsListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetPogramsMPTsListCompleted(this, new GetPogramsMPTsListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://programmer.melvavel-service.example/production/GetPartsList", RequestNamespace="https://programmer.melvavel-service.example/production/", ResponseNamespace="https://programmer.melvavel-service.example/production/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetPartsList(string Purpose, string SRA, string SRD, int OEMID, ref System.Data.DataSet List) {
            object[] results = this.Invoke("GetPartsList", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEMID,
                        List});
            List = ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetPartsList(string Purpose, string SRA, string SRD, int OEMID, System.Data.DataSet List, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetPartsList", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEMID,
                        List}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndGetPartsList(System.IAsyncResult asyncResult, out System.Data.DataSet List) {
            object[] results = this.EndInvoke(asyncResult);
            List = ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        public void GetPartsListAsync(string Purpose, string SRA, string SRD, int OEMID, System.Data.DataSet List) {
            this.GetPartsListAsync(Purpose, SRA, SRD, OEMID, List, null);
        }
        
        /// <remarks/>
        public void GetPartsListAsync(string Purpose, string SRA, string SRD, int OEMID, System.Data.DataSet List, object userState) {
            if ((this.GetPartsListOperationCompleted == null)) {
                this.GetPartsListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPartsListOperationCompleted);
            }
            this.InvokeAsync("GetPartsList", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEMID,
                        List}, this.GetPartsListOperationCompleted, userState);
        }
        
        private void OnGetPartsListOperationCompleted(object arg) {
            if ((this.GetPartsListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetPartsListCompleted(this, new GetPartsListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://programmer.melvavel-service.example/production/GetVoltsList", RequestNamespace="https://programmer.melvavel-service.example/production/", ResponseNamespace="https://programmer.melvavel-service.example/production/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetVoltsList(string Purpose, string SRA, string SRD, int OEMID, int MPTID, ref System.Data.DataSet List) {
            object[] results = this.Invoke("GetVoltsList", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEMID,
                        MPTID,
                        List});
            List = ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetVoltsList(string Purpose, string SRA, string SRD, int OEMID, int MPTID, System.Data.DataSet List, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetVoltsList", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEMID,
                        MPTID,
                        List}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndGetVoltsList(System.IAsyncResult asyncResult, out System.Data.DataSet List) {
            object[] results = this.EndInvoke(asyncResult);
            List = ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        public void GetVoltsListAsync(string Purpose, string SRA, string SRD, int OEMID, int MPTID, System.Data.DataSet List) {
            this.GetVoltsListAsync(Purpose, SRA, SRD, OEMID, MPTID, List, null);
        }
        
        /// <remarks/>
        public void GetVoltsListAsync(string Purpose, string SRA, string SRD, int OEMID, int MPTID, System.Data.DataSet List, object userState) {
            if ((this.GetVoltsListOperationCompleted == null)) {
                this.GetVoltsListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetVoltsListOperationCompleted);
            }
            this.InvokeAsync("GetVoltsList", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEMID,
                        MPTID,
                        List}, this.GetVoltsListOperationCompleted, userState);
        }
        
        private void OnGetVoltsListOperationCompleted(object arg) {
            if ((this.GetVoltsListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetVoltsListCompleted(this, new GetVoltsListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://programmer.melvavel-service.example/production/GetHPsList", RequestNamespace="https://programmer.melvavel-service.example/production/", ResponseNamespace="https://programmer.melvavel-service.example/production/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetHPsList(string Purpose, string SRA, string SRD, int OEMID, int MPTID, ref System.Data.DataSet List) {
            object[] results = this.Invoke("GetHPsList", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEMID,
                        MPTID,
                        List});
            List = ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetHPsList(string Purpose, string SRA, string SRD, int OEMID, int MPTID, System.Data.DataSet List, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetHPsList", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEMID,
                        MPTID,
                        List}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndGetHPsList(System.IAsyncResult asyncResult, out System.Data.DataSet List) {
            object[] results = this.EndInvoke(asyncResult);
            List = ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        public void GetHPsListAsync(string Purpose, string SRA, string SRD, int OEMID, int MPTID, System.Data.DataSet List) {
            this.GetHPsListAsync(Purpose, SRA, SRD, OEMID, MPTID, List, null);
        }
        
        /// <remarks/>
        public void GetHPsListAsync(string Purpose, string SRA, string SRD, int OEMID, int MPTID, System.Data.DataSet List, object userState) {
            if ((this.GetHPsListOperationCompleted == null)) {
                this.GetHPsListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetHPsListOperationCompleted);
            }
            this.InvokeAsync("GetHPsList", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEMID,
                        MPTID,
                        List}, this.GetHPsListOperationCompleted, userState);
        }
        
        private void OnGetHPsListOperationCompleted(object arg) {
            if ((this.GetHPsListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetHPsListCompleted(this, new GetHPsListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://programmer.melvavel-service.example/production/GetAppsAndPgmsListByMPT", RequestNamespace="https://programmer.melvavel-service.example/production/", ResponseNamespace="https://programmer.melvavel-service.example/production/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetAppsAndPgmsListByMPT(string Purpose, string SRA, string SRD, int OEMID, int MPTID, ref System.Data.DataSet List) {
            object[] results = this.Invoke("GetAppsAndPgmsListByMPT", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEMID,
                        MPTID,
                        List});
            List = ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetAppsAndPgmsListByMPT(string Purpose, string SRA, string SRD, int OEMID, int MPTID, System.Data.DataSet List, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetAppsAndPgmsListByMPT", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEMID,
                        MPTID,
                        List}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndGetAppsAndPgmsListByMPT(System.IAsyncResult asyncResult, out System.Data.DataSet List) {
            object[] results = this.EndInvoke(asyncResult);
            List = ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        public void GetAppsAndPgmsListByMPTAsync(string Purpose, string SRA, string SRD, int OEMID, int MPTID, System.Data.DataSet List) {
            this.GetAppsAndPgmsListByMPTAsync(Purpose, SRA, SRD, OEMID, MPTID, List, null);
        }
        
        /// <remarks/>
        public void GetAppsAndPgmsListByMPTAsync(string Purpose, string SRA, string SRD, int OEMID, int MPTID, System.Data.DataSet List, object userState) {
            if ((this.GetAppsAndPgmsListByMPTOperationCompleted == null)) {
                this.GetAppsAndPgmsListByMPTOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAppsAndPgmsListByMPTOperationCompleted);
            }
            this.InvokeAsync("GetAppsAndPgmsListByMPT", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEMID,
                        MPTID,
                        List}, this.GetAppsAndPgmsListByMPTOperationCompleted, userState);
        }
        
        private void OnGetAppsAndPgmsListByMPTOperationCompleted(object arg) {
            if ((this.GetAppsAndPgmsListByMPTCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetAppsAndPgmsListByMPTCompleted(this, new GetAppsAndPgmsListByMPTCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://programmer.melvavel-service.example/production/GetAppsAndPgmsListByPartNumber", RequestNamespace="https://programmer.melvavel-service.example/production/", ResponseNamespace="https://programmer.melvavel-service.example/production/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetAppsAndPgmsListByPartNumber(string Purpose, string SRA, string SRD, int OEMID, string PrtNbr, ref System.Data.DataSet List) {
            object[] results = this.Invoke("GetAppsAndPgmsListByPartNumber", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEMID,
                        PrtNbr,
                        List});
            List = ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetAppsAndPgmsListByPartNumber(string Purpose, string SRA, string SRD, int OEMID, string PrtNbr, System.Data.DataSet List, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetAppsAndPgmsListByPartNumber", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEMID,
                        PrtNbr,
                        List}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndGetAppsAndPgmsListByPartNumber(System.IAsyncResult asyncResult, out System.Data.DataSet List) {
            object[] results = this.EndInvoke(asyncResult);
            List = ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        public void GetAppsAndPgmsListByPartNumberAsync(string Purpose, string SRA, string SRD, int OEMID, string PrtNbr, System.Data.DataSet List) {
            this.GetAppsAndPgmsListByPartNumberAsync(Purpose, SRA, SRD, OEMID, PrtNbr, List, null);
        }
        
        /// <remarks/>
        public void GetAppsAndPgmsListByPartNumberAsync(string Purpose, string SRA, string SRD, int OEMID, string PrtNbr, System.Data.DataSet List, object userState) {
            if ((this.GetAppsAndPgmsListByPartNumberOperationCompleted == null)) {
                this.GetAppsAndPgmsListByPartNumberOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAppsAndPgmsListByPartNumberOperationCompleted);
            }
            this.InvokeAsync("GetAppsAndPgmsListByPartNumber", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEMID,
                        PrtNbr,
                        List}, this.GetAppsAndPgmsListByPartNumberOperationCompleted, userState);
        }
        
        private void OnGetAppsAndPgmsListByPartNumberOperationCompleted(object arg) {
            if ((this.GetAppsAndPgmsListByPartNumberCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetAppsAndPgmsListByPartNumberCompleted(this, new GetAppsAndPgmsListByPartNumberCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://programmer.melvavel-service.example/production/GetAppsAndPgmsListByAppNamePgmName", RequestNamespace="https://programmer.melvavel-service.example/production/", ResponseNamespace="https://programmer.melvavel-service.example/production/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetAppsAndPgmsListByAppNamePgmName(string Purpose, string SRA, string SRD, int OEMID, string AppName, string PgmName, ref System.Data.DataSet List) {
            object[] results = this.Invoke("GetAppsAndPgmsListByAppNamePgmName", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEMID,
                        AppName,
                        PgmName,
                        List});
            List = ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetAppsAndPgmsListByAppNamePgmName(string Purpose, string SRA, string SRD, int OEMID, string AppName, string PgmName, System.Data.DataSet List, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetAppsAndPgmsListByAppNamePgmName", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEMID,
                        AppName,
                        PgmName,
                        List}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndGetAppsAndPgmsListByAppNamePgmName(System.IAsyncResult asyncResult, out System.Data.DataSet List) {
            object[] results = this.EndInvoke(asyncResult);
            List = ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        public void GetAppsAndPgmsListByAppNamePgmNameAsync(string Purpose, string SRA, string SRD, int OEMID, string AppName, string PgmName, System.Data.DataSet List) {
            this.GetAppsAndPgmsListByAppNamePgmNameAsync(Purpose, SRA, SRD, OEMID, AppName, PgmName, List, null);
        }
        
        /// <remarks/>
        public void GetAppsAndPgmsListByAppNamePgmNameAsync(string Purpose, string SRA, string SRD, int OEMID, string AppName, string PgmName, System.Data.DataSet List, object userState) {
            if ((this.GetAppsAndPgmsListByAppNamePgmNameOperationCompleted == null)) {
                this.GetAppsAndPgmsListByAppNamePgmNameOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAppsAndPgmsListByAppNamePgmNameOperationCompleted);
            }
            this.InvokeAsync("GetAppsAndPgmsListByAppNamePgmName", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEMID,
                        AppName,
                        PgmName,
                        List}, this.GetAppsAndPgmsListByAppNamePgmNameOperationCompleted, userState);
        }
        
        private void OnGetAppsAndPgmsListByAppNamePgmNameOperationCompleted(object arg) {
            if ((this.GetAppsAndPgmsListByAppNamePgmNameCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetAppsAndPgmsListByAppNamePgmNameCompleted(this, new GetAppsAndPgmsListByAppNamePgmNameCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://programmer.melvavel-service.example/production/GetRawFileContents", RequestNamespace="https://programmer.melvavel-service.example/production/", ResponseNamespace="https://programmer.melvavel-service.example/production/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetRawFileContents(string Purpose, string SRA, string SRD, string OEMCode, string FileName) {
            object[] results = this.Invoke("GetRawFileContents", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEMCode,
                        FileName});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetRawFileContents(string Purpose, string SRA, string SRD, string OEMCode, string FileName, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetRawFileContents", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEMCode,
                        FileName}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndGetRawFileContents(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void GetRawFileContentsAsync(string Purpose, string SRA, string SRD, string OEMCode, string FileName) {
            this.GetRawFileContentsAsync(Purpose, SRA, SRD, OEMCode, FileName, null);
        }
        
        /// <remarks/>
        public void GetRawFileContentsAsync(string Purpose, string SRA, string SRD, string OEMCode, string FileName, object userState) {
            if ((this.GetRawFileContentsOperationCompleted == null)) {
                this.GetRawFileContentsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetRawFileContentsOperationCompleted);
            }
            this.InvokeAsync("GetRawFileContents", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEMCode,
                        FileName}, this.GetRawFileContentsOperationCompleted, userState);
        }
        
        private void OnGetRawFileContentsOperationCompleted(object arg) {
            if ((this.GetRawFileContentsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetRawFileContentsCompleted(this, new GetRawFileContentsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://programmer.melvavel-service.example/production/GetProgramSummaryByAppName", RequestNamespace="https://programmer.melvavel-service.example/production/", ResponseNamespace="https://programmer.melvavel-service.example/production/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetProgramSummaryByAppName(string Purpose, string SRA, string SRD, string OEM, string AppName, string PgmName, ref string MotorVolts, ref string MotorHP, ref string MotorProductType, ref string OEMPartNumber, ref string PgmNotes) {
            object[] results = this.Invoke("GetProgramSummaryByAppName", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        AppName,
                        PgmName,
                        MotorVolts,
                        MotorHP,
                        MotorProductType,
                        OEMPartNumber,
                        PgmNotes});
            MotorVolts = ((string)(results[0]));
            MotorHP = ((string)(results[1]));
            MotorProductType = ((string)(results[2]));
            OEMPartNumber = ((string)(results[3]));
            PgmNotes = ((string)(results[4]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetProgramSummaryByAppName(string Purpose, string SRA, string SRD, string OEM, string AppName, string PgmName, string MotorVolts, string MotorHP, string MotorProductType, string OEMPartNumber, string PgmNotes, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetProgramSummaryByAppName", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        AppName,
                        PgmName,
                        MotorVolts,
                        MotorHP,
                        MotorProductType,
                        OEMPartNumber,
                        PgmNotes}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndGetProgramSummaryByAppName(System.IAsyncResult asyncResult, out string MotorVolts, out string MotorHP, out string MotorProductType, out string OEMPartNumber, out string PgmNotes) {
            object[] results = this.EndInvoke(asyncResult);
            MotorVolts = ((string)(results[0]));
            MotorHP = ((string)(results[1]));
            MotorProductType = ((string)(results[2]));
            OEMPartNumber = ((string)(results[3]));
            PgmNotes = ((string)(results[4]));
        }
        
        /// <remarks/>
        public void GetProgramSummaryByAppNameAsync(string Purpose, string SRA, string SRD, string OEM, string AppName, string PgmName, string MotorVolts, string MotorHP, string MotorProductType, string OEMPartNumber, string PgmNotes) {
            this.GetProgramSummaryByAppNameAsync(Purpose, SRA, SRD, OEM, AppName, PgmName, MotorVolts, MotorHP, MotorProductType, OEMPartNumber, PgmNotes, null);
        }
        
        /// <remarks/>
        public void GetProgramSummaryByAppNameAsync(string Purpose, string SRA, string SRD, string OEM, string AppName, string PgmName, string MotorVolts, string MotorHP, string MotorProductType, string OEMPartNumber, string PgmNotes, object userState) {
            if ((this.GetProgramSummaryByAppNameOperationCompleted == null)) {
                this.GetProgramSummaryByAppNameOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProgramSummaryByAppNameOperationCompleted);
            }
            this.InvokeAsync("GetProgramSummaryByAppName", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        AppName,
                        PgmName,
                        MotorVolts,
                        MotorHP,
                        MotorProductType,
                        OEMPartNumber,
                        PgmNotes}, this.GetProgramSummaryByAppNameOperationCompleted, userState);
        }
        
        private void OnGetProgramSummaryByAppNameOperationCompleted(object arg) {
            if ((this.GetProgramSummaryByAppNameCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetProgramSummaryByAppNameCompleted(this, new GetProgramSummaryByAppNameCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://programmer.melvavel-service.example/production/GetProgramSummaryByPartNumber", RequestNamespace="https://programmer.melvavel-service.example/production/", ResponseNamespace="https://programmer.melvavel-service.example/production/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetProgramSummaryByPartNumber(string Purpose, string SRA, string SRD, string OEM, string PrtNbr, ref string MotorVolts, ref string MotorHP, ref string MotorProductType, ref string PgmNotes) {
            object[] results = this.Invoke("GetProgramSummaryByPartNumber", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        PrtNbr,
                        MotorVolts,
                        MotorHP,
                        MotorProductType,
                        PgmNotes});
            MotorVolts = ((string)(results[0]));
            MotorHP = ((string)(results[1]));
            MotorProductType = ((string)(results[2]));
            PgmNotes = ((string)(results[3]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetProgramSummaryByPartNumber(string Purpose, string SRA, string SRD, string OEM, string PrtNbr, string MotorVolts, string MotorHP, string MotorProductType, string PgmNotes, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetProgramSummaryByPartNumber", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        PrtNbr,
                        MotorVolts,
                        MotorHP,
                        MotorProductType,
                        PgmNotes}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndGetProgramSummaryByPartNumber(System.IAsyncResult asyncResult, out string MotorVolts, out string MotorHP, out string MotorProductType, out string PgmNotes) {
            object[] results = this.EndInvoke(asyncResult);
            MotorVolts = ((string)(results[0]));
            MotorHP = ((string)(results[1]));
            MotorProductType = ((string)(results[2]));
            PgmNotes = ((string)(results[3]));
        }
        
        /// <remarks/>
        public void GetProgramSummaryByPartNumberAsync(string Purpose, string SRA, string SRD, string OEM, string PrtNbr, string MotorVolts, string MotorHP, string MotorProductType, string PgmNotes) {
            this.GetProgramSummaryByPartNumberAsync(Purpose, SRA, SRD, OEM, PrtNbr, MotorVolts, MotorHP, MotorProductType, PgmNotes, null);
        }
        
        /// <remarks/>
        public void GetProgramSummaryByPartNumberAsync(string Purpose, string SRA, string SRD, string OEM, string PrtNbr, string MotorVolts, string MotorHP, string MotorProductType, string PgmNotes, object userState) {
            if ((this.GetProgramSummaryByPartNumberOperationCompleted == null)) {
                this.GetProgramSummaryByPartNumberOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProgramSummaryByPartNumberOperationCompleted);
            }
            this.InvokeAsync("GetProgramSummaryByPartNumber", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        PrtNbr,
                        MotorVolts,
                        MotorHP,
                        MotorProductType,
                        PgmNotes}, this.GetProgramSummaryByPartNumberOperationCompleted, userState);
        }
        
        private void OnGetProgramSummaryByPartNumberOperationCompleted(object arg) {
            if ((this.GetProgramSummaryByPartNumberCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetProgramSummaryByPartNumberCompleted(this, new GetProgramSummaryByPartNumberCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://programmer.melvavel-service.example/production/DeleteProgram", RequestNamespace="https://programmer.melvavel-service.example/production/", ResponseNamespace="https://programmer.melvavel-service.example/production/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void DeleteProgram(string Purpose, string SRA, string SRD, string OEM, string AppName, string PgmName) {
            this.Invoke("DeleteProgram", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        AppName,
                        PgmName});
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginDeleteProgram(string Purpose, string SRA, string SRD, string OEM, string AppName, string PgmName, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("DeleteProgram", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        AppName,
                        PgmName}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndDeleteProgram(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        /// <remarks/>
        public void DeleteProgramAsync(string Purpose, string SRA, string SRD, string OEM, string AppName, string PgmName) {
            this.DeleteProgramAsync(Purpose, SRA, SRD, OEM, AppName, PgmName, null);
        }
        
        /// <remarks/>
        public void DeleteProgramAsync(string Purpose, string SRA, string SRD, string OEM, string AppName, string PgmName, object userState) {
            if ((this.DeleteProgramOperationCompleted == null)) {
                this.DeleteProgramOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteProgramOperationCompleted);
            }
            this.InvokeAsync("DeleteProgram", new object[] {
                        Purpose,
                        SRA,
                        SRD,
                        OEM,
                        AppName,
                        PgmName}, this.DeleteProgramOperationCompleted, userState);
        }
        
        private void OnDeleteProgramOperationCompleted(object arg) {
            if ((this.DeleteProgramCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeleteProgramCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }
}
