/*
 * Entity Framework context over the SQLite database named by the "Connection" config entry,
 * holding test results and used devices; it owns its connection and brings the schema to the
 * latest migration when constructed.
 */
using System.Configuration;
using System.Data.Entity;

namespace Spruce.DataLayer.DataAccess
{
    public class Entities : DbContext
    {
        private static readonly int DefaultCommandTimeout = 100;
        public Entities() : this(DefaultCommandTimeout)
        {

        }

        public Entities(int commandTimeout) : base(new DbConnectionFactory().Create(ConfigurationManager.ConnectionStrings["Connection"].ConnectionString), true)
        {
            Configuration.LazyLoadingEnabled = true;
            Configuration.ProxyCreationEnabled = true;
            Database.CommandTimeout = commandTimeout;
            // Building the model runs OnModelCreating, which registers the migration initializer
            // that this call then applies.
            Database.Initialize(false);
        }


        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {

          
            Database.SetInitializer(new MigrateDatabaseToLatestVersion<Entities, Spruce.DataLayer.Migrations.Configuration>());
        }

        public DbSet<Model.TestResultEntity> TestResults { get; set; }

        public DbSet<Model.DeviceEntity> UsedDevices { get; set; }
    }
}
