-- MS Access (Jet 4.0) database, saved queries for filters and their conditions. A user sees
-- the filters of the list type he created and the public ones. Deleting a filter deletes its
-- conditions with it (cascading relation of the tables).
CREATE PROCEDURE spInsFilter (@Name TEXT(64), @Description MEMO, @ListType SHORT, @Public BIT,
@CreatedByUserID LONG) AS
INSERT INTO SysFilter ([Name], Description, ListType, IsPublic, CreatedByUserID, IsDefault)
VALUES (@Name, @Description, @ListType, @Public, @CreatedByUserID, 0)
go
CREATE PROCEDURE spUpdFilter (@ID LONG, @Name TEXT(64), @Description MEMO, @Public BIT) AS
UPDATE SysFilter SET [Name] = @Name, Description = @Description, IsPublic = @Public WHERE ID = @ID
go
-- The filter becomes the only default filter of its creator for its list type.
CREATE PROCEDURE spSetUserDefaultFilter (@FilterID LONG) AS
UPDATE SysFilter SET IsDefault = (ID = @FilterID)
WHERE CreatedByUserID IN (SELECT CreatedByUserID FROM SysFilter WHERE ID = @FilterID)
AND ListType IN (SELECT ListType FROM SysFilter WHERE ID = @FilterID)
go
CREATE PROCEDURE spDelFilter (@ID LONG) AS
DELETE FROM SysFilter WHERE ID = @ID
go
CREATE PROCEDURE spDelSysFilterCondition (@ID LONG) AS
DELETE FROM SysFilterCondition WHERE InFilterID = @ID
go
CREATE PROCEDURE spDelSysFilterConditions (@FilterID LONG) AS
DELETE FROM SysFilterCondition WHERE InFilterID = @FilterID
go
CREATE PROCEDURE spInsSysFilterCondition (@MetaDataID LONG, @Operator SHORT, @Value TEXT(255),
@LogicAndOr SHORT, @Sequence SHORT, @InFilterID LONG) AS
INSERT INTO SysFilterCondition (MetaDataID, Operator, [Value], LogicAndOr, Sequence, InFilterID)
VALUES (@MetaDataID, @Operator, @Value, @LogicAndOr, @Sequence, @InFilterID)
go
CREATE PROCEDURE spUpdSysFilterCondition (@ID LONG, @SysMetaDataID LONG, @Operator SHORT,
@Value TEXT(255), @LogicAndOr SHORT) AS
UPDATE SysFilterCondition SET MetaDataID = @SysMetaDataID, Operator = @Operator, [Value] = @Value,
LogicAndOr = @LogicAndOr WHERE ID = @ID
go
CREATE PROCEDURE spGetUserDefaultFilter (@UserID LONG, @ListType SHORT) AS
SELECT ID FROM SysFilter WHERE CreatedByUserID = @UserID AND ListType = @ListType AND IsDefault <> 0
go
CREATE PROCEDURE spGetUserFilter (@UserID LONG, @ListType SHORT) AS
SELECT ID, [Name], Description, IsPublic FROM SysFilter
WHERE ListType = @ListType AND (CreatedByUserID = @UserID OR IsPublic <> 0) ORDER BY ID
go
CREATE PROCEDURE spGetFilterConditions (@FilterID LONG) AS
SELECT ID, MetaDataID, InFilterID, Operator, [Value], LogicAndOr, Sequence FROM SysFilterCondition
WHERE InFilterID = @FilterID ORDER BY Sequence, ID
go
CREATE PROCEDURE spGetFilterDetail (@ID LONG) AS
SELECT ID, [Name], Description, IsPublic, ListType, CreatedByUserID FROM SysFilter WHERE ID = @ID
go
CREATE PROCEDURE spGetFilterCreatedBy (@ID LONG) AS
SELECT u.ID, u.UserName FROM SysFilter f INNER JOIN [User] u ON f.CreatedByUserID = u.ID
WHERE f.ID = @ID
go
