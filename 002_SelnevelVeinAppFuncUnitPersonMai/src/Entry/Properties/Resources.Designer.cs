namespace Selnevel.VeinApp.FuncUnit.Person.Entry.Properties {
    
    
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Selnevel.VeinApp.FuncUnit.Person.Entry.Properties.Resources", typeof(Resources).Assembly);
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
        ///   Looks up a string like "Recognizing faces...".
        /// </summary>
        internal static string RecognizingPersonTreeNodeText {
            get {
                return ResourceManager.GetString("RecognizingPersonTreeNodeText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "Unregistered people".
        /// </summary>
        internal static string UnregisterPersonTreeNodeText {
            get {
                return ResourceManager.GetString("UnregisterPersonTreeNodeText", resourceCulture);
            }
        }
    }
}
