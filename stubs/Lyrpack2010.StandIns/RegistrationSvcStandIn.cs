// Stand-in for the registration service, a licence server that cannot be had here. It hosts
// IRegistrationSvc and refuses every call: no registration, check or deregistration passes.
using System;
using System.ServiceModel;
using Lyrpack2010.Architecture.Lyrpack2010RegistrationSvc;

namespace Lyrpack2010.StandIns
{
	public class RegistrationSvcStandIn : IRegistrationSvc
	{
		public static ServiceHost Open(String address)
		{
			ServiceHost host = new ServiceHost(typeof(RegistrationSvcStandIn), new Uri(address));
			host.AddServiceEndpoint(typeof(IRegistrationSvc), new BasicHttpBinding(), String.Empty);
			host.Open();
			return host;
		}

		public bool Register(String email, Guid registrationId, Guid machineId)
		{
			return false;
		}

		public bool IsRegistered(String email, Guid registrationId, Guid machineId)
		{
			return false;
		}

		public bool Deregister(String email, Guid registrationId, Guid machineId)
		{
			return false;
		}
	}
}
