namespace DorsaTra.Shared.WebServicesProxy {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void DeleteProgramCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void GetAppsAndPgmsListByAppNamePgmNameCompletedEventHandler(object sender, GetAppsAndPgmsListByAppNamePgmNameCompletedEventArgs e);

    public enum ClientTypeEnum {
        
        Production,
        
        Development,
    }
}
