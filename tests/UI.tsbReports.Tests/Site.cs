/*
 * Supports the page and data checks: Database fills PostgreSQL from seed.sql with its year
 * placeholders replaced; SeededDatabase and DatabaseCollection make xUnit seed once for the
 * "database" collection; SitePage acts as a cookie-keeping browser that replays forms; Workbook
 * turns an NPOI sheet into rows of text. SitePage must be opened first, and each Post rebuilds the
 * form from the Html of the previous response, so the response before a Post has to be HTML rather
 * than an .xls download.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Npgsql;
using Xunit;

namespace UI.tsbReports.Tests
{
    /// <summary>
    /// 測試資料：seed.sql 以今年的民國年填入
    /// </summary>
    public static class Database
    {
        /// <summary>
        /// ROC year, e.g. 2026 - 1911 = 115.
        /// </summary>
        public static readonly int Year = DateTime.Today.Year - 1911;

        public static void Seed()
        {
            // For 2026 the placeholders become 114, 115, 2025 and 2026.
            string sql = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.sql"))
                .Replace("{lastYear}", (Year - 1).ToString()).Replace("{year}", Year.ToString())
                .Replace("{lastAd}", (Year + 1910).ToString()).Replace("{ad}", (Year + 1911).ToString());
            Execute(sql);
        }

        public static void Execute(string sql)
        {
            // Connection string "tsbReports" from the config file; the whole script goes through
            // one command text on its own connection.
            using (NpgsqlConnection connection = new NpgsqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["tsbReports"].ConnectionString))
            using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
        }
    }

    public class SeededDatabase
    {
        public SeededDatabase()
        {
            // xUnit builds this once, before the first test of the collection that uses it.
            Database.Seed();
        }
    }

    /// <summary>
    /// Classes marked with this collection share the seeded database and run one after another, not
    /// in parallel.
    /// </summary>
    [CollectionDefinition("database")]
    public class DatabaseCollection : ICollectionFixture<SeededDatabase>
    {
    }

    /// <summary>
    /// 以瀏覽器的方式開啟頁面、送出表單 (site 由 scripts/test.sh 啟動)
    /// </summary>
    public class SitePage
    {
        /// <summary>
        /// The SITE_URL environment variable wins over the local default; it must end with "/"
        /// because the page name is appended directly.
        /// </summary>
        private static readonly string BaseUrl = Environment.GetEnvironmentVariable("SITE_URL") ?? "http://127.0.0.1:8080/";
        /// <summary>
        /// The cookie container keeps session cookies between the Open and Post calls of one page.
        /// </summary>
        private readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
        private readonly string url;

        public string Html { get; private set; }
        public string ContentType { get; private set; }
        public string FileName { get; private set; }
        public byte[] Body { get; private set; }

        private SitePage(string page)
        {
            url = BaseUrl + page + "/Default.aspx";
            // Blocks on the request; Read fails the test if the status is not OK.
            Read(client.GetAsync(url).Result);
        }

        public static SitePage Open(string page)
        {
            return new SitePage(page);
        }

        /// <summary>
        /// 送出表單：隱藏欄位、文字框與下拉選單目前的值，加上 values 與按下的按鈕
        /// </summary>
        public SitePage Post(string button, params string[] values)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            // Collects every input's name and decoded value, hidden fields included; submit inputs
            // are skipped so that only the pressed button is sent.
            foreach (Match input in Regex.Matches(Html, "<input[^>]*>"))
            {
                string name = Attribute(input.Value, "name");
                if (name != null && Attribute(input.Value, "type") != "submit") form[name] = WebUtility.HtmlDecode(Attribute(input.Value, "value") ?? "");
            }
            foreach (Match select in Regex.Matches(Html, "<select name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                // Takes the selected option, otherwise the first one as a browser would; a select
                // with no options sends "".
                Match option = Regex.Match(select.Groups[2].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
                if (!option.Success) option = Regex.Match(select.Groups[2].Value, "<option value=\"([^\"]*)\"");
                form[select.Groups[1].Value] = WebUtility.HtmlDecode(option.Groups[1].Value);
            }
            // Caller values come in name and value pairs and override the scraped ones.
            for (int i = 0; i < values.Length; i += 2) form[values[i]] = values[i + 1];
            // Sending the button's name as its value makes the page see that button as clicked.
            form[button] = button;
            Read(client.PostAsync(url, new FormUrlEncodedContent(form)).Result);
            // Returns itself with the new response loaded, so checks can chain on it.
            return this;
        }

        /// <summary>
        /// 下拉選單的 (值, 文字)
        /// </summary>
        public List<string[]> Options(string select)
        {
            // Option values are matched only when value is the last attribute before ">", which
            // covers options marked selected as well.
            Match list = Regex.Match(Html, "<select name=\"" + select + "\"[^>]*>(.*?)</select>", RegexOptions.Singleline);
            return Regex.Matches(list.Groups[1].Value, "<option[^>]*value=\"([^\"]*)\">([^<]*)</option>").Cast<Match>()
                .Select(m => new[] { WebUtility.HtmlDecode(m.Groups[1].Value), WebUtility.HtmlDecode(m.Groups[2].Value) }).ToList();
        }

        public string Value(string input)
        {
            Match tag = Regex.Match(Html, "<input[^>]*name=\"" + input + "\"[^>]*>");
            return WebUtility.HtmlDecode(Attribute(tag.Value, "value") ?? "");
        }

        /// <summary>
        /// 下載的 .xls 第一個工作表的儲存格
        /// </summary>
        public List<string[]> Sheet()
        {
            // Fails unless the last response was an .xls download.
            Assert.Equal("application/vnd.ms-excel", ContentType);
            return Workbook.Rows(new HSSFWorkbook(new MemoryStream(Body)).GetSheetAt(0));
        }

        private void Read(HttpResponseMessage response)
        {
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Body = response.Content.ReadAsByteArrayAsync().Result;
            ContentType = response.Content.Headers.ContentType == null ? "" : response.Content.Headers.ContentType.MediaType;
            string disposition = string.Join(";", response.Content.Headers.TryGetValues("Content-Disposition", out IEnumerable<string> d) ? d : new string[0]);
            // The file name is taken from the RFC 5987 filename* form and unescaped, so Chinese
            // names come back readable; it is null when absent.
            Match name = Regex.Match(disposition, "filename\\*=UTF-8''([^;]*)");
            FileName = name.Success ? Uri.UnescapeDataString(name.Groups[1].Value) : null;
            // Html is null after a download, so Options, Value and Post need an HTML response.
            Html = ContentType == "application/vnd.ms-excel" ? null : Encoding.UTF8.GetString(Body);
        }

        private static string Attribute(string tag, string name)
        {
            // The attribute must follow whitespace and use double quotes, so "data-name" does not
            // match "name"; a missing attribute gives null.
            Match m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
            return m.Success ? m.Groups[1].Value : null;
        }
    }

    public static class Workbook
    {
        /// <summary>
        /// 工作表每一列的儲存格文字，數字以一般格式表示
        /// </summary>
        public static List<string[]> Rows(ISheet sheet)
        {
            List<string[]> rows = new List<string[]>();
            // LastRowNum is inclusive; missing rows become empty arrays so list indexes match
            // sheet row numbers.
            for (int r = 0; r <= sheet.LastRowNum; r++)
            {
                IRow row = sheet.GetRow(r);
                // LastCellNum is one past the last cell and -1 for a row with no cells, hence the
                // clamp at 0.
                rows.Add(row == null ? new string[0] : Enumerable.Range(0, Math.Max((int)row.LastCellNum, 0)).Select(c => Text(row.GetCell(c))).ToArray());
            }
            return rows;
        }

        private static string Text(ICell cell)
        {
            if (cell == null) return "";
            // Numbers use the invariant culture, e.g. 2.5 gives "2.5" and 100000 gives "100000".
            return cell.CellType == CellType.Numeric ? cell.NumericCellValue.ToString(CultureInfo.InvariantCulture) : cell.StringCellValue;
        }
    }
}
