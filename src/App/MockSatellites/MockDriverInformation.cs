using System;
using Brimeto.Ssi;

namespace App.MockSatellites
{
    internal class MockDriverInformation : IDriverInformation
    {
        /// <summary>
        /// Each read parses the same literal, so every returned Guid compares equal.
        /// </summary>
        public Guid UniqueId => new Guid("12326F74-615E-444f-B900-ACCBE3F4EF98");

        public string DisplayName => "Brimeto Mock Gnss";

        public string Version => "2021.0.96.22908";

        public string Copyright => "Copyright (c) 2020, Brimeto Inc.";

        public string LicenseName => "BrimetoMockGnss";
    }
}
