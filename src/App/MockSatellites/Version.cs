/*
 * Declares an assembly-level attribute that holds a build version string, which must not be null,
 * and a static class of constant strings for assembly metadata, such as the file and product
 * versions.
 */
using System;

namespace App.MockSatellites
{
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
	internal class BuildVersionAttribute : Attribute
	{
		string version;
		public BuildVersionAttribute (string version)
		{
			if (version == null)
				throw new ArgumentNullException ("version");
			this.Version = version;
		}
		public string Version {
			get { return version; }
			// Because the setter is private, the only way to set the version is through the
			// constructor, after its null check.
			private set { version = value; }
		}
	}

	internal static class BuildInfo
	{
		internal const string Company = "Brimeto Inc.";
		internal const string Product = "Brimeto Precision SDK";
		internal const string Copyright = "Copyright (c) 2020, Brimeto Inc.";
		internal const string FileVersion = "2021.0.96.22908";
		internal const string ProductVersion = "2021.0.96.22908";
	}
}
