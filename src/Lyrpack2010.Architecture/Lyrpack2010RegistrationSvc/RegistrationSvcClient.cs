namespace Lyrpack2010.Architecture.Lyrpack2010RegistrationSvc {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public class RegistrationSvcClient : System.ServiceModel.ClientBase<Lyrpack2010.Architecture.Lyrpack2010RegistrationSvc.IRegistrationSvc>, Lyrpack2010.Architecture.Lyrpack2010RegistrationSvc.IRegistrationSvc {
        
        public RegistrationSvcClient() {
        }
        
        public RegistrationSvcClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public RegistrationSvcClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public RegistrationSvcClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public RegistrationSvcClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public bool Register(string email, System.Guid registrationId, System.Guid machineId) {
            return base.Channel.Register(email, registrationId, machineId);
        }
        
        public bool IsRegistered(string email, System.Guid registrationId, System.Guid machineId) {
            return base.Channel.IsRegistered(email, registrationId, machineId);
        }
        
        public bool Deregister(string email, System.Guid registrationId, System.Guid machineId) {
            return base.Channel.Deregister(email, registrationId, machineId);
        }
    }
}
