namespace RENVOLOR.Web.AdminPanel.Properties {
    public partial class Resources {

        public static string LogReadError {
            get {
                return ResourceManager.GetString("LogReadError", resourceCulture);
            }
        }

        public static string LogSource {
            get {
                return ResourceManager.GetString("LogSource", resourceCulture);
            }
        }
    }
}
