/*
 * Holds page settings for the report pages; PageSize starts at 10 unless changed after
 * construction.
 */
using System;

namespace UI.tsbReports.Web.ViewModels.FrmtsbReport
{
    [Serializable]
    public class DefaultPageSettingViewModel
    {
        public DefaultPageSettingViewModel()
        {
            PageSize = 10;
        }
        public int PageSize { get; set; }
    }
}
