-- SQL Server stored procedures called by SqlDataAccess, run through DbCreator.ExecuteScript after
-- SqlServer_Tables.sql; every procedure is one batch ended by a line holding only GO.
--
-- Parameter names, types and order are those SqlDataAccess passes; result columns come in the
-- order it reads them. NOCOUNT stays off: the callers take the rows-affected count of
-- ExecuteNonQuery as their result, and a procedure that leaves without writing makes it -1 (the
-- duplicate-name case of spInsUser, spUpdUser, spInsRole and spUpdRole).
-- The lists leave out the reserved rows with id 0 (Unknown status and user, All project, Unknown
-- category); the pages add their own entry for them.

-- Statuses

CREATE PROCEDURE spGetBugStatusList
AS
SELECT ID, Name FROM BugStatus WHERE ID > 0 ORDER BY ID
GO

CREATE PROCEDURE spGetFeatureStatusList
AS
SELECT ID, Name FROM FeatureStatus WHERE ID > 0 ORDER BY ID
GO

CREATE PROCEDURE spGetTaskStatusList
AS
SELECT ID, Name FROM TaskStatus WHERE ID > 0 ORDER BY ID
GO

CREATE PROCEDURE spInsBugStatus
@ID bigint OUTPUT,
@Name nvarchar(128)
AS
INSERT INTO BugStatus (Name) VALUES (@Name)
SET @ID = SCOPE_IDENTITY()
GO

CREATE PROCEDURE spInsFeatureStatus
@ID bigint OUTPUT,
@Name nvarchar(128)
AS
INSERT INTO FeatureStatus (Name) VALUES (@Name)
SET @ID = SCOPE_IDENTITY()
GO

CREATE PROCEDURE spInsTaskStatus
@ID bigint OUTPUT,
@Name nvarchar(128)
AS
INSERT INTO TaskStatus (Name) VALUES (@Name)
SET @ID = SCOPE_IDENTITY()
GO

CREATE PROCEDURE spUpdBugStatus
@ID bigint,
@Name nvarchar(128)
AS
UPDATE BugStatus SET Name = @Name WHERE ID = @ID
GO

CREATE PROCEDURE spUpdFeatureStatus
@ID bigint,
@Name nvarchar(128)
AS
UPDATE FeatureStatus SET Name = @Name WHERE ID = @ID
GO

CREATE PROCEDURE spUpdTaskStatus
@ID bigint,
@Name nvarchar(128)
AS
UPDATE TaskStatus SET Name = @Name WHERE ID = @ID
GO

CREATE PROCEDURE spDelBugStatus
@ID bigint
AS
DELETE FROM BugWorkflow WHERE FromStatusID = @ID OR ToStatusID = @ID
DELETE FROM BugStatus WHERE ID = @ID
GO

CREATE PROCEDURE spDelFeatureStatus
@ID bigint
AS
DELETE FROM FeatureWorkflow WHERE FromStatusID = @ID OR ToStatusID = @ID
DELETE FROM FeatureStatus WHERE ID = @ID
GO

CREATE PROCEDURE spDelTaskStatus
@ID bigint
AS
DELETE FROM TaskWorkflow WHERE FromStatusID = @ID OR ToStatusID = @ID
DELETE FROM TaskStatus WHERE ID = @ID
GO

-- Priority, severity and reproduced are the pick list values of the bug fields PriorityID,
-- SeverityID and ReproducedID, the ids the bug rows hold.

CREATE PROCEDURE spGetPriorityList
AS
SELECT CAST(lv.id AS bigint) AS ID, lv.ListValue AS Name
FROM ListValues lv INNER JOIN MetaData m ON m.ID = lv.MetaDataId
WHERE m.ListType = 1 AND m.FieldName = N'priorityid'
ORDER BY lv.DisplayOrder
GO

CREATE PROCEDURE spGetSeverityList
AS
SELECT CAST(lv.id AS bigint) AS ID, lv.ListValue AS Name
FROM ListValues lv INNER JOIN MetaData m ON m.ID = lv.MetaDataId
WHERE m.ListType = 1 AND m.FieldName = N'severityid'
ORDER BY lv.DisplayOrder
GO

CREATE PROCEDURE spGetReproducedList
AS
SELECT CAST(lv.id AS bigint) AS ID, lv.ListValue AS Name
FROM ListValues lv INNER JOIN MetaData m ON m.ID = lv.MetaDataId
WHERE m.ListType = 1 AND m.FieldName = N'reproducedid'
ORDER BY lv.DisplayOrder
GO

CREATE PROCEDURE spInsPriority
@ID bigint OUTPUT,
@Name nvarchar(128)
AS
DECLARE @MetaID bigint, @Order int
SELECT @MetaID = ID FROM MetaData WHERE ListType = 1 AND FieldName = N'priorityid'
SELECT @Order = ISNULL(MAX(DisplayOrder), 0) + 1 FROM ListValues
INSERT INTO ListValues (MetaDataId, ListValue, IsDefault, DisplayOrder) VALUES (@MetaID, @Name, 0, @Order)
SET @ID = SCOPE_IDENTITY()
GO

CREATE PROCEDURE spInsSeverity
@ID bigint OUTPUT,
@Name nvarchar(128)
AS
DECLARE @MetaID bigint, @Order int
SELECT @MetaID = ID FROM MetaData WHERE ListType = 1 AND FieldName = N'severityid'
SELECT @Order = ISNULL(MAX(DisplayOrder), 0) + 1 FROM ListValues
INSERT INTO ListValues (MetaDataId, ListValue, IsDefault, DisplayOrder) VALUES (@MetaID, @Name, 0, @Order)
SET @ID = SCOPE_IDENTITY()
GO

