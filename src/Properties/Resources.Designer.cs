namespace Talmevio.AppConstructionKit.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification="By design.")]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Talmevio.AppConstructionKit.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static global::System.Drawing.Bitmap _ {
            get {
                object obj = ResourceManager.GetObject("_", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static byte[] delete_cursor {
            get {
                object obj = ResourceManager.GetObject("delete_cursor", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static global::System.Drawing.Bitmap errorImage {
            get {
                object obj = ResourceManager.GetObject("errorImage", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static string HamburgerButtonToolTip_Content {
            get {
                return ResourceManager.GetString("HamburgerButtonToolTip_Content", resourceCulture);
            }
        }

        public static string LoginScreenDefault_CancelButton_ContentText {
            get {
                return ResourceManager.GetString("LoginScreenDefault_CancelButton_ContentText", resourceCulture);
            }
        }

        public static string LoginScreenDefault_CancelButton_TooltipText {
            get {
                return ResourceManager.GetString("LoginScreenDefault_CancelButton_TooltipText", resourceCulture);
            }
        }

        public static string LoginScreenDefault_LoginButton_ContentText {
            get {
                return ResourceManager.GetString("LoginScreenDefault_LoginButton_ContentText", resourceCulture);
            }
        }

        public static string LoginScreenDefault_LoginButton_TooltipText {
            get {
                return ResourceManager.GetString("LoginScreenDefault_LoginButton_TooltipText", resourceCulture);
            }
        }

        public static string LoginScreenDefault_LoginHeadline_ContentText {
            get {
                return ResourceManager.GetString("LoginScreenDefault_LoginHeadline_ContentText", resourceCulture);
            }
        }

        public static string LoginScreenDefault_UserName_LabelText {
            get {
                return ResourceManager.GetString("LoginScreenDefault_UserName_LabelText", resourceCulture);
            }
        }

        public static string LoginScreenDefault_UserName_TooltipText {
            get {
                return ResourceManager.GetString("LoginScreenDefault_UserName_TooltipText", resourceCulture);
            }
        }

        public static string LoginScreenDefault_UserPassword_LabelText {
            get {
                return ResourceManager.GetString("LoginScreenDefault_UserPassword_LabelText", resourceCulture);
            }
        }

        public static string LoginScreenDefault_UserPassword_TooltipText {
            get {
                return ResourceManager.GetString("LoginScreenDefault_UserPassword_TooltipText", resourceCulture);
            }
        }

        public static string MessageDialog_Cancel {
            get {
                return ResourceManager.GetString("MessageDialog_Cancel", resourceCulture);
            }
        }

        public static string MessageDialog_No {
            get {
                return ResourceManager.GetString("MessageDialog_No", resourceCulture);
            }
        }

        public static string MessageDialog_Ok {
            get {
                return ResourceManager.GetString("MessageDialog_Ok", resourceCulture);
            }
        }

        public static string MessageDialog_Yes {
            get {
                return ResourceManager.GetString("MessageDialog_Yes", resourceCulture);
            }
        }

        public static string NoSelectionFileName {
            get {
                return ResourceManager.GetString("NoSelectionFileName", resourceCulture);
            }
        }

        public static string NoSelectionPNG {
            get {
                return ResourceManager.GetString("NoSelectionPNG", resourceCulture);
            }
        }

        public static string NoSelectionText {
            get {
                return ResourceManager.GetString("NoSelectionText", resourceCulture);
            }
        }

        public static string WaitScreenDefault_CancelButton_ContentText {
            get {
                return ResourceManager.GetString("WaitScreenDefault_CancelButton_ContentText", resourceCulture);
            }
        }

        public static string WaitScreenDefault_CancelButton_TooltipText {
            get {
                return ResourceManager.GetString("WaitScreenDefault_CancelButton_TooltipText", resourceCulture);
            }
        }
    }
}
