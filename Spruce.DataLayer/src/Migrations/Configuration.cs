/*
 * Migration settings for the Entities context: SQL for the "System.Data.SQLite" provider comes
 * from the SQLite migration generator, automatic migrations may lose data, and seeding adds
 * nothing.
 */
using System.Data.Entity.Migrations;
using System.Data.SQLite.EF6.Migrations;


namespace Spruce.DataLayer.Migrations
{
    using DataAccess;
    internal sealed class Configuration : DbMigrationsConfiguration<Entities>
    {


        public Configuration()
        {
            AutomaticMigrationDataLossAllowed = true;
            SetSqlGenerator("System.Data.SQLite", new SQLiteMigrationSqlGenerator());            
        }

        protected override void Seed(Entities context)
        {
        
        }
    }
}
