/*
 * Tests the mark data-access classes on a freshly built database: listing marks by factory, by
 * inspectorate scope and by group subtree, paging, grid search and sort, merging marks, the group
 * tree and its HTML, and the links from marks to factories and from those links to certificates.
 * The constructor seeds one fixed graph and saves it once. Each test acts through a DAO on
 * _unitOfWork, then reads committed state through a second context from Reopen, so its assertions
 * see the database rather than tracked objects.
 */
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.DAL.Equipment;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Marks, their groups, merging, and their links to factories and certificates. Groups: Cranes
    /// (Tower cranes (Top)), Boilers. Marks: KS-45717 (own, Tower cranes), KB-403 (shared, Cranes),
    /// DE-25 (own, Boilers), KS-old (own, Top, inactive), MKG-25 (another inspectorate, Tower cranes).
    /// Factory f1 makes KS-45717 (default), KB-403 and KS-old; f2 makes KS-45717 and DE-25.
    /// </summary>
    public class MarkTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own database file and
        /// its own copy of the seed.
        /// </summary>
        private readonly UnitOfWork _unitOfWork = TestDatabase.Create();
        /// <summary>
        /// Code 7 is what the view row reports as InspectorateCodeText; the shared inspectorate
        /// built in the constructor uses code 0 and another one uses 5.
        /// </summary>
        private readonly Inspectorate _own = new Inspectorate { Code = 7 };
        /// <summary>
        /// The tree runs Cranes (level 1) &gt; Tower cranes (2) &gt; Top (3), with Boilers a second
        /// root at level 1, so the deepest level is 3.
        /// </summary>
        private readonly EquipmentMarkGroup _cranes, _tower, _top, _boilers;
        private readonly EquipmentMark _ks, _kb, _de, _ksOld, _mkg;
        /// <summary>
        /// Neither factory is added directly; both reach the database through the mark-factory
        /// links that refer to them.
        /// </summary>
        private readonly EquipmentOriginFactory _f1 = new EquipmentOriginFactory { IsActive = true };
        private readonly EquipmentOriginFactory _f2 = new EquipmentOriginFactory { IsActive = true };
        /// <summary>
        /// _ksF1 starts as the default link of KS-45717; the SetDefault tests move the default to
        /// _ksF2.
        /// </summary>
        private readonly EquipmentMarkOriginFactory _ksF1, _ksF2;
        /// <summary>
        /// _active and _inactive both belong to f1 and share one centre.
        /// </summary>
        private readonly EquipmentCertificate _active, _inactive;
        /// <summary>
        /// _used is referenced by an equipment row and _unused is not, which is what the
        /// CheckNotInUse assertions rely on.
        /// </summary>
        private readonly EquipmentMarkOriginFactoryCertificate _used, _unused;

        public MarkTests()
        {
            var shared = new Inspectorate { Code = 0 };
            // Groups are built from the bottom up so each parent's child collection initializer
            // can add a child that already exists.
            _top = new EquipmentMarkGroup { Name = "Top", GroupLevel = 3 };
            _tower = new EquipmentMarkGroup { Name = "Tower cranes", GroupLevel = 2, ChildEquipmentMarkGroup = { _top } };
            _cranes = new EquipmentMarkGroup { Name = "Cranes", GroupLevel = 1, ChildEquipmentMarkGroup = { _tower } };
            _boilers = new EquipmentMarkGroup { Name = "Boilers", GroupLevel = 1 };
            _ks = new EquipmentMark { Name = "KS-45717", IsActive = true, Inspectorate = _own, EquipmentMarkGroup = _tower };
            _kb = new EquipmentMark { Name = "KB-403", IsActive = true, Inspectorate = shared, EquipmentMarkGroup = _cranes };
            _de = new EquipmentMark { Name = "DE-25", IsActive = true, Inspectorate = _own, EquipmentMarkGroup = _boilers };
            _ksOld = new EquipmentMark { Name = "KS-old", IsActive = false, Inspectorate = _own, EquipmentMarkGroup = _top };
            // MKG-25 sits under Tower cranes but belongs to inspectorate 5, so the scope queries
            // for inspectorate 7 must leave it out.
            _mkg = new EquipmentMark { Name = "MKG-25", IsActive = true, Inspectorate = new Inspectorate { Code = 5 }, EquipmentMarkGroup = _tower };
            _ksF1 = new EquipmentMarkOriginFactory { EquipmentMark = _ks, EquipmentOriginFactory = _f1, IsDefault = true };
            _ksF2 = new EquipmentMarkOriginFactory { EquipmentMark = _ks, EquipmentOriginFactory = _f2 };
            // Adding the links also inserts every mark, group, factory and inspectorate they
            // reach. That gives f1 three marks (KS-45717, KB-403, KS-old) and f2 two (KS-45717,
            // DE-25).
            _unitOfWork.DbSet<EquipmentMarkOriginFactory>().AddRange(new[]
            {
                _ksF1, _ksF2,
                new EquipmentMarkOriginFactory { EquipmentMark = _kb, EquipmentOriginFactory = _f1 },
                new EquipmentMarkOriginFactory { EquipmentMark = _ksOld, EquipmentOriginFactory = _f1 },
                new EquipmentMarkOriginFactory { EquipmentMark = _de, EquipmentOriginFactory = _f2 },
            });
            // MKG-25 has no factory link, so nothing else would insert it.
            _unitOfWork.DbSet<EquipmentMark>().Add(_mkg);
            var centre = new EquipmentCertificateCenter { IsActive = true };
            _active = new EquipmentCertificate { IsActive = true, EquipmentOriginFactory = _f1, EquipmentCertificateCenter = centre };
            _inactive = new EquipmentCertificate { IsActive = false, EquipmentOriginFactory = _f1, EquipmentCertificateCenter = centre };
            // _used is not added here; it reaches the database through the first equipment row
            // below.
            _used = new EquipmentMarkOriginFactoryCertificate { EquipmentMarkOriginFactory = _ksF1, EquipmentCertificate = _active };
            _unused = new EquipmentMarkOriginFactoryCertificate { EquipmentMarkOriginFactory = _ksF1, EquipmentCertificate = _inactive };
            // No equipment refers to _unused, so it has to be added on its own; it also brings in
            // _inactive.
            _unitOfWork.DbSet<EquipmentMarkOriginFactoryCertificate>().Add(_unused);
            // KS-45717 ends with two equipment rows and KS-old with one; the merge test expects
            // these counts and then their sum, 3.
            _unitOfWork.DbSet<Equipment>().AddRange(new[]
            {
                new Equipment { EquipmentMark = _ks, EquipmentMarkOriginFactoryCertificate = _used },
                new Equipment { EquipmentMark = _ks },
                new Equipment { EquipmentMark = _ksOld },
            });
            // One save assigns every Id that the tests use.
            _unitOfWork.SaveChanges();
        }

        /// <summary>
        /// Casts each dynamic Name to string and joins the names in the order given, so callers
        /// sort first when the query order is not under test.
        /// </summary>
        private static string Names(IEnumerable<dynamic> rows)
        {
            return string.Join(" ", rows.Select(x => (string)x.Name));
        }

        /// <summary>
        /// Opens a separate context on the same file, so it sees only what has been committed.
        /// </summary>
        private UnitOfWork Reopen()
        {
            return new UnitOfWork(_unitOfWork.Database.Connection.ConnectionString);
        }

        [Fact]
        public void Marks_OfFactory_ViewRow_ByScopeAndGroup_AndDeactivate()
        {
            var dao = new EquipmentMarkWebDAO(_unitOfWork);
            // Get(_f1) returns all three marks linked to f1, including the inactive KS-old.
            Assert.Equal("KB-403 KS-45717 KS-old", Names(dao.Get(_f1).OrderBy(x => x.Name)));
            // The sort argument "Name:false" takes precedence over the default "Name:true", giving
            // descending names.
            Assert.Equal("KS-old KS-45717 KB-403", Names(dao.Get(_f1, "Name:false", new Dictionary<string, SearchItem>(), new Dictionary<string, string>(), "Name:true")));
            var row = dao.Get(_ks.Id);
            // The row's Mark column holds the group name, and the inspectorate code comes from
            // _own.
            Assert.Equal(("KS-45717", "Tower cranes", 7, 0), (row.Name, row.Mark, row.InspectorateCodeText, row.EquipmentCount));
            // The Cranes scope covers its whole subtree: KS-old comes from Top, and the shared
            // KB-403 is included alongside the marks of inspectorate 7.
            Assert.Equal("KB-403 KS-45717 KS-old", Names(dao.Get(_own, _cranes, false, false, false).OrderBy(x => x.Name)));

            int count;
            // The page holds a single row, while count receives the full number of matches for the
            // same filter, which is 3.
            var page = dao.GetWithPaging(_own, _cranes, false, false, false, 1, 1, new Dictionary<string, SearchItem>(), new Dictionary<string, string>(), null, out count);
            Assert.Equal("KS-45717", Names(page));
            Assert.Equal(3, count);

            // No SaveChanges follows, so the check shows that DeactivateAndCommit commits on its
            // own.
            dao.DeactivateAndCommit(_de.Id);

            using (var check = Reopen())
            {
                Assert.False(check.DbSet<EquipmentMark>().Find(_de.Id).IsActive);
            }
        }

        [Theory]
        // isMain, centralized reference, no inspectorate, only active, group, expected marks
        [InlineData(false, false, false, false, "Tower cranes", "KS-45717 KS-old")]
        [InlineData(false, false, false, true, "Tower cranes", "KS-45717")]
        [InlineData(false, false, false, false, null, "DE-25 KB-403 KS-45717 KS-old")]
        [InlineData(false, true, false, false, null, "KB-403")]
        [InlineData(true, false, false, true, "Cranes", "KS-45717")]
        [InlineData(true, false, true, false, null, "KB-403")]
        public void Marks_ByInspectorateScopeAndGroupSubtree(bool isMain, bool centralized, bool noInspectorate, bool onlyActive, string group, string expected)
        {
            // A null group name yields a null group, meaning no group filter. Top is not in the
            // list, so only the three upper groups can be chosen.
            var markGroup = new[] { _cranes, _tower, _boilers }.SingleOrDefault(x => x.Name == group);

            // For example, the centralized case with a null group returns only the shared KB-403.
            // With isMain, active only and Cranes, the result is just KS-45717, because KB-403 is
            // shared and KS-old is inactive.
            var marks = new EquipmentMarkDAO(_unitOfWork).Get(noInspectorate ? null : _own, markGroup, onlyActive, isMain, centralized);

            Assert.Equal(expected, Names(marks.OrderBy(x => x.Name)));
        }

        [Fact]
        public void Merge_CountsEquipment_AndMovesLinksAndEquipmentOntoTheMainMark()
        {
            var dao = new EquipmentMarkDAO(_unitOfWork);
            // The rows follow the order of the requested ids, and the unknown id 99 yields null in
            // its place.
            var rows = dao.GetByIds(new List<long> { _ks.Id, _ksOld.Id, 99 });
            Assert.Equal(new[] { 2, 1 }, rows.Take(2).Select(x => x.EquipmentCount));
            Assert.Null(rows[2]);

            // The list of merged ids includes the main id itself.
            dao.ConcatMarks(new List<long> { _ks.Id, _ksOld.Id, _de.Id }, _ks.Id);

            using (var check = Reopen())
            {
                Assert.Equal(3, check.DbSet<Equipment>().Count(x => x.EquipmentMark.Id == _ks.Id));
                // The link count goes from 2 to 4: KS-old's f1 link and DE-25's f2 link both move
                // over, even though KS-45717 already had links to f1 and f2.
                Assert.Equal(4, check.DbSet<EquipmentMarkOriginFactory>().Count(x => x.EquipmentMark.Id == _ks.Id));
                // The main mark stays active and every merged mark is deactivated.
                Assert.Equal(new[] { true, false, false }, new[] { _ks.Id, _ksOld.Id, _de.Id }.Select(id => check.DbSet<EquipmentMark>().Find(id).IsActive));
            }
        }

        [Fact]
        public void Groups_FlatTree_HtmlTree_NestingLevel_AndChildren()
        {
            var dao = new EquipmentMarkGroupWebDAO(_unitOfWork);
            var nodes = dao.GetEquipmentMarkGroupTree();
            // The flat tree holds all four groups, each carrying its ParentId.
            Assert.Equal(4, nodes.Count);
            Assert.Equal(_cranes.Id, nodes.Single(x => x.Name == "Tower cranes").ParentId);
            Assert.Equal(3, dao.GetMaxNestingLevel());

            // The rename is made in memory and never saved. Listing the DbSet returns the same
            // tracked instance, so the HTML picks up the new name and shows that names are
            // HTML-encoded.
            _tower.Name = "Tower & jib <cranes>";
            string html = dao.GetOrderByLevelMarkGroupTree(_cranes, 0, _unitOfWork.DbSet<EquipmentMarkGroup>().ToList(), null, 1);

            Assert.StartsWith("<li class=\"level0\">", html);
            Assert.Contains("GetMarkOnGroup('', '" + _cranes.Id + "')\" class=\"derevo-folder\">Cranes</a>", html);
            Assert.Contains("<li class=\"level1\">", html);
            Assert.Contains(">Tower &amp; jib &lt;cranes&gt;</a>", html);
            // With these arguments, the third-level group Top does not appear in the output.
            Assert.DoesNotContain("Top", html);

            using (var check = Reopen())
            {
                // With lazy loading off, any children present must have been loaded by
                // GetByIdWithChildren; only the direct child is expected.
                check.Configuration.LazyLoadingEnabled = false;
                Assert.Equal("Tower cranes", Names(new EquipmentMarkGroupWebDAO(check).GetByIdWithChildren(_cranes.Id).ChildEquipmentMarkGroup));
            }
        }

        [Fact]
        public void MarkFactoryLinks_List_Lookup_AndAddOnce()
        {
            var dao = new EquipmentMarkOriginFactoryWebDAO(_unitOfWork);
            using (var check = Reopen())
            {
                // Lazy loading is off, so a non-null EquipmentOriginFactory shows that both Get
                // methods load it eagerly.
                check.Configuration.LazyLoadingEnabled = false;
                var links = new EquipmentMarkOriginFactoryDAO(check).Get(_ks);
                Assert.Equal(new[] { _f1.Id, _f2.Id }, links.Select(x => x.EquipmentOriginFactory.Id).OrderBy(x => x));
                Assert.All(new EquipmentMarkOriginFactoryWebDAO(check).Get(_ks), x => Assert.NotNull(x.EquipmentOriginFactory));
            }
            Assert.Equal(2, dao.Get(_ks, new Dictionary<string, SearchItem>(), new Dictionary<string, string>(), null).Count);
            Assert.Equal(_ksF2.Id, dao.GetOnEquipmentOriginFactoryAndEquipmentMark(_f2.Id, _ks.Id).Id);

            dao.AddEquipmentOriginFactoryToMark(_de, new EquipmentMarkOriginFactory { EquipmentOriginFactory = _f1 });
            // The second add of the same factory leaves the link count at one, and the check reads
            // committed rows.
            dao.AddEquipmentOriginFactoryToMark(_de, new EquipmentMarkOriginFactory { EquipmentOriginFactory = _f1 });

            using (var check = Reopen())
            {
                Assert.Equal(1, check.DbSet<EquipmentMarkOriginFactory>().Count(x => x.EquipmentMark.Id == _de.Id && x.EquipmentOriginFactory.Id == _f1.Id));
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void MarkFactoryLinks_SetDefault_MovesTheDefault(bool byIds)
        {
            var dao = new EquipmentMarkOriginFactoryWebDAO(_unitOfWork);
            if (byIds)
                dao.SetDefault(_ksF2.Id, _ks.Id);
            else
                dao.SetDefault(_ksF2, _ks);
            // The test saves explicitly, so it holds whether or not SetDefault commits by itself.
            _unitOfWork.SaveChanges();

            using (var check = Reopen())
            {
                // Exactly one link in the whole table remains default, so the old default _ksF1
                // has been cleared.
                Assert.Equal(new[] { _ksF2.Id }, check.DbSet<EquipmentMarkOriginFactory>().Where(x => x.IsDefault).Select(x => x.Id));
            }
        }

        [Fact]
        public void CertificateLinks_List_Lookup_AddOnce_AndInUse()
        {
            var dao = new EquipmentMarkOriginFactoryCertificateWebDAO(_unitOfWork);
            using (var check = Reopen())
            {
                check.Configuration.LazyLoadingEnabled = false;
                var links = new EquipmentMarkOriginFactoryCertificateDAO(check).Get(_ksF1);
                // Only _used comes back, although _unused also points to _ksF1; its certificate is
                // the inactive one.
                Assert.Equal(_used.Id, links.Single().Id);
                // The certificate centre is loaded even with lazy loading off.
                Assert.NotNull(links.Single().EquipmentCertificate.EquipmentCertificateCenter);
                Assert.Equal(_active.Id, new EquipmentMarkOriginFactoryCertificateWebDAO(check).Get(_ksF1).Single().EquipmentCertificate.Id);
            }
            Assert.Equal(_used.Id, dao.Get(_ksF1, null, new Dictionary<string, SearchItem>(), new Dictionary<string, string>(), "Id:true").Single().Id);
            // The direct lookup still finds the link to the inactive certificate.
            Assert.Equal(_unused.Id, dao.GetOnMarkOriginFactoryAndCertificate(_ksF1.Id, _inactive.Id).Id);
            // The link referenced by an equipment row is reported as in use.
            Assert.False(dao.CheckNotInUse(_used.Id));
            Assert.True(dao.CheckNotInUse(_unused.Id));

            dao.AddCertificateToMarkOriginFactoryCertificate(_active, new EquipmentMarkOriginFactoryCertificate { EquipmentMarkOriginFactory = _ksF2 });
            // Adding the same certificate to the same mark-factory link twice stores it once.
            dao.AddCertificateToMarkOriginFactoryCertificate(_active, new EquipmentMarkOriginFactoryCertificate { EquipmentMarkOriginFactory = _ksF2 });

            using (var check = Reopen())
            {
                Assert.Equal(1, check.DbSet<EquipmentMarkOriginFactoryCertificate>().Count(x => x.EquipmentMarkOriginFactory.Id == _ksF2.Id));
            }
        }

        [Theory]
        // searched path, value, type, sort, expected marks (default sort Name:true)
        [InlineData("Name", "ks", null, null, "KS-45717 KS-old")]
        [InlineData("Name", "", null, "Name:false", "KS-old KS-45717 KB-403")]
        [InlineData("EquipmentMarkGroup.Name", "TOWER", "string", null, "KS-45717")]
        [InlineData("IsActive", "true", "bool", "Name:false", "KS-45717 KB-403")]
        [InlineData("Inspectorate.Code", "0", "int", null, "KB-403")]
        public void Grid_SearchAndSort(string path, string value, string type, string sort, string expected)
        {
            // The type map is keyed by the same path as the search item; with no entry, the value
            // is matched as text.
            var searchByType = new Dictionary<string, string>();
            if (type != null)
                searchByType[path] = type;

            // For example, "ks" matches KS-45717 and KS-old but not KB-403, so the text match
            // ignores case. "TOWER" on the group name matches only KS-45717, because KS-old
            // belongs to Top. An empty value matches all three f1 marks.
            var marks = new EquipmentMarkWebDAO(_unitOfWork).Get(_f1, sort, new Dictionary<string, SearchItem> { { path, new SearchItem { Value = value } } }, searchByType, "Name:true");

            Assert.Equal(expected, Names(marks));
        }
    }
}
