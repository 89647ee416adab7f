-- 測試資料：{year} 為今年的民國年、{ad} 為西元年，{lastYear}、{lastAd} 為前一年
TRUNCATE tsbVoucher, tsbCase, acmRecord, codPlanCode, codOutlayCode, codDepart, tsbPayeeRole, tsbMemo, fimFile RESTART IDENTITY;
INSERT INTO codDepart VALUES ('D01', '企劃組'), ('D02', '健康組');
INSERT INTO tsbPayeeRole VALUES ('1', '地方政府'), ('2', '民間團體');
INSERT INTO codPlanCode VALUES
 ({year}, '01', '國民健康業務', 1, 1000000, 5000000), ({year}, '0101', '癌症防治', 2, 0, 0), ({year}, '0102', '婦幼健康', 2, 0, 0),
 ({year}, '02', '菸害防制', 1, 300000, 2000000), ({year}, '0201', '菸害教育', 2, 0, 0),
 ({lastYear}, '01', '國民健康業務', 1, 0, 0), ({lastYear}, '0101', '癌症防治', 2, 0, 0),
 ({lastYear}, '02', '菸害防制', 1, 0, 0), ({lastYear}, '0201', '菸害教育', 2, 0, 0);
INSERT INTO codOutlayCode VALUES
 ({year}, '0251', '委辦費', 1), ({year}, '025101', '一般委辦', 2), ({year}, '04', '獎補助費', 1), ({year}, '0410', '對地方政府之補助', 2),
 ({year}, '0420', '對民間團體之補助', 2), ({lastYear}, '025101', '一般委辦', 2);
INSERT INTO tsbMemo VALUES ({year}, 'M01', '未簽約說明'), ({year}, 'M02', '延後完成說明'), ({year}, 'M03', '未派員抽查說明');
INSERT INTO fimFile VALUES ('F001', 1, '抽查報告.pdf', 'K1'), ('F001', 2, '照片.jpg', 'K2'), ('F002', 1, '紀錄.pdf', 'K3');
INSERT INTO tsbCase (tsbKind, tsbYear, tsbApplyWordNum, tsbApplyDate, tsbPlanCode, tsbOutlayCode, tsbBgtKind, tsbBgtUnitNo, tsbMarkUnitNo,
  tsbMarkUserNo, tsbPayeeName, tsbPayeeRoleNo, tsbCityName, tsbIsAudit, tsbCaseName, tsbHostName, tsbBudget, tsbOtherAmount, tsbSelfAmount,
  tsbOtherOrgName, tsbNoContract, tsbContractDate, tsbPlanEndDate, tsbEntrustType, tsbCheckFlag, tsbFileCode, tsbLateEndMemo,
  tsbNoContractMemo, tsbNoCheckMemo) VALUES
 ('2', {year}, 'W115001', '{ad}-02-01', '0101', '025101', '1', 'D01', 'D01', '王小明', '台大醫院', '2', '台北市', '1', '癌症篩檢研究', '陳教授', 500000, 0, 0, '', '0', '{ad}-02-10', '{ad}-11-30', '2', 'Y', 'F001', 'M02', '', ''),
 ('2', {year}, 'W115002', '{ad}-03-05', '0102', '025101', '1', 'D02', 'D02', '李大同', '成大醫院', '2', '台南市', '1', '孕產婦研究', '林教授', 300000, 0, 0, '', '1', NULL, NULL, '1', 'N', 'F002', '', 'M01', 'M03'),
 ('2', {lastYear}, 'W114001', '{lastAd}-06-01', '0101', '025101', '1', 'D01', 'D01', '王小明', '高醫', '2', '高雄市', '1', '篩檢追蹤', '張教授', 100000, 0, 0, '', '0', '{lastAd}-06-05', '{lastAd}-12-31', '1', 'Y', '', '', '', ''),
 ('1', {year}, 'S115001', '{ad}-01-10', '0101', '0410', '1', 'D01', 'D01', '王小明', '台北市政府衛生局', '1', '台北市', '1', '癌症篩檢補助', '', 400000, 50000, 0, '衛福部', '0', NULL, NULL, '1', 'N', '', '', '', 'M03'),
 ('1', {year}, 'S115002', '{ad}-01-20', '0101', '0410', '2', 'D01', 'D01', '王小明', '新北市政府衛生局', '1', '新北市', '0', '篩檢設備補助', '', 600000, 0, 0, '', '0', NULL, NULL, '1', 'Y', '', '', '', ''),
 ('1', {year}, 'S115003', '{ad}-02-01', '0201', '0420', '1', 'D02', 'D02', '李大同', '董氏基金會', '2', '台北市', '1', '菸害宣導', '', 200000, 30000, 20000, '教育部', '0', NULL, NULL, '1', 'Y', 'F002', '', '', ''),
 ('1', {lastYear}, 'S114001', '{ad}-01-05', '0101', '0410', '1', 'D02', 'D02', '李大同', '宜蘭縣政府衛生局', '1', '宜蘭縣', '1', '篩檢保留款', '', 100000, 0, 0, '', '0', NULL, NULL, '1', 'Y', '', '', '', '');
INSERT INTO tsbVoucher (tsbCaseNo, tsbVouNo, tsbVouDate, tsbMoneyType, tsbAmount, tsbReverseNo) VALUES
 (1, 'V001', '{ad}-03-01', '2', 200000, ''), (1, 'V002', '{ad}-05-01', '1', 100000, 'R002'), (2, 'V003', '{ad}-04-01', '2', 50000, ''),
 (3, 'V004', '{lastAd}-07-01', '2', 100000, ''), (4, 'V101', '{ad}-02-15', '1', 150000, ''), (4, 'V102', '{ad}-05-20', '2', 100000, ''),
 (5, 'V103', '{ad}-03-10', '2', 200000, ''), (6, 'V104', '{ad}-02-20', '2', 80000, ''),
 (7, 'V105', '{ad}-02-01', '2', 40000, '');
INSERT INTO acmRecord (acmYear, acmWordNum, acmDate, plnPlanCode, acmSummary, acmVendor, acmWorkUserNo, actBuyKind, tsbCityName,
  acmApproved, acmPaid, acmPrepaid, acmPrepaidOff, acmAwarded, acmClosed) VALUES
 ({year}, 'W115001', '{ad}-03-01', '0101', '委辦研究', '甲公司', '王小明', '3', '台北市', 500000, 200000, 100000, 40000, '1', '0'),
 ({year}, 'W115002', '{ad}-03-15', '0102', '孕產婦研究', '丙公司', '李大同', '3', '台南市', 300000, 300000, 0, 0, '1', '1'),
 ({year}, 'W115003', '{ad}-04-10', '0201', '宣導品採購', '乙公司', '王小明', '2', '新北市', 80000, 20000, 0, 0, '0', '0');
