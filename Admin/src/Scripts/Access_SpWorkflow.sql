-- MS Access (Jet 4.0) database, saved queries for the workflows: the statuses a record may move
-- to from its status; from status 0 a new record gets its initial status.
CREATE PROCEDURE spDelBugWorkflow AS
DELETE FROM BugWorkflow
go
CREATE PROCEDURE spInsBugWorkflow (@FromStatusID LONG, @ToStatusID LONG) AS
INSERT INTO BugWorkflow (FromStatusID, ToStatusID) VALUES (@FromStatusID, @ToStatusID)
go
CREATE PROCEDURE spGetNextBugStatus (@StatusID LONG) AS
SELECT s.ID, s.[Name] FROM BugWorkflow w INNER JOIN BugStatus s ON w.ToStatusID = s.ID
WHERE w.FromStatusID = @StatusID ORDER BY s.ID
go
CREATE PROCEDURE spDelFeatureWorkflow AS
DELETE FROM FeatureWorkflow
go
CREATE PROCEDURE spInsFeatureWorkflow (@FromStatusID LONG, @ToStatusID LONG) AS
INSERT INTO FeatureWorkflow (FromStatusID, ToStatusID) VALUES (@FromStatusID, @ToStatusID)
go
CREATE PROCEDURE spGetNextFeatureStatus (@StatusID LONG) AS
SELECT s.ID, s.[Name] FROM FeatureWorkflow w INNER JOIN FeatureStatus s ON w.ToStatusID = s.ID
WHERE w.FromStatusID = @StatusID ORDER BY s.ID
go
CREATE PROCEDURE spDelTaskWorkflow AS
DELETE FROM TaskWorkflow
go
CREATE PROCEDURE spInsTaskWorkflow (@FromStatusID LONG, @ToStatusID LONG) AS
INSERT INTO TaskWorkflow (FromStatusID, ToStatusID) VALUES (@FromStatusID, @ToStatusID)
go
CREATE PROCEDURE spGetNextTaskStatus (@StatusID LONG) AS
SELECT s.ID, s.[Name] FROM TaskWorkflow w INNER JOIN TaskStatus s ON w.ToStatusID = s.ID
WHERE w.FromStatusID = @StatusID ORDER BY s.ID
go
