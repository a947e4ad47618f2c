-- MS Access (Jet 4.0) database, role tables: roles, the global rights of each role, the role a
-- user has in a project and the categories a user is assigned to.
CREATE TABLE Role (
ID COUNTER CONSTRAINT PK_Role PRIMARY KEY,
[Name] TEXT(255) NOT NULL)
go
CREATE UNIQUE INDEX IX_Role_Name ON Role ([Name])
go
-- One row per role, added with the role.
CREATE TABLE [right] (
Id COUNTER CONSTRAINT PK_right PRIMARY KEY,
RoleID LONG NOT NULL,
bugAdd BIT,
bugDelete BIT,
bugEditAttachment BIT,
bugRead BIT,
featureAdd BIT,
featureDelete BIT,
featureEditAttachment BIT,
FeatureRead BIT,
taskAdd BIT,
taskDelete BIT,
taskEditAttachment BIT,
TaskRead BIT,
EditCategory BIT,
CONSTRAINT FK_right_Role FOREIGN KEY (RoleID) REFERENCES Role (ID) ON DELETE CASCADE)
go
-- With rights off the project members are stored as the Unknown user with role 0.
CREATE TABLE UserRoleProject (
UserID LONG NOT NULL,
RoleID LONG NOT NULL,
PrjID LONG NOT NULL,
CONSTRAINT FK_UserRoleProject_User FOREIGN KEY (UserID) REFERENCES [User] (ID) ON DELETE CASCADE,
CONSTRAINT FK_UserRoleProject_Project FOREIGN KEY (PrjID) REFERENCES Project (ID) ON DELETE CASCADE)
go
-- The column order (UserID, CatID) is read by position.
CREATE TABLE userCategory (
UserID LONG NOT NULL,
CatID LONG NOT NULL,
CONSTRAINT FK_userCategory_User FOREIGN KEY (UserID) REFERENCES [User] (ID) ON DELETE CASCADE,
CONSTRAINT FK_userCategory_Category FOREIGN KEY (CatID) REFERENCES Category (ID) ON DELETE CASCADE)
go
