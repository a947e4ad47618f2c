-- MS Access (Jet 4.0) database, saved queries for projects, versions and categories.
-- The All project has the reserved id 1: it is no project of its own and is left out of the
-- project list.
CREATE PROCEDURE spInsProject (@Name TEXT(255), @Desc MEMO) AS
INSERT INTO Project ([Name], Description) VALUES (@Name, @Desc)
go
CREATE PROCEDURE spUpdProject (@PrjID LONG, @Name TEXT(255), @Desc MEMO) AS
UPDATE Project SET [Name] = @Name, Description = @Desc WHERE ID = @PrjID
go
CREATE PROCEDURE spDelProject (@PrjID LONG) AS
DELETE FROM Project WHERE ID = @PrjID
go
CREATE PROCEDURE spInsVersion (@Name TEXT(255), @Desc MEMO, @PrjID LONG) AS
INSERT INTO [Version] (PrjID, [Name], Description) VALUES (@PrjID, @Name, @Desc)
go
CREATE PROCEDURE spUpdVersion (@VerID LONG, @Name TEXT(255), @Desc MEMO) AS
UPDATE [Version] SET [Name] = @Name, Description = @Desc WHERE ID = @VerID
go
CREATE PROCEDURE spDelVersion (@VerID LONG) AS
DELETE FROM [Version] WHERE ID = @VerID
go
CREATE PROCEDURE spInsCategory (@Name TEXT(255), @PrjID LONG) AS
INSERT INTO Category (PrjID, [Name]) VALUES (@PrjID, @Name)
go
CREATE PROCEDURE spDelAllCategories (@PrjID LONG) AS
DELETE FROM Category WHERE PrjID = @PrjID
go
CREATE PROCEDURE spUpdCategory (@CatID LONG, @NewName TEXT(255)) AS
UPDATE Category SET [Name] = @NewName WHERE ID = @CatID
go
CREATE PROCEDURE spDelCategory (@CatID LONG) AS
DELETE FROM Category WHERE ID = @CatID
go
CREATE PROCEDURE spGetCategory (@CatID LONG) AS
SELECT ID, [Name] FROM Category WHERE ID = @CatID
go
CREATE PROCEDURE spGetAllProjects AS
SELECT ID, [Name], Description FROM Project WHERE ID <> 1 ORDER BY ID
go
CREATE PROCEDURE spGetProjectVersions (@PrjID LONG) AS
SELECT ID, [Name], Description FROM [Version] WHERE PrjID = @PrjID ORDER BY ID
go
CREATE PROCEDURE spGetProjectDetail (@PrjID LONG) AS
SELECT ID, [Name], Description FROM Project WHERE ID = @PrjID
go
CREATE PROCEDURE spGetVersionInfo (@VerID LONG) AS
SELECT ID, [Name], Description FROM [Version] WHERE ID = @VerID
go
CREATE PROCEDURE spGetProjectCategories (@PrjID LONG) AS
SELECT ID, [Name] FROM Category WHERE PrjID = @PrjID ORDER BY ID
go
-- 1 when a user is assigned to any category of the project, else 0.
CREATE PROCEDURE spIfAnyCatAssignedToPrj (@PrjID LONG) AS
SELECT COUNT(*) FROM Project p WHERE p.ID = @PrjID AND EXISTS
(SELECT * FROM userCategory uc INNER JOIN Category c ON uc.CatID = c.ID WHERE c.PrjID = p.ID)
go
