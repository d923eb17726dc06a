namespace solmetix {
    [System.ComponentModel.LicenseProviderAttribute(typeof(TALNOZO.jBN))]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        static Resources() {
            global::System.ComponentModel.LicenseManager.Validate(typeof(Resources));
        }
        
        internal Resources() {
            EBU.TBZ.SLV0fFIsptsZtjvFft17();
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("qWD.XWW", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ResourceText1() {
            return ResourceManager.GetString(oBd.YBA.lby(9828), resourceCulture);
        }
        
        internal static string ResourceText2() {
            return ResourceManager.GetString(oBd.YBA.lby(9864), resourceCulture);
        }
    }
}
