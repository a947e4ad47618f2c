-- MS Access (Jet 4.0) database, filter tables: saved filters and their conditions. IsDefault
-- marks the default filter of its creator for its list type.
CREATE TABLE SysFilter (
ID COUNTER CONSTRAINT PK_SysFilter PRIMARY KEY,
[Name] TEXT(64) NOT NULL,
Description MEMO,
ListType SHORT NOT NULL,
IsPublic BIT,
CreatedByUserID LONG NOT NULL,
IsDefault BIT,
CONSTRAINT FK_SysFilter_User FOREIGN KEY (CreatedByUserID) REFERENCES [User] (ID) ON DELETE CASCADE)
go
-- Value is the condition's stored value; Operator is EnumOperator, LogicAndOr EnumLogicAndOr.
CREATE TABLE SysFilterCondition (
ID COUNTER CONSTRAINT PK_SysFilterCondition PRIMARY KEY,
InFilterID LONG NOT NULL,
MetaDataID LONG NOT NULL,
Operator SHORT,
[Value] TEXT(255),
LogicAndOr BYTE,
Sequence SHORT,
CONSTRAINT FK_SysFilterCondition_SysFilter FOREIGN KEY (InFilterID) REFERENCES SysFilter (ID) ON DELETE CASCADE,
CONSTRAINT FK_SysFilterCondition_MetaData FOREIGN KEY (MetaDataID) REFERENCES MetaData (ID) ON DELETE CASCADE)
go
