/*
 * Fills an .xls template in memory. OpenExcel must run first to load the workbook; data tables are
 * then written to sheets, sheets can be appended to one another or removed, and SaveAsFile writes
 * the file to disk and can send it to the browser. Sheet numbers are 1-based in every method.
 */
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace ExcelHelper
{
    /// <summary>
    /// 以 .xls 範本產生報表：寫入資料、合併與刪除工作表、存檔並下載
    /// </summary>
    public class ExcelRpt
    {
        private HSSFWorkbook workbook;

        /// <summary>輸出資料夾</summary>
        public string OutputFilePath { get; set; }

        /// <summary>輸出檔名 (不含副檔名)</summary>
        public string OutputFileName { get; set; }

        /// <summary>報表使用的資料工作表數</summary>
        public int intMultipleSheets = 1;

        /// <summary>存檔後是否下載</summary>
        public bool IsDownloadFile { get; set; }

        /// <summary>
        /// 開啟範本，路徑中的 \ 視為資料夾分隔
        /// </summary>
        public void OpenExcel(string templatePath)
        {
            using (FileStream stream = File.OpenRead(LocalPath(templatePath)))
            {
                // The stream is closed once the constructor has read the template.
                workbook = new HSSFWorkbook(stream);
            }
        }

        /// <summary>
        /// DataTable 寫入第 sheetNo 個工作表 (從 1 起算)：第一列為欄名，其後每筆資料
        /// </summary>
        public void DataTableToExcel(System.Data.DataTable dt, int sheetNo)
        {
            // Writes the header at row 0 and the data below it, through the same writer ShowExcel
            // uses.
            ShowExcelObj.WriteTable(workbook.GetSheetAt(sheetNo - 1), dt, 0, true);
        }

        /// <summary>
        /// 把第 fromSheetNo 個工作表的列接在第 toSheetNo 個工作表最後一列之下；withHeader 為 false 時略過來源的欄名列，withStyle 為 true 時一併複製格式
        /// </summary>
        public void CopyWorkSheetData(int fromSheetNo, int toSheetNo, bool withHeader, bool withStyle)
        {
            ISheet from = workbook.GetSheetAt(fromSheetNo - 1);
            ISheet to = workbook.GetSheetAt(toSheetNo - 1);
            // PhysicalNumberOfRows tells an empty sheet apart from one whose only row is 0, since
            // LastRowNum is 0 in both cases. For example, a target that ends at row 9 receives new
            // rows from row 10.
            int target = to.PhysicalNumberOfRows == 0 ? 0 : to.LastRowNum + 1;
            // Starting at 1 skips the source's header row when withHeader is false.
            for (int r = withHeader ? 0 : 1; r <= from.LastRowNum; r++)
            {
                IRow source = from.GetRow(r);
                // The target row is created before the null check, so missing source rows become
                // blank rows and the spacing is kept.
                IRow row = to.CreateRow(target++);
                if (source == null) continue;
                foreach (ICell cell in source.Cells)
                {
                    ICell copy = row.CreateCell(cell.ColumnIndex);
                    // Numeric cells keep their value; every other cell, formulas included, is
                    // written as the text ToString returns.
                    if (cell.CellType == CellType.Numeric) copy.SetCellValue(cell.NumericCellValue);
                    else copy.SetCellValue(cell.ToString());
                    if (withStyle) copy.CellStyle = cell.CellStyle;
                }
            }
        }

        /// <summary>
        /// 刪除第 sheetNo 個工作表 (從 1 起算)
        /// </summary>
        public void DeleteWorkSheet(int sheetNo)
        {
            // Later sheets shift down, so deleting sheet 2 makes the former sheet 3 the new sheet
            // 2.
            workbook.RemoveSheetAt(sheetNo - 1);
        }

        /// <summary>
        /// 依名稱刪除工作表，找不到時丟出例外
        /// </summary>
        public void DeleteWorkSheet(string sheetName)
        {
            int index = workbook.GetSheetIndex(sheetName);
            // GetSheetIndex returns -1 for a name it cannot find.
            if (index < 0) throw new System.ArgumentException("找不到工作表 " + sheetName);
            workbook.RemoveSheetAt(index);
        }

        /// <summary>
        /// 存成 .xls；IsDownloadFile 時一併下載
        /// </summary>
        public void SaveAsFile(string filePath, string fileType)
        {
            string path = LocalPath(filePath);
            using (FileStream stream = File.Create(path))
            {
                workbook.Write(stream);
            }
            // The file is read back from disk so the download matches what was saved. SendFile
            // ends the response.
            if (IsDownloadFile) ShowExcelObj.SendFile(File.ReadAllBytes(path), Path.GetFileName(path));
        }

        private static string LocalPath(string path)
        {
            // Paths written with \ still work where the separator is /.
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }
    }
}
