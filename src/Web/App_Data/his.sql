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
    OuterCode1 varchar(50),
    CountryCode varchar(10),
    Nation varchar(20),
    NativePlace varchar(50),
    Marriage varchar(10)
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

-- 门诊挂号：时段、出诊类别、挂号（费用单据 oBillID 见 obill_*）、预约；门诊会诊
create table Regist_TimeSlice (
    HospitalID varchar(20) not null,
    TimeName varchar(20) not null,
    StartTime varchar(8),
    StopTime varchar(8)
);

create table Regist_Type (
    HospitalID varchar(20) not null,
    RegistType varchar(50) not null
);

create table Regist_Master (
    HospitalID varchar(20) not null,
    RegistNo varchar(20) not null,
    VisitNo varchar(20),
    PatientID varchar(20),
    Name varchar(50),
    Sex varchar(10),
    Age int,
    FeeType varchar(50),
    RegistID varchar(50),
    RegistType varchar(50),
    TimeSlice varchar(20),
    DeptID varchar(20),
    DoctorID varchar(20),
    RegistOperator varchar(20),
    RegistDate datetime,
    VisitDate datetime,
    RegistFee decimal(18,2),
    ClinicFee decimal(18,2),
    ExtensionFee decimal(18,2),
    oBillID varchar(20)
);

create table Regist_Appoint (
    HospitalID varchar(20) not null,
    AppointNo varchar(20) not null,
    PatientID varchar(20),
    Name varchar(50),
    Sex varchar(10),
    Age int,
    FeeType varchar(50),
    RegistID varchar(50),
    TimeSlice varchar(20),
    DeptID varchar(20),
    DoctorID varchar(20),
    AppointRegistPerson varchar(20),
    AppointDate datetime,
    VisitDate datetime,
    RegistFlag varchar(1)
);

create table oDoct_Consultation (
    HospitalID varchar(20) not null,
    ConsultationNo varchar(20) not null,
    VisitNo varchar(20),
    PatientID varchar(20),
    Name varchar(50),
    Sex varchar(10),
    Age int,
    FeeType varchar(50),
    ApplyDept varchar(20),
    ApplyDoctor varchar(20),
    ConsultationDept varchar(20),
    ConsultationDoctor varchar(20),
    VisitDate datetime,
    C_FeeDate datetime,
    Fee decimal(18,2)
);

-- 物资：类别、厂家（生产厂家与供货单位）、物资字典；库存、入库（含科室返库）、出库（含库房返厂）、月结（结转）
create table materl_Class (
    ClassCode varchar(20) not null,
    ClassName varchar(50)
);

create table materl_Manufacturer (
    HospitalID varchar(20) not null,
    ManufacturerID varchar(20) not null,
    ManufacturerName varchar(100),
    PhoneticCode varchar(20)
);

create table materl_Dict (
    MaterlCode varchar(20) not null,
    MaterlName varchar(100),
    MaterlSpec varchar(50),
    Unit varchar(10),
    MaterlClass varchar(20),
    ManufacturerID varchar(20),
    PhoneticCode varchar(20)
);

create table materl_Stock (
    HospitalID varchar(20) not null,
    StockDept varchar(20) not null,
    StoreHouse varchar(20),
    MaterlCode varchar(20) not null,
    BatchNo varchar(30),
    ValidDate datetime,
    Amount decimal(18,2),
    Price decimal(18,4)
);

create table materl_Import (
    HospitalID varchar(20) not null,
    ImportNo varchar(20) not null,
    ImportClass varchar(20),
    StockDept varchar(20),
    StoreHouse varchar(20),
    SupplyID varchar(20),
    SupplyStaff varchar(20),
    ApplyOper varchar(20),
    CheckOper varchar(20),
    ImportOper varchar(20),
    Purchaser varchar(20),
    PurchaseDate datetime,
    ApplyDate datetime,
    CheckDate datetime,
    ImportDate datetime,
    CancelDate datetime,
    ConfirmationFlag varchar(1),
    MaterlCode varchar(20) not null,
    ImportAmount decimal(18,2),
    Price decimal(18,4)
);

