/*
 * Maps the admin-panel tables onto PostgreSQL through EF Core, gives EF tooling a design-time way
 * to build the context, and prepares the role-based access tables at run time.
 * EnsureReadyAndMigratedAsync first runs idempotent DDL for the role tables on PostgreSQL, then
 * calls SeedAndMigrateDataAsync. That method adds any built-in role missing by name and turns each
 * user's and key's comma-separated Roles text into UserRole and KeyRole rows, skipping pairs that
 * already exist. Callers that must not interleave their writes can wrap them in the transaction
 * from BeginSerializedMutationAsync. The connection string comes from ConnectionConfigurator,
 * which the factory initializes when needed.
 */
using RENVOLOR.Persistence.AdminAuth;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;
using Microsoft.Extensions.Logging.Abstractions;

namespace RENVOLOR.Persistence.EntityFramework.AdminAuth
{
    /// <summary>
    /// The dedicated EntityFramework context for the admin-panel subsystem.
    /// Maps the admin users, API keys, audit entries and the RBAC tables (roles, role grants,
    /// user roles and key roles) in the <c>admin</c> schema, with its own migration history table.
    /// </summary>
    public class AdminPanelContext : DbContext
    {
        /// <summary>
        /// No-arg ctor for the EF Core design-time factory: the database connection is
        /// resolved through <see cref="ConnectionConfigurator"/> in OnConfiguring.
        /// </summary>
        public AdminPanelContext()
        {
        }

        /// <summary>
        /// EF Core assigns every DbSet property when the context is constructed, so these null!
        /// initializers only silence nullable-reference warnings.
        /// </summary>
        public DbSet<RENVOLOR.Persistence.AdminAuth.AdminUser> AdminUsers { get; set; } = null!;

        public DbSet<RENVOLOR.Persistence.AdminAuth.ApiKey> ApiKeys { get; set; } = null!;

        public DbSet<AdminAuditEntry> AdminAuditEntries { get; set; } = null!;

        public DbSet<AdminRbacRole> Roles { get; set; } = null!;

        public DbSet<AdminRoleGrant> RoleGrants { get; set; } = null!;

        public DbSet<AdminUserRole> UserRoles { get; set; } = null!;

        public DbSet<AdminKeyRole> KeyRoles { get; set; } = null!;

