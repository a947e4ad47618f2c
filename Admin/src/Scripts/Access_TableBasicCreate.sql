-- MS Access (Jet 4.0) database, basic tables: statuses, users, projects, versions, categories,
-- the bug, feature and task records with their assignees, attachments and workflows, the
-- exception log, the system settings row and the registration code.
-- Ids are Jet Longs (COUNTER keys), so the reserved rows inserted first (the Unknown status,
-- the Unknown user, the All project and version, the Unknown category) get id 1.
-- Every statement is its own batch: Jet runs one statement per command.
CREATE TABLE BugStatus (
ID COUNTER CONSTRAINT PK_BugStatus PRIMARY KEY,
[Name] TEXT(128) NOT NULL)
go
CREATE TABLE FeatureStatus (
ID COUNTER CONSTRAINT PK_FeatureStatus PRIMARY KEY,
[Name] TEXT(128) NOT NULL)
go
CREATE TABLE TaskStatus (
ID COUNTER CONSTRAINT PK_TaskStatus PRIMARY KEY,
[Name] TEXT(128) NOT NULL)
go
-- RecNumPerPage is the user's option (records per page); a user without one gets the Unknown user's.
CREATE TABLE [User] (
ID COUNTER CONSTRAINT PK_User PRIMARY KEY,
LoginName TEXT(255) NOT NULL,
UserName TEXT(255) NOT NULL,
Description TEXT(255),
Email TEXT(255),
Telephone TEXT(255),
[Password] LONGBINARY,
IsActive BIT,
RecNumPerPage LONG)
go
CREATE UNIQUE INDEX IX_User_LoginName ON [User] (LoginName)
go
CREATE TABLE Project (
ID COUNTER CONSTRAINT PK_Project PRIMARY KEY,
[Name] TEXT(255) NOT NULL,
Description MEMO)
go
CREATE TABLE [Version] (
ID COUNTER CONSTRAINT PK_Version PRIMARY KEY,
PrjID LONG NOT NULL,
[Name] TEXT(255) NOT NULL,
Description MEMO,
CONSTRAINT FK_Version_Project FOREIGN KEY (PrjID) REFERENCES Project (ID) ON DELETE CASCADE)
go
CREATE TABLE Category (
ID COUNTER CONSTRAINT PK_Category PRIMARY KEY,
PrjID LONG NOT NULL,
[Name] TEXT(255) NOT NULL,
CONSTRAINT FK_Category_Project FOREIGN KEY (PrjID) REFERENCES Project (ID) ON DELETE CASCADE)
go
-- The record tables hold the system fields; the Admin tool adds custom fields as columns.
CREATE TABLE Bug (
ID COUNTER CONSTRAINT PK_Bug PRIMARY KEY,
[Name] TEXT(255),
StatusID LONG,
SeverityID LONG,
PriorityID LONG,
ReproducedID LONG,
CategoryID LONG,
ReportedInPrjId LONG,
ReportedInVerId LONG,
ReportedDate DATETIME,
ReportedById LONG,
DueDate DATETIME,
EstTime LONG,
ActualTime LONG,
ResolvedInVerID LONG,
ResolvedDate DATETIME,
ResolvedById LONG,
VerifiedDate DATETIME,
VerifiedById LONG,
Description MEMO,
Workaround MEMO,
RecreateStep MEMO,
Resolution MEMO,
ModByUserId LONG,
ModDate DATETIME)
go
CREATE TABLE Feature (
ID COUNTER CONSTRAINT PK_Feature PRIMARY KEY,
[Name] TEXT(255),
StatusID LONG,
PriorityID LONG,
CategoryID LONG,
RequestedInPrjId LONG,
RequestedInVerId LONG,
RequestedDate DATETIME,
RequestedById LONG,
DueDate DATETIME,
StartDate DATETIME,
EstimateTime LONG,
ActualTime LONG,
PlanInVerId LONG,
FinishedInVerId LONG,
FinishedDate DATETIME,
FinishedById LONG,
Description MEMO,
Workaround MEMO,
ModByUserId LONG,
ModDate DATETIME)
go
CREATE TABLE Task (
ID COUNTER CONSTRAINT PK_Task PRIMARY KEY,
[Name] TEXT(255),
StatusID LONG,
PriorityID LONG,
CategoryID LONG,
ForPrjId LONG,
ForVerId LONG,
AssignedById LONG,
StartDate DATETIME,
DueDate DATETIME,
ActualStartDate DATETIME,
Complete LONG,
CompleteDate DATETIME,
CompletedById LONG,
Description MEMO,
ModByUserId LONG,
ModDate DATETIME)
go
CREATE TABLE BugAssignedTo (
BugId LONG NOT NULL,
UserId LONG NOT NULL,
CONSTRAINT FK_BugAssignedTo_Bug FOREIGN KEY (BugId) REFERENCES Bug (ID) ON DELETE CASCADE,
CONSTRAINT FK_BugAssignedTo_User FOREIGN KEY (UserId) REFERENCES [User] (ID) ON DELETE CASCADE)
go
CREATE TABLE FeatureAssignedTo (
FeatureId LONG NOT NULL,
UserId LONG NOT NULL,
CONSTRAINT FK_FeatureAssignedTo_Feature FOREIGN KEY (FeatureId) REFERENCES Feature (ID) ON DELETE CASCADE,
CONSTRAINT FK_FeatureAssignedTo_User FOREIGN KEY (UserId) REFERENCES [User] (ID) ON DELETE CASCADE)
go
CREATE TABLE TaskAssignedTo (
TaskId LONG NOT NULL,
UserId LONG NOT NULL,
CONSTRAINT FK_TaskAssignedTo_Task FOREIGN KEY (TaskId) REFERENCES Task (ID) ON DELETE CASCADE,
CONSTRAINT FK_TaskAssignedTo_User FOREIGN KEY (UserId) REFERENCES [User] (ID) ON DELETE CASCADE)
go
-- One attachment table for bugs, features and tasks, so one id reads any attachment's data.
-- Data is the zipped file, Size its original length.
CREATE TABLE Attachment (
ID COUNTER CONSTRAINT PK_Attachment PRIMARY KEY,
FileName TEXT(255) NOT NULL,
Description MEMO,
Data LONGBINARY,
[Size] LONG,
BugID LONG,
FeatureID LONG,
TaskID LONG,
CONSTRAINT FK_Attachment_Bug FOREIGN KEY (BugID) REFERENCES Bug (ID) ON DELETE CASCADE,
CONSTRAINT FK_Attachment_Feature FOREIGN KEY (FeatureID) REFERENCES Feature (ID) ON DELETE CASCADE,
CONSTRAINT FK_Attachment_Task FOREIGN KEY (TaskID) REFERENCES Task (ID) ON DELETE CASCADE)
go
-- Workflow transitions; FromStatusID 0 marks the initial status of new records.
CREATE TABLE BugWorkflow (
FromStatusID LONG NOT NULL,
ToStatusID LONG NOT NULL)
go
CREATE TABLE FeatureWorkflow (
FromStatusID LONG NOT NULL,
ToStatusID LONG NOT NULL)
go
CREATE TABLE TaskWorkflow (
FromStatusID LONG NOT NULL,
ToStatusID LONG NOT NULL)
go
-- OutterExceptionID is the id of the exception this one was the inner exception of, 0 for none.
CREATE TABLE ExceptionLog (
ID COUNTER CONSTRAINT PK_ExceptionLog PRIMARY KEY,
Source TEXT(255),
TargetSite MEMO,
CreatedDateTime DATETIME,
Message MEMO,
StackTrace MEMO,
ExceptionType TEXT(255),
OutterExceptionID LONG)
go
-- One row: whether roles, rights and project assignments are enforced (off in a new database).
CREATE TABLE [system] (
RightEnabled BIT)
go
INSERT INTO [system] (RightEnabled) VALUES (0)
go
CREATE TABLE WebUserRegCode (
RegCode TEXT(25))
go
