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

-- 药品字典：drug_Dict 按药品代码（名称、类别、药理、毒麻、剂型），drug_Info 按医院、代码与规格
create table drug_Class (
    ClassCode varchar(20) not null,
    ClassName varchar(50)
);

create table drug_Pharmacology (
    HospitalID varchar(20) not null,
    ClassCode varchar(20) not null,
    ClassName varchar(50)
);

create table drug_Toxin (
    HospitalID varchar(20) not null,
    ToxinCode varchar(20) not null,
    ToxinName varchar(50)
);

create table drug_Form (
    HospitalID varchar(20) not null,
    FormCode varchar(20) not null,
    FormName varchar(50)
);

create table drug_Manufacturer (
    HospitalID varchar(20) not null,
    ManufacturerID varchar(20) not null,
    ManufacturerName varchar(100),
    PhoneticCode varchar(20),
    WangCode varchar(20)
);

create table drug_Dict (
    DrugCode varchar(20) not null,
    DrugName varchar(100),
    DrugFlag varchar(20),
    Pharmacology varchar(20),
    Toxin varchar(20),
    DrugForm varchar(20),
    PhoneticCode varchar(20),
    WangCode varchar(20)
);

create table drug_Info (
    HospitalID varchar(20) not null,
    DrugCode varchar(20) not null,
    DrugSpec varchar(50) not null,
    Unit varchar(10),
    ManufacturerID varchar(20),
    Essentialflag varchar(1),
    SkinTestFlag varchar(1),
    NewDrugFlag varchar(1),
    WholesalePrice decimal(18,4),
    RetailPrice decimal(18,4)
);

-- 药品库存：科室、库房、批次
create table drug_Stock (
    HospitalID varchar(20) not null,
    StockDept varchar(20) not null,
    StoreHouse varchar(20),
    DrugCode varchar(20) not null,
    DrugSpec varchar(50) not null,
    BatchNo varchar(30),
    ValidDate datetime,
    Amount decimal(18,2),
    WholesalePrice decimal(18,4),
    RetailPrice decimal(18,4)
);

-- 收费：价表
create table price_list (
    class varchar(20) not null,
    code varchar(20) not null,
    Specification varchar(50),
    Unit varchar(10),
    Name varchar(100),
    Price decimal(18,4),
    StartDate datetime,
    StopDate datetime
);

-- 门诊收费
create table obill_master (
    hospitalID varchar(20) not null,
    oBillID varchar(20) not null,
    PatientID varchar(20),
    FeeType varchar(50),
    OperatorNo varchar(20),
    BillDate datetime,
    CheckoutDate datetime
);

create table obill_recipe_master (
    hospitalID varchar(20) not null,
    VisitNo varchar(20) not null,
    RecipeNo varchar(20) not null,
    oBillID varchar(20) not null,
    visitDate datetime,
    OrderDept varchar(20),
    OrderDoctor varchar(20),
    PerformDept varchar(20)
);

create table obill_recipe_detail (
    hospitalID varchar(20) not null,
    VisitNo varchar(20) not null,
    RecipeNo varchar(20) not null,
    oBillID varchar(20) not null,
    PriceClass varchar(20),
    PriceCode varchar(20),
    PriceSpec varchar(50),
    Unit varchar(10),
    Amount decimal(18,2),
    Cost decimal(18,2),
    Fee decimal(18,2)
);

create table obill_payment (
    hospitalID varchar(20) not null,
    oBillID varchar(20) not null,
    PaymentType varchar(50),
    Fee decimal(18,2)
);

create table obill_invoice (
    hospitalID varchar(20) not null,
    oBillID varchar(20) not null,
    InvoiceNo varchar(20),
    Fee decimal(18,2)
);

-- 门诊结账
create table obill_checkout_master (
    hospitalID varchar(20) not null,
    CheckoutID varchar(20) not null,
    OperatorNo varchar(20),
    CheckoutDate datetime,
    InvoiceNum int,
    RefundNum int,
    RefundFee decimal(18,2),
    NoInvoiceNum int,
    NoInvoiceCost decimal(18,2),
    NoInvoiceFee decimal(18,2),
    Cost decimal(18,2),
    Fee decimal(18,2),
    PrnInvoiceNum int,
    PrnInvoiceFee decimal(18,2)
);

create table obill_checkout_payment (
    hospitalID varchar(20) not null,
    CheckoutID varchar(20) not null,
    PaymentType varchar(50),
    Cost decimal(18,2),
    Fee decimal(18,2)
);

-- 病人与住院费用
create table Pat_Master_Info (
    hospitalID varchar(20) not null,
    PatientID varchar(20) not null,
    Name varchar(50),
    Sex varchar(10),
    BirthDate datetime,
    FeeType varchar(50),
    OuterCode1 varchar(50)
);

create table pat_cost_detail (
    hospitalID varchar(20) not null,
    PatientID varchar(20) not null,
    InvoiceNo varchar(20),
    PriceClass varchar(20),
    PriceCode varchar(20),
    Pricespec varchar(50),
    unit varchar(10),
    BillDate datetime,
    amount decimal(18,2),
    Cost decimal(18,2),
    Fee decimal(18,2),
    VisitID varchar(20),
    OrderDept varchar(20),
    OrderDoctor varchar(20),
    PerformDept varchar(20)
);

