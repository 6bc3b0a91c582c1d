/*
 * Drives a running copy of the web part page over HTTP, reading the returned HTML with regular
 * expressions and posting forms back as the page's postback script would. Each test starts from a
 * fresh GET in Open, which waits for the server to come up. PostBack and Submit replace the stored
 * page with the response, so every later match reads the newest page. The only state carried from
 * one request to the next is the hidden fields that PostBack copies back, such as ASP.NET's view
 * state.
 */
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using NUnit.Framework;

namespace RadGridAutoRefreshWebPart.Tests
{
    [TestFixture]
    public class WebPartTests
    {
        private const string Address = "http://127.0.0.1:8080/Default.aspx";

        private string page;

        [SetUp]
        public void Open()
        {
            // The filter catches the WebException only while tries is below 60, so there are at
            // most 61 attempts one second apart, and the last failure propagates and fails the
            // test.
            for (int tries = 0; ; tries++)
            {
                try
                {
                    this.page = new WebClient().DownloadString(Address);
                    return;
                }
                catch (WebException) when (tries < 60)
                {
                    Thread.Sleep(1000);
                }
            }
        }

        private string[] Matches(string pattern)
        {
            // Patterns must put the wanted text in their first group. An empty array means nothing
            // matched.
            return Regex.Matches(this.page, pattern).Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        }

        private string[] Cells(string field)
        {
            // Only a cell whose whole text starts with the field name and a space counts. For
            // example, with field "LastTrade", a cell reading "LastTrade 12" yields "LastTrade
            // 12".
            return this.Matches("<td[^>]*>(" + field + " [^<]*)</td>");
        }

        private void PostBack(string target, string argument, params string[] fields)
        {
            NameValueCollection form = new NameValueCollection();
            // The pattern relies on hidden inputs being rendered with their attributes in the
            // order type, name, id, value.
            foreach (Match hidden in Regex.Matches(this.page, "type=\"hidden\" name=\"([^\"]*)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
            {
                form[hidden.Groups[1].Value] = hidden.Groups[2].Value;
            }
            form["__EVENTTARGET"] = target;
            form["__EVENTARGUMENT"] = argument;
            // The combo box is posted on every request so that it keeps its current value. When no
            // option is marked selected, it falls back to "05". Fields passed by the caller are
            // assigned afterwards and so override it.
            form["WebPart1$radCombo"] = this.Matches("selected=\"selected\" value=\"(\\d+)\"").DefaultIfEmpty("05").First();
            // The fields come as name and value pairs, so their count must be even, or fields[i +
            // 1] is out of range.
            for (int i = 0; i < fields.Length; i += 2)
            {
                form[fields[i]] = fields[i + 1];
            }
            this.page = Encoding.UTF8.GetString(new WebClient().UploadValues(Address, form));
        }

        private void Submit(params int[] checkedRows)
        {
            // Checkboxes are indexed by their order in the page, so row n of the grid maps to
            // boxes[n].
            string[] boxes = this.Matches("type=\"checkbox\" name=\"([^\"]*)\"");
            string button = this.Matches("name=\"([^\"]*)\" value=\"Submit selection\"")[0];
            // With an empty target and argument, the postback is a button click identified by the
            // button's own name and value. Checked boxes send "on", and unchecked ones are left
            // out, as a browser does.
            this.PostBack("", "", checkedRows.SelectMany(row => new[] { boxes[row], "on" }).Concat(new[] { button, "Submit selection" }).ToArray());
        }

        [Test]
        public void PageShowsGridAndControls()
        {
            // The optional anchor allows for headers rendered as sort links. The empty last header
            // belongs to the checkbox column.
            Assert.AreEqual(new[] { "StockTicker", "LastTrade", "Change", "LastUpdated", "" }, this.Matches("<th scope=\"col\">(?:<a [^>]*>)?(\\w*)"));
            Assert.AreEqual(5, this.Cells("StockTicker").Length);
            Assert.AreEqual(5, this.Matches("<td style=\"font-weight:bold;\">(Change )").Length);
            Assert.AreEqual(5, this.Matches("(type=\"checkbox\")").Length);
            Assert.AreEqual(new[] { "05", "15", "25" }, this.Matches("<option value=\"\\d+\">(\\d+)</option>"));
            StringAssert.Contains("value=\"A text field control\"", this.page);
            StringAssert.Contains("value=\"Submit selection\"", this.page);
            StringAssert.Contains("<span id=\"WebPart1_selectionLable\"></span>", this.page);
            // This checks the onsubmit statement that RadScriptManager registers, ending in its
            // appended "null;".
            StringAssert.IsMatch("WebForm_OnSubmit = function \\(\\) \\{\\s*_spFormOnSubmitWrapper\\(\\);null;\\s*return true;", this.page);
            StringAssert.Contains("_spOriginalFormAction = document.forms[0].action;_spSuppressFormOnSubmitWrapper=true;", this.page);
            Assert.AreEqual(1, this.Matches("(PageRequestManager._initialize)").Length);
            // One part gives 5 ticker cells, and this request is expected to give 10.
            this.page = new WebClient().DownloadString(Address + "?parts=2");
            Assert.AreEqual(10, this.Cells("StockTicker").Length);
        }

        [Test]
        public void ChoosingInComboRefreshesGrid()
        {
            string[] first = this.Cells("StockTicker");
            this.PostBack("WebPart1$radCombo", "", "WebPart1$radCombo", "15");
            string[] second = this.Cells("StockTicker");
            Assert.AreEqual(5, second.Length);
            // No ticker cell from the first page may reappear after the combo box changes.
            Assert.IsEmpty(second.Intersect(first));
            StringAssert.Contains("selected=\"selected\" value=\"15\"", this.page);
            this.PostBack("WebPart1$radCombo", "", "WebPart1$radCombo", "25");
            Assert.IsEmpty(this.Cells("StockTicker").Intersect(second));
        }

        [Test]
        public void SubmitReportsCheckedRowsAndKeepsRows()
        {
            string[] rows = this.Cells("StockTicker");
            this.Submit(0, 2);
            StringAssert.Contains("Selected items: 2", this.page);
            Assert.AreEqual(rows, this.Cells("StockTicker"));
            // The boxes with ids ending _0 and _2 must still be rendered checked after the
            // postback.
            Assert.AreEqual(new[] { "_0", "_2" }, this.Matches("(_\\d)\" type=\"checkbox\" name=\"[^\"]*\" checked"));
            this.Submit();
            StringAssert.Contains("Selected items: 0", this.page);
            Assert.AreEqual(rows, this.Cells("StockTicker"));
        }

        [Test]
        public void HeaderSortsAndComboClearsSort()
        {
            // "Sort$" plus a field is the GridView's postback argument for sorting on that field.
            // The first click sorts ascending.
            this.PostBack("WebPart1$RadGrid1", "Sort$LastTrade");
            Assert.That(this.Cells("LastTrade"), Is.Ordered);
            // Changing the combo box is expected to clear the sort, so the next header click sorts
            // ascending again rather than descending.
            this.PostBack("WebPart1$radCombo", "", "WebPart1$radCombo", "15");
            this.PostBack("WebPart1$RadGrid1", "Sort$LastTrade");
            Assert.That(this.Cells("LastTrade"), Is.Ordered);
            // A second click on the same header flips the order to descending.
            this.PostBack("WebPart1$RadGrid1", "Sort$LastTrade");
            Assert.That(this.Cells("LastTrade"), Is.Ordered.Descending);
        }
    }
}