create table materl_Export (
    HospitalID varchar(20) not null,
    ExportNo varchar(20) not null,
    ExportClass varchar(20),
    StockDept varchar(20),
    StoreHouse varchar(20),
    ReceiverDept varchar(20),
    ReceiverStaff varchar(20),
    ApplyOper varchar(20),
    CheckOper varchar(20),
    ExportOper varchar(20),
    Purchaser varchar(20),
    ApplyDate datetime,
    CheckDate datetime,
    ExportDate datetime,
    CancelDate datetime,
    ConfirmationFlag varchar(1),
    MaterlCode varchar(20) not null,
    ExportAmount decimal(18,2),
    Price decimal(18,4)
);

create table materl_Balance (
    HospitalID varchar(20) not null,
    BalanceDate datetime not null,
    StockDept varchar(20) not null,
    MaterlCode varchar(20) not null,
    InitAmount decimal(18,2),
    InitMoney decimal(18,2),
    ImportAmount decimal(18,2),
    ImportMoney decimal(18,2),
    ExportAmount decimal(18,2),
    ExportMoney decimal(18,2),
    EndAmount decimal(18,2),
    EndMoney decimal(18,2)
);

-- 设备：类别、厂家（ManufacturerType 1 生产厂家、2 供应商、3 维修商）、设备字典；库存、入库、出库、结转；
-- 设备档案（ArchivesFlag 1 设备、2 附件）与其折旧、维修、停用记录
create table instrm_Class (
    ClassCode varchar(20) not null,
    ClassName varchar(50)
);

create table instrm_Manufacturer (
    HospitalID varchar(20) not null,
    ManufacturerID varchar(20) not null,
    ManufacturerName varchar(100),
    ManufacturerType varchar(1),
    PhoneticCode varchar(20)
);

create table instrm_Dict (
    InstrmCode varchar(20) not null,
    InstrmName varchar(100),
    InstrmSpec varchar(50),
    Unit varchar(10),
    InstrmClass varchar(20),
    StatClass varchar(50),
    ManufacturerID varchar(20),
    PhoneticCode varchar(20)
);

create table instrm_Stock (
    HospitalID varchar(20) not null,
    StockDept varchar(20) not null,
    StoreHouse varchar(20),
    InstrmCode varchar(20) not null,
    ValidDate datetime,
    Amount decimal(18,2),
    Price decimal(18,4)
);

create table instrm_Import (
    HospitalID varchar(20) not null,
    ImportNo varchar(20) not null,
    ImportClass varchar(20),
    StockDept varchar(20),
    StoreHouse varchar(20),
    SupplyID varchar(20),
    SupplyStaff varchar(20),
    ApplyOper varchar(20),
    CheckOper varchar(20),
    ImportOper varchar(20),
    Purchaser varchar(20),
    PurchaseDate datetime,
    ApplyDate datetime,
    CheckDate datetime,
    ImportDate datetime,
    CancelDate datetime,
    ConfirmationFlag varchar(1),
    InstrmCode varchar(20) not null,
    ImportAmount decimal(18,2),
    Price decimal(18,4)
);

create table instrm_Export (
    HospitalID varchar(20) not null,
    ExportNo varchar(20) not null,
    ExportClass varchar(20),
    StockDept varchar(20),
    StoreHouse varchar(20),
    ReceiverDept varchar(20),
    ReceiverStaff varchar(20),
    ApplyOper varchar(20),
    CheckOper varchar(20),
    ExportOper varchar(20),
    Purchaser varchar(20),
    ApplyDate datetime,
    CheckDate datetime,
    ExportDate datetime,
    CancelDate datetime,
    ConfirmationFlag varchar(1),
    InstrmCode varchar(20) not null,
    ExportAmount decimal(18,2),
    Price decimal(18,4)
);

