namespace Lyrpack2010.Architecture.Lyrpack2010RegistrationSvc {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://cysafen.com", ConfigurationName="Lyrpack2010RegistrationSvc.IRegistrationSvc")]
    public interface IRegistrationSvc {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://cysafen.com/IRegistrationSvc/Register", ReplyAction="http://cysafen.com/IRegistrationSvc/RegisterResponse")]
        bool Register(string email, System.Guid registrationId, System.Guid machineId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://cysafen.com/IRegistrationSvc/IsRegistered", ReplyAction="http://cysafen.com/IRegistrationSvc/IsRegisteredResponse")]
        bool IsRegistered(string email, System.Guid registrationId, System.Guid machineId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://cysafen.com/IRegistrationSvc/Deregister", ReplyAction="http://cysafen.com/IRegistrationSvc/DeregisterResponse")]
        bool Deregister(string email, System.Guid registrationId, System.Guid machineId);
    }
}
