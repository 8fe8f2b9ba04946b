namespace Selnevel.VeinApp.FuncUnit.MovieCapture.Main.Properties {
    
    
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Selnevel.VeinApp.FuncUnit.MovieCapture.Main.Properties.Resources", typeof(Resources).Assembly);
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
        ///   Looks up a string like "Select all".
        /// </summary>
        internal static string EditMenuSelectAll {
            get {
                return ResourceManager.GetString("EditMenuSelectAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "The image could not be saved.".
        /// </summary>
        internal static string ErrorSave {
            get {
                return ResourceManager.GetString("ErrorSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "A movie file of that name is in the folder. Choose another name.".
        /// </summary>
        internal static string ErrorSaveExistMovieFile {
            get {
                return ResourceManager.GetString("ErrorSaveExistMovieFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "The folder does not exist, cannot be written, or the file is read-only.".
        /// </summary>
        internal static string ErrorSaveNotExistOrNoAccessPermOrReadOnly {
            get {
                return ResourceManager.GetString("ErrorSaveNotExistOrNoAccessPermOrReadOnly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "The name is taken by a folder.".
        /// </summary>
        internal static string ErrorSaveNotFile {
            get {
                return ResourceManager.GetString("ErrorSaveNotFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "The path is too long.".
        /// </summary>
        internal static string ErrorSavePathTooLong {
            get {
                return ResourceManager.GetString("ErrorSavePathTooLong", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "Too many files of that name exist.".
        /// </summary>
        internal static string ErrorSaveQuestionFileCountOver {
            get {
                return ResourceManager.GetString("ErrorSaveQuestionFileCountOver", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "An unexpected error occurred.".
        /// </summary>
        internal static string ErrorUnexpected {
            get {
                return ResourceManager.GetString("ErrorUnexpected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "Delete".
        /// </summary>
        internal static string FileMenuDelete {
            get {
                return ResourceManager.GetString("FileMenuDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "Open".
        /// </summary>
        internal static string FileMenuOpen {
            get {
                return ResourceManager.GetString("FileMenuOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "Print".
        /// </summary>
        internal static string FileMenuPrint {
            get {
                return ResourceManager.GetString("FileMenuPrint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "Save".
        /// </summary>
        internal static string FileMenuSave {
            get {
                return ResourceManager.GetString("FileMenuSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "Select the frames to save.".
        /// </summary>
        internal static string NotSelectImageMessage {
            get {
                return ResourceManager.GetString("NotSelectImageMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "Show the corrected frame".
        /// </summary>
        internal static string TooltipDiplayStandardView {
            get {
                return ResourceManager.GetString("TooltipDiplayStandardView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "Show the difference from the corrected frame".
        /// </summary>
        internal static string TooltipDisplayComparisonView {
            get {
                return ResourceManager.GetString("TooltipDisplayComparisonView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "Show the frame enlarged".
        /// </summary>
        internal static string TooltipDisplayEnlarge {
            get {
                return ResourceManager.GetString("TooltipDisplayEnlarge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "Show the movie and the frames".
        /// </summary>
        internal static string TooltipDisplayThumbnail {
            get {
                return ResourceManager.GetString("TooltipDisplayThumbnail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "The captured frames are not saved. Leave them?".
        /// </summary>
        internal static string UnsavedFramesMessage {
            get {
                return ResourceManager.GetString("UnsavedFramesMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "Saving the image...".
        /// </summary>
        internal static string WaitWindowMessageSave {
            get {
                return ResourceManager.GetString("WaitWindowMessageSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "Saving the images...".
        /// </summary>
        internal static string WaitWindowMessageSaveMulti {
            get {
                return ResourceManager.GetString("WaitWindowMessageSaveMulti", resourceCulture);
            }
        }
    }
}