        /// <summary>
        /// Opens a read-committed transaction guarded by a PostgreSQL transaction-scope advisory lock,
        /// so that concurrent mutations through this method are serialized.
        /// On providers other than PostgreSQL no transaction is opened and null is returned.
        /// </summary>
        internal async System.Threading.Tasks.Task<Microsoft.EntityFrameworkCore.Storage.IDbContextTransaction?> BeginSerializedMutationAsync(
            System.Threading.CancellationToken cancellationToken = default)
        {
            // Callers must handle a null result: on other providers no transaction is opened and
            // nothing is serialized.
            if (!Database.IsNpgsql())
            {
                return null;
            }

            // The transaction must exist before the lock is taken. A transaction-scoped advisory
            // lock taken in an autocommitted statement would be released as soon as that statement
            // finished.
            Microsoft.EntityFrameworkCore.Storage.IDbContextTransaction tx = await Database
                .BeginTransactionAsync(System.Data.IsolationLevel.ReadCommitted, cancellationToken)
                .ConfigureAwait(false);
            // Blocks until any other session holding the same fixed key commits or rolls back. The
            // lock is released only when this transaction ends, with no explicit unlock. Only work
            // that goes through this method waits on the lock.
            await Database.ExecuteSqlRawAsync("SELECT pg_advisory_xact_lock(728391045)", cancellationToken)
                .ConfigureAwait(false);
            // The caller owns the transaction and must commit and dispose it; disposing without a
            // commit rolls back and frees the lock.
            return tx;
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            base.OnConfiguring(optionsBuilder);
            // ConnectionConfigurator supplies the connection string, so it must be usable before
            // any query runs. The migrations history table sits in the admin schema next to the
            // mapped tables.
            ConnectionConfigurator.Configure(this, optionsBuilder);

            _ = optionsBuilder.UseNpgsql(ConnectionConfigurator.GetConnectionString<AdminPanelContext>(),
                options => options.MigrationsHistoryTable("__EFMigrationsHistory", "admin"));
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            base.OnModelCreating(modelBuilder);

            // Each entity below also names the admin schema explicitly in ToTable, so the default
            // schema only affects objects not mapped there.
            _ = modelBuilder.HasDefaultSchema("admin");

            _ = modelBuilder.Entity<AdminUser>(entity =>
            {
                _ = entity.ToTable("AdminUser", "admin");
                _ = entity.HasKey(u => u.Id);

                _ = entity.Property(u => u.LoginName)
                    .IsRequired()
                    .HasMaxLength(100);

                _ = entity.Property(u => u.NormalizedLoginName)
                    .IsRequired()
                    .HasMaxLength(100);

                // Uniqueness is enforced on the normalized name, not on LoginName. Two logins that
                // normalize to the same value collide, and the database rejects the second save.
                _ = entity.HasIndex(u => u.NormalizedLoginName)
                    .IsUnique();

                _ = entity.Property(u => u.Email)
                    .HasMaxLength(254);

                _ = entity.Property(u => u.PasswordHash)
                    .IsRequired();

                _ = entity.Property(u => u.SecurityStamp)
                    .IsRequired();

                // SplitRoles reads this as comma-separated role names. SeedAndMigrateDataAsync
                // uses it as the source for UserRole rows.
                _ = entity.Property(u => u.Roles)
                    .IsRequired()
                    .HasMaxLength(200);
            });

            _ = modelBuilder.Entity<ApiKey>(entity =>
            {
                _ = entity.ToTable("ApiKey", "admin");
                _ = entity.HasKey(k => k.Id);

                _ = entity.Property(k => k.Name)
                    .IsRequired()
                    .HasMaxLength(100);

                _ = entity.Property(k => k.KeyHash)
                    .IsRequired()
                    .HasMaxLength(100);

                // The database rejects a second key with an equal hash, so a hash lookup finds at
                // most one key.
                _ = entity.HasIndex(k => k.KeyHash)
                    .IsUnique();

                _ = entity.Property(k => k.KeyPrefix)
                    .IsRequired()
                    .HasMaxLength(16);

                _ = entity.Property(k => k.Roles)
                    .IsRequired()
                    .HasMaxLength(200);

                // '' (rather than NULL) keeps the column non-null for every key.
                _ = entity.Property(k => k.AllowedToolGroups)
                    .IsRequired()
                    .HasMaxLength(1000)
                    .HasDefaultValue(string.Empty);
            });

            _ = modelBuilder.Entity<AdminAuditEntry>(entity =>
            {
                _ = entity.ToTable("AdminAuditEntry", "admin");
                _ = entity.HasKey(e => e.Id);

                _ = entity.Property(e => e.PrincipalId)
                    .IsRequired()
                    .HasMaxLength(200);

                _ = entity.Property(e => e.PrincipalName)
                    .IsRequired()
                    .HasMaxLength(200);

                _ = entity.Property(e => e.Frontend)
                    .IsRequired()
                    .HasMaxLength(16);

                _ = entity.Property(e => e.Operation)
                    .IsRequired()
                    .HasMaxLength(100);

                // On PostgreSQL these become character varying(16384) columns, so the database
                // rejects longer JSON text on save.
                _ = entity.Property(e => e.ArgumentsJson)
                    .IsRequired()
                    .HasMaxLength(16384);

                _ = entity.Property(e => e.ResultJson)
                    .IsRequired()
                    .HasMaxLength(16384);

                _ = entity.Property(e => e.Outcome)
                    .IsRequired()
                    .HasMaxLength(32);

                // The composite index supports queries that order or page by start time, with Id
                // breaking ties between entries that share a StartedAt.
                _ = entity.HasIndex(e => new { e.StartedAt, e.Id });
            });

            _ = modelBuilder.Entity<AdminRbacRole>(entity =>
            {
                _ = entity.ToTable("Role", "admin");
                _ = entity.HasKey(r => r.Id);

                _ = entity.Property(r => r.Name)
                    .IsRequired()
                    .HasMaxLength(64);

                // Matches the IX_Role_Name unique index that the raw SQL in AdminRbacMigration
                // creates.
                _ = entity.HasIndex(r => r.Name)
                    .IsUnique();

                _ = entity.Property(r => r.Description)
                    .HasMaxLength(256);
            });

            _ = modelBuilder.Entity<AdminRoleGrant>(entity =>
            {
                _ = entity.ToTable("RoleGrant", "admin");
                // The composite key lets a role hold at most one level per permission.
                _ = entity.HasKey(g => new { g.RoleId, g.PermissionId });

                _ = entity.Property(g => g.PermissionId)
                    .IsRequired()
                    .HasMaxLength(64);
            });

            _ = modelBuilder.Entity<AdminUserRole>(entity =>
            {
                _ = entity.ToTable("UserRole", "admin");
                // No relationships are configured here. The raw SQL gives RoleId a cascading
                // foreign key to Role, while UserId has no foreign key at all; KeyRole below
                // follows the same pattern.
                _ = entity.HasKey(ur => new { ur.UserId, ur.RoleId });
            });

            _ = modelBuilder.Entity<AdminKeyRole>(entity =>
            {
                _ = entity.ToTable("KeyRole", "admin");
                _ = entity.HasKey(kr => new { kr.KeyId, kr.RoleId });
            });
        }
    }

