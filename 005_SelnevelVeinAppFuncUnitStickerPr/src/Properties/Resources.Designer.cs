namespace Selnevel.VeinApp.FuncUnit.StickerPrint.Main.Properties {
    
    
    /// <summary>
    ///   A strongly typed resource class for looking up localized strings.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   The cached ResourceManager of this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Selnevel.VeinApp.FuncUnit.StickerPrint.Main.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture for lookups through this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a string like "Insert the photos into all pages, one photo a page".
        /// </summary>
        public static string AllInOneCheck {
            get {
                return ResourceManager.GetString("AllInOneCheck", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "Sticker".
        /// </summary>
        public static string NewProjectName {
            get {
                return ResourceManager.GetString("NewProjectName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "Sticker settings".
        /// </summary>
        public static string StickerSettings {
            get {
                return ResourceManager.GetString("StickerSettings", resourceCulture);
            }
        }
    }
}
