namespace Lyrpack2010.Tests
{
    using System;
    using System.CodeDom.Compiler;
    using System.IO;
    using System.ServiceModel;
    using System.Threading;
    using Lyrpack2010.Architecture;
    using Lyrpack2010.StandIns;
    using Microsoft.CSharp;
    using Microsoft.Win32;
    using Xunit;

    /// <summary>
    /// The built updater, run as the update window runs it, against the update stand-in at the
    /// address of its App.config.
    /// </summary>
    public sealed class UpdateTests : IDisposable
    {
        private const string Address = "http://127.0.0.1:8732/UpdateSvc";

        private readonly string work = Path.Combine(Path.GetTempPath(), "update-" + Guid.NewGuid());
        private readonly string installer;
        private readonly string installed;
        private readonly string downloaded = Path.Combine(SharedStrings.UpdateFileStoragePath, "Lyrpack2010Update.exe");

        public UpdateTests()
        {
            Directory.CreateDirectory(this.work);
            this.installer = Path.Combine(this.work, "installer.exe");
            this.installed = Path.Combine(this.work, "installed.txt");
            File.Delete(this.downloaded);

            // A harmless installer that only leaves a mark that it ran.
            var parameters = new CompilerParameters { GenerateExecutable = true, OutputAssembly = this.installer };
            string source = "class Installer { static void Main() { System.IO.File.WriteAllText(@\"" + this.installed + "\", \"ran\"); } }";
            Assert.Empty(new CSharpCodeProvider().CompileAssemblyFromSource(parameters, source).Errors);
        }

        public void Dispose()
        {
            Directory.Delete(this.work, true);
        }

        private static int RunUpdater(string installedVersion)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey("Software\\Cysafen2010\\Lyrpack2010"))
            {
                key.SetValue("VersionNumber", installedVersion);
                key.Flush();
            }

            int result;
            Assert.True(SharedMethods.TryRunProcess(Path.Combine(SharedStrings.StartupFolder, "Lyrpack2010.UpdateInitiator.exe"), true, out result));

            // Unix keeps only the low byte of an exit code: -1 comes back as 255.
            return (sbyte)result;
        }

        [Fact]
        public void NewerVersionIsDownloadedAndItsInstallerStarted()
        {
            ServiceHost service = UpdateSvcStandIn.Open(Address, "1.2.0.0", this.installer);
            try
            {
                Assert.Equal(0, RunUpdater("1.1.0.0"));
            }
            finally
            {
                service.Close();
            }

            Assert.Equal(File.ReadAllBytes(this.installer), File.ReadAllBytes(this.downloaded));
            for (int wait = 0; wait < 100 && !File.Exists(this.installed); wait++)
            {
                Thread.Sleep(100);
            }

            Assert.True(File.Exists(this.installed));
        }

        [Theory]
        [InlineData("1.2.0.0", "1.2.0.0", true, -1)]
        [InlineData("", "1.2.0.0", true, -1)]
        [InlineData("1.1.0.0", null, true, -1)]
        [InlineData("1.1.0.0", "1.2.0.0", false, -2)]
        public void UpdaterExitCodeTellsWhatFailed(string installedVersion, string servedVersion, bool installerServed, int exitCode)
        {
            ServiceHost service = servedVersion == null ? null : UpdateSvcStandIn.Open(Address, servedVersion, installerServed ? this.installer : this.installed);
            try
            {
                Assert.Equal(exitCode, RunUpdater(installedVersion));
            }
            finally
            {
                if (service != null)
                {
                    service.Close();
                }
            }

            Assert.False(File.Exists(this.downloaded));
        }
    }
}
