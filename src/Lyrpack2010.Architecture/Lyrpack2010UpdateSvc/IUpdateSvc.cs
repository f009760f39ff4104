namespace Lyrpack2010.Architecture.Lyrpack2010UpdateSvc {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://cysafen.com", ConfigurationName="Lyrpack2010UpdateSvc.IUpdateSvc")]
    public interface IUpdateSvc {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://cysafen.com/IUpdateSvc/GetLatestUpdateVersion", ReplyAction="http://cysafen.com/IUpdateSvc/GetLatestUpdateVersionResponse")]
        string GetLatestUpdateVersion();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://cysafen.com/IUpdateSvc/GetLatestUpdateFileName", ReplyAction="http://cysafen.com/IUpdateSvc/GetLatestUpdateFileNameResponse")]
        string GetLatestUpdateFileName();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://cysafen.com/IUpdateSvc/GetLatestUpdateDescription", ReplyAction="http://cysafen.com/IUpdateSvc/GetLatestUpdateDescriptionResponse")]
        string GetLatestUpdateDescription();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://cysafen.com/IUpdateSvc/GetLatestUpdate", ReplyAction="http://cysafen.com/IUpdateSvc/GetLatestUpdateResponse")]
        byte[] GetLatestUpdate();
    }
}
