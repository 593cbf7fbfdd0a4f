// Stand-in for the two Microsoft.VisualC attributes that the C++/CLI compiler puts on native
// structs. They carry no behaviour; .NET here does not ship them.
namespace Microsoft.VisualC {
	[System.AttributeUsage(System.AttributeTargets.All)]
	internal sealed class DebugInfoInPDBAttribute : System.Attribute {
	}

	[System.AttributeUsage(System.AttributeTargets.All)]
	internal sealed class MiscellaneousBitsAttribute : System.Attribute {
		public MiscellaneousBitsAttribute(int miscellaneousBits) {
			this.m_dwAttrs = miscellaneousBits;
		}

		public int m_dwAttrs;
	}
}