CREATE PROCEDURE spInsReproduced
@ID bigint OUTPUT,
@Name nvarchar(128)
AS
DECLARE @MetaID bigint, @Order int
SELECT @MetaID = ID FROM MetaData WHERE ListType = 1 AND FieldName = N'reproducedid'
SELECT @Order = ISNULL(MAX(DisplayOrder), 0) + 1 FROM ListValues
INSERT INTO ListValues (MetaDataId, ListValue, IsDefault, DisplayOrder) VALUES (@MetaID, @Name, 0, @Order)
SET @ID = SCOPE_IDENTITY()
GO

CREATE PROCEDURE spUpdPriority
@ID bigint,
@Name nvarchar(128)
AS
UPDATE ListValues SET ListValue = @Name WHERE id = @ID
GO

CREATE PROCEDURE spUpdSeverity
@ID bigint,
@Name nvarchar(128)
AS
UPDATE ListValues SET ListValue = @Name WHERE id = @ID
GO

CREATE PROCEDURE spUpdReproduced
@ID bigint,
@Name nvarchar(128)
AS
UPDATE ListValues SET ListValue = @Name WHERE id = @ID
GO

CREATE PROCEDURE spDelPriority
@ID bigint
AS
DELETE FROM ListValues WHERE id = @ID
GO

CREATE PROCEDURE spDelSeverity
@ID bigint
AS
DELETE FROM ListValues WHERE id = @ID
GO

CREATE PROCEDURE spDelReproduced
@ID bigint
AS
DELETE FROM ListValues WHERE id = @ID
GO

-- Workflow

CREATE PROCEDURE spDelBugWorkflow
AS
DELETE FROM BugWorkflow
GO

CREATE PROCEDURE spDelFeatureWorkflow
AS
DELETE FROM FeatureWorkflow
GO

CREATE PROCEDURE spDelTaskWorkflow
AS
DELETE FROM TaskWorkflow
GO

CREATE PROCEDURE spInsBugWorkflow
@FromStatusID bigint,
@ToStatusID bigint
AS
INSERT INTO BugWorkflow (FromStatusID, ToStatusID) VALUES (@FromStatusID, @ToStatusID)
GO

CREATE PROCEDURE spInsFeatureWorkflow
@FromStatusID bigint,
@ToStatusID bigint
AS
INSERT INTO FeatureWorkflow (FromStatusID, ToStatusID) VALUES (@FromStatusID, @ToStatusID)
GO

CREATE PROCEDURE spInsTaskWorkflow
@FromStatusID bigint,
@ToStatusID bigint
AS
INSERT INTO TaskWorkflow (FromStatusID, ToStatusID) VALUES (@FromStatusID, @ToStatusID)
GO

CREATE PROCEDURE spGetNextBugStatus
@StatusID bigint
AS
SELECT s.ID, s.Name FROM BugWorkflow w INNER JOIN BugStatus s ON s.ID = w.ToStatusID
WHERE w.FromStatusID = @StatusID ORDER BY s.ID
GO

CREATE PROCEDURE spGetNextFeatureStatus
@StatusID bigint
AS
SELECT s.ID, s.Name FROM FeatureWorkflow w INNER JOIN FeatureStatus s ON s.ID = w.ToStatusID
WHERE w.FromStatusID = @StatusID ORDER BY s.ID
GO

CREATE PROCEDURE spGetNextTaskStatus
@StatusID bigint
AS
SELECT s.ID, s.Name FROM TaskWorkflow w INNER JOIN TaskStatus s ON s.ID = w.ToStatusID
WHERE w.FromStatusID = @StatusID ORDER BY s.ID
GO

-- Projects, versions, categories

CREATE PROCEDURE spInsProject
@PrjID bigint OUTPUT,
@Name nvarchar(256),
@Desc ntext
AS
INSERT INTO Project (Name, Description) VALUES (@Name, @Desc)
SET @PrjID = SCOPE_IDENTITY()
GO

CREATE PROCEDURE spUpdProject
@PrjID bigint,
@Name nvarchar(256),
@Desc ntext
AS
UPDATE Project SET Name = @Name, Description = @Desc WHERE ID = @PrjID
GO

CREATE PROCEDURE spDelProject
@PrjID bigint
AS
DELETE uc FROM userCategory uc INNER JOIN Category c ON c.ID = uc.CatID WHERE c.PrjID = @PrjID
DELETE FROM Category WHERE PrjID = @PrjID
DELETE FROM [Version] WHERE PrjID = @PrjID
DELETE FROM UserRoleProject WHERE PrjID = @PrjID
DELETE FROM Project WHERE ID = @PrjID
GO

CREATE PROCEDURE spInsVersion
@VerID bigint OUTPUT,
@Name nvarchar(256),
@Desc ntext,
@PrjID bigint
AS
INSERT INTO [Version] (PrjID, Name, Description) VALUES (@PrjID, @Name, @Desc)
SET @VerID = SCOPE_IDENTITY()
GO

CREATE PROCEDURE spUpdVersion
@VerID bigint,
@Name nvarchar(256),
@Desc ntext
AS
UPDATE [Version] SET Name = @Name, Description = @Desc WHERE ID = @VerID
GO

