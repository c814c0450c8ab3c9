using System.Data.Entity;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.DAL.Common
{
    /// <summary>
    /// The equipment register's data context: a table per entity named &lt;Class&gt;Set, foreign
    /// columns named &lt;Navigation&gt;_Id. The schema comes from Database/Schema.sql.
    /// </summary>
    public class UnitOfWork : UnitOfWorkBase
    {
        static UnitOfWork()
        {
            Database.SetInitializer<UnitOfWork>(null);
        }

        #region Constructor

        public UnitOfWork(string nameOrConnectionString)
            : base(nameOrConnectionString)
        {
        }

        #endregion

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // The other entities are reached through the navigation properties of these.
            modelBuilder.Entity<Core.Data.Equipment>();
            modelBuilder.Entity<AdmonishmentObjectViolation>();
            modelBuilder.Entity<PrescriptionObjectViolation>();
            modelBuilder.Entity<PresentmentObjectViolation>();
            modelBuilder.Entity<EquipmentMarkGroup>().HasMany(x => x.ChildEquipmentMarkGroup).WithOptional().HasForeignKey(x => x.ParentId);
            modelBuilder.Types().Configure(x => x.ToTable(x.ClrType.Name + "Set"));
        }
    }
}
