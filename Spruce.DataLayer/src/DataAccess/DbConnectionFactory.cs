/*
 * Turns a configured connection string into a SQLite connection, resolving "~/" against the folder
 * of the assembly that calls Create.
 */
using System.Data.Common;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace Spruce.DataLayer.DataAccess
{
    class DbConnectionFactory
    {
        public DbConnection Create(string connectionString)
        {

            if(connectionString.Contains("~/")){
                // Each "~/" becomes that folder plus a backslash, so "~/x.db" points to a file
                // beside the assembly.
                connectionString = connectionString.Replace("~/", Path.GetDirectoryName(Assembly.GetCallingAssembly().Location) + "\\");
                Debug.WriteLine("ConnectionString: " + connectionString);
            }
            return new SQLiteConnection(connectionString);
        }
    }
}