CREATE PROCEDURE spDelVersion
@VerID bigint
AS
DELETE FROM [Version] WHERE ID = @VerID
GO

CREATE PROCEDURE spInsCategory
@CatID bigint OUTPUT,
@Name nvarchar(256),
@PrjID bigint
AS
INSERT INTO Category (PrjID, Name) VALUES (@PrjID, @Name)
SET @CatID = SCOPE_IDENTITY()
GO

CREATE PROCEDURE spDelAllCategories
@PrjID bigint
AS
DELETE uc FROM userCategory uc INNER JOIN Category c ON c.ID = uc.CatID WHERE c.PrjID = @PrjID
DELETE FROM Category WHERE PrjID = @PrjID
GO

CREATE PROCEDURE spUpdCategory
@CatID bigint,
@NewName nvarchar(256)
AS
UPDATE Category SET Name = @NewName WHERE ID = @CatID
GO

CREATE PROCEDURE spDelCategory
@CatID bigint
AS
DELETE FROM userCategory WHERE CatID = @CatID
DELETE FROM Category WHERE ID = @CatID
GO

CREATE PROCEDURE spGetCategory
@CatID bigint
AS
SELECT ID, Name FROM Category WHERE ID = @CatID
GO

CREATE PROCEDURE spGetAllProjects
AS
SELECT ID, Name, Description FROM Project WHERE ID > 0 ORDER BY ID
GO

-- The All project (0) has the All version (0); every other project has at least one version.
CREATE PROCEDURE spGetProjectVersions
@PrjID bigint
AS
SELECT ID, Name, Description FROM [Version] WHERE PrjID = @PrjID ORDER BY ID
GO

CREATE PROCEDURE spGetProjectDetail
@PrjID bigint
AS
SELECT ID, Name, Description FROM Project WHERE ID = @PrjID
GO

CREATE PROCEDURE spGetVersionInfo
@VerID bigint
AS
SELECT ID, Name, Description FROM [Version] WHERE ID = @VerID
GO

CREATE PROCEDURE spGetProjectCategories
@PrjID bigint
AS
SELECT ID, Name FROM Category WHERE PrjID = @PrjID AND ID > 0 ORDER BY ID
GO

-- Categories assigned to users

CREATE PROCEDURE spUnassignCategories
@PrjID bigint
AS
DELETE uc FROM userCategory uc INNER JOIN Category c ON c.ID = uc.CatID WHERE c.PrjID = @PrjID
GO

CREATE PROCEDURE spAssignCategoryToUser
@UserID bigint,
@CatID bigint
AS
INSERT INTO userCategory (UserID, CatID) VALUES (@UserID, @CatID)
GO

CREATE PROCEDURE spGetUserCategory
@UserID bigint,
@PrjID bigint
AS
SELECT c.ID, c.Name FROM Category c INNER JOIN userCategory uc ON uc.CatID = c.ID
WHERE uc.UserID = @UserID AND c.PrjID = @PrjID ORDER BY c.ID
GO

CREATE PROCEDURE spGetUsersAssignedToCat
@CatID bigint
AS
SELECT u.ID, u.UserName FROM [User] u INNER JOIN userCategory uc ON uc.UserID = u.ID
WHERE uc.CatID = @CatID ORDER BY u.ID
GO

CREATE PROCEDURE spIfAnyCatAssignedToPrj
@PrjID bigint
AS
IF EXISTS (SELECT * FROM userCategory uc INNER JOIN Category c ON c.ID = uc.CatID WHERE c.PrjID = @PrjID)
SELECT 1
ELSE
SELECT 0
GO

-- Users

CREATE PROCEDURE spInsUser
@UserID bigint OUTPUT,
@LoginName nvarchar(256),
@UserName nvarchar(256),
@Description nvarchar(512),
@Email nvarchar(256),
@Telephone nvarchar(256),
@Password image,
@IsActive bit
AS
IF EXISTS (SELECT * FROM [User] WHERE LoginName = @LoginName)
RETURN -1
IF @LoginName = N''
RETURN -2
IF @UserName = N''
RETURN -3
INSERT INTO [User] (LoginName, UserName, Description, Email, Telephone, Password, IsActive)
VALUES (@LoginName, @UserName, @Description, @Email, @Telephone, @Password, @IsActive)
SET @UserID = SCOPE_IDENTITY()
GO

CREATE PROCEDURE spUpdUser
@UserID bigint,
@LoginName nvarchar(256),
@UserName nvarchar(256),
@Description nvarchar(512),
@Email nvarchar(256),
@Telephone nvarchar(256),
@IsActive bit
AS
IF EXISTS (SELECT * FROM [User] WHERE LoginName = @LoginName AND ID <> @UserID)
RETURN -1
UPDATE [User] SET LoginName = @LoginName, UserName = @UserName, Description = @Description,
Email = @Email, Telephone = @Telephone, IsActive = @IsActive
WHERE ID = @UserID
GO

CREATE PROCEDURE spUpdPassword
@UserID bigint,
@Password image
AS
UPDATE [User] SET Password = @Password WHERE ID = @UserID
GO

CREATE PROCEDURE spGetUserInfo
@UserID bigint
AS
SELECT ID, LoginName, UserName, Description, Email, Telephone, Password, IsActive
FROM [User] WHERE ID = @UserID
GO

-- Returns the int count of users with that login name.
CREATE PROCEDURE spCheckLoginName
@LoginName nvarchar(256)
AS
SELECT COUNT(*) FROM [User] WHERE LoginName = @LoginName
GO

