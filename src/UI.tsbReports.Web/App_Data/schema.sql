-- tsbReports 的資料庫結構 (PostgreSQL)
-- 年度欄位一律為民國年 (115 = 2026)

-- 計畫科目：第 1 層為工作計畫(科目)，第 2 層為分支計畫，分支計畫代碼以所屬科目代碼開頭
CREATE TABLE codPlanCode (
    codCodeVer   int          NOT NULL,
    plnPlanCode  varchar(20)  NOT NULL,
    plnPlanName  varchar(200) NOT NULL,
    plnLevel     int          NOT NULL,
    plnGBA       numeric(14,0) NOT NULL DEFAULT 0,
    plnBudget    numeric(14,0) NOT NULL DEFAULT 0,
    PRIMARY KEY (codCodeVer, plnPlanCode)
);

-- 用途別科目，下層代碼以上層代碼開頭
CREATE TABLE codOutlayCode (
    codCodeVer     int          NOT NULL,
    outOutlayCode  varchar(20)  NOT NULL,
    outOutlayName  varchar(200) NOT NULL,
    outLevel       int          NOT NULL,
    PRIMARY KEY (codCodeVer, outOutlayCode)
);

-- 組室
CREATE TABLE codDepart (
    depUnitNo    varchar(20)  PRIMARY KEY,
    depUnitName  varchar(100) NOT NULL
);

-- 縣市
CREATE TABLE tsbCity (
    tsbCityName  varchar(20) PRIMARY KEY,
    tsbCitySort  int NOT NULL
);

-- 受款人類別 (受補助單位類別)
CREATE TABLE tsbPayeeRole (
    tsbPayeeRoleNo    varchar(10)  PRIMARY KEY,
    tsbPayeeRoleName  varchar(100) NOT NULL
);

-- 備註代碼：案件的各項原因欄填入 tsbAliasNo (多個以逗號分隔)
CREATE TABLE tsbMemo (
    tsbYear      int          NOT NULL,
    tsbAliasNo   varchar(20)  NOT NULL,
    tsbMemoName  varchar(500) NOT NULL,
    PRIMARY KEY (tsbYear, tsbAliasNo)
);

-- 上傳附件：fimPK 為附件代碼，同一代碼可有多個檔案
CREATE TABLE fimFile (
    fimPK        varchar(40)  NOT NULL,
    fimSeq       int          NOT NULL,
    fimFileName  varchar(200) NOT NULL,
    fimKey       varchar(40)  NOT NULL,
    PRIMARY KEY (fimPK, fimSeq)
);

-- 補(捐)助與委辦案件 (一筆動支)
CREATE TABLE tsbCase (
    tsbCaseNo          serial PRIMARY KEY,
    tsbKind            char(1)      NOT NULL,            -- 1 補(捐)助 2 委辦
    tsbYear            int          NOT NULL,            -- 用途別年度
    tsbApplyWordNum    varchar(30)  NOT NULL DEFAULT '', -- 動支編號
    tsbApplyDate       date         NOT NULL,            -- 動支(核准)日期
    tsbPlanCode        varchar(20)  NOT NULL,            -- 分支計畫
    tsbOutlayCode      varchar(20)  NOT NULL,            -- 用途別
    tsbBgtKind         char(1)      NOT NULL DEFAULT '1',-- 1 經常門 2 資本門
    tsbBgtUnitNo       varchar(20)  NOT NULL,            -- 預算組室
    tsbMarkUnitNo      varchar(20)  NOT NULL,            -- 承辦組室
    tsbMarkUserNo      varchar(50)  NOT NULL DEFAULT '', -- 承辦人
    tsbPayeeName       varchar(200) NOT NULL,            -- 受補助(受委辦)單位
    tsbPayeeRoleNo     varchar(10)  NOT NULL DEFAULT '',
    tsbCityName        varchar(20)  NOT NULL DEFAULT '',
    tsbPassFlag        char(1)      NOT NULL DEFAULT '1',
    tsbIsAudit         char(1)      NOT NULL DEFAULT '1',
    tsbCaseName        varchar(500) NOT NULL,            -- 計畫名稱 / 委託辦理事項 / 摘要
    tsbHostName        varchar(50)  NOT NULL DEFAULT '', -- 主持人
    tsbBudget          numeric(14,0) NOT NULL DEFAULT 0, -- 預算數 / 核定數 / 合約金額
    tsbOtherAmount     numeric(14,0) NOT NULL DEFAULT 0, -- 他機關補助金額
    tsbSelfAmount      numeric(14,0) NOT NULL DEFAULT 0, -- 團體自付金額
    tsbOtherOrgName    varchar(200) NOT NULL DEFAULT '', -- 分攤補助機關名稱
    tsbNoContract      char(1)      NOT NULL DEFAULT '0',-- 1 無合約金額
    tsbContractDate    date,
    tsbPlanEndDate     date,
    tsbRealEndDate     date,
    tsbPeriod          varchar(50)  NOT NULL DEFAULT '', -- 計畫執行期間
    tsbExecFlag        char(1)      NOT NULL DEFAULT 'Y',-- 計畫執行情形
    tsbInBudgetFlag    char(1)      NOT NULL DEFAULT 'Y',-- 是否納入受補助單位預算
    tsbGpaFlag         char(1)      NOT NULL DEFAULT 'Y',-- 按政府採購法辦理
    tsbEntrustType     char(1)      NOT NULL DEFAULT '1',-- 1 行政及政策類 2 科學及技術類 3 其他委託事項
    tsbReportFlag      char(1)      NOT NULL DEFAULT 'Y',-- 有無報告
    tsbReviewFlag      char(1)      NOT NULL DEFAULT 'Y',-- 有無評審
    tsbReportUse       char(1)      NOT NULL DEFAULT '2',-- 1 存參 2 納入計畫實施 3 其他
    tsbCheckFlag       char(1)      NOT NULL DEFAULT 'Y',-- 是否派員就地抽查
    tsbFileCode        varchar(40)  NOT NULL DEFAULT '', -- 是否派員就地抽查檔案上傳附件代碼
    tsbBalance         numeric(14,0) NOT NULL DEFAULT 0, -- 計畫完成結餘款
    tsbReturnDate      date,                             -- 收回繳庫日期
    -- 原因與備註欄：填 tsbMemo 的 tsbAliasNo
    tsbNoContractMemo  varchar(100) NOT NULL DEFAULT '',
    tsbLateContractMemo varchar(100) NOT NULL DEFAULT '',
    tsbLateEndMemo     varchar(100) NOT NULL DEFAULT '',
    tsbNoGpaMemo       varchar(100) NOT NULL DEFAULT '',
    tsbNoReportMemo    varchar(100) NOT NULL DEFAULT '',
    tsbNoReviewMemo    varchar(100) NOT NULL DEFAULT '',
    tsbReportUseMemo   varchar(100) NOT NULL DEFAULT '',
    tsbNoBudgetMemo    varchar(100) NOT NULL DEFAULT '',
    tsbNoCheckMemo     varchar(100) NOT NULL DEFAULT '',
    tsbUnfinishedMemo  varchar(100) NOT NULL DEFAULT ''
);