create table instrm_Balance (
    HospitalID varchar(20) not null,
    BalanceDate datetime not null,
    StockDept varchar(20) not null,
    InstrmCode varchar(20) not null,
    InitAmount decimal(18,2),
    InitMoney decimal(18,2),
    ImportAmount decimal(18,2),
    ImportMoney decimal(18,2),
    ExportAmount decimal(18,2),
    ExportMoney decimal(18,2),
    EndAmount decimal(18,2),
    EndMoney decimal(18,2)
);

create table instrm_Archives (
    HospitalID varchar(20) not null,
    ArchivesNo varchar(20) not null,
    InstrmCode varchar(20) not null,
    ArchivesFlag varchar(1),
    SupplierID varchar(20),
    DeptID varchar(20),
    Operator varchar(20),
    StockFlag varchar(1),
    CostingFlag varchar(1),
    QualityGrade varchar(1),
    InstrmStatus varchar(1),
    ABCClass varchar(1),
    ValuedFlag varchar(1),
    MaintainFlag varchar(1),
    Price decimal(18,2),
    StartDate datetime,
    ManDate datetime,
    PurchaseDate datetime
);

create table instrm_Depreciation_Log (
    HospitalID varchar(20) not null,
    ArchivesNo varchar(20) not null,
    DepreciationDate datetime,
    DepreciationMethod varchar(1),
    DepreciationFee decimal(18,2),
    Operator varchar(20)
);

create table instrm_Maintain_Log (
    HospitalID varchar(20) not null,
    ArchivesNo varchar(20) not null,
    MaintainDate datetime,
    MaintainDept varchar(20),
    MaintainID varchar(20),
    Cost decimal(18,2),
    Operator varchar(20)
);

create table instrm_Retirement (
    HospitalID varchar(20) not null,
    ArchivesNo varchar(20) not null,
    RetireDate datetime,
    RetireResult varchar(1),
    Operator varchar(20)
);

-- 手术：申请、登记、收费。人员列为 G_B_Worker.WorkerID，科室列为 G_B_Dept.DeptID；InOutFlag 0 门诊 1 住院；各 Flag 1 为是
create table Surgry_OperationApply (
    HospitalID varchar(20) not null,
    ApplyNo varchar(20) not null,
    PatientID varchar(20),
    OrderDept varchar(20),
    Doctor varchar(20),
    Operator varchar(20),
    OperationDept varchar(20),
    OperationName varchar(100),
    AnesthesiaMethod varchar(50),
    AnesthesiaDoctor varchar(20),
    BloodDoctor varchar(20),
    Nurse varchar(20),
    OperationGrade varchar(20),
    EmergencyFlag varchar(1),
    IsolationFlag varchar(1),
    CancelFlag varchar(1),
    ApplyDate datetime,
    OperationDate datetime
);

create table Surgry_Operation (
    HospitalID varchar(20) not null,
    OperationNo varchar(20) not null,
    ApplyNo varchar(20),
    PatientID varchar(20),
    InOutFlag varchar(1),
    OrderDept varchar(20),
    Doctor varchar(20),
    Assistant varchar(20),
    Operator varchar(20),
    OperationDept varchar(20),
    OperationCode varchar(20),
    OperationName varchar(100),
    OperationType varchar(20),
    AnesthesiaMethod varchar(50),
    AnesthesiaDoctor varchar(20),
    BloodDoctor varchar(20),
    Nurse varchar(20),
    OperationGrade varchar(20),
    Duration int,
    EmergencyFlag varchar(1),
    IsolationFlag varchar(1),
    DutyFlag varchar(1),
    SmoothFlag varchar(1),
    OperationDate datetime,
    RecordDate datetime
);

create table Surgry_OperationFee (
    HospitalID varchar(20) not null,
    OperationNo varchar(20) not null,
    PriceClass varchar(20),
    PriceCode varchar(20),
    Amount decimal(18,2),
    Cost decimal(18,2),
    Fee decimal(18,2),
    BillDate datetime
);

