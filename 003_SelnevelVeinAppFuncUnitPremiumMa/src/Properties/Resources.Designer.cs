namespace Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main.Properties {
    
    
    /// <summary>
    ///   A strongly typed resource class for looking up localized strings.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   The cached ResourceManager of this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture for lookups through this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a string like "This material has already been downloaded.".
        /// </summary>
        internal static string AlreadyDownloaded {
            get {
                return ResourceManager.GetString("AlreadyDownloaded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "VeinApp".
        /// </summary>
        internal static string ApplicationName {
            get {
                return ResourceManager.GetString("ApplicationName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "The premium material catalogue cannot be shown.".
        /// </summary>
        internal static string CanNotDisplayDownloadView {
            get {
                return ResourceManager.GetString("CanNotDisplayDownloadView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "No printer that supports premium material is installed, so the service cannot be used.".
        /// </summary>
        internal static string CanNotUseService {
            get {
                return ResourceManager.GetString("CanNotUseService", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "Category 1".
        /// </summary>
        internal static string Category_1 {
            get {
                return ResourceManager.GetString("Category_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "Category 2".
        /// </summary>
        internal static string Category_2 {
            get {
                return ResourceManager.GetString("Category_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "Category 3".
        /// </summary>
        internal static string Category_3 {
            get {
                return ResourceManager.GetString("Category_3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "Category 4".
        /// </summary>
        internal static string Category_4 {
            get {
                return ResourceManager.GetString("Category_4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "Category 5".
        /// </summary>
        internal static string Category_5 {
            get {
                return ResourceManager.GetString("Category_5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "Category 6".
        /// </summary>
        internal static string Category_6 {
            get {
                return ResourceManager.GetString("Category_6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "Category 7".
        /// </summary>
        internal static string Category_7 {
            get {
                return ResourceManager.GetString("Category_7", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "Category 8".
        /// </summary>
        internal static string Category_8 {
            get {
                return ResourceManager.GetString("Category_8", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "Delete the selected premium material?".
        /// </summary>
        internal static string DeletePremiumMaterial {
            get {
                return ResourceManager.GetString("DeletePremiumMaterial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like ", ".
        /// </summary>
        internal static string Delimiter {
            get {
                return ResourceManager.GetString("Delimiter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "The download failed.".
        /// </summary>
        internal static string FailedDownload {
            get {
                return ResourceManager.GetString("FailedDownload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "Artist".
        /// </summary>
        internal static string Info_ArtistName {
            get {
                return ResourceManager.GetString("Info_ArtistName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "Copyright".
        /// </summary>
        internal static string Info_Copyright {
            get {
                return ResourceManager.GetString("Info_Copyright", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "Paper size".
        /// </summary>
        internal static string Info_PaperSize {
            get {
                return ResourceManager.GetString("Info_PaperSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "Prints allowed".
        /// </summary>
        internal static string Info_PrintQuota {
            get {
                return ResourceManager.GetString("Info_PrintQuota", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "Suggested paper".
        /// </summary>
        internal static string Info_SuggestedPaper {
            get {
                return ResourceManager.GetString("Info_SuggestedPaper", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "Template".
        /// </summary>
        internal static string Info_Template {
            get {
                return ResourceManager.GetString("Info_Template", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "Usable until".
        /// </summary>
        internal static string Info_UsagePeriod {
            get {
                return ResourceManager.GetString("Info_UsagePeriod", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "An internal error occurred.".
        /// </summary>
        internal static string InternalError {
            get {
                return ResourceManager.GetString("InternalError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "None".
        /// </summary>
        internal static string None {
            get {
                return ResourceManager.GetString("None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "Glossy photo paper".
        /// </summary>
        internal static string PaperType_Glossy {
            get {
                return ResourceManager.GetString("PaperType_Glossy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "Matte photo paper".
        /// </summary>
        internal static string PaperType_Matte {
            get {
                return ResourceManager.GetString("PaperType_Matte", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "Plain paper".
        /// </summary>
        internal static string PaperType_Plain {
            get {
                return ResourceManager.GetString("PaperType_Plain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "T-shirt transfers".
        /// </summary>
        internal static string PaperType_Tshirt {
            get {
                return ResourceManager.GetString("PaperType_Tshirt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "en".
        /// </summary>
        internal static string ThemeLanguage {
            get {
                return ResourceManager.GetString("ThemeLanguage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "This premium material can no longer be used: its period has ended or its prints are used up.".
        /// </summary>
        internal static string UnavailablePremiumMaterial {
            get {
                return ResourceManager.GetString("UnavailablePremiumMaterial", resourceCulture);
            }
        }
    }
}
