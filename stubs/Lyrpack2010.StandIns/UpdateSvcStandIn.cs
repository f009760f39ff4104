// Stand-in for the update service, which cannot be had here. It hosts IUpdateSvc and serves the
// version and the installer file it was given; a missing file is served as null.
using System;
using System.IO;
using System.ServiceModel;
using Lyrpack2010.Architecture.Lyrpack2010UpdateSvc;

namespace Lyrpack2010.StandIns
{
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
	public class UpdateSvcStandIn : IUpdateSvc
	{
		private readonly String propVersion;
		private readonly String propInstallerFile;

		private UpdateSvcStandIn(String version, String installerFile)
		{
			propVersion = version;
			propInstallerFile = installerFile;
		}

		public static ServiceHost Open(String address, String version, String installerFile)
		{
			BasicHttpBinding binding = new BasicHttpBinding();
			binding.MaxReceivedMessageSize = 268435456;

			ServiceHost host = new ServiceHost(new UpdateSvcStandIn(version, installerFile), new Uri(address));
			host.AddServiceEndpoint(typeof(IUpdateSvc), binding, String.Empty);
			host.Open();
			return host;
		}

		public String GetLatestUpdateVersion()
		{
			return propVersion;
		}

		public String GetLatestUpdateFileName()
		{
			return Path.GetFileName(propInstallerFile);
		}

		public String GetLatestUpdateDescription()
		{
			return "Lyrpack2010 " + propVersion;
		}

		public byte[] GetLatestUpdate()
		{
			return File.Exists(propInstallerFile) ? File.ReadAllBytes(propInstallerFile) : null;
		}
	}
}