CREATE PROCEDURE spGetUserPwd
@Login nvarchar(256)
AS
SELECT Password FROM [User] WHERE LoginName = @Login
GO

CREATE PROCEDURE spDelUser
@UserID bigint
AS
DELETE FROM UserRoleProject WHERE UserID = @UserID
DELETE FROM userCategory WHERE UserID = @UserID
DELETE FROM BugAssignedTo WHERE UserId = @UserID
DELETE FROM FeatureAssignedTo WHERE UserId = @UserID
DELETE FROM TaskAssignedTo WHERE UserId = @UserID
DELETE FROM UserVisibleField WHERE UserID = @UserID
DELETE FROM UserOption WHERE UserID = @UserID
DELETE c FROM SysFilterCondition c INNER JOIN SysFilter f ON f.ID = c.InFilterID WHERE f.CreatedByUserID = @UserID
DELETE FROM SysFilter WHERE CreatedByUserID = @UserID
DELETE FROM [User] WHERE ID = @UserID
GO

CREATE PROCEDURE spGetAllUsers
AS
SELECT ID, LoginName, UserName, Description, Email, Telephone, Password, IsActive
FROM [User] WHERE ID > 0 ORDER BY ID
GO

CREATE PROCEDURE spGetAllUsersAsIDName
AS
SELECT ID, UserName FROM [User] WHERE ID > 0 ORDER BY ID
GO

CREATE PROCEDURE spGetUsersOfRole
@RoleID bigint
AS
SELECT ID, LoginName, UserName, Description, Email, Telephone, Password, IsActive
FROM [User] WHERE ID IN (SELECT UserID FROM UserRoleProject WHERE RoleID = @RoleID) ORDER BY ID
GO

-- With rights switched off, or for the All project, every user counts as a member.
CREATE PROCEDURE spGetUsersInProject
@PrjID bigint
AS
IF @PrjID = 0 OR NOT EXISTS (SELECT * FROM [system] WHERE RightEnabled = 1)
SELECT ID, UserName FROM [User] WHERE ID > 0 ORDER BY ID
ELSE
SELECT ID, UserName FROM [User]
WHERE ID > 0 AND ID IN (SELECT UserID FROM UserRoleProject WHERE PrjID = @PrjID) ORDER BY ID
GO

-- Roles and rights

CREATE PROCEDURE spInsRole
@RoleID bigint OUTPUT,
@Name nvarchar(256)
AS
IF EXISTS (SELECT * FROM [Role] WHERE Name = @Name)
RETURN -1
INSERT INTO [Role] (Name) VALUES (@Name)
SET @RoleID = SCOPE_IDENTITY()
INSERT INTO [right] (RoleId) VALUES (@RoleID)
GO

CREATE PROCEDURE spUpdRole
@RID bigint,
@N nvarchar(256)
AS
IF EXISTS (SELECT * FROM [Role] WHERE Name = @N AND ID <> @RID)
RETURN -1
UPDATE [Role] SET Name = @N WHERE ID = @RID
GO

CREATE PROCEDURE spDelRole
@RoleID bigint
AS
DELETE mr FROM MetaDataRight mr INNER JOIN [right] r ON mr.rightId = r.Id WHERE r.RoleId = @RoleID
DELETE FROM [right] WHERE RoleId = @RoleID
DELETE FROM UserRoleProject WHERE RoleID = @RoleID
DELETE FROM [Role] WHERE ID = @RoleID
GO

CREATE PROCEDURE spDelUserRoleProject
@UserID bigint
AS
DELETE FROM UserRoleProject WHERE UserID = @UserID
GO

CREATE PROCEDURE spInsUserRoleProject
@UserID bigint,
@RoleID bigint,
@PrjID bigint
AS
INSERT INTO UserRoleProject (UserID, RoleID, PrjID) VALUES (@UserID, @RoleID, @PrjID)
GO

CREATE PROCEDURE spUnassignUsersForProject
@PrjID bigint
AS
DELETE FROM UserRoleProject WHERE PrjID = @PrjID
GO

CREATE PROCEDURE spGetUserRoleProject
@UID bigint
AS
SELECT r.ID, r.Name, p.ID, p.Name, p.Description
FROM UserRoleProject urp
INNER JOIN [Role] r ON r.ID = urp.RoleID
INNER JOIN Project p ON p.ID = urp.PrjID
WHERE urp.UserID = @UID ORDER BY p.ID
GO

CREATE PROCEDURE spGetAllRoles
AS
SELECT ID, Name FROM [Role] ORDER BY ID
GO

CREATE PROCEDURE spGetUserProjects
@UserID bigint
AS
SELECT ID, Name FROM Project
WHERE ID IN (SELECT PrjID FROM UserRoleProject WHERE UserID = @UserID) ORDER BY ID
GO

CREATE PROCEDURE spGetNotAssignedProjects
@UserID bigint
AS
SELECT ID, Name FROM Project
WHERE ID > 0 AND ID NOT IN (SELECT PrjID FROM UserRoleProject WHERE UserID = @UserID) ORDER BY ID
GO

-- The Admin user is left out, as AdminController does for a project not yet saved.
CREATE PROCEDURE spGetNotAssignedUsers
@PrjID bigint
AS
SELECT ID, UserName FROM [User]
WHERE ID > 0 AND LoginName <> N'Admin'
AND ID NOT IN (SELECT UserID FROM UserRoleProject WHERE PrjID = @PrjID) ORDER BY ID
GO

