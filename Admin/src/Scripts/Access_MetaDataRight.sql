-- MS Access (Jet 4.0) database, meta data rights: whether a role may see each field.
CREATE TABLE MetaDataRight (
MetaDataId LONG NOT NULL,
Enable BIT,
rightId LONG NOT NULL,
CONSTRAINT FK_MetaDataRight_MetaData FOREIGN KEY (MetaDataId) REFERENCES MetaData (ID) ON DELETE CASCADE,
CONSTRAINT FK_MetaDataRight_right FOREIGN KEY (rightId) REFERENCES [right] (Id) ON DELETE CASCADE)
go
