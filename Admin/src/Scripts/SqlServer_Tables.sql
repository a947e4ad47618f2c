-- SQL Server tables of the bug tracker, run through DbCreator.ExecuteScript before
-- SqlServer_Procedures.sql. Batches are separated by a line holding only GO.
--
-- The reserved rows (the Unknown bug, feature and task status, the Unknown user, the All project
-- and its All version, the Unknown category) are written by DbCreator.AddInitialData as the
-- first row of their table, so IDENTITY(0,1) gives them id 0, the id SqlDataAccess returns for
-- AllProjectId, AllVersionId, UnknownUserId and UnknownCatId. The next rows follow from 1: the
-- Admin user is 1 and the status "New" is 1. DbCreator also writes the metadata, pick list
-- values, statuses, workflows and the default grid columns; this script only adds the [system]
-- row that the rights switch reads and updates.

CREATE TABLE BugStatus (
ID bigint IDENTITY(0,1) NOT NULL PRIMARY KEY,
Name nvarchar(128) NOT NULL
)
GO

CREATE TABLE FeatureStatus (
ID bigint IDENTITY(0,1) NOT NULL PRIMARY KEY,
Name nvarchar(128) NOT NULL
)
GO

CREATE TABLE TaskStatus (
ID bigint IDENTITY(0,1) NOT NULL PRIMARY KEY,
Name nvarchar(128) NOT NULL
)
GO

-- FromStatusID 0 holds the start status of the list.
CREATE TABLE BugWorkflow (
FromStatusID bigint NOT NULL,
ToStatusID bigint NOT NULL
)
GO

CREATE TABLE FeatureWorkflow (
FromStatusID bigint NOT NULL,
ToStatusID bigint NOT NULL
)
GO

CREATE TABLE TaskWorkflow (
FromStatusID bigint NOT NULL,
ToStatusID bigint NOT NULL
)
GO

CREATE TABLE [User] (
ID bigint IDENTITY(0,1) NOT NULL PRIMARY KEY,
LoginName nvarchar(256) NOT NULL,
UserName nvarchar(256) NOT NULL,
Description nvarchar(512) NOT NULL,
Email nvarchar(256) NOT NULL,
Telephone nvarchar(256) NOT NULL,
Password image NOT NULL,
IsActive bit NOT NULL
)
GO

CREATE TABLE Project (
ID bigint IDENTITY(0,1) NOT NULL PRIMARY KEY,
Name nvarchar(256) NOT NULL,
Description ntext NOT NULL
)
GO

CREATE TABLE [Version] (
ID bigint IDENTITY(0,1) NOT NULL PRIMARY KEY,
PrjID bigint NOT NULL,
Name nvarchar(256) NOT NULL,
Description ntext NOT NULL
)
GO

CREATE TABLE Category (
ID bigint IDENTITY(0,1) NOT NULL PRIMARY KEY,
PrjID bigint NOT NULL,
Name nvarchar(256) NOT NULL
)
GO

-- Read with "select uc.*": the user id must be the first column and the category id the second.
CREATE TABLE userCategory (
UserID bigint NOT NULL,
CatID bigint NOT NULL
)
GO

CREATE TABLE [Role] (
ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
Name nvarchar(256) NOT NULL
)
GO

-- One row per role, added by spInsRole.
CREATE TABLE [right] (
Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
RoleId bigint NOT NULL,
bugAdd bit NOT NULL DEFAULT 0,
bugDelete bit NOT NULL DEFAULT 0,
bugEditAttachment bit NOT NULL DEFAULT 0,
bugRead bit NOT NULL DEFAULT 0,
featureAdd bit NOT NULL DEFAULT 0,
featureDelete bit NOT NULL DEFAULT 0,
featureEditAttachment bit NOT NULL DEFAULT 0,
featureRead bit NOT NULL DEFAULT 0,
taskAdd bit NOT NULL DEFAULT 0,
taskDelete bit NOT NULL DEFAULT 0,
taskEditAttachment bit NOT NULL DEFAULT 0,
taskRead bit NOT NULL DEFAULT 0,
editCategory bit NOT NULL DEFAULT 0
)
GO

CREATE TABLE MetaDataRight (
MetaDataId bigint NOT NULL,
enable bit NOT NULL,
rightId bigint NOT NULL
)
GO

-- With rights switched off the site stores every row as user 0 with role 0.
CREATE TABLE UserRoleProject (
UserID bigint NOT NULL,
RoleID bigint NOT NULL,
PrjID bigint NOT NULL
)
GO

CREATE TABLE MetaDataGroup (
id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
name nvarchar(256) NOT NULL,
listtype int NOT NULL,
displayOrder int NOT NULL
)
GO

-- ListType is taken from the group the field is inserted into.
CREATE TABLE MetaData (
ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
FieldName nvarchar(64) NOT NULL,
DisplayName nvarchar(64) NOT NULL,
DataType int NOT NULL,
ListType int NOT NULL,
Customizable bit NOT NULL,
GroupId int NOT NULL,
DisplayOrder int NOT NULL,
Width int NOT NULL,
Height int NOT NULL
)
GO

-- Values of the customizable pick lists; DisplayOrder runs across all fields.
CREATE TABLE ListValues (
id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
MetaDataId bigint NOT NULL,
ListValue nvarchar(256) NOT NULL,
IsDefault bit NOT NULL,
DisplayOrder int NOT NULL
)
GO

