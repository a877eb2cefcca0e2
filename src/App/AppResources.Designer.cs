namespace App {

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed class AppResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal AppResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(StringPool.ReadPackedString(3566), typeof(AppResources).Assembly);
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
        
        public static string ABOUT {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(3605), resourceCulture);
            }
        }
        
        public static string BANY {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(3616), resourceCulture);
            }
        }
        
        public static string BM_CANCEL {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(3625), resourceCulture);
            }
        }
        
        public static string BM_QUIT {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(3644), resourceCulture);
            }
        }
        
        public static string BM_RESTART {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(3659), resourceCulture);
            }
        }
        
        public static string BM_SELECT {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(3680), resourceCulture);
            }
        }
        
        public static string BOARD {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(3699), resourceCulture);
            }
        }
        
        public static string BOTH {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(3710), resourceCulture);
            }
        }
        
        public static string BUY {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(3719), resourceCulture);
            }
        }
        
        public static string Letter {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(3726), resourceCulture);
            }
        }
        
        public static string DBACK {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(3729), resourceCulture);
            }
        }
        
        public static string ENGLISH {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(3740), resourceCulture);
            }
        }
        
        public static string FINISHON {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(3755), resourceCulture);
            }
        }
        
        public static string FLIPSTATE0 {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(3772), resourceCulture);
            }
        }
        
        public static string GERMAN {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(3793), resourceCulture);
            }
        }
        
        public static string HELP {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(3806), resourceCulture);
            }
        }
        
        public static string HELP1 {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(3815), resourceCulture);
            }
        }
        
        public static string LAND {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(3826), resourceCulture);
            }
        }
        
        public static string LANGUAGE {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(3835), resourceCulture);
            }
        }
        
        public static string LEVELS {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(3852), resourceCulture);
            }
        }
        
        public static string MENUHELP {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(3865), resourceCulture);
            }
        }
        
        public static string MUSIC {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(3882), resourceCulture);
            }
        }
        
        public static string NEW {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(3893), resourceCulture);
            }
        }
        
        public static string ORIENTATION {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(3900), resourceCulture);
            }
        }
        
        public static string PEGSTATE1 {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(3923), resourceCulture);
            }
        }
        
        public static string PEGSTATEM1 {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(3942), resourceCulture);
            }
        }
        
        public static string PORT {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(3963), resourceCulture);
            }
        }
        
        public static string PRGNAME {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(3972), resourceCulture);
            }
        }
        
        public static string RANDOM {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(3987), resourceCulture);
            }
        }
        
        public static string RANDOMNO {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(4000), resourceCulture);
            }
        }
        
        public static string RESTART {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(4017), resourceCulture);
            }
        }
        
        public static string RUSSIAN {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(4032), resourceCulture);
            }
        }
        
        public static string SETTINGS {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(4047), resourceCulture);
            }
        }
        
        public static string SOLVED {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(4064), resourceCulture);
            }
        }
        
        public static string SOUND {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(4077), resourceCulture);
            }
        }
        
        public static string TRYOURGAMES {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(4088), resourceCulture);
            }
        }
        
        public static string UNDO {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(4111), resourceCulture);
            }
        }
        
        public static string YOULOST {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(4120), resourceCulture);
            }
        }
        
        public static string YOUWIN {
            get {
                return ResourceManager.GetString(StringPool.ReadPackedString(4135), resourceCulture);
            }
        }
    }
}
