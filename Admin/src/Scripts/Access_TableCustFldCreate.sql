-- MS Access (Jet 4.0) database, custom field tables: the values of the customizable pick lists
-- (severity, priority, reproduced and the pick lists the Admin tool adds). DisplayOrder runs
-- over all values of all fields.
CREATE TABLE ListValues (
ID COUNTER CONSTRAINT PK_ListValues PRIMARY KEY,
MetaDataId LONG NOT NULL,
ListValue TEXT(255) NOT NULL,
IsDefault BIT,
DisplayOrder LONG,
CONSTRAINT FK_ListValues_MetaData FOREIGN KEY (MetaDataId) REFERENCES MetaData (ID) ON DELETE CASCADE)
go
