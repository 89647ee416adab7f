/*
 * Builds plan-code dropdown items for one code version through codPlanCodeDAO. Items are filtered
 * by level and can optionally be sorted by name, shown without codes, or left unindented.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;
using codPlanCodeT.Domain.DTOs;
using ShareTable.DAO;

namespace ShareController.Controller
{
    public class PlanCodeController
    {
        /// <summary>
        /// 該年度 maxLevel 層以內的計畫科目選單，文字為 [代碼] 名稱，下層以全形空白縮排
        /// </summary>
        public List<ListItem> GetListBycodCodeVer(int codCodeVer, bool withoutEmptyItem, bool withoutCode, int maxLevel, bool withoutIndent, bool orderByName)
        {
            List<codPlanCodeDTO> plans;
            using (codPlanCodeDAO dao = new codPlanCodeDAO())
            {
                // The level filter runs in memory on everything the DAO returns for that version.
                // The DAO is disposed before any items are built.
                plans = dao.getList((short)codCodeVer).Where(x => x.plnLevel <= maxLevel).ToList();
            }
            // Without orderByName, the code order from the DAO is kept.
            if (orderByName) plans = plans.OrderBy(x => x.plnPlanName).ToList();
            List<ListItem> result = new List<ListItem>();
            if (!withoutEmptyItem) result.Add(new ListItem(".....", ""));
            foreach (codPlanCodeDTO plan in plans)
            {
                string text = (withoutCode ? "" : "[" + plan.plnPlanCode + "] ") + plan.plnPlanName;
                // Each level below 1 adds one full-width space, so level 1 gets none and level 3
                // gets two ahead of the text.
                if (!withoutIndent) text = new string('　', plan.plnLevel - 1) + text;
                result.Add(new ListItem(text, plan.plnPlanCode));
            }
            return result;
        }
    }
}
