namespace SolmeTixDemoVB.My.Resources {
	
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class ResStrings {
		
		private static global::System.Resources.ResourceManager resourceMan;
		
		private static global::System.Globalization.CultureInfo resourceCulture;
		
		internal ResStrings() {
		}
		
		internal static global::System.Resources.ResourceManager ResourceManager {
			get {
				if (object.ReferenceEquals(resourceMan, null)) {
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SolmeTixDemoVB.My.Resources.ResStrings", typeof(ResStrings).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		
		internal static global::System.Globalization.CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}
		
		internal static string SelectSerialPort {
			get {
				return ResourceManager.GetString("SelectSerialPort", resourceCulture);
			}
		}
		
		internal static string SerialPortNotFound {
			get {
				return ResourceManager.GetString("SerialPortNotFound", resourceCulture);
			}
		}
	}
}
