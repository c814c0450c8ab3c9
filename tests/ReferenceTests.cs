/*
 * Tests the lookups for certificate centres, certificates, origin factories and renters:
 * inspectorate scope, active filtering, lookup by factory, listing by query parameter,
 * deactivation, and how deactivating a missing id fails. The constructor seeds one row of each
 * kind for four inspectorate and activity pairs. Names reduces rows to sorted code tokens, so the
 * expected strings do not depend on query order. Changes made through a DAO are checked through a
 * second context from Reopen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Core.Data.Infrastructure.ParamQuery.Equipment;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.DAL.Equipment;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Certificate centres, certificates, origin factories and renters. Each kind has a row of the
    /// own inspectorate (code 7), an inactive one of it, one of the shared (0) and one of another (5);
    /// a row is named by its code, with "off" when inactive.
    /// </summary>
    public class ReferenceTests
    {
        private readonly UnitOfWork _unitOfWork = TestDatabase.Create();
        private readonly Inspectorate _own = new Inspectorate { Code = 7 };
        private readonly Inspectorate _other = new Inspectorate { Code = 5 };
        /// <summary>
        /// Holds the first factory created, which is the active one of inspectorate 7.
        /// </summary>
        private readonly EquipmentOriginFactory _ownFactory;

        public ReferenceTests()
        {
            var shared = new Inspectorate { Code = 0 };
            // Four pairs give the rows "7", "7off", "0" and "5" for every kind.
            foreach (var (inspectorate, active) in new[] { (_own, true), (_own, false), (shared, true), (_other, true) })
            {
                var factory = new EquipmentOriginFactory { Inspectorate = inspectorate, IsActive = active };
                // Only the first pass assigns this field; later passes keep it.
                _ownFactory = _ownFactory ?? factory;
                _unitOfWork.DbSet<EquipmentOriginFactory>().Add(factory);
                _unitOfWork.DbSet<EquipmentRenter>().Add(new EquipmentRenter { Inspectorate = inspectorate, IsActive = active });
                _unitOfWork.DbSet<EquipmentCertificate>().Add(new EquipmentCertificate
                {
                    Inspectorate = inspectorate,
                    IsActive = active,
                    EquipmentOriginFactory = inspectorate == _own ? _ownFactory : factory,
                    EquipmentCertificateCenter = new EquipmentCertificateCenter { Inspectorate = inspectorate, IsActive = active }
                });
            }
            _unitOfWork.SaveChanges();
        }

        private static string Names(IEnumerable<dynamic> rows)
        {
            // Each row becomes its code plus "off" when inactive. Ordinal sorting puts "0" before
            // "5", "7" and "7off".
            return string.Join(" ", rows.Select(x => (string)(x.Inspectorate.Code + (x.IsActive ? "" : "off"))).OrderBy(x => x));
        }

        private UnitOfWork Reopen()
        {
            return new UnitOfWork(_unitOfWork.Database.Connection.ConnectionString);
        }

        [Fact]
        public void CertificateCentres_ListByScope_AndDeactivate()
        {
            var dao = new EquipmentCertificateCenterDAO(_unitOfWork);
            // Inactive rows are included here, and the shared and other inspectorates' centres are
            // not.
            Assert.Equal("7 7off", Names(dao.Get(_own, false, false)));
            var centre = dao.GetActive(_own, false, false).Single();

            dao.DeactivateAndCommit(centre.Id);

            using (var check = Reopen())
            {
                Assert.False(check.DbSet<EquipmentCertificateCenter>().Find(centre.Id).IsActive);
            }
        }

        [Fact]
        public void Certificates_ListByScopeAndFactory_AndDeactivate()
        {
            var dao = new EquipmentCertificateWebDAO(_unitOfWork);
            // The first boolean is isMain; with it set, the result is still only inspectorate 7's
            // rows.
            Assert.Equal("7 7off", Names(dao.Get(_own, true, false)));
            Assert.Equal("7", Names(dao.GetActive(_own, true, false)));
            Assert.Equal("7 7off", Names(dao.GetCertificateByFactory(_ownFactory)));
            Assert.Equal("7", Names(dao.GetActiveCertificate(_ownFactory)));
            // The grid query by factory id returns only the active certificate, unlike
            // GetCertificateByFactory above.
            var grid = dao.GetCertificateByFactory(_ownFactory.Id, null, new Dictionary<string, SearchItem>(), new Dictionary<string, string>(), "Id:true");
            Assert.Equal("7", Names(grid));

            dao.DeactivateAndCommit(grid.Single().Id);

            using (var check = Reopen())
            {
                Assert.False(check.DbSet<EquipmentCertificate>().Find(grid.Single().Id).IsActive);
            }
        }

        [Fact]
        public void OriginFactories_ListByScope_AndDeactivate()
        {
            var dao = new EquipmentOriginFactoryDAO(_unitOfWork);
            // Shared factories are listed together with those of inspectorate 7; inspectorate 5 is
            // left out.
            Assert.Equal("0 7", Names(dao.GetActiveOriginFactory(_own, false, false)));
            Assert.Equal("0 7 7off", Names(dao.GetQuery(_own, false, false)));

            dao.DeactivateAndCommit(_ownFactory.Id);

            using (var check = Reopen())
            {
                // Get includes inactive rows, so the deactivated factory shows up as a second
                // "7off".
                Assert.Equal("0 7off 7off", Names(new EquipmentOriginFactoryDAO(check).Get(_own, false, false)));
            }
        }

        [Theory]
        [InlineData(false, "7")]
        [InlineData(true, "7 7off")]
        public void OriginFactories_GetAllQueryMain_KeepsInactiveOnlyWhenSelecting(bool isSelect, string expected)
        {
            // With isMain set, the shared factory is left out; IsSelect decides whether the
            // inactive one stays.
            var param = new EquipmentOriginFactoryQueryParam { inspectorate_Id = _own.Id, InspectorateCode = 7, IsMain = true, CentralizedMarkReference = false, IsSelect = isSelect };

            Assert.Equal(expected, Names(new EquipmentOriginFactoryDAO(_unitOfWork).GetAll(param)));
        }

        [Fact]
        public void OriginFactories_GetAllQueryMain_RefusesAnotherParameterType()
        {
            // A plain BaseQueryParam is refused with a message that names the expected parameter
            // type.
            var ex = Assert.Throws<Exception>(() => new EquipmentOriginFactoryDAO(_unitOfWork).GetAll(new BaseQueryParam { inspectorate_Id = _own.Id }));
            Assert.Contains("EquipmentOriginFactoryQueryParam", ex.Message);
        }

        [Fact]
        public void Renters_ListByScopeAndParameter_AndDeactivate()
        {
            var dao = new EquipmentRenterDAO(_unitOfWork);
            Assert.Equal("7", Names(dao.GetActive(_own, false)));
            // Filtering by id returns the other inspectorate's renter.
            Assert.Equal("5", Names(dao.GetAll(new BaseQueryParam { inspectorate_Id = _other.Id })));
            // With no inspectorate id, all four renters come back, whatever their inspectorate or
            // active flag.
            Assert.Equal("0 5 7 7off", Names(dao.GetAll(new BaseQueryParam())));
            var renter = dao.GetActive(_own, false).Single();

            dao.DeactivateAndCommit(renter.Id);

            using (var check = Reopen())
            {
                Assert.False(check.DbSet<EquipmentRenter>().Find(renter.Id).IsActive);
            }
        }

        [Theory]
        // kind, isMain, centralized reference, no inspectorate, only active, expected rows
        [InlineData("centre", false, false, false, false, "7 7off")]
        [InlineData("centre", false, true, false, false, "0")]
        [InlineData("centre", true, false, false, true, "7")]
        [InlineData("centre", true, false, true, false, "0")]
        [InlineData("certificate", false, false, false, true, "7")]
        [InlineData("certificate", false, true, true, false, "0")]
        [InlineData("certificate", true, false, false, false, "7 7off")]
        [InlineData("certificate", true, false, true, true, "0")]
        [InlineData("factory", false, false, false, false, "0 7 7off")]
        [InlineData("factory", false, true, false, true, "0")]
        [InlineData("factory", true, false, false, false, "7 7off")]
        [InlineData("factory", true, false, true, false, "0")]
        [InlineData("renter", false, false, false, false, "7 7off")]
        [InlineData("renter", true, false, false, true, "7")]
        [InlineData("renter", true, false, true, false, "0")]
        public void InspectorateScope(string kind, bool isMain, bool centralized, bool noInspectorate, bool onlyActive, string expected)
        {
            Inspectorate inspectorate = noInspectorate ? null : _own;
            // The certificate DAO takes no active-only flag, so the flag selects between GetActive
            // and Get. The renter Get takes no centralized flag.
            IEnumerable<dynamic> rows = kind switch
            {
                "centre" => new EquipmentCertificateCenterDAO(_unitOfWork).Get(inspectorate, isMain, centralized, onlyActive),
                "certificate" => onlyActive
                    ? new EquipmentCertificateDAO(_unitOfWork).GetActive(inspectorate, isMain, centralized)
                    : new EquipmentCertificateDAO(_unitOfWork).Get(inspectorate, isMain, centralized),
                "factory" => new EquipmentOriginFactoryDAO(_unitOfWork).Get(inspectorate, isMain, centralized, onlyActive),
                _ => new EquipmentRenterDAO(_unitOfWork).Get(inspectorate, isMain, onlyActive),
            };

            // Across kinds, the centralized flag yields only the shared row, and isMain without an
            // inspectorate does the same.
            Assert.Equal(expected, Names(rows));
        }

        [Theory]
        [InlineData("centre")]
        [InlineData("certificate")]
        [InlineData("factory")]
        [InlineData("renter")]
        [InlineData("mark")]
        public void Deactivate_MissingId_IsRefusedWithTheCauseInside(string kind)
        {
            // Id 99 matches no seeded row of any kind.
            Action deactivate = kind switch
            {
                "centre" => () => new EquipmentCertificateCenterDAO(_unitOfWork).DeactivateAndCommit(99),
                "certificate" => () => new EquipmentCertificateDAO(_unitOfWork).DeactivateAndCommit(99),
                "factory" => () => new EquipmentOriginFactoryDAO(_unitOfWork).DeactivateAndCommit(99),
                "renter" => () => new EquipmentRenterDAO(_unitOfWork).DeactivateAndCommit(99),
                _ => () => new EquipmentMarkDAO(_unitOfWork).DeactivateAndCommit(99),
            };

            var ex = Assert.Throws<ApplicationException>(deactivate);
            // The failure is expected to arrive as an ApplicationException that wraps a
            // NullReferenceException.
            Assert.IsType<NullReferenceException>(ex.InnerException);
        }
    }
}
