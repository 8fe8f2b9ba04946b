namespace Selnevel.VeinApp.FuncUnit.Person.PersonRes {
    
    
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Selnevel.VeinApp.FuncUnit.Person.PersonRes.Resources", typeof(Resources).Assembly);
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
        ///   Looks up a string like "The name of the action button set of the exclusion view.".
        /// </summary>
        internal static string ExclusionPersonActionItems {
            get {
                return ResourceManager.GetString("ExclusionPersonActionItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "The name of the action button set of the detail view.".
        /// </summary>
        internal static string PersonDetailViewActionItems {
            get {
                return ResourceManager.GetString("PersonDetailViewActionItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "The name of the action button set of a person's faces.".
        /// </summary>
        internal static string PersonExpandActionItems {
            get {
                return ResourceManager.GetString("PersonExpandActionItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "The relationships a person may have, as XML.".
        /// </summary>
        internal static string PersonRelationship {
            get {
                return ResourceManager.GetString("PersonRelationship", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "The default settings, as XML.".
        /// </summary>
        internal static string PersonResources {
            get {
                return ResourceManager.GetString("PersonResources", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a string like "The name of the action button set of the person list.".
        /// </summary>
        internal static string RegisteredPersonGroupActionItems {
            get {
                return ResourceManager.GetString("RegisteredPersonGroupActionItems", resourceCulture);
            }
        }
    }
}