-- 案件的撥款傳票
CREATE TABLE tsbVoucher (
    tsbVoucherNo   serial PRIMARY KEY,
    tsbCaseNo      int          NOT NULL REFERENCES tsbCase,
    tsbVouNo       varchar(30)  NOT NULL,            -- 傳票號碼
    tsbVouDate     date         NOT NULL,
    tsbMoneyType   char(1)      NOT NULL,            -- 1 暫付 2 實支
    tsbAmount      numeric(14,0) NOT NULL,
    tsbReverseNo   varchar(30)  NOT NULL DEFAULT ''  -- 沖轉號碼
);

-- 會計動支紀錄 (actReport01 / actReport02)
CREATE TABLE acmRecord (
    acmNo          serial PRIMARY KEY,
    acmYear        int          NOT NULL,
    acmWordNum     varchar(30)  NOT NULL,            -- 動支編號
    acmDate        date         NOT NULL,            -- 傳票日期
    plnPlanCode    varchar(20)  NOT NULL,
    acmSummary     varchar(500) NOT NULL DEFAULT '', -- 摘要
    acmVendor      varchar(200) NOT NULL DEFAULT '', -- 廠商名稱
    acmWorkUserNo  varchar(50)  NOT NULL DEFAULT '', -- 承辦人
    actBuyKind     varchar(10)  NOT NULL DEFAULT '', -- 採購類別
    tsbCityName    varchar(20)  NOT NULL DEFAULT '',
    acmApproved    numeric(14,0) NOT NULL DEFAULT 0, -- 核定金額(簽證數)
    acmPaid        numeric(14,0) NOT NULL DEFAULT 0, -- 支付數
    acmPrepaid     numeric(14,0) NOT NULL DEFAULT 0, -- 預撥金額(暫付數)
    acmPrepaidOff  numeric(14,0) NOT NULL DEFAULT 0, -- 暫付已核銷
    acmAwarded     char(1)      NOT NULL DEFAULT '0',-- 1 已決標
    acmClosed      char(1)      NOT NULL DEFAULT '0' -- 1 已結案
);

INSERT INTO tsbCity (tsbCityName, tsbCitySort) VALUES
('宜蘭縣',1),('新竹縣',2),('苗栗縣',3),('彰化縣',4),('南投縣',5),('雲林縣',6),('嘉義縣',7),('屏東縣',8),
('台東縣',9),('花蓮縣',10),('澎湖縣',11),('基隆市',12),('新竹市',13),('嘉義市',14),('新北市',15),('台北市',16),
('桃園市',17),('台中市',18),('台南市',19),('高雄市',20),('金門縣',21),('連江縣',22);