    /// <summary>
    /// EF Core design-time tools call CreateDbContext when building or applying migrations without
    /// the application host.
    /// </summary>
    public class AdminPanelContextFactory : IDesignTimeDbContextFactory<AdminPanelContext>
    {
        public AdminPanelContext CreateDbContext(string[] args)
        {
            // An already initialized configurator is kept, so a provider set up by the running
            // application is not replaced.
            if (!ConnectionConfigurator.IsInitialized)
            {
                ConnectionConfigurator.Initialize(new ConfigFileDatabaseConnectionStringProvider());
            }

            return new AdminPanelContext();
        }
    }

    public static class AdminRbacMigration
    {
        /// <summary>
        /// Creates the RBAC tables in the <c>admin</c> schema if they do not exist yet (PostgreSQL only),
        /// then seeds the built-in roles and assigns users and keys to them.
        /// </summary>
        /// <param name="context">The admin-panel context to operate on.</param>
        /// <param name="cancellationToken">Token to abort the async operation.</param>
        public static async System.Threading.Tasks.Task EnsureReadyAndMigratedAsync(
            AdminPanelContext context,
            System.Threading.CancellationToken cancellationToken = default)
        {
            // Other providers skip straight to seeding, which then relies on the tables already
            // existing. Every statement uses IF NOT EXISTS, so a rerun is a no-op. A table that
            // already exists is left unchanged even if its columns differ.
            if (context.Database.IsNpgsql())
            {
                // A pre-RBAC admin database is missing the schema and tables entirely.
                await context.Database.ExecuteSqlRawAsync(
                    "CREATE SCHEMA IF NOT EXISTS admin;\n"
                    + "CREATE TABLE IF NOT EXISTS admin.\"Role\" (\n"
                    + "    \"Id\" uuid PRIMARY KEY,\n"
                    + "    \"Name\" character varying(64) NOT NULL,\n"
                    + "    \"Description\" character varying(256) NOT NULL DEFAULT '',\n"
                    + "    \"IsBuiltIn\" boolean NOT NULL DEFAULT false,\n"
                    + "    \"CreatedAt\" timestamp with time zone NOT NULL\n"
                    + ");\n"
                    + "CREATE UNIQUE INDEX IF NOT EXISTS \"IX_Role_Name\" ON admin.\"Role\" (\"Name\");\n"
                    + "CREATE TABLE IF NOT EXISTS admin.\"RoleGrant\" (\n"
                    + "    \"RoleId\" uuid NOT NULL REFERENCES admin.\"Role\"(\"Id\") ON DELETE CASCADE,\n"
                    + "    \"PermissionId\" character varying(64) NOT NULL,\n"
                    + "    \"Level\" integer NOT NULL,\n"
                    + "    PRIMARY KEY (\"RoleId\", \"PermissionId\")\n"
                    + ");\n"
                    + "CREATE TABLE IF NOT EXISTS admin.\"UserRole\" (\n"
                    + "    \"UserId\" uuid NOT NULL,\n"
                    + "    \"RoleId\" uuid NOT NULL REFERENCES admin.\"Role\"(\"Id\") ON DELETE CASCADE,\n"
                    + "    PRIMARY KEY (\"UserId\", \"RoleId\")\n"
                    + ");\n"
                    + "CREATE TABLE IF NOT EXISTS admin.\"KeyRole\" (\n"
                    + "    \"KeyId\" uuid NOT NULL,\n"
                    + "    \"RoleId\" uuid NOT NULL REFERENCES admin.\"Role\"(\"Id\") ON DELETE CASCADE,\n"
                    + "    PRIMARY KEY (\"KeyId\", \"RoleId\")\n"
                    + ");",
                    cancellationToken)
                    .ConfigureAwait(false);
            }

            // Runs on every call; the seeding only adds rows that are missing, so repeated calls
            // converge on the same data.
            await SeedAndMigrateDataAsync(context, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>Seeds the built-in roles and assigns users/keys to roles based on their legacy roles.</summary>
        /// <param name="context">The admin-panel context to operate on.</param>
        /// <param name="cancellationToken">Token to abort the async operation.</param>
        public static async System.Threading.Tasks.Task SeedAndMigrateDataAsync(
            AdminPanelContext context,
            System.Threading.CancellationToken cancellationToken = default)
        {
            System.Collections.Generic.List<AdminRbacRole> roles = await context.Roles.ToListAsync(cancellationToken).ConfigureAwait(false);
            // The case-insensitive lookup lets a CSV entry "admin" match role "Admin".
            // ToDictionary throws ArgumentException if two stored role names differ only by case.
            System.Collections.Generic.Dictionary<string, AdminRbacRole> byName = roles.ToDictionary(r => r.Name, StringComparer.OrdinalIgnoreCase);
            DateTime now = DateTime.UtcNow;

            foreach ((string roleName, System.Collections.Generic.IReadOnlyDictionary<string, AdminPermissionLevel> grants) in AdminPermissionRegistry.BuiltInRoleGrants)
            {
                // A role that already exists by name is left as it is, grants included, even when
                // the registry's grants for it differ.
                if (!byName.TryGetValue(roleName, out AdminRbacRole? role))
                {
                    role = new AdminRbacRole
                    {
                        Id = Guid.NewGuid(),
                        Name = roleName,
                        Description = $"Built-in {roleName} role",
                        IsBuiltIn = true,
                        CreatedAt = now
                    };
                    context.Roles.Add(role);
                    // Recording the new role lets the assignment loops below map CSV names onto
                    // roles created in this same run.
                    byName[roleName] = role;

                    foreach ((string permissionId, AdminPermissionLevel level) in grants)
                    {
                        // The role's Id is generated client-side, so grants can reference it
                        // before anything is saved.
                        context.RoleGrants.Add(new AdminRoleGrant { RoleId = role.Id, PermissionId = permissionId, Level = level });
                    }
                }
            }

            // Role rows are saved before any UserRole or KeyRole row refers to them. The model
            // declares no relationship that would let EF order those inserts itself.
            _ = await context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);

            // Mass-assign existing users who lack a corresponding UserRole entity based on the CSV 'Roles' column.
            System.Collections.Generic.List<AdminUser> users = await context.AdminUsers.AsNoTracking().ToListAsync(cancellationToken).ConfigureAwait(false);
            // Tracking is off because these rows are only read. The set of existing pairs keeps
            // already stored assignments from being inserted again.
            System.Collections.Generic.HashSet<(Guid UserId, Guid RoleId)> assignedUserRoles = (await context.UserRoles.AsNoTracking().ToListAsync(cancellationToken).ConfigureAwait(false))
                .Select(ur => (ur.UserId, ur.RoleId))
                .ToHashSet();

            foreach (AdminUser user in users)
            {
                foreach (string roleName in SplitRoles(user.Roles))
                {
                    // HashSet.Add returns false for a known pair, so repeats within one CSV are
                    // also skipped. For example, "Admin, admin ,Unknown" yields a single Admin
                    // row, and Unknown is dropped because no role has that name.
                    if (byName.TryGetValue(roleName, out AdminRbacRole? role) && assignedUserRoles.Add((user.Id, role.Id)))
                    {
                        context.UserRoles.Add(new AdminUserRole { UserId = user.Id, RoleId = role.Id });
                    }
                }
            }

            // Mass-assign existing API keys who lack a corresponding KeyRole entity based on CSV 'Roles' column.
            System.Collections.Generic.List<ApiKey> keys = await context.ApiKeys.AsNoTracking().ToListAsync(cancellationToken).ConfigureAwait(false);
            // Same de-duplication as for users, keyed by key Id and role Id.
            System.Collections.Generic.HashSet<(Guid KeyId, Guid RoleId)> assignedKeyRoles = (await context.KeyRoles.AsNoTracking().ToListAsync(cancellationToken).ConfigureAwait(false))
                .Select(kr => (kr.KeyId, kr.RoleId))
                .ToHashSet();

            foreach (ApiKey key in keys)
            {
                foreach (string roleName in SplitRoles(key.Roles))
                {
                    if (byName.TryGetValue(roleName, out AdminRbacRole? role) && assignedKeyRoles.Add((key.Id, role.Id)))
                    {
                        context.KeyRoles.Add(new AdminKeyRole { KeyId = key.Id, RoleId = role.Id });
                    }
                }
            }

            // Persists all new UserRole and KeyRole rows in one save.
            _ = await context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
        }

        private static System.Collections.Generic.IEnumerable<string> SplitRoles(string? csv)
        {
            // Null or blank input yields no names. Otherwise entries are trimmed and empty ones
            // dropped, so " a,, b ," gives "a" and "b".
            return string.IsNullOrWhiteSpace(csv)
                ? Array.Empty<string>()
                : csv.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        }
    }
}
