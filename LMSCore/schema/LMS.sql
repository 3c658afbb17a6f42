-- LMS database: the tables and columns that NordeNia's DBConfigHelper and LMSCore's LmsDB use.

CREATE TABLE SystemMetaInfo (
    ID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    MetaName nvarchar(255) NOT NULL,
    MetaContent nvarchar(max) NULL
)

CREATE TABLE VirtualPrivateDatabase (
    VPDID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    VPDname nvarchar(255) NOT NULL
)

CREATE TABLE CLITranslator (
    ID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    CLI nvarchar(50) NOT NULL,
    Origin int NOT NULL
)

CREATE TABLE SubscriberCore (
    ID uniqueidentifier NOT NULL,
    Change char(1) NOT NULL,
    VPDID uniqueidentifier NULL,
    Name nvarchar(100) NULL,
    FirstName nvarchar(100) NULL,
    Phone1 uniqueidentifier NULL,
    Phone2 uniqueidentifier NULL,
    Phone3 uniqueidentifier NULL,
    MobSecDeviceDriver nvarchar(100) NULL
)

CREATE TABLE SubscriberAdditionalData (
    ID uniqueidentifier NOT NULL,
    Change char(1) NOT NULL,
    Content nvarchar(max) NULL
)

CREATE TABLE MobSecLocationData (
    CLI nvarchar(50) NOT NULL,
    Latitude nvarchar(20) NULL,
    Longitude nvarchar(20) NULL,
    LastGPSFixTime datetime NULL,
    LastGPSReceivedTime datetime NOT NULL,
    Speed float NULL,
    BatteryLevel nvarchar(20) NULL,
    BeaconLocation nvarchar(255) NULL
)

CREATE TABLE HistoryEvents (
    ID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    DateTimeStamp datetime NOT NULL DEFAULT GETDATE(),
    RelatedSubscriber uniqueidentifier NULL,
    EventCode int NOT NULL
)

CREATE TABLE HistoryDetails (
    ID uniqueidentifier NOT NULL
)

CREATE TABLE HistoryDetailsCallPayload (
    HDCP_HD_ID uniqueidentifier NOT NULL
)

CREATE TABLE HistoryDetailsActions (
    HDA_HE_ID uniqueidentifier NOT NULL
)

CREATE TABLE HistoryDetailsReasons (
    HDR_HE_ID uniqueidentifier NOT NULL
)

CREATE TABLE CallForwarding (
    IsActive bit NOT NULL
)

CREATE TABLE SystemEventLabelsProperties (
    EventCode int NOT NULL PRIMARY KEY,
    Forward bit NOT NULL
)

CREATE TABLE SMSContent (
    EventID uniqueidentifier NOT NULL,
    SMS nvarchar(max) NULL
)

CREATE TABLE LocalDeviceCore (
    ID uniqueidentifier NOT NULL,
    Change char(1) NOT NULL,
    IDNumber nvarchar(50) NOT NULL
)

CREATE TABLE LocalDeviceToSubscriber (
    LocalDeviceId uniqueidentifier NOT NULL,
    SubscriberId uniqueidentifier NOT NULL,
    Slot int NOT NULL
)

-- The connection checks read this row's ID; each new database gets its own.
INSERT INTO SystemMetaInfo (ID, MetaName, MetaContent) VALUES (NEWID(), 'IsLMSBasic', 'False')
