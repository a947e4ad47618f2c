-- MS Access (Jet 4.0) database, meta data tables: the field groups and fields of bugs, features
-- and tasks, the default grid columns and the grid columns each user chose.
-- ListType is 1 for bugs, 2 for features, 3 for tasks; a field takes the list type of its group.
CREATE TABLE MetaDataGroup (
ID COUNTER CONSTRAINT PK_MetaDataGroup PRIMARY KEY,
[Name] TEXT(255) NOT NULL,
ListType LONG NOT NULL,
DisplayOrder LONG)
go
-- DataType is EnumDataType; FieldName is the column of the record table, stored in lower case.
CREATE TABLE MetaData (
ID COUNTER CONSTRAINT PK_MetaData PRIMARY KEY,
FieldName TEXT(64) NOT NULL,
DisplayName TEXT(64) NOT NULL,
DataType LONG NOT NULL,
ListType LONG NOT NULL,
Customizable BIT,
GroupId LONG,
DisplayOrder LONG,
Width LONG,
Height LONG)
go
-- The grid columns of a user who has chosen none, in the order of ID.
CREATE TABLE DefaultVisibleField (
ID COUNTER CONSTRAINT PK_DefaultVisibleField PRIMARY KEY,
MetaDataID LONG NOT NULL,
Width LONG,
Wrap BIT,
Align SHORT,
CONSTRAINT FK_DefaultVisibleField_MetaData FOREIGN KEY (MetaDataID) REFERENCES MetaData (ID) ON DELETE CASCADE)
go
CREATE TABLE UserVisibleField (
UserID LONG NOT NULL,
MetaDataID LONG NOT NULL,
DisplayOrder LONG,
Wrap BIT,
Width LONG,
Align SHORT,
CONSTRAINT FK_UserVisibleField_User FOREIGN KEY (UserID) REFERENCES [User] (ID) ON DELETE CASCADE,
CONSTRAINT FK_UserVisibleField_MetaData FOREIGN KEY (MetaDataID) REFERENCES MetaData (ID) ON DELETE CASCADE)
go
