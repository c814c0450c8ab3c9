-- Schema of the equipment register: a table per entity of UnitOfWork, and the views that the
-- registers read.
CREATE TABLE InspectorateSet (Id INTEGER PRIMARY KEY, Code INT NOT NULL);
CREATE TABLE InspectorSet (Id INTEGER PRIMARY KEY);
CREATE TABLE CountrySet (Id INTEGER PRIMARY KEY);
CREATE TABLE EquipmentRenterSet (Id INTEGER PRIMARY KEY, IsActive BIT NOT NULL,
    Inspectorate_Id BIGINT REFERENCES InspectorateSet (Id));
CREATE TABLE EquipmentMarkGroupSet (Id INTEGER PRIMARY KEY, Name NVARCHAR(255), GroupLevel INT,
    ParentId BIGINT REFERENCES EquipmentMarkGroupSet (Id));
CREATE TABLE EquipmentMarkSet (Id INTEGER PRIMARY KEY, Name NVARCHAR(255), IsActive BIT NOT NULL,
    Inspectorate_Id BIGINT REFERENCES InspectorateSet (Id),
    EquipmentMarkGroup_Id BIGINT REFERENCES EquipmentMarkGroupSet (Id));
CREATE TABLE EquipmentOriginFactorySet (Id INTEGER PRIMARY KEY, IsActive BIT NOT NULL,
    Inspectorate_Id BIGINT REFERENCES InspectorateSet (Id));
CREATE TABLE EquipmentMarkOriginFactorySet (Id INTEGER PRIMARY KEY, IsDefault BIT NOT NULL,
    EquipmentMark_Id BIGINT REFERENCES EquipmentMarkSet (Id),
    EquipmentOriginFactory_Id BIGINT REFERENCES EquipmentOriginFactorySet (Id));
CREATE TABLE EquipmentCertificateCenterSet (Id INTEGER PRIMARY KEY, IsActive BIT NOT NULL,
    Inspectorate_Id BIGINT REFERENCES InspectorateSet (Id));
CREATE TABLE EquipmentCertificateSet (Id INTEGER PRIMARY KEY, IsActive BIT NOT NULL,
    EquipmentOriginFactory_Id BIGINT REFERENCES EquipmentOriginFactorySet (Id),
    EquipmentCertificateCenter_Id BIGINT REFERENCES EquipmentCertificateCenterSet (Id),
    Inspectorate_Id BIGINT REFERENCES InspectorateSet (Id));
CREATE TABLE EquipmentMarkOriginFactoryCertificateSet (Id INTEGER PRIMARY KEY,
    EquipmentCertificate_Id BIGINT REFERENCES EquipmentCertificateSet (Id),
    EquipmentMarkOriginFactory_Id BIGINT REFERENCES EquipmentMarkOriginFactorySet (Id));
CREATE TABLE EquipmentSet (Id INTEGER PRIMARY KEY, PersonNumber BIGINT NOT NULL,
    RegistrationDate DATETIME, UploadDate DATETIME, ArchiveDate DATETIME,
    Inspectorate_Id BIGINT REFERENCES InspectorateSet (Id),
    EquipmentMark_Id BIGINT REFERENCES EquipmentMarkSet (Id),
    EquipmentMarkOriginFactory_Id BIGINT REFERENCES EquipmentMarkOriginFactorySet (Id),
    EquipmentMarkOriginFactoryCertificate_Id BIGINT REFERENCES EquipmentMarkOriginFactoryCertificateSet (Id),
    Inspector_Id BIGINT REFERENCES InspectorSet (Id),
    EquipmentRenter_Id BIGINT REFERENCES EquipmentRenterSet (Id),
    Country_Id BIGINT REFERENCES CountrySet (Id));
CREATE TABLE AdmonishmentObjectViolationSet (Id INTEGER PRIMARY KEY, Equipment_Id BIGINT NOT NULL REFERENCES EquipmentSet (Id));
CREATE TABLE PrescriptionObjectViolationSet (Id INTEGER PRIMARY KEY, Equipment_Id BIGINT NOT NULL REFERENCES EquipmentSet (Id));
CREATE TABLE PresentmentObjectViolationSet (Id INTEGER PRIMARY KEY, Equipment_Id BIGINT NOT NULL REFERENCES EquipmentSet (Id));

CREATE VIEW vwEquipment AS
SELECT e.Id, e.PersonNumber, e.RegistrationDate, e.UploadDate, e.ArchiveDate, i.Code AS InspectorateCode
FROM EquipmentSet e LEFT JOIN InspectorateSet i ON i.Id = e.Inspectorate_Id;

CREATE VIEW vwEquipmentMark AS
SELECT m.Id, m.Name, i.Code AS InspectorateCodeText, g.Name AS Mark
FROM EquipmentMarkSet m
LEFT JOIN InspectorateSet i ON i.Id = m.Inspectorate_Id
LEFT JOIN EquipmentMarkGroupSet g ON g.Id = m.EquipmentMarkGroup_Id;
