-- MS Access (Jet 4.0) database, saved queries for field groups and fields. A field is stored
-- with the list type of its group. Deleting a field deletes its pick list values, grid columns,
-- rights and filter conditions with it (cascading relations of the tables); its column stays.
CREATE PROCEDURE spInsMetaData (@FldName TEXT(64), @DisplayName TEXT(64), @DataType SHORT,
@Customizable BIT, @GroupId LONG, @DisplayOrder LONG, @Width LONG, @Height LONG) AS
INSERT INTO MetaData (FieldName, DisplayName, DataType, Customizable, GroupId, DisplayOrder, Width, Height, ListType)
SELECT @FldName, @DisplayName, @DataType, @Customizable, @GroupId, @DisplayOrder, @Width, @Height, g.ListType
FROM MetaDataGroup g WHERE g.ID = @GroupId
go
CREATE PROCEDURE spUpdMetaData (@ID LONG, @DisplayName TEXT(64), @Width LONG, @Height LONG,
@GroupId LONG) AS
UPDATE MetaData SET DisplayName = @DisplayName, Width = @Width, Height = @Height, GroupId = @GroupId
WHERE ID = @ID
go
CREATE PROCEDURE spDelMetaData (@ID LONG) AS
DELETE FROM MetaData WHERE ID = @ID
go
CREATE PROCEDURE spInsMetaDataGroup (@name TEXT(255), @listtype LONG, @DisplayOrder LONG) AS
INSERT INTO MetaDataGroup ([Name], ListType, DisplayOrder) VALUES (@name, @listtype, @DisplayOrder)
go
CREATE PROCEDURE spUpdMetaDataGroup (@id LONG, @name TEXT(64)) AS
UPDATE MetaDataGroup SET [Name] = @name WHERE ID = @id
go
CREATE PROCEDURE spGetMetaDataGroups (@ListType SHORT) AS
SELECT ID, [Name] FROM MetaDataGroup WHERE ListType = @ListType ORDER BY DisplayOrder, ID
go
-- The order of the fields is the order of the generated queries and of the groups on screen.
CREATE PROCEDURE spGetSysFieldMetaData (@ListType SHORT) AS
SELECT m.ID, m.DisplayName, m.FieldName, m.DataType, m.Customizable, m.ListType, m.Width, m.Height, m.GroupId
FROM MetaData m LEFT JOIN MetaDataGroup g ON m.GroupId = g.ID
WHERE m.ListType = @ListType ORDER BY g.DisplayOrder, m.DisplayOrder, m.ID
go
