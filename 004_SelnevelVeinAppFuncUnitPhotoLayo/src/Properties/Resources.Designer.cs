namespace Selnevel.VeinApp.FuncUnit.PhotoLayoutPrint.Main.Properties {
    
    
    /// <summary>
    ///   ΉʂȂǂғxĂяoBi Strongly Typed ^ԂȂǃ\[XG[A݃Gf[^
    /// IeBeB ethM Lq \ h܂B
    ///  ClassNet g p ƌɁA dbE_ WŗB
    /// h 100 툵o (cMߕ)܂额߂Ȍ悤
    /// AXgd/mvC@pIڂʼniɑĂB 
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   DV ʂĎgpĂ\XXԂ܂B
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Selnevel.VeinApp.FuncUnit.PhotoLayoutPrint.Main.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   ݂̃XbhݒA\[Xɑ΂XgA\[XglAގg߂
        ///   I[o[ChB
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
        ///   A "" t񋓂B
        /// </summary>
        public static string AddDate {
            get {
                return ResourceManager.GetString("AddDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   S摜ɔtӏǉ。체ѦΤ݉ŤB
        /// </summary>
        public static string AddDateToAllImages {
            get {
                return ResourceManager.GetString("AddDateToAllImages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   A""镶CXg܂B
        /// </summary>
        public static string DateColor {
            get {
                return ResourceManager.GetString("DateColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   A""镶CXg܂B
        /// </summary>
        public static string DateFontSize {
            get {
                return ResourceManager.GetString("DateFontSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   A""镶CXg܂B
        /// </summary>
        public static string DateFontSizeLarge {
            get {
                return ResourceManager.GetString("DateFontSizeLarge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   A""镶CXg܂B
        /// </summary>
        public static string DateFontSizeMedium {
            get {
                return ResourceManager.GetString("DateFontSizeMedium", resourceCulture);
            }
        }
        
        /// <summary>
        ///   A""镶CXg܂B
        /// </summary>
        public static string DateFontSizeSmall {
            get {
                return ResourceManager.GetString("DateFontSizeSmall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   A""镶CXg܂B
        /// </summary>
        public static string DateFontSizeTiny {
            get {
                return ResourceManager.GetString("DateFontSizeTiny", resourceCulture);
            }
        }
        
        /// <summary>
        ///   A""镶CXg܂B
        /// </summary>
        public static string DatePosition {
            get {
                return ResourceManager.GetString("DatePosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   A""镶CXg܂B
        /// </summary>
        public static string DatePositionBottomLeft {
            get {
                return ResourceManager.GetString("DatePositionBottomLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   A""镶CXg܂B
        /// </summary>
        public static string DatePositionBottomRight {
            get {
                return ResourceManager.GetString("DatePositionBottomRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   A""镶CXg܂B
        /// </summary>
        public static string DatePositionTopLeft {
            get {
                return ResourceManager.GetString("DatePositionTopLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   A""镶CXg܂B
        /// </summary>
        public static string DatePositionTopRight {
            get {
                return ResourceManager.GetString("DatePositionTopRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   A""镶CXg܂B
        /// </summary>
        public static string DateSettings {
            get {
                return ResourceManager.GetString("DateSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   A""镶CXg܂B
        /// </summary>
        public static string DateTextOrientation {
            get {
                return ResourceManager.GetString("DateTextOrientation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   A""镶CXg܂B
        /// </summary>
        public static string DateTextOrientationLandscape {
            get {
                return ResourceManager.GetString("DateTextOrientationLandscape", resourceCulture);
            }
        }
        
        /// <summary>
        ///   A""镶CXg܂B
        /// </summary>
        public static string DateTextOrientationPortrait {
            get {
                return ResourceManager.GetString("DateTextOrientationPortrait", resourceCulture);
            }
        }
        
        /// <summary>
        ///   A""镶CXg܂B
        /// </summary>
        public static string NewProjectName {
            get {
                return ResourceManager.GetString("NewProjectName", resourceCulture);
            }
        }
    }
}
