/*
 * Shares the case query behind two case reports and the follow-up lookups of memos and
 * attachments. Subclasses call SelectCases with their own column list, sort order, case kind and
 * voucher money type. The shared from clause joins each case to its plan, outlay and department,
 * plus a per-case aggregate of vouchers inside the date range. After the report rows are read,
 * callers collect memo and attachment codes as dictionary keys, build SQL with the Get_ or Show_
 * methods, and pass it to the matching Select method, which appends its own condition or ordering.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ShareFunc;

namespace DB.tsbReports.DAT
{
    /// <summary>
    /// 補(捐)助與委辦案件報表 (tsbReport01、tsbReport02) 共用的查詢：案件、傳票彙總、備註與附件
    /// </summary>
    public abstract class tsbCaseReport
    {
        /// <summary>
        /// 案件及其計畫、用途別、組室與期間內傳票的 from 子句；moneyType 為 1 暫付、2 實支，其他值不分
        /// </summary>
        protected const string CaseFrom = @"
from tsbCase c" + tsbPeriodReport.PlanJoins + @"
left join codOutlayCode o on o.codCodeVer = c.tsbYear and o.outOutlayCode = c.tsbOutlayCode
left join codDepart d on d.depUnitNo = c.tsbBgtUnitNo
cross join lateral (
    select coalesce(sum(tsbAmount), 0) amount,
           coalesce(sum(case when tsbMoneyType = '1' then tsbAmount end), 0) prepaid,
           coalesce(sum(case when tsbMoneyType = '2' then tsbAmount end), 0) paid,
           coalesce(string_agg(to_char(tsbVouDate, 'YYYY/MM/DD'), ',' order by tsbVouDate, tsbVoucherNo), '') dates,
           coalesce(string_agg(tsbVouNo, ',' order by tsbVouDate, tsbVoucherNo), '') vounos,
           coalesce(string_agg(nullif(tsbReverseNo, ''), ',' order by tsbVouDate, tsbVoucherNo), '') revnos
    from tsbVoucher
    where tsbCaseNo = c.tsbCaseNo
      and tsbVouDate between to_date(@startDate, 'YYYY/MM/DD') and to_date(@endDate, 'YYYY/MM/DD')
      and (@moneyType not in ('1', '2') or tsbMoneyType = @moneyType)) v
where c.tsbKind = @tsbKind
  and c.tsbApplyDate between to_date(@startDate, 'YYYY/MM/DD') and to_date(@endDate, 'YYYY/MM/DD')
  and c.tsbYear <= @tsbYear";

        /// <summary>
        /// 執行案件查詢：加上共用的搜尋條件與排序
        /// </summary>
        protected DataTable SelectCases(string columns, string orderBy, string tsbKind, Dictionary<string, string> searchValue, int tsbYear, string startDate, string endDate, string passFlag, string moneyType)
        {
            // moneyType is bound even when empty. The lateral subquery treats any value other than
            // '1' or '2' as no filter, so '' or '3' sums every voucher in range, while '1' sums
            // only prepaid ones.
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "@tsbKind", tsbKind }, { "@tsbYear", tsbYear }, { "@startDate", startDate }, { "@endDate", endDate }, { "@moneyType", moneyType }
            };
            // CaseFrom ends inside its where clause, so each Filter result and the pass-flag
            // condition are appended as further and-conditions. Cases applied for within the date
            // range, from @tsbYear or earlier years, are kept. A case without vouchers in range
            // still appears, with zero sums and empty lists because of the coalesce calls.
            string sql = "select " + columns + CaseFrom
                + DBFunc.Filter(searchValue, parameters, "tsbBgtUnitNo", "c.tsbBgtUnitNo")
                + DBFunc.Filter(searchValue, parameters, "tsbApplyWordNum", "c.tsbApplyWordNum", "like")
                + DBFunc.Filter(searchValue, parameters, "tsbMarkUnitNo", "c.tsbMarkUnitNo")
                + DBFunc.Filter(searchValue, parameters, "tsbMarkUserNo", "c.tsbMarkUserNo", "like")
                + DBFunc.Filter(searchValue, parameters, "tsbIsAudit", "c.tsbIsAudit")
                + DBFunc.Filter(searchValue, parameters, "tsbPlanCode", "c.tsbPlanCode", "prefix")
                + DBFunc.Filter(searchValue, parameters, "tsbOutlayCode", "c.tsbOutlayCode", "prefix")
                + DBFunc.Filter(searchValue, parameters, "tsbPayeeName", "c.tsbPayeeName", "like");
            // A null or empty passFlag adds neither the condition nor the parameter.
            if (!string.IsNullOrEmpty(passFlag))
            {
                sql += " and c.tsbPassFlag = @passFlag";
                parameters["@passFlag"] = passFlag;
            }
            // orderBy is inserted as raw SQL text, after every condition.
            return DBFunc.GetDataTable(sql + " order by " + orderBy, parameters);
        }

        /// <summary>
        /// 取得備註的 sql：所收集的備註代碼
        /// </summary>
        public string Get_Memo_Sql(Dictionary<string, string> all_memo)
        {
            // Only the dictionary keys are used; the values are ignored. No year filter or
            // ordering is added here, because SelectMemoData appends both.
            return "select tsbAliasNo as \"tsbAliasNo\", tsbMemoName as \"tsbMemoName\" from tsbMemo where tsbAliasNo in (" + InList(all_memo) + ")";
        }

        /// <summary>
        /// 該年度的備註，依代碼排序
        /// </summary>
        public DataTable SelectMemoData(string sql, int tsbYear)
        {
            // The sql must come from Get_Memo_Sql. It ends inside a where clause, so the appended
            // text starts with and.
            return DBFunc.GetDataTable(sql + " and tsbYear = @tsbYear order by tsbAliasNo", new Dictionary<string, object> { { "@tsbYear", tsbYear } });
        }

        /// <summary>
        /// 取得附件的 sql：所收集的附件代碼，每個檔案一筆
        /// </summary>
        public string Get_File_Sql(Dictionary<string, string> all_file)
        {
            // Returns one row per file sequence of each collected code; ordering is added by
            // SelectFileData.
            return "select fimPK as \"fimPK\", fimSeq as \"fimSeq\", fimFileName as \"fimFileName\" from fimFile where fimPK in (" + InList(all_file) + ")";
        }

        public DataTable SelectFileData(string sql)
        {
            // Sorting by code, then sequence, keeps each code's files together and in sequence
            // order.
            return DBFunc.GetDataTable(sql + " order by fimPK, fimSeq");
        }

        /// <summary>
        /// 取得顯示附件的 sql
        /// </summary>
        public string Show_File_Sql(Dictionary<string, string> all_file)
        {
            // row_number uses the same ordering as the order by that SelectShowFileData appends,
            // so labels run 附件1, 附件2 and so on in the order rows are returned. The link is
            // concatenated in SQL from the bound head and tail.
            return "select '附件' || row_number() over (order by fimPK, fimSeq) as \"附件\", fimFileName as \"檔名\", @urlHead || fimPK || @urlTail || fimKey as \"連結\" from fimFile where fimPK in (" + InList(all_file) + ")";
        }

        /// <summary>
        /// 附件檔名與連結，連結為 urlHead + 附件代碼 + urlTail + 檔案金鑰
        /// </summary>
        public DataTable SelectShowFileData(string sql, string urlHead, string urlTail)
        {
            // Example: head H, code P1, tail T and key K give the link H, P1, T and K joined with
            // no separators.
            return DBFunc.GetDataTable(sql + " order by fimPK, fimSeq", new Dictionary<string, object> { { "@urlHead", urlHead }, { "@urlTail", urlTail } });
        }

        /// <summary>
        /// 代碼清單轉成 sql 的 in 清單 (代碼來自資料庫的報表資料)
        /// </summary>
        private static string InList(Dictionary<string, string> codes)
        {
            // Each key is wrapped in single quotes with any inner single quote doubled, e.g. keys
            // A1 and O'K become 'A1','O''K'.
            return string.Join(",", codes.Keys.Select(code => "'" + code.Replace("'", "''") + "'"));
        }
    }
}