create table Pat_Cost_Settle_Master (
    hospitalID varchar(20) not null,
    InvoiceNo varchar(20) not null,
    PatientID varchar(20),
    CheckoutDate datetime
);

create table PatCost_Vs_SettleMaster (
    hospitalID varchar(20) not null,
    InvoiceNo varchar(20),
    PatientID varchar(20),
    PriceClass varchar(20),
    PriceCode varchar(20),
    amount decimal(18,2),
    Cost decimal(18,2),
    Fee decimal(18,2),
    CheckoutDate datetime
);

create table Pat_Cost_Settle_Payment (
    hospitalID varchar(20) not null,
    InvoiceNo varchar(20) not null,
    PaymentType varchar(50),
    Fee decimal(18,2)
);

create table Pat_Checkout_Payment (
    hospitalID varchar(20) not null,
    CheckoutID varchar(20) not null,
    PaymentType varchar(50),
    Cost decimal(18,2),
    Fee decimal(18,2)
);

-- 住院：入出院（病案首页，含归档），诊断、手术、输血、医嘱、院内会诊；VisitID 为医院内的住院流水号
create table Pat_Admission_Info (
    hospitalID varchar(20) not null,
    VisitID varchar(20) not null,
    PatientID varchar(20) not null,
    Age int,
    Marriage varchar(10),
    Occupation varchar(20),
    Nation varchar(20),
    Native varchar(50),
    BloodType varchar(10),
    FeeType varchar(50),
    VisitDoctor varchar(20),
    AdmissionDate datetime,
    AdmissionDept varchar(20),
    AdmissionWard varchar(20),
    AdmissionType varchar(20),
    ADMIllnessState varchar(20),
    AdmissionAim varchar(20),
    AttendDoctor varchar(20),
    OnDutyDoctor varchar(20),
    DischargeDate datetime,
    DischargeDept varchar(20),
    DischargeWard varchar(20),
    DischargeType varchar(20),
    InDays int,
    AutopsyFlag varchar(1),
    MRValue varchar(20),
    MRQuality varchar(20),
    PrepayFee decimal(18,2),
    Cataloger varchar(20),
    CatalogDate datetime
);

create table Pat_Diagnosis (
    hospitalID varchar(20) not null,
    VisitID varchar(20) not null,
    DiagnosisType varchar(20),
    DiagnosisNo int,
    DiagnosisCode varchar(20),
    DiagnosisName varchar(100)
);

create table Pat_Operation (
    hospitalID varchar(20) not null,
    VisitID varchar(20) not null,
    OperationNo int,
    OperationCode varchar(20),
    OperationName varchar(100),
    OperationDate datetime,
    Operator varchar(20),
    IncisionGrade varchar(20),
    HealingGrade varchar(20),
    AnaesthesiaMethod varchar(50)
);

create table Pat_Transfusion (
    hospitalID varchar(20) not null,
    VisitID varchar(20) not null,
    TransfusionDate datetime,
    TransfusionType varchar(20),
    Amount decimal(18,2)
);

create table Pat_Order (
    hospitalID varchar(20) not null,
    VisitID varchar(20) not null,
    OrderNo int,
    RepeatFlag varchar(10),
    OrderClass varchar(20),
    OrderCode varchar(20),
    OrderText varchar(100),
    Administration varchar(50),
    OrderStatus varchar(10),
    OrderDoctor varchar(20),
    OrderDept varchar(20),
    OrderDate datetime,
    StartDate datetime,
    StopDate datetime,
    Nurse varchar(20),
    NurseDate datetime
);

create table iDoct_Consultation (
    hospitalID varchar(20) not null,
    VisitID varchar(20) not null,
    ApplyDate datetime,
    ApplyDept varchar(20),
    ApplyDoctor varchar(20),
    ConsultationDate datetime,
    ConsultationDept varchar(20),
    ConsultationDoctor varchar(20),
    FeeDate datetime,
    Fee decimal(18,2)
);

-- 住院字典
create table G_S_AdmissionType (
    AdmissionType varchar(20) not null
);

create table G_S_ADMIllnessState (
    IllnessStateName varchar(20) not null
);

create table G_S_AdmissionAim (
    AdmissionAimName varchar(20) not null
);

create table G_S_DischargeType (
    DischargeTypeName varchar(20) not null
);

create table G_S_Occupation (
    OccupationCode varchar(20) not null,
    OccupationName varchar(50),
    PhoneticCode varchar(20)
);

create table G_S_MRValue (
    MRValueName varchar(20) not null
);

create table G_S_MRQuality (
    MRQualityName varchar(20) not null
);

create table G_S_TransfusionType (
    BloodType varchar(20) not null
);

create table G_S_IncisionGrade (
    IncisionGrade varchar(20) not null
);

create table G_S_HealingGrade (
    HealingGrade varchar(20) not null
);

create table G_S_AnaesthesiaMethod (
    AnaesthesiaMethod varchar(50) not null
);

create table G_S_Administration (
    Administration varchar(50) not null
);

create table G_B_OrderClass (
    HospitalID varchar(20) not null,
    ClassCode varchar(20) not null,
    ClassName varchar(50)
);
