namespace Lyrpack2010.Tests
{
    using System;
    using System.ServiceModel;
    using Lyrpack2010.Architecture;
    using Lyrpack2010.StandIns;
    using Xunit;

    /// <summary>
    /// RegisterMethods against the refusing registration stand-in, at the address of App.config.
    /// </summary>
    public class RegistrationTests
    {
        private const string Address = "http://127.0.0.1:8731/RegistrationSvc";

        [Fact]
        public void RefusedRegistrationStoresNothing()
        {
            ServiceHost service = RegistrationSvcStandIn.Open(Address);
            try
            {
                Assert.False(RegisterMethods.Register("user@example.com", Guid.NewGuid()));
            }
            finally
            {
                service.Close();
            }

            string stored;
            Assert.False(RegisterMethods.IsRegisteredLocally());
            Assert.False(RegisterMethods.GetRegisteredEmail(out stored));
            Assert.False(RegisterMethods.GetRegistrationId(out stored));
        }

        [Fact]
        public void ChecksAreFalseFromTheServiceAndNullWithoutIt()
        {
            ServiceHost service = RegistrationSvcStandIn.Open(Address);
            try
            {
                Assert.False(RegisterMethods.IsRegistered());
                Assert.False(RegisterMethods.Deregister());
            }
            finally
            {
                service.Close();
            }

            Assert.Null(RegisterMethods.IsRegistered());
            Assert.Null(RegisterMethods.Deregister());
            Assert.Null(RegisterMethods.Register("user@example.com", Guid.NewGuid()));
        }
    }
}
