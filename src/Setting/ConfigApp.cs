/*
 * Holds app settings as public mutable fields: a Produccion flag, the API base URL and the SQLite
 * file name.
 */
namespace App_Movil.Setting
{
    public class ConfigApp
    {

        public bool Produccion = false;
        /// <summary>
        /// Recomputed on every read, so a changed NameDBSQLite moves the path within the app data
        /// directory.
        /// </summary>
        public string DatabasePath => Path.Combine(FileSystem.AppDataDirectory, NameDBSQLite);
        /// <summary>
        /// The fallback applies only when URL_API is unset; an empty value is kept.
        /// </summary>
        public string UrlApi = Environment.GetEnvironmentVariable("URL_API") ?? "http://203.0.113.10:9001/";
        public string NameDBSQLite = "WelnoVik.db";
    }
}
