-- MS Access (Jet 4.0) database, saved queries for the values of customizable pick lists.
CREATE PROCEDURE spInsMetaDataListValue (@MetaID LONG, @Value TEXT(255), @displayOrder LONG,
@isDefault BIT) AS
INSERT INTO ListValues (MetaDataId, ListValue, DisplayOrder, IsDefault)
VALUES (@MetaID, @Value, @displayOrder, @isDefault)
go
CREATE PROCEDURE spUpdMetaDataListValue (@Id LONG, @Value TEXT(255), @IsDefault BIT) AS
UPDATE ListValues SET ListValue = @Value, IsDefault = @IsDefault WHERE ID = @Id
go
CREATE PROCEDURE spDelMetaDataListValue (@ID LONG) AS
DELETE FROM ListValues WHERE ID = @ID
go
CREATE PROCEDURE spGetPickListValues (@CustFldMetaDataID LONG) AS
SELECT ID, ListValue FROM ListValues WHERE MetaDataId = @CustFldMetaDataID ORDER BY DisplayOrder
go
-- All pick list values of the fields of one list type, read with the fields' meta data.
CREATE PROCEDURE spGetListTypeValues (@ListType SHORT) AS
SELECT lv.ID, lv.MetaDataId, lv.ListValue, lv.IsDefault FROM ListValues lv
INNER JOIN MetaData m ON lv.MetaDataId = m.ID
WHERE m.ListType = @ListType ORDER BY lv.DisplayOrder, lv.MetaDataId
go
