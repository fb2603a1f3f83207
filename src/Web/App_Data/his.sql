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
    StopDate datetime,
    InvoiceClass varchar(20),
    ReckonClass varchar(50),
    MRFeeClass varchar(50),
    AccountantClass varchar(50)
);

-- 门诊收费
create table obill_master (
    hospitalID varchar(20) not null,
    oBillID varchar(20) not null,
    PatientID varchar(20),
    FeeType varchar(50),
    OperatorNo varchar(20),
    BillDate datetime,
    CheckoutDate datetime,
    BillType int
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
    PrnInvoiceFee decimal(18,2),
    CheckoutType int,
    TallyOperator varchar(20),
    TallyDate datetime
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
    OrderDept varchar(20),
    OrderDoctor varchar(20),
    PerformDept varchar(20),
    OperatorNo varchar(20),
    Ward varchar(20)
);

create table Pat_Cost_Settle_Master (
    hospitalID varchar(20) not null,
    InvoiceNo varchar(20) not null,
    PatientID varchar(20),
    CheckoutDate datetime,
    SettleDate datetime,
    OperatorNo varchar(20)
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
    CheckoutDate datetime,
    Pricespec varchar(50),
    unit varchar(10),
    OrderDept varchar(20),
    OrderDoctor varchar(20),
    PerformDept varchar(20),
    Ward varchar(20)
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

-- 收费统计：收费类别、门诊发票项目（price_list.class、price_list.InvoiceClass 的名称）
create table G_B_Price_Class (
    HospitalID varchar(20) not null,
    classCode varchar(20) not null,
    className varchar(50),
    wangCode varchar(20),
    phoneticCode varchar(20)
);

create table G_B_obill_invoice_class (
    HospitalID varchar(20) not null,
    classCode varchar(20) not null,
    classname varchar(50),
    wangCode varchar(20),
    phoneticCode varchar(20)
);

-- 住院收费结账：结账单（其结算方式在 Pat_Checkout_Payment）
create table Pat_Checkout_Master (
    hospitalID varchar(20) not null,
    CheckoutID varchar(20) not null,
    OperatorNo varchar(20),
    CheckoutDate datetime,
    TallyOperator varchar(20),
    TallyDate datetime,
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

-- 预交金：住院病人交款、退款（退款的 Fee 为负），及门诊费用从预交金中扣款
create table Pat_Prepayment (
    hospitalID varchar(20) not null,
    PrepayID varchar(20) not null,
    PatientID varchar(20),
    HandleType varchar(20),
    PaymentType varchar(50),
    Bank varchar(100),
    Fee decimal(18,2),
    OperatorNo varchar(20),
    FeeDate datetime,
    CheckoutDate datetime
);

create table Pat_OPrepayment (
    hospitalID varchar(20) not null,
    OPrepayID varchar(20) not null,
    PatientID varchar(20),
    oBillID varchar(20),
    Fee decimal(18,2),
    OperatorNo varchar(20),
    FeeDate datetime,
    CheckoutDate datetime
);
