-- MS Access (Jet 4.0) database, saved queries for bug, feature and task records: deletes,
-- attachments and assignees. Deleting a record deletes its attachments and assignees with it
-- (cascading relations of the tables).
CREATE PROCEDURE spDelBug (@BugID LONG) AS
DELETE FROM Bug WHERE ID = @BugID
go
CREATE PROCEDURE spDelFeature (@FeatureID LONG) AS
DELETE FROM Feature WHERE ID = @FeatureID
go
CREATE PROCEDURE spDelTask (@TaskID LONG) AS
DELETE FROM Task WHERE ID = @TaskID
go
CREATE PROCEDURE spGetBugAttachment (@BugID LONG) AS
SELECT ID, FileName, Description, [Size] FROM Attachment WHERE BugID = @BugID ORDER BY ID
go
CREATE PROCEDURE spGetFeatureAttachment (@FeatureID LONG) AS
SELECT ID, FileName, Description, [Size] FROM Attachment WHERE FeatureID = @FeatureID ORDER BY ID
go
CREATE PROCEDURE spGetTaskAttachment (@TaskID LONG) AS
SELECT ID, FileName, Description, [Size] FROM Attachment WHERE TaskID = @TaskID ORDER BY ID
go
CREATE PROCEDURE spInsBugAttachment (@FileName TEXT(255), @Description MEMO, @Data LONGBINARY,
@Size LONG, @BugID LONG) AS
INSERT INTO Attachment (FileName, Description, Data, [Size], BugID)
VALUES (@FileName, @Description, @Data, @Size, @BugID)
go
CREATE PROCEDURE spInsFeatureAttachment (@FileName TEXT(255), @Description MEMO, @Data LONGBINARY,
@Size LONG, @FeatureID LONG) AS
INSERT INTO Attachment (FileName, Description, Data, [Size], FeatureID)
VALUES (@FileName, @Description, @Data, @Size, @FeatureID)
go
CREATE PROCEDURE spInsTaskAttachment (@FileName TEXT(255), @Description MEMO, @Data LONGBINARY,
@Size LONG, @TaskID LONG) AS
INSERT INTO Attachment (FileName, Description, Data, [Size], TaskID)
VALUES (@FileName, @Description, @Data, @Size, @TaskID)
go
CREATE PROCEDURE spDelBugAttachment (@AttachmentID LONG) AS
DELETE FROM Attachment WHERE ID = @AttachmentID
go
CREATE PROCEDURE spDelFeatureAttachment (@AttachmentID LONG) AS
DELETE FROM Attachment WHERE ID = @AttachmentID
go
CREATE PROCEDURE spDelTaskAttachment (@AttachmentID LONG) AS
DELETE FROM Attachment WHERE ID = @AttachmentID
go
CREATE PROCEDURE spGetAttachmentData (@AttachID LONG) AS
SELECT Data FROM Attachment WHERE ID = @AttachID
go
CREATE PROCEDURE spResignUserFromBug (@BugID LONG) AS
DELETE FROM BugAssignedTo WHERE BugId = @BugID
go
CREATE PROCEDURE spAssignBugToUser (@BugID LONG, @UserID LONG) AS
INSERT INTO BugAssignedTo (BugId, UserId) VALUES (@BugID, @UserID)
go
CREATE PROCEDURE spGetBugAssignedToUsers (@BugID LONG) AS
SELECT u.ID, u.UserName FROM BugAssignedTo a INNER JOIN [User] u ON a.UserId = u.ID
WHERE a.BugId = @BugID ORDER BY u.ID
go
CREATE PROCEDURE spResignUserFromFeature (@FeatureID LONG) AS
DELETE FROM FeatureAssignedTo WHERE FeatureId = @FeatureID
go
CREATE PROCEDURE spAssignFeatureToUser (@FeatureID LONG, @UserID LONG) AS
INSERT INTO FeatureAssignedTo (FeatureId, UserId) VALUES (@FeatureID, @UserID)
go
CREATE PROCEDURE spGetFeatureAssignedToUsers (@FeatureID LONG) AS
SELECT u.ID, u.UserName FROM FeatureAssignedTo a INNER JOIN [User] u ON a.UserId = u.ID
WHERE a.FeatureId = @FeatureID ORDER BY u.ID
go
CREATE PROCEDURE spResignUserFromTask (@TaskID LONG) AS
DELETE FROM TaskAssignedTo WHERE TaskId = @TaskID
go
CREATE PROCEDURE spAssignTaskToUser (@TaskID LONG, @UserID LONG) AS
INSERT INTO TaskAssignedTo (TaskId, UserId) VALUES (@TaskID, @UserID)
go
CREATE PROCEDURE spGetTaskAssignedToUsers (@TaskID LONG) AS
SELECT u.ID, u.UserName FROM TaskAssignedTo a INNER JOIN [User] u ON a.UserId = u.ID
WHERE a.TaskId = @TaskID ORDER BY u.ID
go
