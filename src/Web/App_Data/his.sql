-- 医院数据库结构（统计所读的表与列）。SQL Server 与 SQLite 均可执行；日期以 'yyyy-MM-dd HH:mm:ss' 存放。

-- 保存的统计
create table G_S_Stat_User (
    subSysId varchar(20) not null,
    sStatID varchar(50) not null,
    sItemID varchar(100) not null,
    sTitle varchar(200),
    sSelect varchar(4000),
    sFrom varchar(200),
    sLink varchar(4000),
    sWhere varchar(4000),
    sGroup varchar(100),
    SOrder varchar(100),
    hospitalID varchar(20) not null,
    primary key (subSysId, sStatID, sItemID, hospitalID)
);

-- 公用字典
create table G_B_Dept (
    HospitalID varchar(20) not null,
    DeptID varchar(20) not null,
    DeptName varchar(50),
    PhoneticCode varchar(20),
    WangCode varchar(20),
    ClinicFlag varchar(2)
);

create table G_B_Dept_VS_Ward (
    HospitalID varchar(20) not null,
    DeptCode varchar(20),
    WardCode varchar(20)
);

create table G_B_Worker (
    HospitalID varchar(20) not null,
    WorkerID varchar(20) not null,
    Name varchar(50),
    DeptIDBelongTo varchar(20),
    DeptIDServe varchar(20),
    job varchar(10),
    OperatorType varchar(10),
    TitleCode varchar(20),
    PhoneticCode varchar(20),
    WangCode varchar(20)
);

create table G_B_Fee_Type (
    HospitalID varchar(20) not null,
    FeeType varchar(50) not null
);

create table G_S_FeeType (
    FeeType varchar(50) not null
);

create table G_S_Title (
    TitleCode varchar(20) not null,
    TitleName varchar(50)
);

create table G_S_DiagnosisType (
    DiagTypeCode varchar(20) not null,
    DiagTypeName varchar(50)
);

create table G_B_payment_type (
    HospitalID varchar(20) not null,
    PaymentType varchar(50) not null,
    UseFlag int
);

create table G_B_UserPower (
    HospitalID varchar(20) not null,
    AccountID varchar(20) not null,
    SubSysID varchar(20),
    ActionName varchar(50) not null
);

create table G_B_OuterCode (
    HospitalID varchar(20) not null,
    TableName varchar(50) not null,
    FieldName varchar(50) not null,
    OcFieldDisplay varchar(50),
    OcFieldValue varchar(50)
);

create table G_B_Print_Model (
    HospitalID varchar(20) not null,
    ReportPath varchar(200)
);
