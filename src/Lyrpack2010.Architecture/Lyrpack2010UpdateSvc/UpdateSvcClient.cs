namespace Lyrpack2010.Architecture.Lyrpack2010UpdateSvc {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class UpdateSvcClient : System.ServiceModel.ClientBase<Lyrpack2010.Architecture.Lyrpack2010UpdateSvc.IUpdateSvc>, Lyrpack2010.Architecture.Lyrpack2010UpdateSvc.IUpdateSvc {
        
        public UpdateSvcClient() {
        }
        
        public UpdateSvcClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public UpdateSvcClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public UpdateSvcClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public UpdateSvcClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public string GetLatestUpdateVersion() {
            return base.Channel.GetLatestUpdateVersion();
        }
        
        public string GetLatestUpdateFileName() {
            return base.Channel.GetLatestUpdateFileName();
        }
        
        public string GetLatestUpdateDescription() {
            return base.Channel.GetLatestUpdateDescription();
        }
        
        public byte[] GetLatestUpdate() {
            return base.Channel.GetLatestUpdate();
        }
    }
}
