using System;
using GalsaZa.Collab;
using Xunit;

namespace GalsaZa.Tests.Collab
{
    public class LicenceTests
    {
        [Fact]
        public void FormatterRefusesWithoutLicence()
        {
            Assert.Throws<UnauthorizedAccessException>(() => new vFormatter());
        }
    }
}