CREATE PROCEDURE spGetAssignedProjects
@UserID bigint
AS
SELECT ID, Name FROM Project
WHERE ID IN (SELECT PrjID FROM UserRoleProject WHERE UserID = @UserID) ORDER BY ID
GO

CREATE PROCEDURE spGetAssignedUsers
@PrjID bigint
AS
SELECT ID, UserName FROM [User]
WHERE ID > 0 AND ID IN (SELECT UserID FROM UserRoleProject WHERE PrjID = @PrjID) ORDER BY ID
GO

CREATE PROCEDURE spGetUserProjectRole
@UserID bigint,
@PrjID bigint
AS
SELECT TOP 1 r.ID, r.Name FROM UserRoleProject urp INNER JOIN [Role] r ON r.ID = urp.RoleID
WHERE urp.UserID = @UserID AND urp.PrjID = @PrjID
GO

CREATE PROCEDURE spGetUserRoles
@UserID bigint
AS
SELECT ID, Name FROM [Role]
WHERE ID IN (SELECT RoleID FROM UserRoleProject WHERE UserID = @UserID) ORDER BY ID
GO

-- One row per field right of the role, each carrying the role's global flags; read by name.
CREATE PROCEDURE spGetRoleRight
@RoleID bigint
AS
SELECT r.RoleId AS RoleID, mr.MetaDataId AS MetaDataId, mr.enable AS Enable, m.ListType AS ListType,
r.bugAdd, r.bugDelete, r.bugRead, r.bugEditAttachment,
r.featureAdd, r.featureDelete, r.featureRead AS FeatureRead, r.featureEditAttachment,
r.taskAdd, r.taskDelete, r.taskRead AS TaskRead, r.taskEditAttachment,
r.editCategory AS EditCategory
FROM [right] r
INNER JOIN MetaDataRight mr ON mr.rightId = r.Id
INNER JOIN MetaData m ON m.ID = mr.MetaDataId
WHERE r.RoleId = @RoleID
GO

-- Grid columns. A user without columns of his own for a list gets the default columns.

CREATE PROCEDURE spGetUserVisibleFld
@UserID bigint,
@ListType smallint
AS
IF EXISTS (SELECT * FROM UserVisibleField v INNER JOIN MetaData m ON m.ID = v.MetaDataID
WHERE v.UserID = @UserID AND m.ListType = @ListType)
SELECT v.MetaDataID, v.UserID, m.ListType, v.DisplayOrder, v.Wrap, v.Width, v.Align
FROM UserVisibleField v INNER JOIN MetaData m ON m.ID = v.MetaDataID
WHERE v.UserID = @UserID AND m.ListType = @ListType ORDER BY v.DisplayOrder
ELSE
SELECT d.MetaDataID, @UserID, d.ListType, d.ID, d.Wrap, d.Width, d.Align
FROM DefaultVisibleField d WHERE d.ListType = @ListType ORDER BY d.ID
GO

CREATE PROCEDURE spDelAllUserVisibleFlds
@UserID bigint,
@ListType bigint
AS
DELETE FROM UserVisibleField
WHERE UserID = @UserID AND MetaDataID IN (SELECT ID FROM MetaData WHERE ListType = @ListType)
GO

CREATE PROCEDURE spInsUserVisibleFld
@UserID bigint,
@MetaDataID bigint,
@DisplayOrder int,
@Wrap bit,
@Width int,
@Align smallint
AS
INSERT INTO UserVisibleField (UserID, MetaDataID, DisplayOrder, Wrap, Width, Align)
VALUES (@UserID, @MetaDataID, @DisplayOrder, @Wrap, @Width, @Align)
GO

CREATE PROCEDURE spGetUserInvisibleFld
@UserID bigint,
@ListType int
AS
IF EXISTS (SELECT * FROM UserVisibleField v INNER JOIN MetaData m ON m.ID = v.MetaDataID
WHERE v.UserID = @UserID AND m.ListType = @ListType)
SELECT ID, DisplayName FROM MetaData
WHERE ListType = @ListType AND ID NOT IN (SELECT MetaDataID FROM UserVisibleField WHERE UserID = @UserID)
ORDER BY ID
ELSE
SELECT ID, DisplayName FROM MetaData
WHERE ListType = @ListType AND ID NOT IN (SELECT MetaDataID FROM DefaultVisibleField WHERE ListType = @ListType)
ORDER BY ID
GO

-- The column is named by the FieldName of a field of the list.
CREATE PROCEDURE spInsDefaultColumn
@ColName nvarchar(64),
@Width int,
@Wrap bit,
@Align smallint,
@ListType smallint
AS
INSERT INTO DefaultVisibleField (MetaDataID, ListType, Wrap, Width, Align)
SELECT ID, @ListType, @Wrap, @Width, @Align FROM MetaData WHERE ListType = @ListType AND FieldName = LOWER(@ColName)
GO

-- Records

CREATE PROCEDURE spDelBug
@BugID bigint
AS
DELETE FROM BugAssignedTo WHERE BugId = @BugID
DELETE FROM Attachment WHERE ListType = 1 AND RecordID = @BugID
DELETE FROM Bug WHERE ID = @BugID
GO

CREATE PROCEDURE spDelFeature
@FeatureID bigint
AS
DELETE FROM FeatureAssignedTo WHERE FeatureId = @FeatureID
DELETE FROM Attachment WHERE ListType = 2 AND RecordID = @FeatureID
DELETE FROM Feature WHERE ID = @FeatureID
GO

