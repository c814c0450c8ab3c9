/*
 * Tests the equipment DAOs against a database from TestDatabase.Create, which the constructor
 * fills with four records. Because each record is saved on its own, their ids run in the order e1
 * to e4. Names turns results into a string of those names, with a star for rows flagged IsChecked,
 * and Reopen opens a second context on the same connection so that writes are checked in the
 * database itself. The tests cover loading a record with its links, deletion and its refusal, the
 * current and archived register with paging, and the search by period, kind and inspectorate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.DAL.Equipment;
using IS.DaldeNia.Platform.Core.Data;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Equipment records, a person's register and the equipment search. Person 1001 has e1 (current),
    /// e2 (archived today) and e3 (archive date still ahead, inspectorate 5); person 2002 has e4.
    /// </summary>
    public class EquipmentTests
    {
        /// <summary>
        /// Static, so it is read once when the class is first used and every test in the run uses
        /// the same day.
        /// </summary>
        private static readonly DateTime Today = DateTime.Today;
        /// <summary>
        /// xUnit makes a new instance for each test, so this field and the seeding constructor run
        /// once per test.
        /// </summary>
        private readonly UnitOfWork _unitOfWork = TestDatabase.Create();
        private readonly Equipment _e1, _e2, _e3, _e4;

        public EquipmentTests()
        {
            var own = new Inspectorate { Code = 7 };
            var other = new Inspectorate { Code = 5 };
            var mark = new EquipmentMark { Name = "KS-45717", IsActive = true, Inspectorate = own, EquipmentMarkGroup = new EquipmentMarkGroup { Name = "Cranes" } };
            var link = new EquipmentMarkOriginFactory { EquipmentMark = mark, EquipmentOriginFactory = new EquipmentOriginFactory { IsActive = true } };
            _e1 = new Equipment
            {
                PersonNumber = 1001, Inspectorate = own, RegistrationDate = Today.AddDays(-10), UploadDate = Today.AddDays(-10).AddHours(12),
                EquipmentMark = mark, EquipmentMarkOriginFactory = link, Inspector = new Inspector(), EquipmentRenter = new EquipmentRenter { IsActive = true },
                Country = new Country(), EquipmentMarkOriginFactoryCertificate = new EquipmentMarkOriginFactoryCertificate { EquipmentMarkOriginFactory = link }
            };
            _e2 = new Equipment { PersonNumber = 1001, Inspectorate = own, RegistrationDate = Today.AddDays(-20), UploadDate = Today.AddDays(-20), ArchiveDate = Today };
            _e3 = new Equipment { PersonNumber = 1001, Inspectorate = other, RegistrationDate = Today.AddDays(-30), UploadDate = Today.AddDays(-30), ArchiveDate = Today.AddDays(10) };
            _e4 = new Equipment { PersonNumber = 2002, Inspectorate = own, RegistrationDate = Today.AddDays(-15), UploadDate = Today.AddDays(-15) };
            foreach (var equipment in new[] { _e1, _e2, _e3, _e4 })
            {
                // One by one, so that the ids follow the names.
                _unitOfWork.DbSet<Equipment>().Add(equipment);
                _unitOfWork.SaveChanges();
            }
        }

        private string Names(IEnumerable<EquipmentView> rows)
        {
            // Any id other than the four seeded ones throws KeyNotFoundException, so a stray row
            // fails the test.
            var names = new Dictionary<long, string> { { _e1.Id, "e1" }, { _e2.Id, "e2" }, { _e3.Id, "e3" }, { _e4.Id, "e4" } };
            return string.Join(" ", rows.Select(x => names[x.Id] + (x.IsChecked ? "*" : "")));
        }

        private UnitOfWork Reopen()
        {
            // A fresh context has nothing tracked, so what it reads comes from the database and
            // not from the entities held by _unitOfWork.
            return new UnitOfWork(_unitOfWork.Database.Connection.ConnectionString);
        }

        [Fact]
        public void Record_LoadsWithItsLinks_AndIsDeleted()
        {
            using (var check = Reopen())
            {
                // With lazy loading off, the checks below pass only if GetById loaded the mark,
                // its group, its inspectorate, the inspector, the renter and the country together
                // with the record.
                check.Configuration.LazyLoadingEnabled = false;
                var dao = new EquipmentWebDAO(check);
                var equipment = dao.GetById(_e1.Id);
                Assert.Equal("Cranes", equipment.EquipmentMark.EquipmentMarkGroup.Name);
                Assert.Equal(7, equipment.EquipmentMark.Inspectorate.Code);
                Assert.NotNull(equipment.Inspector);
                Assert.NotNull(equipment.EquipmentRenter);
                Assert.NotNull(equipment.Country);
                Assert.Equal(_e1.EquipmentMarkOriginFactory.Id, dao.GetByEquipment(_e1.Id).Id);
                Assert.Equal(_e1.EquipmentMarkOriginFactoryCertificate.Id, dao.GetByEquipmentCertificate(_e1.Id).Id);
            }

            // The deletion goes through _unitOfWork, and the check opens a separate context to
            // confirm that the row is gone.
            new EquipmentDAO(_unitOfWork).DeleteAndCommit(_e4.Id);

            using (var check = Reopen())
            {
                Assert.Null(check.DbSet<Equipment>().Find(_e4.Id));
            }
        }

        [Theory]
        [InlineData(0, "предостережении")]
        [InlineData(1, "предписании")]
        [InlineData(2, "представлении")]
        public void Delete_IsRefusedWhileADocumentRefersToIt(int document, string where)
        {
            // Each case saves one row of a different violation kind that points at e1, and the
            // expected message names that kind of document.
            object violation = document switch
            {
                0 => new AdmonishmentObjectViolation { Equipment_Id = _e1.Id },
                1 => new PrescriptionObjectViolation { Equipment_Id = _e1.Id },
                _ => new PresentmentObjectViolation { Equipment_Id = _e1.Id },
            };
            _unitOfWork.Set(violation.GetType()).Add(violation);
            _unitOfWork.SaveChanges();

            var ex = Assert.Throws<ApplicationException>(() => new EquipmentViewDAO(_unitOfWork).DeleteAndCommit(_e1.Id));

            Assert.Equal("Удаление запрещено. Запись используется в " + where + ".", ex.Message);
            using (var check = Reopen())
            {
                // The refused deletion must leave the row in place.
                Assert.NotNull(check.DbSet<Equipment>().Find(_e1.Id));
            }
        }

        [Fact]
        public void Register_SplitsCurrentAndArchived_AndPages()
        {
            var dao = new EquipmentViewWebDAO(_unitOfWork);
            // Records with no archive date or a future one count as current, so person 1001 has e1
            // and e3 current and e2, archived today, in the archive. e4 belongs to person 2002.
            Assert.Equal("e1 e3", Names(dao.Get(1001, false).OrderBy(x => x.Id)));
            Assert.Equal("e2", Names(dao.Get(1001, true)));

            int count;
            // The id list flags e3, so it comes back as e3*, and count is the number of current
            // rows before paging (2).
            var page = dao.GetWithPaging(1001, false, 0, 10, null, null, out count, new List<long> { _e3.Id });

            Assert.Equal("e1 e3*", Names(page));
            Assert.Equal(2, count);
        }

        [Theory]
        // start, limit, sort, search fragment, expected page, expected count
        [InlineData(1, 1, null, null, "e3", 2)]
        [InlineData(0, 10, "RegistrationDate", null, "e3 e1", 2)]
        [InlineData(0, 10, null, " AND InspectorateCode = 5", "e3", 1)]
        public void Register_PagedForm(int start, int limit, string sort, string search, string expected, int expectedCount)
        {
            int count;
            // As the cases show, the search fragment is added to the SQL as written and count is
            // taken before paging. With start 1 and limit 1 only the second row comes back, and
            // with the sort RegistrationDate, e3 (30 days ago) comes before e1 (10 days ago).
            var page = new EquipmentViewWebDAO(_unitOfWork).GetWithPaging(1001, false, start, limit, sort, search, out count);

            Assert.Equal(expected, Names(page));
            Assert.Equal(expectedCount, count);
        }

        [Fact]
        public void Search_ByPeriodKindAndInspectorate()
        {
            var dao = new EquipmentViewWebDAO(_unitOfWork);
            // Kind 0 with no inspectorate keeps every record uploaded within the period, whether
            // current or archived.
            Assert.Equal("e1 e2 e3 e4", Names(dao.GetEquipmentSearch(Today.AddDays(-40), Today, null, 0, null, null).OrderBy(x => x.Id)));

            int count;
            // The fragment drops e4, which leaves a count of 3. UploadDate DESC orders them e1 (10
            // days ago), e2 (20), e3 (30), and start 1 with limit 2 gives e2 and e3.
            var page = dao.GetEquipmentSearchWithPaging(Today.AddDays(-40), Today, null, 0, null, null, 1, 2, "UploadDate DESC", " AND Id <> " + _e4.Id, out count);

            Assert.Equal("e2 e3", Names(page));
            Assert.Equal(3, count);
        }

        [Theory]
        // kind, inspectorate code (-1: none), upload period from/to and deregistration period from/to in days from today
        [InlineData(0, -1, -12, -10, 0, 0, "e1")]
        [InlineData(1, -1, -40, 0, 0, 0, "e1 e3 e4")]
        [InlineData(2, -1, -40, 0, -1, 0, "e2")]
        [InlineData(2, -1, -40, 0, -5, -1, "")]
        [InlineData(0, 7, -40, 0, 0, 0, "e1 e2 e4")]
        public void Search_Kinds(int kind, int code, int from, int to, int deregFrom, int deregTo, string expected)
        {
            // A code of -1 stands for searching without an inspectorate.
            Inspectorate inspectorate = code < 0 ? null : new Inspectorate { Code = code };

            // In the first case e1 was uploaded at noon of day -10 and is still found, so the
            // upper date must cover that whole day. Kind 1 keeps the current records, and kind 2
            // keeps the archived ones within the deregistration period: e2 for -1 to 0, and none
            // for -5 to -1. Code 7 drops e3, which belongs to inspectorate 5.
            var rows = new EquipmentViewDAO(_unitOfWork).GetEquipmentSearch(Today.AddDays(from), Today.AddDays(to), inspectorate, kind, Today.AddDays(deregFrom), Today.AddDays(deregTo));

            Assert.Equal(expected, Names(rows.OrderBy(x => x.Id)));
        }
    }
}
