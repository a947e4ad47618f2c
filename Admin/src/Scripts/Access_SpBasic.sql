-- MS Access (Jet 4.0) database, saved queries for the status lists, the severity, priority and
-- reproduced lists, the user option and the exception log. Parameters are bound by position,
-- in the order the data layer adds them; inserts return no id, the data layer reads @@IDENTITY.
CREATE PROCEDURE spGetBugStatusList AS
SELECT ID, [Name] FROM BugStatus ORDER BY ID
go
CREATE PROCEDURE spGetFeatureStatusList AS
SELECT ID, [Name] FROM FeatureStatus ORDER BY ID
go
CREATE PROCEDURE spGetTaskStatusList AS
SELECT ID, [Name] FROM TaskStatus ORDER BY ID
go
CREATE PROCEDURE spInsBugStatus (@Name TEXT(128)) AS
INSERT INTO BugStatus ([Name]) VALUES (@Name)
go
CREATE PROCEDURE spUpdBugStatus (@ID LONG, @Name TEXT(128)) AS
UPDATE BugStatus SET [Name] = @Name WHERE ID = @ID
go
CREATE PROCEDURE spDelBugStatus (@ID LONG) AS
DELETE FROM BugStatus WHERE ID = @ID
go
CREATE PROCEDURE spInsFeatureStatus (@Name TEXT(128)) AS
INSERT INTO FeatureStatus ([Name]) VALUES (@Name)
go
CREATE PROCEDURE spUpdFeatureStatus (@ID LONG, @Name TEXT(128)) AS
UPDATE FeatureStatus SET [Name] = @Name WHERE ID = @ID
go
CREATE PROCEDURE spDelFeatureStatus (@ID LONG) AS
DELETE FROM FeatureStatus WHERE ID = @ID
go
CREATE PROCEDURE spInsTaskStatus (@Name TEXT(128)) AS
INSERT INTO TaskStatus ([Name]) VALUES (@Name)
go
CREATE PROCEDURE spUpdTaskStatus (@ID LONG, @Name TEXT(128)) AS
UPDATE TaskStatus SET [Name] = @Name WHERE ID = @ID
go
CREATE PROCEDURE spDelTaskStatus (@ID LONG) AS
DELETE FROM TaskStatus WHERE ID = @ID
go
-- Severity, priority and reproduced are the pick list values of the bug fields SeverityID,
-- PriorityID and ReproducedID.
CREATE PROCEDURE spGetSeverityList AS
SELECT lv.ID, lv.ListValue FROM ListValues lv INNER JOIN MetaData m ON lv.MetaDataId = m.ID
WHERE m.FieldName = 'severityid' AND m.ListType = 1 ORDER BY lv.DisplayOrder
go
CREATE PROCEDURE spGetPriorityList AS
SELECT lv.ID, lv.ListValue FROM ListValues lv INNER JOIN MetaData m ON lv.MetaDataId = m.ID
WHERE m.FieldName = 'priorityid' AND m.ListType = 1 ORDER BY lv.DisplayOrder
go
CREATE PROCEDURE spGetReproducedList AS
SELECT lv.ID, lv.ListValue FROM ListValues lv INNER JOIN MetaData m ON lv.MetaDataId = m.ID
WHERE m.FieldName = 'reproducedid' AND m.ListType = 1 ORDER BY lv.DisplayOrder
go
CREATE PROCEDURE spInsSeverity (@Name TEXT(128)) AS
INSERT INTO ListValues (MetaDataId, ListValue, IsDefault, DisplayOrder)
SELECT m.ID, @Name, 0, (SELECT MAX(DisplayOrder) FROM ListValues) + 1 FROM MetaData m
WHERE m.FieldName = 'severityid' AND m.ListType = 1
go
CREATE PROCEDURE spInsPriority (@Name TEXT(128)) AS
INSERT INTO ListValues (MetaDataId, ListValue, IsDefault, DisplayOrder)
SELECT m.ID, @Name, 0, (SELECT MAX(DisplayOrder) FROM ListValues) + 1 FROM MetaData m
WHERE m.FieldName = 'priorityid' AND m.ListType = 1
go
CREATE PROCEDURE spInsReproduced (@Name TEXT(128)) AS
INSERT INTO ListValues (MetaDataId, ListValue, IsDefault, DisplayOrder)
SELECT m.ID, @Name, 0, (SELECT MAX(DisplayOrder) FROM ListValues) + 1 FROM MetaData m
WHERE m.FieldName = 'reproducedid' AND m.ListType = 1
go
CREATE PROCEDURE spUpdSeverity (@ID LONG, @Name TEXT(128)) AS
UPDATE ListValues SET ListValue = @Name WHERE ID = @ID
go
CREATE PROCEDURE spUpdPriority (@ID LONG, @Name TEXT(128)) AS
UPDATE ListValues SET ListValue = @Name WHERE ID = @ID
go
CREATE PROCEDURE spUpdReproduced (@ID LONG, @Name TEXT(128)) AS
UPDATE ListValues SET ListValue = @Name WHERE ID = @ID
go
CREATE PROCEDURE spDelSeverity (@ID LONG) AS
DELETE FROM ListValues WHERE ID = @ID
go
CREATE PROCEDURE spDelPriority (@ID LONG) AS
DELETE FROM ListValues WHERE ID = @ID
go
CREATE PROCEDURE spDelReproduced (@ID LONG) AS
DELETE FROM ListValues WHERE ID = @ID
go
CREATE PROCEDURE spSetUserOption (@UserID LONG, @RecNumPerPage LONG) AS
UPDATE [User] SET RecNumPerPage = @RecNumPerPage WHERE ID = @UserID
go
-- A user without his own option gets the Unknown user's (id 1).
CREATE PROCEDURE spGetUserOption (@UserID LONG) AS
SELECT TOP 1 RecNumPerPage FROM [User] WHERE ID IN (@UserID, 1) AND RecNumPerPage IS NOT NULL
ORDER BY ID DESC
go
CREATE PROCEDURE spInsException (@Source TEXT(255), @TargetSite MEMO, @CreatedDateTime DATETIME,
@Message MEMO, @StackTrace MEMO, @ExceptionType TEXT(255), @OutterExceptionID LONG) AS
INSERT INTO ExceptionLog (Source, TargetSite, CreatedDateTime, Message, StackTrace, ExceptionType, OutterExceptionID)
VALUES (@Source, @TargetSite, @CreatedDateTime, @Message, @StackTrace, @ExceptionType, @OutterExceptionID)
go
CREATE PROCEDURE spGetExceptions (@ID LONG) AS
SELECT Source, TargetSite, CreatedDateTime, Message, StackTrace, ExceptionType FROM ExceptionLog
WHERE ID = @ID
go
CREATE PROCEDURE spGetAllExceptions AS
SELECT ID, Source, TargetSite, CreatedDateTime, Message, StackTrace, ExceptionType FROM ExceptionLog
ORDER BY ID
go