CREATE PROCEDURE spDelTask
@TaskID bigint
AS
DELETE FROM TaskAssignedTo WHERE TaskId = @TaskID
DELETE FROM Attachment WHERE ListType = 3 AND RecordID = @TaskID
DELETE FROM Task WHERE ID = @TaskID
GO

-- Attachments

CREATE PROCEDURE spGetBugAttachment
@BugID bigint
AS
SELECT ID, FileName, Description, Size FROM Attachment WHERE ListType = 1 AND RecordID = @BugID ORDER BY ID
GO

CREATE PROCEDURE spGetFeatureAttachment
@FeatureID bigint
AS
SELECT ID, FileName, Description, Size FROM Attachment WHERE ListType = 2 AND RecordID = @FeatureID ORDER BY ID
GO

CREATE PROCEDURE spGetTaskAttachment
@TaskID bigint
AS
SELECT ID, FileName, Description, Size FROM Attachment WHERE ListType = 3 AND RecordID = @TaskID ORDER BY ID
GO

CREATE PROCEDURE spInsBugAttachment
@AttachmentID bigint OUTPUT,
@FileName nvarchar(512),
@Description nvarchar(512),
@Data image,
@Size int,
@BugID bigint
AS
INSERT INTO Attachment (ListType, RecordID, FileName, Description, Data, Size)
VALUES (1, @BugID, @FileName, @Description, @Data, @Size)
SET @AttachmentID = SCOPE_IDENTITY()
GO

CREATE PROCEDURE spInsFeatureAttachment
@AttachmentID bigint OUTPUT,
@FileName nvarchar(512),
@Description nvarchar(512),
@Data image,
@Size int,
@FeatureID bigint
AS
INSERT INTO Attachment (ListType, RecordID, FileName, Description, Data, Size)
VALUES (2, @FeatureID, @FileName, @Description, @Data, @Size)
SET @AttachmentID = SCOPE_IDENTITY()
GO

CREATE PROCEDURE spInsTaskAttachment
@AttachmentID bigint OUTPUT,
@FileName nvarchar(512),
@Description nvarchar(512),
@Data image,
@Size int,
@TaskID bigint
AS
INSERT INTO Attachment (ListType, RecordID, FileName, Description, Data, Size)
VALUES (3, @TaskID, @FileName, @Description, @Data, @Size)
SET @AttachmentID = SCOPE_IDENTITY()
GO

CREATE PROCEDURE spDelBugAttachment
@AttachmentID bigint
AS
DELETE FROM Attachment WHERE ID = @AttachmentID AND ListType = 1
GO

CREATE PROCEDURE spDelFeatureAttachment
@AttachmentID bigint
AS
DELETE FROM Attachment WHERE ID = @AttachmentID AND ListType = 2
GO

CREATE PROCEDURE spDelTaskAttachment
@AttachmentID bigint
AS
DELETE FROM Attachment WHERE ID = @AttachmentID AND ListType = 3
GO

CREATE PROCEDURE spGetAttachmentData
@AttachID bigint
AS
SELECT Data FROM Attachment WHERE ID = @AttachID
GO

-- Assignees

CREATE PROCEDURE spResignUserFromBug
@BugID bigint
AS
DELETE FROM BugAssignedTo WHERE BugId = @BugID
GO

CREATE PROCEDURE spAssignBugToUser
@BugID bigint,
@UserID bigint
AS
INSERT INTO BugAssignedTo (BugId, UserId) VALUES (@BugID, @UserID)
GO

CREATE PROCEDURE spGetBugAssignedToUsers
@BugID bigint
AS
SELECT u.ID, u.UserName FROM BugAssignedTo a INNER JOIN [User] u ON u.ID = a.UserId
WHERE a.BugId = @BugID ORDER BY u.ID
GO

CREATE PROCEDURE spResignUserFromFeature
@FeatureID bigint
AS
DELETE FROM FeatureAssignedTo WHERE FeatureId = @FeatureID
GO

CREATE PROCEDURE spAssignFeatureToUser
@FeatureID bigint,
@UserID bigint
AS
INSERT INTO FeatureAssignedTo (FeatureId, UserId) VALUES (@FeatureID, @UserID)
GO

CREATE PROCEDURE spGetFeatureAssignedToUsers
@FeatureID bigint
AS
SELECT u.ID, u.UserName FROM FeatureAssignedTo a INNER JOIN [User] u ON u.ID = a.UserId
WHERE a.FeatureId = @FeatureID ORDER BY u.ID
GO

CREATE PROCEDURE spResignUserFromTask
@TaskID bigint
AS
DELETE FROM TaskAssignedTo WHERE TaskId = @TaskID
GO

CREATE PROCEDURE spAssignTaskToUser
@TaskID bigint,
@UserID bigint
AS
INSERT INTO TaskAssignedTo (TaskId, UserId) VALUES (@TaskID, @UserID)
GO

CREATE PROCEDURE spGetTaskAssignedToUsers
@TaskID bigint
AS
SELECT u.ID, u.UserName FROM TaskAssignedTo a INNER JOIN [User] u ON u.ID = a.UserId
WHERE a.TaskId = @TaskID ORDER BY u.ID
GO

-- Metadata, groups and pick list values. spInsMetaData and spInsMetaDataGroup have no output
-- parameter: the caller reads @@IDENTITY after them, so their insert must be their last one.

