/*
 * Builds the account model by taking the inherited EF Core model, then removing entity types based
 * on configuration classes, attribute definitions, guild types and the items' raw storage
 * property.
 */
using RENVOLOR.Persistence.EntityFramework.Model;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;

namespace RENVOLOR.Persistence.EntityFramework
{
    class AccountContext : EntityDataContext
    {
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            base.OnModelCreating(modelBuilder);
            // The list is copied first because Ignore changes the model during the loop; a type
            // with no base type or namespace yields false and stays mapped.
            foreach (var type in modelBuilder.Model.GetEntityTypes().ToList().Where(t => t.ClrType.BaseType?.Namespace?.Contains("Configuration") ?? t.ClrType.BaseType?.Namespace?.Contains("AttributeSystem") ?? false).ToList())
            {
                modelBuilder.Ignore(type.ClrType);
            }

            modelBuilder.Ignore(typeof(Model.AttributeDefinition));
            modelBuilder.Ignore<Guild>();
            modelBuilder.Ignore<GuildMember>();
            
            modelBuilder.Entity<Item>().Ignore(e=>e.RawItemStorage);

        }
    }
}
