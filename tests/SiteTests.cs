/*
 * Drives the running site over HTTP and reads the returned HTML with regular expressions. Post
 * fetches Admin.aspx first and copies its dropdown choices, button value and hidden state fields,
 * so every postback matches the page just served. The tests share the site's database with earlier
 * runs, so they judge each action by comparing options or codes before and after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace QRCode.Tests
{
    /// <summary>
    /// The site's jobs over HTTP against the host that ./start runs, posting back as a browser does.
    /// </summary>
    public class SiteTests
    {
        /// <summary>
        /// The port comes from PORT and defaults to 8080.
        /// </summary>
        private static readonly string Site = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("PORT") ?? "8080") + "/";
        private static readonly HttpClient Client = new HttpClient();

        private static string Get(string path)
        {
            // Blocks on the task, so a non-success status surfaces as an exception and fails the
            // test.
            return Client.GetStringAsync(Site + path).Result;
        }

        private static List<string> Options(string page, string list)
        {
            // The lazy match with Singleline stops at the first closing tag across line breaks. A
            // missing select gives an empty string and so an empty list.
            var select = Regex.Match(page, "<select name=\"" + list + "\"[^>]*>(.*?)</select>", RegexOptions.Singleline).Groups[1].Value;
            // Each entry is "value=text", so value 3 with text "A-500g" becomes "3=A-500g".
            // Callers take part 0 of a split on '=' for the value and part 1 for the text.
            return Regex.Matches(select, "<option[^>]*value=\"([^\"]*)\"[^>]*>([^<]*)<").Cast<Match>()
                .Select(m => m.Groups[1].Value + "=" + WebUtility.HtmlDecode(m.Groups[2].Value)).ToList();
        }

        private static List<string> Codes(string page)
        {
            // Codes are taken from the scan links in order of appearance, and duplicates are kept.
            return Regex.Matches(page, "ScanJar.aspx\\?Code=(\\w+)").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
        }

        private static bool Listed(string page, string code, string brandNorm, int scans)
        {
            // The name is HTML-encoded the way the page renders it and then regex-escaped, so
            // "A&B" is sought as "A&amp;B". Whitespace is allowed between cells.
            return Regex.IsMatch(page, "<td>" + code + "</td>\\s*<td>" + Regex.Escape(WebUtility.HtmlEncode(brandNorm)) + "</td>\\s*<td>" + scans + "</td>");
        }

        /// <summary>Posts the Admin form with the first brand and brand-norm chosen, as a browser does.</summary>
        private static string Post(string button, string field, string value)
        {
            var page = Get("Admin.aspx");
            var form = new Dictionary<string, string>
            {
                ["ddlBrand"] = Options(page, "ddlBrand")[0].Split('=')[0],
                ["ddlBrandNorms"] = Options(page, "ddlBrandNorms")[0].Split('=')[0],
                ["txtBrand"] = "",
                ["txtCount"] = "",
                [button] = Regex.Match(page, "name=\"" + button + "\" value=\"([^\"]*)\"").Groups[1].Value,
            };
            // ASP.NET WebForms checks these fields against the page it issued, so they must come
            // from the page fetched just above.
            foreach (var hidden in new[] { "__VIEWSTATE", "__EVENTVALIDATION" })
            {
                form[hidden] = Regex.Match(page, "id=\"" + hidden + "\" value=\"([^\"]*)\"").Groups[1].Value;
            }
            // Set last so that it overrides the empty txtBrand or txtCount default.
            form[field] = value;
            var response = Client.PostAsync(Site + "Admin.aspx", new FormUrlEncodedContent(form)).Result;
            return response.EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result;
        }

        [Fact]
        public void AddNormListsItUnderItsBrandAndBrandsStayDistinct()
        {
            // A fresh name keeps repeated runs from matching rows left by earlier ones.
            var norm = "N" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var page = Post("btnAddBrand", "txtBrand", norm);

            var brands = Options(page, "ddlBrand");
            Assert.Equal(brands.Distinct(), brands);
            // The first brand's option value is used as its name, and the new norm must show as
            // "Brand-norm" with a numeric value.
            Assert.Contains(Options(page, "ddlBrandNorms"), o => Regex.IsMatch(o, "^\\d+=" + brands[0].Split('=')[0] + "-" + norm + "$"));
        }

        [Fact]
        public void AddNormWithEmptyBoxAddsNothing()
        {
            var before = Options(Get("Admin.aspx"), "ddlBrandNorms");
            Assert.Equal(before, Options(Post("btnAddBrand", "txtBrand", ""), "ddlBrandNorms"));
        }

        [Fact]
        public void CreateCodesListsThatManyDistinctCodesWithTheirNorm()
        {
            var before = Codes(Get("Admin.aspx"));
            var page = Post("btnCreate", "txtCount", "20");

            // New codes are what appear after the post but not before it.
            var created = Codes(page).Except(before).ToList();
            Assert.Equal(20, created.Distinct().Count());
            Assert.All(created, code => Assert.Equal(13, code.Length));
            // The first new code must be listed under the first brand norm with 0 scans.
            Assert.True(Listed(page, created[0], Options(page, "ddlBrandNorms")[0].Split('=')[1], 0));
        }

        [Theory]
        [InlineData("")]
        [InlineData("abc")]
        public void CreateCodesWithBadCountCreatesNothing(string count)
        {
            var before = Codes(Get("Admin.aspx"));
            Assert.Equal(before, Codes(Post("btnCreate", "txtCount", count)));
        }

        [Fact]
        public void ScanCountsEachScanButNotAReload()
        {
            var admin = Post("btnCreate", "txtCount", "1");
            var code = Codes(admin).Last();

            // GetAsync follows the redirect, so RequestUri is the final address that gained a sid.
            var scan = Client.GetAsync(Site + "ScanJar.aspx?Code=" + code).Result;
            var reload = scan.RequestMessage.RequestUri;
            Assert.Contains("&sid=", reload.Query);
            Assert.Contains("<span id=\"count\">1</span>", scan.Content.ReadAsStringAsync().Result);
            // Reloading that address must not count the scan again, while the fresh scan below
            // raises it to 2.
            Assert.Contains("<span id=\"count\">1</span>", Client.GetStringAsync(reload).Result);
            Assert.Contains("<span id=\"count\">2</span>", Get("ScanJar.aspx?Code=" + code));
            Assert.True(Listed(Get("Admin.aspx"), code, Options(admin, "ddlBrandNorms")[0].Split('=')[1], 2));
        }

        [Fact]
        public void ScansAtTheSameTimeEachShowTheirOwnCode()
        {
            // All ten requests share one sid, so each page must still show the code its own
            // request named.
            var sid = Guid.NewGuid().ToString();
            // A WebClient on a thread of its own each: Mono's shared HttpClient sends these one by one.
            var pages = Enumerable.Range(0, 10).Select(i => Task.Factory.StartNew(
                () => new WebClient().DownloadString(Site + "ScanJar.aspx?Code=C" + i + "&sid=" + sid), TaskCreationOptions.LongRunning)).ToList();
            for (int i = 0; i < pages.Count; i++)
            {
                Assert.Contains("<span id=\"code\">C" + i + "</span>", pages[i].Result);
            }
        }

        [Fact]
        public void ScanOfUnknownCodeShowsZero()
        {
            var page = Get("ScanJar.aspx?Code=UNKNOWN");
            Assert.Contains("<span id=\"code\">UNKNOWN</span>", page);
            Assert.Contains("<span id=\"count\">0</span>", page);
        }
    }
}