-- Grid columns shown to a user who has not chosen his own; ID gives their order.
CREATE TABLE DefaultVisibleField (
ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
MetaDataID bigint NOT NULL,
ListType smallint NOT NULL,
Wrap bit NOT NULL,
Width int NOT NULL,
Align smallint NOT NULL
)
GO

CREATE TABLE UserVisibleField (
UserID bigint NOT NULL,
MetaDataID bigint NOT NULL,
DisplayOrder int NOT NULL,
Wrap bit NOT NULL,
Width int NOT NULL,
Align smallint NOT NULL
)
GO

-- The row of user 0 (Unknown) holds the default for users without their own row.
CREATE TABLE UserOption (
UserID bigint NOT NULL PRIMARY KEY,
RecNumPerPage int NOT NULL
)
GO

CREATE TABLE SysFilter (
ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
Name nvarchar(64) NOT NULL,
Description nvarchar(512) NOT NULL,
ListType smallint NOT NULL,
IsPublic bit NOT NULL,
CreatedByUserID bigint NOT NULL,
IsDefault bit NOT NULL DEFAULT 0
)
GO

CREATE TABLE SysFilterCondition (
ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
InFilterID bigint NOT NULL,
MetaDataID bigint NOT NULL,
[Operator] smallint NOT NULL,
[Value] nvarchar(256) NOT NULL,
LogicAndOr tinyint NOT NULL,
[Sequence] smallint NOT NULL
)
GO

-- The record tables hold one column per field of their metadata (FieldName, by DataType: Int int;
-- BigInt, Duration and PickList bigint; String nvarchar; BigString ntext; Bool bit; Date
-- and DateTime datetime). The generated INSERT writes null for every value it lacks. Fields added
-- later in the Admin tool are added by SqlDataAccess with ALTER TABLE.
CREATE TABLE Bug (
ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
Name nvarchar(256) NULL,
StatusID bigint NULL,
SeverityID bigint NULL,
PriorityID bigint NULL,
ReproducedID bigint NULL,
CategoryID bigint NULL,
ReportedInPrjId bigint NULL,
ReportedInVerId bigint NULL,
ReportedDate datetime NULL,
ReportedById bigint NULL,
DueDate datetime NULL,
EstTime bigint NULL,
ActualTime bigint NULL,
ResolvedInVerID bigint NULL,
ResolvedDate datetime NULL,
ResolvedById bigint NULL,
VerifiedDate datetime NULL,
VerifiedById bigint NULL,
Description ntext NULL,
Workaround ntext NULL,
RecreateStep ntext NULL,
Resolution ntext NULL,
ModByUserId bigint NULL,
ModDate datetime NULL
)
GO

CREATE TABLE Feature (
ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
Name nvarchar(256) NULL,
StatusID bigint NULL,
PriorityID bigint NULL,
CategoryID bigint NULL,
RequestedInPrjId bigint NULL,
RequestedInVerId bigint NULL,
RequestedDate datetime NULL,
RequestedById bigint NULL,
DueDate datetime NULL,
StartDate datetime NULL,
EstimateTime bigint NULL,
ActualTime bigint NULL,
PlanInVerId bigint NULL,
FinishedInVerId bigint NULL,
FinishedDate datetime NULL,
FinishedById bigint NULL,
Description ntext NULL,
Workaround ntext NULL,
ModByUserId bigint NULL,
ModDate datetime NULL
)
GO

CREATE TABLE Task (
ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
Name nvarchar(256) NULL,
StatusID bigint NULL,
PriorityID bigint NULL,
CategoryID bigint NULL,
ForPrjId bigint NULL,
ForVerId bigint NULL,
AssignedById bigint NULL,
StartDate datetime NULL,
DueDate datetime NULL,
ActualStartDate datetime NULL,
Complete int NULL,
CompleteDate datetime NULL,
CompletedById bigint NULL,
Description ntext NULL,
ModByUserId bigint NULL,
ModDate datetime NULL
)
GO

CREATE TABLE BugAssignedTo (
BugId bigint NOT NULL,
UserId bigint NOT NULL
)
GO

CREATE TABLE FeatureAssignedTo (
FeatureId bigint NOT NULL,
UserId bigint NOT NULL
)
GO

CREATE TABLE TaskAssignedTo (
TaskId bigint NOT NULL,
UserId bigint NOT NULL
)
GO

-- Attachments of all three lists share one id range (spGetAttachmentData reads by id alone);
-- ListType 1, 2, 3 tells whether RecordID is a bug, a feature or a task.
CREATE TABLE Attachment (
ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
ListType smallint NOT NULL,
RecordID bigint NOT NULL,
FileName nvarchar(512) NOT NULL,
Description nvarchar(512) NOT NULL,
Data image NOT NULL,
Size int NOT NULL
)
GO

-- OutterExceptionID is 0 for an outer exception, else the id of the exception it was inside.
CREATE TABLE ExceptionLog (
ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
Source nvarchar(512) NOT NULL,
TargetSite nvarchar(512) NOT NULL,
CreatedDateTime datetime NOT NULL,
Message ntext NOT NULL,
StackTrace ntext NOT NULL,
ExceptionType nvarchar(512) NOT NULL,
OutterExceptionID bigint NOT NULL
)
GO

-- Written with "insert into WebUserRegCode values (...)", so RegCode is its only column.
CREATE TABLE WebUserRegCode (
RegCode nvarchar(25) NOT NULL
)
GO

CREATE TABLE [system] (
RightEnabled bit NOT NULL
)
GO

INSERT INTO [system] (RightEnabled) VALUES (0)
GO
