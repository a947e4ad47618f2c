-- MS Access (Jet 4.0) database, saved queries for users, roles, rights, the roles of users in
-- projects and the categories of users. The Unknown user has the reserved id 1 and is left out
-- of the user lists, as is the All project (id 1) from the project lists.
CREATE PROCEDURE spInsUser (@LoginName TEXT(255), @UserName TEXT(255), @Description TEXT(255),
@Email TEXT(255), @Telephone TEXT(255), @Password LONGBINARY, @IsActive BIT) AS
INSERT INTO [User] (LoginName, UserName, Description, Email, Telephone, [Password], IsActive)
VALUES (@LoginName, @UserName, @Description, @Email, @Telephone, @Password, @IsActive)
go
CREATE PROCEDURE spUpdUser (@UserID LONG, @LoginName TEXT(255), @UserName TEXT(255),
@Description TEXT(255), @Email TEXT(255), @Telephone TEXT(255), @IsActive BIT) AS
UPDATE [User] SET LoginName = @LoginName, UserName = @UserName, Description = @Description,
Email = @Email, Telephone = @Telephone, IsActive = @IsActive WHERE ID = @UserID
go
CREATE PROCEDURE spUpdPassword (@UserID LONG, @Password LONGBINARY) AS
UPDATE [User] SET [Password] = @Password WHERE ID = @UserID
go
CREATE PROCEDURE spGetUserInfo (@UserID LONG) AS
SELECT ID, LoginName, UserName, Description, Email, Telephone, [Password], IsActive FROM [User]
WHERE ID = @UserID
go
CREATE PROCEDURE spCheckLoginName (@LoginName TEXT(255)) AS
SELECT COUNT(*) FROM [User] WHERE LoginName = @LoginName
go
CREATE PROCEDURE spGetUserPwd (@Login TEXT(255)) AS
SELECT [Password] FROM [User] WHERE LoginName = @Login
go
CREATE PROCEDURE spDelUser (@UserID LONG) AS
DELETE FROM [User] WHERE ID = @UserID
go
CREATE PROCEDURE spGetAllUsers AS
SELECT ID, LoginName, UserName, Description, Email, Telephone, [Password], IsActive FROM [User]
WHERE ID <> 1 ORDER BY ID
go
CREATE PROCEDURE spGetAllUsersAsIDName AS
SELECT ID, UserName FROM [User] WHERE ID <> 1 ORDER BY ID
go
CREATE PROCEDURE spGetUsersOfRole (@RoleID LONG) AS
SELECT ID, LoginName, UserName, Description, Email, Telephone, [Password], IsActive FROM [User]
WHERE ID <> 1 AND ID IN (SELECT UserID FROM UserRoleProject WHERE RoleID = @RoleID) ORDER BY ID
go
-- Every user is in the All project, and in every project while rights are off.
CREATE PROCEDURE spGetUsersInProject (@PrjID LONG) AS
SELECT ID, UserName FROM [User] WHERE ID <> 1
AND (@PrjID = 1 OR ID IN (SELECT UserID FROM UserRoleProject WHERE PrjID = @PrjID)
OR NOT EXISTS (SELECT * FROM [system] WHERE RightEnabled <> 0)) ORDER BY ID
go
-- The [right] row of a new role, all rights off.
CREATE PROCEDURE spInsRight (@RoleID LONG) AS
INSERT INTO [right] (RoleID, bugAdd, bugDelete, bugEditAttachment, bugRead, featureAdd, featureDelete,
featureEditAttachment, FeatureRead, taskAdd, taskDelete, taskEditAttachment, TaskRead, EditCategory)
VALUES (@RoleID, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0)
go
CREATE PROCEDURE spInsRole (@Name TEXT(255)) AS
INSERT INTO Role ([Name]) VALUES (@Name)
go
CREATE PROCEDURE spUpdRole (@RID LONG, @N TEXT(255)) AS
UPDATE Role SET [Name] = @N WHERE ID = @RID
go
CREATE PROCEDURE spDelRole (@RoleID LONG) AS
DELETE FROM Role WHERE ID = @RoleID
go
CREATE PROCEDURE spDelRoleMetaDataRight (@RoleID LONG) AS
DELETE FROM MetaDataRight WHERE rightId IN (SELECT Id FROM [right] WHERE RoleID = @RoleID)
go
CREATE PROCEDURE spGetAllRoles AS
SELECT ID, [Name] FROM Role ORDER BY ID
go
-- One row per field right of the role, each with the role's global rights.
CREATE PROCEDURE spGetRoleRight (@RoleID LONG) AS
SELECT r.RoleID, mr.MetaDataId, mr.Enable, m.ListType, r.bugAdd, r.bugDelete, r.bugRead,
r.bugEditAttachment, r.featureAdd, r.featureDelete, r.FeatureRead, r.featureEditAttachment,
r.taskAdd, r.taskDelete, r.TaskRead, r.taskEditAttachment, r.EditCategory
FROM ([right] r INNER JOIN MetaDataRight mr ON mr.rightId = r.Id) INNER JOIN MetaData m ON mr.MetaDataId = m.ID
WHERE r.RoleID = @RoleID
go
CREATE PROCEDURE spDelUserRoleProject (@UserID LONG) AS
DELETE FROM UserRoleProject WHERE UserID = @UserID
go
CREATE PROCEDURE spInsUserRoleProject (@UserID LONG, @RoleID LONG, @PrjID LONG) AS
INSERT INTO UserRoleProject (UserID, RoleID, PrjID) VALUES (@UserID, @RoleID, @PrjID)
go
CREATE PROCEDURE spUnassignUsersForProject (@PrjID LONG) AS
DELETE FROM UserRoleProject WHERE PrjID = @PrjID
go
CREATE PROCEDURE spGetUserRoleProject (@UID LONG) AS
SELECT r.ID, r.[Name], p.ID, p.[Name], p.Description
FROM (UserRoleProject urp INNER JOIN Role r ON urp.RoleID = r.ID) INNER JOIN Project p ON urp.PrjID = p.ID
WHERE urp.UserID = @UID ORDER BY p.ID
go
CREATE PROCEDURE spGetUserProjects (@UserID LONG) AS
SELECT ID, [Name] FROM Project WHERE ID IN (SELECT PrjID FROM UserRoleProject WHERE UserID = @UserID)
ORDER BY ID
go
CREATE PROCEDURE spGetAssignedProjects (@UserID LONG) AS
SELECT ID, [Name] FROM Project WHERE ID IN (SELECT PrjID FROM UserRoleProject WHERE UserID = @UserID)
ORDER BY ID
go
CREATE PROCEDURE spGetNotAssignedProjects (@UserID LONG) AS
SELECT ID, [Name] FROM Project WHERE ID <> 1
AND ID NOT IN (SELECT PrjID FROM UserRoleProject WHERE UserID = @UserID) ORDER BY ID
go
CREATE PROCEDURE spGetAssignedUsers (@PrjID LONG) AS
SELECT ID, UserName FROM [User] WHERE ID <> 1
AND ID IN (SELECT UserID FROM UserRoleProject WHERE PrjID = @PrjID) ORDER BY ID
go
-- The Admin user is in every project and is not offered.
CREATE PROCEDURE spGetNotAssignedUsers (@PrjID LONG) AS
SELECT ID, UserName FROM [User] WHERE ID <> 1 AND LoginName <> 'Admin'
AND ID NOT IN (SELECT UserID FROM UserRoleProject WHERE PrjID = @PrjID) ORDER BY ID
go
CREATE PROCEDURE spGetUserProjectRole (@UserID LONG, @PrjID LONG) AS
SELECT r.ID, r.[Name] FROM UserRoleProject urp INNER JOIN Role r ON urp.RoleID = r.ID
WHERE urp.UserID = @UserID AND urp.PrjID = @PrjID
go
CREATE PROCEDURE spGetUserRoles (@UserID LONG) AS
SELECT ID, [Name] FROM Role WHERE ID IN (SELECT RoleID FROM UserRoleProject WHERE UserID = @UserID)
ORDER BY ID
go
CREATE PROCEDURE spUnassignCategories (@PrjID LONG) AS
DELETE FROM userCategory WHERE CatID IN (SELECT ID FROM Category WHERE PrjID = @PrjID)
go
CREATE PROCEDURE spAssignCategoryToUser (@UserID LONG, @CatID LONG) AS
INSERT INTO userCategory (UserID, CatID) VALUES (@UserID, @CatID)
go
CREATE PROCEDURE spGetUserCategory (@UserID LONG, @PrjID LONG) AS
SELECT c.ID, c.[Name] FROM userCategory uc INNER JOIN Category c ON uc.CatID = c.ID
WHERE uc.UserID = @UserID AND c.PrjID = @PrjID ORDER BY c.ID
go
CREATE PROCEDURE spGetUsersAssignedToCat (@CatID LONG) AS
SELECT u.ID, u.UserName FROM userCategory uc INNER JOIN [User] u ON uc.UserID = u.ID
WHERE uc.CatID = @CatID ORDER BY u.ID
go