CREATE PROCEDURE spInsMetaData
@FldName nvarchar(64),
@DisplayName nvarchar(64),
@DataType smallint,
@Customizable bit,
@GroupId bigint,
@DisplayOrder int,
@Width int,
@Height int
AS
DECLARE @ListType int
SELECT @ListType = listtype FROM MetaDataGroup WHERE id = @GroupId
INSERT INTO MetaData (FieldName, DisplayName, DataType, ListType, Customizable, GroupId, DisplayOrder, Width, Height)
VALUES (@FldName, @DisplayName, @DataType, @ListType, @Customizable, @GroupId, @DisplayOrder, @Width, @Height)
GO

CREATE PROCEDURE spUpdMetaData
@ID bigint,
@DisplayName nvarchar(64),
@Width int,
@Height int,
@GroupId int
AS
UPDATE MetaData SET DisplayName = @DisplayName, Width = @Width, Height = @Height, GroupId = @GroupId
WHERE ID = @ID
GO

-- Removes the field with its values, rights, grid columns and filter conditions, and drops the
-- record table's column that SqlDataAccess added for it.
CREATE PROCEDURE spDelMetaData
@ID bigint
AS
DECLARE @Table sysname, @Field nvarchar(64), @Sql nvarchar(300)
SELECT @Field = FieldName,
@Table = CASE ListType WHEN 1 THEN N'Bug' WHEN 2 THEN N'Feature' WHEN 3 THEN N'Task' END
FROM MetaData WHERE ID = @ID
DELETE FROM ListValues WHERE MetaDataId = @ID
DELETE FROM MetaDataRight WHERE MetaDataId = @ID
DELETE FROM UserVisibleField WHERE MetaDataID = @ID
DELETE FROM DefaultVisibleField WHERE MetaDataID = @ID
DELETE FROM SysFilterCondition WHERE MetaDataID = @ID
DELETE FROM MetaData WHERE ID = @ID
IF @Table IS NOT NULL AND @Field <> N'id' AND COL_LENGTH(@Table, @Field) IS NOT NULL
BEGIN
SET @Sql = N'ALTER TABLE [' + @Table + N'] DROP COLUMN [' + REPLACE(@Field, N']', N']]') + N']'
EXEC (@Sql)
END
GO

CREATE PROCEDURE spInsMetaDataListValue
@MetaID bigint,
@Value nvarchar(256),
@displayOrder int,
@isDefault bit
AS
INSERT INTO ListValues (MetaDataId, ListValue, IsDefault, DisplayOrder)
VALUES (@MetaID, @Value, @isDefault, @displayOrder)
GO

CREATE PROCEDURE spUpdMetaDataListValue
@Id bigint,
@Value nvarchar(255),
@IsDefault bit
AS
UPDATE ListValues SET ListValue = @Value, IsDefault = @IsDefault WHERE id = @Id
GO

CREATE PROCEDURE spDelMetaDataListValue
@ID bigint
AS
DELETE FROM ListValues WHERE id = @ID
GO

CREATE PROCEDURE spGetPickListValues
@CustFldMetaDataID bigint
AS
SELECT CAST(id AS bigint) AS ID, ListValue FROM ListValues
WHERE MetaDataId = @CustFldMetaDataID ORDER BY DisplayOrder
GO

CREATE PROCEDURE spInsMetaDataGroup
@name nvarchar(256),
@listtype int,
@DisplayOrder int
AS
INSERT INTO MetaDataGroup (name, listtype, displayOrder) VALUES (@name, @listtype, @DisplayOrder)
GO

CREATE PROCEDURE spUpdMetaDataGroup
@id int,
@name nvarchar(64)
AS
UPDATE MetaDataGroup SET name = @name WHERE id = @id
GO

CREATE PROCEDURE spGetMetaDataGroups
@ListType smallint
AS
SELECT id, name FROM MetaDataGroup WHERE listtype = @ListType ORDER BY displayOrder, id
GO

-- Groups in their order, then the fields in theirs: this order is the column order of the
-- generated queries and the field order on the pages.
CREATE PROCEDURE spGetSysFieldMetaData
@ListType smallint
AS
SELECT m.ID, m.DisplayName, m.FieldName, m.DataType, m.Customizable, m.ListType, m.Width, m.Height, m.GroupId
FROM MetaData m LEFT OUTER JOIN MetaDataGroup g ON g.id = m.GroupId
WHERE m.ListType = @ListType
ORDER BY g.displayOrder, m.DisplayOrder, m.ID
GO

-- The searchable fields: Int, BigInt, String and BigString.
CREATE PROCEDURE spGetSearchField
@ListType int
AS
SELECT CAST(ID AS int) AS ID, FieldName, CAST(DataType AS smallint) AS DataType FROM MetaData
WHERE ListType = @ListType AND DataType IN (1, 2, 4, 5) ORDER BY DisplayOrder, ID
GO

-- Filters. A user sees his own filters and the public ones; the default filter is kept per
-- creator and list type.

CREATE PROCEDURE spInsFilter
@ID bigint OUTPUT,
@Name nvarchar(64),
@Description nvarchar(512),
@ListType smallint,
@Public bit,
@CreatedByUserID bigint
AS
INSERT INTO SysFilter (Name, Description, ListType, IsPublic, CreatedByUserID)
VALUES (@Name, @Description, @ListType, @Public, @CreatedByUserID)
SET @ID = SCOPE_IDENTITY()
GO

