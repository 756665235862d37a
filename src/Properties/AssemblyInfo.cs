using System.Reflection;
using App.MockSatellites;

[assembly: AssemblyCompany(BuildInfo.Company)]
[assembly: AssemblyProduct(BuildInfo.Product)]
[assembly: AssemblyCopyright(BuildInfo.Copyright)]
[assembly: AssemblyFileVersion(BuildInfo.FileVersion)]
[assembly: AssemblyInformationalVersion(BuildInfo.ProductVersion)]
[assembly: BuildVersion(BuildInfo.ProductVersion)]
