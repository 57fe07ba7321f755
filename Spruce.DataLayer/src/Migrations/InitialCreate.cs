/*
 * Creates the TestResults table with the columns a test result had before the later migrations
 * added theirs, and drops it, along with any rows it holds, when rolled back.
 */
namespace Spruce.DataLayer.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class InitialCreate : DbMigration
    {
        public override void Up()
        {
            CreateTable(
                "dbo.TestResults",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        UserUid = c.String(maxLength: 100),
                        TestUid = c.String(maxLength: 100),
                        ServerTestId = c.String(maxLength: 100),
                        IsCompleted = c.Boolean(nullable: false),
                        IsSynchronized = c.Boolean(nullable: false),
                        DeviceTypeName = c.String(maxLength: 50),
                        DeviceId = c.String(maxLength: 50),
                        StartDate = c.DateTime(nullable: false),
                        EndDate = c.DateTime(),
                        TestDetails = c.String(),
                        TestResults = c.String(),
                        RawResults = c.String(),
                        Modified = c.DateTime(nullable: false),
                        Created = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
        }
        
        public override void Down()
        {
            DropTable("dbo.TestResults");
        }
    }
}
