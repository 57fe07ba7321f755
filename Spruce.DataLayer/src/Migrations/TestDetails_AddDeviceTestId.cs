/*
 * Adds a nullable DeviceTestId text column with no length limit to TestResults, so existing rows
 * get null; Down removes it and any stored values.
 */
namespace Spruce.DataLayer.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class TestDetails_AddDeviceTestId : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.TestResults", "DeviceTestId", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("dbo.TestResults", "DeviceTestId");
        }
    }
}
