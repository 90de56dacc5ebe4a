/*
 * Gives a fresh random serial to each stored item that lacks one, and lists every item whose
 * serial is shared with another item. Each method opens its own connection, runs one SQL statement
 * with a five-minute timeout, and disposes everything before returning, so no state is kept
 * between calls.
 */
using Npgsql;

namespace RENVOLOR.Persistence.EntityFramework;

public sealed class PostgresItemSerialDatabase(string connectionString) : IItemSerialDatabase
{
    /// <summary>
    /// Only items that sit in some storage get a serial, and storages that some MonsterDefinition
    /// names as its MerchantStoreId are skipped. Rows that already have a serial are never touched,
    /// so running this again only fills gaps.
    /// </summary>
    private const string AssignSql =
        """
        update data."Item" set "Serial" = gen_random_uuid()
        where "Serial" is null
          and "ItemStorageId" is not null
          and "ItemStorageId" not in (select "MerchantStoreId" from config."MonsterDefinition" where "MerchantStoreId" is not null)
        """;

    /// <summary>
    /// The inner query keeps serials that occur more than once. Each matching item is labelled
    /// 'inventory' if a character's inventory holds it, 'vault' if an account vault holds it, and
    /// 'held' otherwise. The item name is the text before the first '||', or an empty string when
    /// there is no definition.
    /// </summary>
    private const string DuplicatesSql =
        """
        select i."Serial", i."Id", i."ItemStorageId",
               case when c."Id" is not null then 'inventory' when v."Id" is not null then 'vault' else 'held' end,
               c."Name", coalesce(ca."LoginName", v."LoginName"),
               coalesce(split_part(d."Name", '||', 1), ''), i."Level"
        from data."Item" i
        join (select "Serial" from data."Item" where "Serial" is not null group by "Serial" having count(*) > 1) dup on dup."Serial" = i."Serial"
        left join data."Character" c on c."InventoryId" = i."ItemStorageId"
        left join data."Account" ca on ca."Id" = c."AccountId"
        left join data."Account" v on v."VaultId" = i."ItemStorageId"
        left join config."ItemDefinition" d on d."Id" = i."DefinitionId"
        order by i."Serial", i."Id"
        """;

    public int AssignMissing()
    {
        using var connection = new NpgsqlConnection(connectionString);
        connection.Open();
        using var cmd = new NpgsqlCommand(AssignSql, connection) { CommandTimeout = 300 };
        // Returns the number of rows that were updated, which is 0 when every eligible item
        // already has a serial.
        return cmd.ExecuteNonQuery();
    }

    public IReadOnlyList<DuplicateItemRow> FindDuplicates()
    {
        using var connection = new NpgsqlConnection(connectionString);
        connection.Open();
        using var cmd = new NpgsqlCommand(DuplicatesSql, connection) { CommandTimeout = 300 };
        using var reader = cmd.ExecuteReader();
        var rows = new List<DuplicateItemRow>();
        while (reader.Read())
        {
            // Columns are read by position, so they must stay in the order the SELECT lists them;
            // storage, character name and login may be null, and the level is read as a 16-bit
            // integer.
            rows.Add(new DuplicateItemRow(
                reader.GetGuid(0),
                reader.GetGuid(1),
                reader.IsDBNull(2) ? null : reader.GetGuid(2),
                reader.GetString(3),
                reader.IsDBNull(4) ? null : reader.GetString(4),
                reader.IsDBNull(5) ? null : reader.GetString(5),
                reader.GetString(6),
                reader.GetInt16(7)));
        }

        return rows;
    }
}
