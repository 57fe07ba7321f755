/*
 * Stand-in for the System.Data.SQLite.EF6.Migrations package, which is not served: turns the
 * migration operations that Spruce.DataLayer's migrations use (create and drop table, add column,
 * and EF's own history table and rows) into SQLite statements. SQLite has no schemas, so a "dbo."
 * prefix is dropped; column types come from System.Data.SQLite's provider manifest. Dropping a
 * column is refused, since the bundled SQLite (3.28) cannot do it.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Infrastructure.DependencyResolution;
using System.Data.Entity.Migrations.Model;
using System.Data.Entity.Migrations.Sql;
using System.Globalization;
using System.Linq;

namespace System.Data.SQLite.EF6.Migrations
{
    public class SQLiteMigrationSqlGenerator : MigrationSqlGenerator
    {
        public override IEnumerable<MigrationStatement> Generate(IEnumerable<MigrationOperation> migrationOperations, string providerManifestToken)
        {
            ProviderManifest = DbConfiguration.DependencyResolver.GetService<DbProviderServices>("System.Data.SQLite")
                .GetProviderManifest(providerManifestToken);
            return migrationOperations.Select(o => new MigrationStatement { Sql = Generate(o) }).ToList();
        }

        private string Generate(MigrationOperation operation)
        {
            switch (operation)
            {
                case CreateTableOperation create:
                    var columns = create.Columns.Select(Column).ToList();
                    if (create.PrimaryKey != null && !create.Columns.Any(c => c.IsIdentity))
                    {
                        columns.Add("PRIMARY KEY (" + string.Join(", ", create.PrimaryKey.Columns.Select(Quote)) + ")");
                    }
                    return "CREATE TABLE " + Table(create.Name) + " (" + string.Join(", ", columns) + ")";
                case AddColumnOperation add:
                    return "ALTER TABLE " + Table(add.Table) + " ADD COLUMN " + Column(add.Column);
                case DropColumnOperation drop:
                    // SQLite 3.28, the one System.Data.SQLite 1.0.111 bundles, has no DROP COLUMN,
                    // and the operation does not tell the table's other columns to rebuild it with.
                    throw new NotSupportedException("SQLite cannot drop column " + drop.Name + " of " + drop.Table + ".");
                case DropTableOperation drop:
                    return "DROP TABLE " + Table(drop.Name);
                case HistoryOperation history:
                    return string.Join(";\n", history.CommandTrees.Select(History));
                default:
                    throw new NotSupportedException(operation.GetType().Name + " is not supported for SQLite.");
            }
        }

        private string Column(ColumnModel column)
        {
            // SQLite makes a column an alias of the row id, numbered by the database, only when it
            // is declared INTEGER PRIMARY KEY.
            if (column.IsIdentity)
            {
                return Quote(column.Name) + " INTEGER PRIMARY KEY AUTOINCREMENT";
            }
            var type = column.StoreType ?? ProviderManifest.GetStoreType(column.TypeUsage).EdmType.Name;
            if (column.MaxLength != null)
            {
                type += "(" + column.MaxLength + ")";
            }
            return Quote(column.Name) + " " + type + (column.IsNullable == false ? " NOT NULL" : "");
        }

        // The history rows EF writes and removes: migration id, context key, model and version.
        private static string History(DbModificationCommandTree tree)
        {
            var table = Table(((DbScanExpression)tree.Target.Expression).Target.Table);
            switch (tree)
            {
                case DbInsertCommandTree insert:
                    var clauses = insert.SetClauses.Cast<DbSetClause>().ToList();
                    return "INSERT INTO " + table
                        + " (" + string.Join(", ", clauses.Select(c => Sql(c.Property))) + ")"
                        + " VALUES (" + string.Join(", ", clauses.Select(c => Sql(c.Value))) + ")";
                case DbDeleteCommandTree delete:
                    return "DELETE FROM " + table + " WHERE " + Sql(delete.Predicate);
                default:
                    throw new NotSupportedException(tree.CommandTreeKind + " is not supported for SQLite.");
            }
        }

        private static string Sql(DbExpression expression)
        {
            switch (expression)
            {
                case DbAndExpression and:
                    return Sql(and.Left) + " AND " + Sql(and.Right);
                case DbComparisonExpression equals when equals.ExpressionKind == DbExpressionKind.Equals:
                    return Sql(equals.Left) + " = " + Sql(equals.Right);
                case DbPropertyExpression property:
                    return Quote(property.Property.Name);
                case DbConstantExpression constant when constant.Value is byte[] bytes:
                    return "X'" + string.Concat(bytes.Select(b => b.ToString("X2"))) + "'";
                case DbConstantExpression constant:
                    return "'" + Convert.ToString(constant.Value, CultureInfo.InvariantCulture).Replace("'", "''") + "'";
                default:
                    throw new NotSupportedException(expression.ExpressionKind + " is not supported for SQLite.");
            }
        }

        private static string Table(string name)
        {
            return Quote(name.Substring(name.LastIndexOf('.') + 1));
        }

        private static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }
    }
}
