/*
 * Turns DataTables into HSSF sheets and sends workbooks to the browser. ShowExcel builds a
 * one-sheet workbook in memory, WriteTable fills rows cell by cell through SetCell, and SendFile
 * writes the bytes as an attachment and ends the response. ExcelRpt relies on WriteTable and
 * SendFile for its template reports.
 */
using System.Data;
using System.Globalization;
using System.IO;
using System.Web;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace ExcelHelper
{
    public static class ShowExcelObj
    {
        /// <summary>
        /// DataTable 寫成 .xls (第一列為欄名，其後每筆資料，數字存成數字) 並下載為 fileName
        /// </summary>
        public static void ShowExcel(DataTable dt, string fileName, string sheetName = null, bool showHeader = true, string title = null,
            bool isDownload = true, string templatePath = null, int sheetIndex = 1, int startRow = 0, string fileType = "1",
            string password = null, string author = null, string subject = null)
        {
            HSSFWorkbook workbook = new HSSFWorkbook();
            ISheet sheet = workbook.CreateSheet(sheetName ?? "Sheet1");
            WriteTable(sheet, dt, startRow, showHeader);
            using (MemoryStream stream = new MemoryStream())
            {
                workbook.Write(stream);
                SendFile(stream.ToArray(), fileName);
            }
        }

        /// <summary>
        /// 從 startRow 列起寫入 DataTable
        /// </summary>
        public static void WriteTable(ISheet sheet, DataTable dt, int startRow, bool showHeader)
        {
            int rowIndex = startRow;
            if (showHeader)
            {
                // The header takes row startRow, and the data starts on the row below it.
                IRow header = sheet.CreateRow(rowIndex++);
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    header.CreateCell(i).SetCellValue(dt.Columns[i].ColumnName);
                }
            }
            foreach (DataRow row in dt.Rows)
            {
                IRow excelRow = sheet.CreateRow(rowIndex++);
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    // DBNull turns into an empty string, which fails parsing and is stored as
                    // empty text.
                    SetCell(excelRow.CreateCell(i), row[i].ToString());
                }
            }
        }

        /// <summary>
        /// 數字存成數字，開頭為 0 的代碼與其他文字存成文字
        /// </summary>
        private static void SetCell(ICell cell, string value)
        {
            double number;
            // Values such as 0012 count as codes and stay text, so their leading zeros survive.
            // 0.5 is not a code, because its second character is a dot.
            bool isCode = value.Length > 1 && value[0] == '0' && char.IsDigit(value[1]);
            // Float parsing with the invariant culture accepts a sign, a decimal point and an
            // exponent, but no thousands separator. So 1e3 becomes 1000, while 1,000 stays text.
            if (!isCode && double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                cell.SetCellValue(number);
            else
                cell.SetCellValue(value);
        }

        /// <summary>
        /// 把檔案內容送到瀏覽器下載，中文檔名以 UTF-8 編碼
        /// </summary>
        public static void SendFile(byte[] content, string fileName)
        {
            HttpResponse response = HttpContext.Current.Response;
            // The encoded name fills both the plain filename and the UTF-8 filename* form, so a
            // browser reading either one sees the same name.
            string encodedName = HttpUtility.UrlPathEncode(fileName);
            response.Clear();
            response.ContentType = "application/vnd.ms-excel";
            response.AddHeader("Content-Disposition", "attachment; filename=\"" + encodedName + "\"; filename*=UTF-8''" + encodedName);
            response.BinaryWrite(content);
            // End stops the request, so the page's own output never follows the file bytes and
            // code after this call does not run.
            response.End();
        }
    }
}
