/*
 * Adds four spare text fields, two yes/no site flags, site temperature and humidity, and a last
 * calibration date to each test result; Down drops them in reverse order.
 */
namespace Spruce.DataLayer.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Add_Fields_To_TestResults : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.TestResults", "Miscellaneous1", c => c.String(maxLength: 100));
            AddColumn("dbo.TestResults", "Miscellaneous2", c => c.String(maxLength: 100));
            AddColumn("dbo.TestResults", "Miscellaneous3", c => c.String(maxLength: 100));
            AddColumn("dbo.TestResults", "Miscellaneous4", c => c.String(maxLength: 100));
            // All these columns are nullable, so existing results hold null where no flag or site
            // reading was recorded, which is distinct from false or zero.
            AddColumn("dbo.TestResults", "MigrationSystemPresent", c => c.Boolean());
            AddColumn("dbo.TestResults", "ClosedHouseCondition", c => c.Boolean());
            AddColumn("dbo.TestResults", "SiteTemperature", c => c.Double());
            AddColumn("dbo.TestResults", "SiteRelativeHumidity", c => c.Double());
            AddColumn("dbo.TestResults", "LastCalibrationDate", c => c.DateTime());
        }
        
        public override void Down()
        {
            // Rolling back discards every value held in these nine columns, so keep this list
            // matching Up whenever a column is added there.
            DropColumn("dbo.TestResults", "LastCalibrationDate");
            DropColumn("dbo.TestResults", "SiteRelativeHumidity");
            DropColumn("dbo.TestResults", "SiteTemperature");
            DropColumn("dbo.TestResults", "ClosedHouseCondition");
            DropColumn("dbo.TestResults", "MigrationSystemPresent");
            DropColumn("dbo.TestResults", "Miscellaneous4");
            DropColumn("dbo.TestResults", "Miscellaneous3");
            DropColumn("dbo.TestResults", "Miscellaneous2");
            DropColumn("dbo.TestResults", "Miscellaneous1");
        }
    }
}