-- 检查与检验：申请（ExamFlag 0 检查 1 检验；Status 1 已申请 2 初步报告 3 确认报告 9 其他；ResultFlag 1 阳性 0 阴性；
-- PatientSource 门诊/住院/体检；Age 为申请时年龄）与申请项目（价表类别、代码）
create table Exam_Apply (
    HospitalID varchar(20) not null,
    ApplyNo varchar(20) not null,
    ExamFlag varchar(1) not null,
    PatientID varchar(20),
    PatientSource varchar(10),
    Age int,
    ExamClass varchar(50),
    ReqDept varchar(20),
    ReqDoctor varchar(20),
    PerformDept varchar(20),
    Status varchar(1),
    ResultFlag varchar(1),
    ReqDate datetime,
    ExamDate datetime,
    ReportDate datetime
);

create table Exam_Apply_Item (
    HospitalID varchar(20) not null,
    ApplyNo varchar(20) not null,
    PriceClass varchar(20),
    PriceCode varchar(20),
    Amount decimal(18,2),
    Cost decimal(18,2),
    Fee decimal(18,2)
);

create table G_S_Country (
    CountryCode varchar(10) not null,
    CountryName varchar(50)
);

-- 病历质控：质控记录（QcType 1 环节 2 科室 3 终末；Grade 甲/乙/丙；Checker 为检查人 G_B_Worker.WorkerID）、缺陷条目、各病历类型的缺陷分类
create table EmrQC_Record (
    HospitalID varchar(20) not null,
    RecordNo varchar(20) not null,
    PatientID varchar(20),
    MrClass varchar(20),
    DeptID varchar(20),
    DoctorID varchar(20),
    QcType varchar(1),
    Grade varchar(10),
    Score decimal(18,2),
    Checker varchar(20),
    CheckDate datetime
);

create table EmrQC_Defect (
    HospitalID varchar(20) not null,
    DefectNo varchar(20) not null,
    RecordNo varchar(20) not null,
    ThemeClass varchar(20),
    DefectName varchar(100),
    Score decimal(18,2)
);

