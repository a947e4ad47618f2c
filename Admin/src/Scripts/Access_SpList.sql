-- MS Access (Jet 4.0) database, saved queries for the grid columns of the bug, feature and task
-- lists. A user who has chosen no columns of a list type gets the default columns.
CREATE PROCEDURE spInsDefaultColumn (@ColName TEXT(64), @Width LONG, @Wrap BIT, @Align SHORT,
@ListType SHORT) AS
INSERT INTO DefaultVisibleField (MetaDataID, Width, Wrap, Align)
SELECT m.ID, @Width, @Wrap, @Align FROM MetaData m
WHERE m.FieldName = @ColName AND m.ListType = @ListType
go
CREATE PROCEDURE spGetUserVisibleFld (@UserID LONG, @ListType SHORT) AS
SELECT v.MetaDataID, m.FieldName, m.DisplayName, v.DisplayOrder AS ColumnOrder, v.Wrap, v.Width, v.Align
FROM UserVisibleField v INNER JOIN MetaData m ON v.MetaDataID = m.ID
WHERE v.UserID = @UserID AND m.ListType = @ListType
UNION ALL
SELECT d.MetaDataID, m.FieldName, m.DisplayName, d.ID, d.Wrap, d.Width, d.Align
FROM DefaultVisibleField d INNER JOIN MetaData m ON d.MetaDataID = m.ID
WHERE m.ListType = @ListType AND NOT EXISTS (SELECT * FROM UserVisibleField uv
INNER JOIN MetaData um ON uv.MetaDataID = um.ID WHERE uv.UserID = @UserID AND um.ListType = @ListType)
ORDER BY ColumnOrder
go
CREATE PROCEDURE spGetUserInvisibleFld (@UserID LONG, @ListType LONG) AS
SELECT m.ID, m.DisplayName FROM MetaData m WHERE m.ListType = @ListType
AND m.ID NOT IN (SELECT uv.MetaDataID FROM UserVisibleField uv WHERE uv.UserID = @UserID)
AND (m.ID NOT IN (SELECT d.MetaDataID FROM DefaultVisibleField d) OR EXISTS (SELECT * FROM UserVisibleField v
INNER JOIN MetaData vm ON v.MetaDataID = vm.ID WHERE v.UserID = @UserID AND vm.ListType = @ListType))
ORDER BY m.ID
go
CREATE PROCEDURE spDelAllUserVisibleFlds (@UserID LONG, @ListType LONG) AS
DELETE FROM UserVisibleField WHERE UserID = @UserID
AND MetaDataID IN (SELECT ID FROM MetaData WHERE ListType = @ListType)
go
CREATE PROCEDURE spInsUserVisibleFld (@UserID LONG, @MetaDataID LONG, @DisplayOrder LONG,
@Wrap BIT, @Width LONG, @Align SHORT) AS
INSERT INTO UserVisibleField (UserID, MetaDataID, DisplayOrder, Wrap, Width, Align)
VALUES (@UserID, @MetaDataID, @DisplayOrder, @Wrap, @Width, @Align)
go
