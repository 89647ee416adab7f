/*
 * Plain paging values (size, current page, item count, selected index) with no logic, marked
 * serializable.
 */
namespace Core.Model
{
    /// <summary>
    /// 分頁資訊
    /// </summary>
    [System.Serializable]
    public class PageBar
    {
        public int PageSize { get; set; }
        public int PageIndex { get; set; }
        public int ItemsCount { get; set; }
        public int SelectedIndex { get; set; }
    }
}
