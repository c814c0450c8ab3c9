// The start: builds a fresh database on the SQL Server stand-in, puts in a few rows and runs a few
// of the DAOs' jobs on them.
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.DAL.Equipment;
using IS.DaldeNia.Platform.Core.Data;
using SqlServerStandIn;

// The configuration has to be set before the first context is made, because EF6 fixes its
// configuration once a context has been used.
DbConfiguration.SetConfiguration(new SqliteStandInConfiguration());
string file = Path.Combine(Path.GetTempPath(), "backend-example.db");
// File.Delete does not throw when the file is missing, so every run starts from an empty database
// file.
File.Delete(file);

using var unitOfWork = new UnitOfWork("Data Source=" + file);
// UnitOfWork sets no database initializer, so EF creates no tables itself and the schema script
// must run before any row is saved.
unitOfWork.Database.ExecuteSqlCommand(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Database", "Schema.sql")));

var inspectorate = new Inspectorate { Code = 7 };
var towerCranes = new EquipmentMarkGroup { Name = "Tower cranes", GroupLevel = 2 };
// Listing towerCranes as a child of cranes makes EF fill its ParentId with the id of cranes on
// save, through the relationship set up in UnitOfWork.OnModelCreating.
var cranes = new EquipmentMarkGroup { Name = "Cranes", GroupLevel = 1, ChildEquipmentMarkGroup = new List<EquipmentMarkGroup> { towerCranes } };
var boilers = new EquipmentMarkGroup { Name = "Boilers", GroupLevel = 1 };
var ks = new EquipmentMark { Name = "KS-45717", IsActive = true, Inspectorate = inspectorate, EquipmentMarkGroup = towerCranes };
var kb = new EquipmentMark { Name = "KB-403", IsActive = true, Inspectorate = inspectorate, EquipmentMarkGroup = cranes };
var de = new EquipmentMark { Name = "DE-25", IsActive = true, Inspectorate = inspectorate, EquipmentMarkGroup = boilers };
var factory = new EquipmentOriginFactory { IsActive = true, Inspectorate = inspectorate };
// Adding the marks also adds the groups and the one shared inspectorate they reach, so the
// inspectorate is saved as a single row.
unitOfWork.DbSet<EquipmentMark>().AddRange(new[] { ks, kb, de });
unitOfWork.DbSet<EquipmentOriginFactory>().Add(factory);
var equipment = new List<Equipment>();
for (int i = 1; i <= 4; i++)
{
    // The four records are registered on 1 to 4 January, and only the fourth gets an archive date,
    // so three of them are current.
    equipment.Add(new Equipment { PersonNumber = 1001, EquipmentMark = ks, Inspectorate = inspectorate, RegistrationDate = new DateTime(2026, 1, i), UploadDate = new DateTime(2026, 2, i), ArchiveDate = i == 4 ? new DateTime(2026, 3, 1) : null });
}
unitOfWork.DbSet<Equipment>().AddRange(equipment);
unitOfWork.SaveChanges();

Console.WriteLine("Marks of inspectorate 7 in the group 'Cranes' and below:");
foreach (var mark in new EquipmentMarkDAO(unitOfWork).Get(inspectorate, cranes, true, false, false))
{
    Console.WriteLine($"  {mark.Id} {mark.Name} (group {mark.Mark}, inspectorate {mark.InspectorateCodeText})");
}

var linkDAO = new EquipmentMarkOriginFactoryDAO(unitOfWork);
linkDAO.AddEquipmentOriginFactoryToMark(ks, new EquipmentMarkOriginFactory { EquipmentOriginFactory = factory });
// The same factory is linked twice on purpose, and the printed count shows how many links
// AddEquipmentOriginFactoryToMark kept.
linkDAO.AddEquipmentOriginFactoryToMark(ks, new EquipmentMarkOriginFactory { EquipmentOriginFactory = factory });
Console.WriteLine($"Factory {factory.Id} added twice to mark {ks.Name}: {linkDAO.Get(ks).Count} link(s)");

int count;
// As the tests use it, start is an offset and limit a row count, the string is an ORDER BY list,
// and rows whose ids are in the list come back with IsChecked true.
var page = new EquipmentViewWebDAO(unitOfWork).GetWithPaging(1001, false, 1, 2, "RegistrationDate DESC", null, out count, new List<long> { equipment[1].Id });
Console.WriteLine($"Current equipment of person 1001: {count}; second page of two rows, newest first:");
foreach (var row in page)
{
    Console.WriteLine($"  {row.Id} registered {row.RegistrationDate:yyyy-MM-dd}{(row.IsChecked ? " (selected)" : "")}");
}