CREATE PROCEDURE spUpdFilter
@ID bigint,
@Name nvarchar(64),
@Description nvarchar(512),
@Public bit
AS
UPDATE SysFilter SET Name = @Name, Description = @Description, IsPublic = @Public WHERE ID = @ID
GO

CREATE PROCEDURE spSetUserDefaultFilter
@FilterID bigint
AS
UPDATE f SET IsDefault = CASE WHEN f.ID = @FilterID THEN 1 ELSE 0 END
FROM SysFilter f INNER JOIN SysFilter d ON d.ID = @FilterID
WHERE f.CreatedByUserID = d.CreatedByUserID AND f.ListType = d.ListType
GO

CREATE PROCEDURE spDelSysFilterCondition
@ID bigint
AS
DELETE FROM SysFilterCondition WHERE InFilterID = @ID
GO

CREATE PROCEDURE spDelSysFilterConditions
@FilterID bigint
AS
DELETE FROM SysFilterCondition WHERE InFilterID = @FilterID
GO

CREATE PROCEDURE spDelFilter
@ID bigint
AS
DELETE FROM SysFilterCondition WHERE InFilterID = @ID
DELETE FROM SysFilter WHERE ID = @ID
GO

CREATE PROCEDURE spInsSysFilterCondition
@ID bigint OUTPUT,
@MetaDataID bigint,
@Operator smallint,
@Value nvarchar(256),
@LogicAndOr smallint,
@Sequence smallint,
@InFilterID bigint
AS
INSERT INTO SysFilterCondition (InFilterID, MetaDataID, [Operator], [Value], LogicAndOr, [Sequence])
VALUES (@InFilterID, @MetaDataID, @Operator, @Value, @LogicAndOr, @Sequence)
SET @ID = SCOPE_IDENTITY()
GO

CREATE PROCEDURE spUpdSysFilterCondition
@ID bigint,
@SysMetaDataID bigint,
@Operator smallint,
@Value nvarchar(256),
@LogicAndOr smallint
AS
UPDATE SysFilterCondition SET MetaDataID = @SysMetaDataID, [Operator] = @Operator, [Value] = @Value,
LogicAndOr = @LogicAndOr
WHERE ID = @ID
GO

CREATE PROCEDURE spGetUserDefaultFilter
@UserID bigint,
@ListType smallint
AS
SELECT TOP 1 ID FROM SysFilter
WHERE CreatedByUserID = @UserID AND ListType = @ListType AND IsDefault = 1 ORDER BY ID
GO

CREATE PROCEDURE spGetUserFilter
@UserID bigint,
@ListType smallint
AS
SELECT ID, Name, Description, IsPublic FROM SysFilter
WHERE ListType = @ListType AND (CreatedByUserID = @UserID OR IsPublic = 1) ORDER BY ID
GO

CREATE PROCEDURE spGetFilterConditions
@FilterID bigint
AS
SELECT ID, MetaDataID, InFilterID, [Operator], [Value], LogicAndOr, [Sequence]
FROM SysFilterCondition WHERE InFilterID = @FilterID ORDER BY [Sequence], ID
GO

CREATE PROCEDURE spGetFilterDetail
@ID bigint
AS
SELECT ID, Name, Description, IsPublic, ListType, CreatedByUserID FROM SysFilter WHERE ID = @ID
GO

CREATE PROCEDURE spGetFilterCreatedBy
@ID bigint
AS
SELECT u.ID, u.UserName FROM SysFilter f INNER JOIN [User] u ON u.ID = f.CreatedByUserID
WHERE f.ID = @ID
GO

-- User option: a user without a row of his own gets the row of user 0.

CREATE PROCEDURE spSetUserOption
@UserID bigint,
@RecNumPerPage int
AS
UPDATE UserOption SET RecNumPerPage = @RecNumPerPage WHERE UserID = @UserID
IF @@ROWCOUNT = 0
INSERT INTO UserOption (UserID, RecNumPerPage) VALUES (@UserID, @RecNumPerPage)
GO

CREATE PROCEDURE spGetUserOption
@UserID bigint
AS
IF EXISTS (SELECT * FROM UserOption WHERE UserID = @UserID)
SELECT RecNumPerPage FROM UserOption WHERE UserID = @UserID
ELSE
SELECT RecNumPerPage FROM UserOption WHERE UserID = 0
GO

-- Exceptions

CREATE PROCEDURE spInsException
@ID bigint OUTPUT,
@Source nvarchar(512),
@TargetSite nvarchar(512),
@CreatedDateTime datetime,
@Message ntext,
@StackTrace ntext,
@ExceptionType nvarchar(512),
@OutterExceptionID bigint
AS
INSERT INTO ExceptionLog (Source, TargetSite, CreatedDateTime, Message, StackTrace, ExceptionType, OutterExceptionID)
VALUES (@Source, @TargetSite, @CreatedDateTime, @Message, @StackTrace, @ExceptionType, @OutterExceptionID)
SET @ID = SCOPE_IDENTITY()
GO

CREATE PROCEDURE spGetExceptions
@ID bigint
AS
SELECT Source, TargetSite, CreatedDateTime, Message, StackTrace, ExceptionType
FROM ExceptionLog WHERE ID = @ID
GO

CREATE PROCEDURE spGetAllExceptions
AS
SELECT ID, Source, TargetSite, CreatedDateTime, Message, StackTrace, ExceptionType
FROM ExceptionLog ORDER BY ID
GO