create table EmrQC_ThemeClass (
    HospitalID varchar(20) not null,
    MrClass varchar(20) not null,
    ThemeClass varchar(20) not null,
    ThemeClassName varchar(50)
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

-- 药品结转与医嘱摆药
-- drug_Balance：每次结转一行一药（科室、规格），期初、本期入出库与期末的数量和零售金额
create table drug_Balance (
    HospitalID varchar(20) not null,
    StockDept varchar(20) not null,
    BalanceDate datetime not null,
    DrugCode varchar(20) not null,
    DrugSpec varchar(50) not null,
    BeginAmount decimal(18,2),
    BeginMoney decimal(18,2),
    ImportAmount decimal(18,2),
    ImportMoney decimal(18,2),
    ExportAmount decimal(18,2),
    ExportMoney decimal(18,2),
    EndAmount decimal(18,2),
    EndMoney decimal(18,2)
);

-- drug_Dispense：住院医嘱摆药明细；ReturnFlag '0' 摆药、'1' 退药（数量与金额均记正数）
create table drug_Dispense (
    HospitalID varchar(20) not null,
    DispenseNo varchar(20) not null,
    StockDept varchar(20),
    OrderDept varchar(20),
    OrderDoctor varchar(20),
    PatientID varchar(20),
    FeeType varchar(50),
    DispenseOper varchar(20),
    DispenseDate datetime,
    OperDate datetime,
    DrugCode varchar(20) not null,
    DrugSpec varchar(50) not null,
    Amount decimal(18,2),
    WholesalePrice decimal(18,4),
    RetailPrice decimal(18,4),
    Fee decimal(18,2),
    Cost decimal(18,2),
    ReturnFlag varchar(1)
);

-- 药品入库与出库明细（一单一药一行）
-- drug_Import：SupplyID 为供货单位（drug_Manufacturer）；入库类别中“科室返库”为科室退回药库
create table drug_Import (
    HospitalID varchar(20) not null,
    ImportNo varchar(20) not null,
    StockDept varchar(20),
    StoreHouse varchar(20),
    ImportClass varchar(20),
    SupplyID varchar(20),
    Purchaser varchar(20),
    ApplyOper varchar(20),
    CheckOper varchar(20),
    ImportOper varchar(20),
    PurchaseDate datetime,
    ApplyDate datetime,
    CheckDate datetime,
    ImportDate datetime,
    CancelDate datetime,
    ExpireDate datetime,
    ConfirmationFlag varchar(1),
    DrugCode varchar(20) not null,
    DrugSpec varchar(50) not null,
    BatchNo varchar(30),
    Amount decimal(18,2),
    WholesalePrice decimal(18,4),
    RetailPrice decimal(18,4)
);

-- drug_Export：ReceiverDept 为领药科室（出库类别“药库返厂”时为供货单位）
create table drug_Export (
    HospitalID varchar(20) not null,
    ExportNo varchar(20) not null,
    StockDept varchar(20),
    StoreHouse varchar(20),
    ExportClass varchar(20),
    ReceiverDept varchar(20),
    ReceiverStaff varchar(20),
    Purchaser varchar(20),
    ApplyOper varchar(20),
    CheckOper varchar(20),
    ExportOper varchar(20),
    ApplyDate datetime,
    CheckDate datetime,
    ExportDate datetime,
    CancelDate datetime,
    ExpireDate datetime,
    ConfirmationFlag varchar(1),
    DrugCode varchar(20) not null,
    DrugSpec varchar(50) not null,
    BatchNo varchar(30),
    Amount decimal(18,2),
    WholesalePrice decimal(18,4),
    RetailPrice decimal(18,4)
);

-- 门诊处方发药与退药明细（药品处方发药、药品销售、药品用量统计）；InsureFlag '1' 社保、'2' 市合疗
create table drug_Recipe (
    HospitalID varchar(20) not null,
    RecipeNo varchar(20) not null,
    StockDept varchar(20),
    OrderDept varchar(20),
    OrderDoctor varchar(20),
    PatientID varchar(20),
    FeeType varchar(50),
    InsureFlag varchar(1),
    RecipeDate datetime,
    DispenseDate datetime,
    DispenseOper varchar(20),
    DrugCode varchar(20) not null,
    DrugSpec varchar(50) not null,
    Amount decimal(18,2),
    WholesalePrice decimal(18,4),
    RetailPrice decimal(18,4),
    Fee decimal(18,2)
);

create table drug_ReRecipe (
    HospitalID varchar(20) not null,
    RecipeNo varchar(20) not null,
    StockDept varchar(20),
    OrderDept varchar(20),
    OrderDoctor varchar(20),
    PatientID varchar(20),
    FeeType varchar(50),
    InsureFlag varchar(1),
    RecipeDate datetime,
    ReturnDate datetime,
    ReturnOper varchar(20),
    DrugCode varchar(20) not null,
    DrugSpec varchar(50) not null,
    Amount decimal(18,2),
    WholesalePrice decimal(18,4),
    RetailPrice decimal(18,4),
    Fee decimal(18,2)
);

-- 药品采购发票与付款（供货单位为 drug_Manufacturer）
create table drug_StockInvoice (
    HospitalID varchar(20) not null,
    InvoiceNo varchar(30) not null,
    StockDept varchar(20),
    SupplyID varchar(20),
    InvoiceDate datetime,
    InvoiceFee decimal(18,2),
    PayFee decimal(18,2)
);

create table drug_Pay (
    HospitalID varchar(20) not null,
    PayNo varchar(20) not null,
    StockDept varchar(20),
    SupplyID varchar(20),
    InvoiceNo varchar(30),
    PayDate datetime,
    PayOperator varchar(20),
    PaymentType varchar(50),
    InvoiceFee decimal(18,2),
    PayFee decimal(18,2)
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
