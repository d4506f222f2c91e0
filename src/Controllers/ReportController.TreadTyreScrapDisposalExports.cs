/*
 * Builds downloadable tyre reports. Each public action reads JSON from a REST endpoint with a
 * bearer token and turns the body into row objects. It binds those rows and nine header parameters
 * to a local RDLC report, renders PDF or Excel, writes the bytes to a uniquely named file under
 * TempDirectory, and answers with a script that sends the browser to that file under
 * ~/ReportTemp/. The actions share no state; each runs fetch, bind, render, save and redirect in
 * that order. They differ in endpoint, row type, report file and, for the date-based ones, how the
 * period label is built.
 */
using Microsoft.Reporting.WinForms;
using Newtonsoft.Json;
using RFID_TMS.Models;
using RFID_TMS.Models.ReportModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Mvc;

namespace RFID_TMS.Controllers
{
    public partial class ReportController : Controller
    {
        /// <summary>
        /// Percent-encodes a value before it is spliced into a URL template, so characters such as
        /// '/', '?', '&amp;' or a space become %2F, %3F, %26 and %20 and cannot change the path or
        /// query of the request.
        /// </summary>
        private static string EscapeUrlValue(string value)
        {
            // A null value passes through as null; string.Replace then treats the null replacement
            // as empty, so the placeholder is simply removed from the URL.
            return value == null ? null : Uri.EscapeDataString(value);
        }

        /// <summary>
        /// Exports the top-five tread-depth report. It takes no filter, and isPdf picks PDF (true)
        /// or Excel (false, the default).
        /// </summary>
        public void ReportTop5Tread(bool isPdf = false)
        {
            string title = "Report Top 5 Tread Depth";
            // This endpoint has no placeholders, so the URL constant is used unchanged.
            string strWebRequest = Rest.URL_RPT_TOP5_TREAD;
            var webRequest = (HttpWebRequest)WebRequest.Create(strWebRequest);
            // The token goes into a Bearer Authorization header exactly as GetToken returns it.
            var token = GlobarVar.GetToken();
            webRequest.Headers.Add("Authorization", "Bearer " + token);
            webRequest.KeepAlive = false;
            // Timeout and both ServicePoint limits are in milliseconds, so 1000000 allows about
            // 16.7 minutes for a slow report query before a WebException is thrown. The
            // ServicePoint settings apply to the service point shared by requests to that host,
            // not to this request alone.
            webRequest.Timeout = 1000000;
            webRequest.ServicePoint.ConnectionLeaseTimeout = 1000000;
            webRequest.ServicePoint.MaxIdleTime = 1000000;
            // GetResponse throws WebException for error statuses such as 401 or 500, so the action
            // stops here and writes no file; only success codes reach the status check below.
            var webResponse = (HttpWebResponse)webRequest.GetResponse();
            string strResponse = string.Empty;
            // A success code other than 200, for example 204, skips reading and leaves strResponse
            // empty; the bracket wrapping below then yields "[]", no roots and a report with no
            // rows.
            if (webResponse.StatusCode == HttpStatusCode.OK)
            {
                var responseStream = webResponse.GetResponseStream();

                StreamReader responseReader = null;

                // Without a charset in the response headers the reader uses its default UTF-8
                // decoding with byte-order-mark detection; otherwise the declared charset is used,
                // and an unknown name makes GetEncoding throw ArgumentException.
                if (string.IsNullOrEmpty(webResponse.CharacterSet))
                {
                    responseReader = new StreamReader(responseStream);
                }
                else
                {
                    responseReader = new StreamReader(responseStream, Encoding.GetEncoding(webResponse.CharacterSet));
                }

                // ReadToEnd reads the entire body into one string before any parsing starts.
                strResponse = responseReader.ReadToEnd();
                // The response is closed only after ReadToEnd, because the reader draws its text
                // from the response stream.
                webResponse.Close();

            }
            // The body is expected to be one JSON object; wrapping it in brackets turns it into a
            // one-element array so it deserializes as a list of roots. For example, {"data":[...]}
            // becomes [{"data":[...]}] and gives one root.
            var roots = JsonConvert.DeserializeObject<List<RootDataReportTop5Tread>>("[" + strResponse + "]");
            // Starting with an empty list means a response with no roots still hands the report a
            // non-null, zero-row source.
            var rows = new List<DataReportTop5Tread>();
            // Each item replaces rows, so only the last root's data is kept. That is always
            // the single wrapped object. A null data property makes ToList throw
            // ArgumentNullException.
            foreach (RootDataReportTop5Tread item in roots)
            {
                rows = item.data.ToList();
            }

            // Local processing renders from the .rdlc file on disk with data supplied in code,
            // without a report server; Server.MapPath turns the app-relative path into a physical
            // path.
            var report = new ReportViewer
            {
                ProcessingMode = ProcessingMode.Local,
                LocalReport = { ReportPath = Server.MapPath(@"~/Rpt/RptTop5Tread.rdlc") }
            };

            // dd-MMMM-yyyy gives a two-digit day, the full month name in the server's current
            // culture and a four-digit year. This report always labels its period with today's
            // date.
            string periode = DateTime.Now.ToString("dd-MMMM-yyyy");
            // The nine names must match parameters declared in the .rdlc file, because
            // SetParameters rejects a name the report does not define. All values except the
            // report name and the period are fixed text.
            ReportParameter[] arrReportParam = new ReportParameter[9];
            arrReportParam[0] = new ReportParameter("HLogo1", "Logo1");
            arrReportParam[1] = new ReportParameter("HAddress", "Alamat");
            arrReportParam[2] = new ReportParameter("HPhoneHome", "Telp");
            arrReportParam[3] = new ReportParameter("HFax", "Fax");
            arrReportParam[4] = new ReportParameter("HPhoneDirect", "Phone");
            arrReportParam[5] = new ReportParameter("HReportName", title);
            arrReportParam[6] = new ReportParameter("Periode", "Per " + periode);
            arrReportParam[7] = new ReportParameter("CustName", "customer");
            arrReportParam[8] = new ReportParameter("HTitle", "RFID for Tyre Management System");
            // Local reports refuse to load images from external sources unless this flag is set.
            report.LocalReport.EnableExternalImages = true;
            // Clearing before adding leaves exactly one source, named DataSet1; the report
            // definition must use that dataset name for its rows.
            report.LocalReport.DataSources.Clear();
            report.LocalReport.SetParameters(arrReportParam);
            // The rows are passed as model objects, and the report reads their values by the field
            // names its dataset declares.
            report.LocalReport.DataSources.Add(new ReportDataSource("DataSet1", rows));
            report.LocalReport.Refresh();

            byte[] bytes = null;
            String mimetype = "";
            String encoding = "";
            String extension = "";
            String[] streams = null;
            Warning[] warnings = null;

            string fileName = "";

            // Render returns the whole document as one byte array. The "Excel" format selects the
            // Excel 97-2003 renderer, which is why that branch gives its file the .xls extension.
            if (isPdf)
            {
                bytes = report.LocalReport.Render("PDF", null, out mimetype, out encoding, out extension, out streams, out warnings);
                // The name carries the day and a unique part, so no request overwrites another's
                // file.
                fileName = "Report Tyre Top 5 Tread - " + DateTime.Now.ToString("yyyyMMdd") + " " + Guid.NewGuid().ToString("N") + ".pdf";
            }
            else
            {
                bytes = report.LocalReport.Render("Excel", null, out mimetype, out encoding, out extension, out streams, out warnings);
                fileName = "Report Tyre Top 5 Tread - " + DateTime.Now.ToString("yyyyMMdd") + " " + Guid.NewGuid().ToString("N") + ".xls";
            }



            // The path is plain string concatenation, so TempDirectory must end with a directory
            // separator. The second argument is the buffer size, here the file length, so the
            // bytes go out in one buffer. File.Create replaces any existing file of the same name.
            FileStream fs = System.IO.File.Create(TempDirectory + fileName, bytes.Length);
            fs.Write(bytes, 0, bytes.Length);
            fs.Close();

            // The link points at ~/ReportTemp/, so it resolves only when TempDirectory is that
            // folder's physical path. Content turns the leading ~ into the application's virtual
            // root.
            var urlHelper = new UrlHelper(System.Web.HttpContext.Current.Request.RequestContext);
            string urlString = urlHelper.Content("~/ReportTemp/" + fileName);
            // The action returns void and writes the script straight into the response; the
            // browser runs it and navigates to the saved file, which starts the download.
            Response.Write("<script>");
            Response.Write("window.location.href='" + urlString + "';");
            Response.Write("</script>");
        }

        /// <summary>
        /// Exports the master tyre data report for one brand. It matches ReportTop5Tread except for
        /// its URL, row types and .rdlc file.
        /// </summary>
        public void ReportMasterTyre(string brand_id, bool isPdf = false)
        {
            string title = "Report Master Data Tyre";
            // brand_id is escaped before it fills {brand_tire_id}, and {tire_code} is always set
            // to "0". The braces of a brand_id that contained "{tire_code}" would already be
            // encoded as %7B and %7D, so the second Replace cannot match inside it.
            string strWebRequest = Rest.URL_RPT_MASTER_TIRE.Replace("{brand_tire_id}", EscapeUrlValue(brand_id)).Replace("{tire_code}", "0");
            var webRequest = (HttpWebRequest)WebRequest.Create(strWebRequest);
            var token = GlobarVar.GetToken();
            webRequest.Headers.Add("Authorization", "Bearer " + token);
            webRequest.KeepAlive = false;
            webRequest.Timeout = 1000000;
            webRequest.ServicePoint.ConnectionLeaseTimeout = 1000000;
            webRequest.ServicePoint.MaxIdleTime = 1000000;
            var webResponse = (HttpWebResponse)webRequest.GetResponse();
            string strResponse = string.Empty;
            if (webResponse.StatusCode == HttpStatusCode.OK)
            {
                var responseStream = webResponse.GetResponseStream();

                StreamReader responseReader = null;

                if (string.IsNullOrEmpty(webResponse.CharacterSet))
                {
                    responseReader = new StreamReader(responseStream);
                }
                else
                {
                    responseReader = new StreamReader(responseStream, Encoding.GetEncoding(webResponse.CharacterSet));
                }

                strResponse = responseReader.ReadToEnd();
                webResponse.Close();

            }
            var roots = JsonConvert.DeserializeObject<List<RootDataMasterTyre>>("[" + strResponse + "]");
            var rows = new List<DataMasterTyre>();
            foreach (RootDataMasterTyre item in roots)
            {
                rows = item.data.ToList();
            }

            var report = new ReportViewer
            {
                ProcessingMode = ProcessingMode.Local,
                LocalReport = { ReportPath = Server.MapPath(@"~/Rpt/RptMasterTyre.rdlc") }
            };

            string periode = DateTime.Now.ToString("dd-MMMM-yyyy");
            ReportParameter[] arrReportParam = new ReportParameter[9];
            arrReportParam[0] = new ReportParameter("HLogo1", "Logo1");
            arrReportParam[1] = new ReportParameter("HAddress", "Alamat");
            arrReportParam[2] = new ReportParameter("HPhoneHome", "Telp");
            arrReportParam[3] = new ReportParameter("HFax", "Fax");
            arrReportParam[4] = new ReportParameter("HPhoneDirect", "Phone");
            arrReportParam[5] = new ReportParameter("HReportName", title);
            arrReportParam[6] = new ReportParameter("Periode", "Per " + periode);
            arrReportParam[7] = new ReportParameter("CustName", "customer");
            arrReportParam[8] = new ReportParameter("HTitle", "RFID for Tyre Management System");
            report.LocalReport.EnableExternalImages = true;
            report.LocalReport.DataSources.Clear();
            report.LocalReport.SetParameters(arrReportParam);
            report.LocalReport.DataSources.Add(new ReportDataSource("DataSet1", rows));
            report.LocalReport.Refresh();

            byte[] bytes = null;
            String mimetype = "";
            String encoding = "";
            String extension = "";
            String[] streams = null;
            Warning[] warnings = null;

            string fileName = "";

            // Both file names carry the yyyyMMdd day stamp and a 32-hex-digit Guid, so repeated
            // requests on the same day get separate files.
            if(isPdf)
            {
                bytes = report.LocalReport.Render("PDF", null, out mimetype, out encoding, out extension, out streams, out warnings);
                fileName = "Report Master Tyre - " + DateTime.Now.ToString("yyyyMMdd") + " " + Guid.NewGuid().ToString("N") + ".pdf";
            }
            else
            {
                bytes = report.LocalReport.Render("Excel", null, out mimetype, out encoding, out extension, out streams, out warnings);
                fileName = "Report Master Tyre - " + DateTime.Now.ToString("yyyyMMdd") + " " + Guid.NewGuid().ToString("N") + ".xls";
            }



            FileStream fs = System.IO.File.Create(TempDirectory + fileName, bytes.Length);
            fs.Write(bytes, 0, bytes.Length);
            fs.Close();

            var urlHelper = new UrlHelper(System.Web.HttpContext.Current.Request.RequestContext);
            string urlString = urlHelper.Content("~/ReportTemp/" + fileName);
            Response.Write("<script>");
            Response.Write("window.location.href='" + urlString + "';");
            Response.Write("</script>");
        }


        /// <summary>
        /// Exports scrapped tyres between two dates. StartDate and EndDate go into the URL as given
        /// and also drive the period label; the text "0" marks a date as not supplied.
        /// </summary>
        public void ReportTireScrap(string StartDate, string EndDate, bool isPdf = false)
        {
            string title = "Report Tyre Scrap";
            var dateFrom = StartDate;
            var dateTo = EndDate;
            // Both values pass through EscapeUrlValue, so a date written with slashes reaches the
            // server with %2F in place of each slash.
            string strWebRequest = Rest.URL_RPT_SCRAP.Replace("{date_start}", EscapeUrlValue(StartDate)).Replace("{date_end}", EscapeUrlValue(EndDate)); ;
            var webRequest = (HttpWebRequest)WebRequest.Create(strWebRequest);
            var token = GlobarVar.GetToken();
            webRequest.Headers.Add("Authorization", "Bearer " + token);
            webRequest.KeepAlive = false;
            webRequest.Timeout = 1000000;
            webRequest.ServicePoint.ConnectionLeaseTimeout = 1000000;
            webRequest.ServicePoint.MaxIdleTime = 1000000;
            var webResponse = (HttpWebResponse)webRequest.GetResponse();
            string strResponse = string.Empty;
            if (webResponse.StatusCode == HttpStatusCode.OK)
            {
                var responseStream = webResponse.GetResponseStream();

                StreamReader responseReader = null;

                if (string.IsNullOrEmpty(webResponse.CharacterSet))
                {
                    responseReader = new StreamReader(responseStream);
                }
                else
                {
                    responseReader = new StreamReader(responseStream, Encoding.GetEncoding(webResponse.CharacterSet));
                }

                strResponse = responseReader.ReadToEnd();
                webResponse.Close();

            }
            var roots = JsonConvert.DeserializeObject<List<RootDataReportScrap>>("[" + strResponse + "]");
            var rows = new List<DataReportScrap>();
            foreach (RootDataReportScrap item in roots)
            {
                rows = item.data.ToList();
            }

            var report = new ReportViewer
            {
                ProcessingMode = ProcessingMode.Local,
                LocalReport = { ReportPath = Server.MapPath(@"~/Rpt/RptTireScrap.rdlc") }
            };

            // The label starts as today's date without the "Per " prefix. That bare value is what
            // remains when StartDate is set but EndDate is "0", since neither branch below matches
            // that case.
            string periode = DateTime.Now.ToString("dd-MMMM-yyyy");

            // DateTime.Parse uses the server's current culture. An ambiguous text in which day and
            // month are both below 13 is read in that culture's order, and unparseable text throws
            // FormatException before any report is built.
            if (dateFrom != "0" && dateTo != "0")
            {
                var fromLabel = DateTime.Parse(dateFrom).ToString("dd-MMMM-yyyy");
                var toLabel = DateTime.Parse(dateTo).ToString("dd-MMMM-yyyy");
                // The comparison is on the raw strings, so the same day written in two different
                // ways gets the from / to form with both sides equal.
                if (dateFrom == dateTo)
                {
                    periode = "Per " + fromLabel;
                }
                else
                {
                    periode = "Per " + fromLabel + " / " + toLabel;
                }
            }
            else if (dateFrom == "0")
            {
                // A "0" start date labels the period with today, whatever EndDate holds.
                periode = "Per " + DateTime.Now.ToString("dd-MMMM-yyyy");
            }
            ReportParameter[] arrReportParam = new ReportParameter[9];
            arrReportParam[0] = new ReportParameter("HLogo1", "Logo1");
            arrReportParam[1] = new ReportParameter("HAddress", "Alamat");
            arrReportParam[2] = new ReportParameter("HPhoneHome", "Telp");
            arrReportParam[3] = new ReportParameter("HFax", "Fax");
            arrReportParam[4] = new ReportParameter("HPhoneDirect", "Phone");
            arrReportParam[5] = new ReportParameter("HReportName", title);
            // Unlike the first two reports, Periode receives the finished label with its prefix
            // instead of having "Per " added here.
            arrReportParam[6] = new ReportParameter("Periode", periode);
            arrReportParam[7] = new ReportParameter("CustName", "customer");
            arrReportParam[8] = new ReportParameter("HTitle", "RFID for Tyre Management System");
            report.LocalReport.EnableExternalImages = true;
            report.LocalReport.DataSources.Clear();
            report.LocalReport.SetParameters(arrReportParam);
            report.LocalReport.DataSources.Add(new ReportDataSource("DataSet1", rows));
            report.LocalReport.Refresh();

            byte[] bytes = null;
            String mimetype = "";
            String encoding = "";
            String extension = "";
            String[] streams = null;
            Warning[] warnings = null;

            string fileName = "";

            if (isPdf)
            {
                bytes = report.LocalReport.Render("PDF", null, out mimetype, out encoding, out extension, out streams, out warnings);
                // This report uses day-month-year in the file name, unlike the year-month-day
                // names of the first two reports. A unique part keeps same-day requests apart.
                fileName = "Report Tyre Scrap - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".pdf";
            }
            else
            {
                bytes = report.LocalReport.Render("Excel", null, out mimetype, out encoding, out extension, out streams, out warnings);
                fileName = "Report Tyre Scrap - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".xls";
            }


            FileStream fs = System.IO.File.Create(TempDirectory + fileName, bytes.Length);
            fs.Write(bytes, 0, bytes.Length);
            fs.Close();

            var urlHelper = new UrlHelper(System.Web.HttpContext.Current.Request.RequestContext);
            string urlString = urlHelper.Content("~/ReportTemp/" + fileName);
            Response.Write("<script>");
            Response.Write("window.location.href='" + urlString + "';");
            Response.Write("</script>");
        }

        /// <summary>
        /// Exports disposed tyres for a date range using the disposal endpoint and
        /// RptDisposal.rdlc. The period label and the "0" convention work as in ReportTireScrap.
        /// </summary>
        public void ReportTireDisposal(string StartDate, string EndDate, bool isPdf = false)
        {
            string title = "Report Tyre Dispose";
            var dateFrom = StartDate;
            var dateTo = EndDate;
            string strWebRequest = Rest.URL_RPT_DISPOSAL.Replace("{date_start}", EscapeUrlValue(StartDate)).Replace("{date_end}", EscapeUrlValue(EndDate)); ;
            var webRequest = (HttpWebRequest)WebRequest.Create(strWebRequest);
            var token = GlobarVar.GetToken();
            webRequest.Headers.Add("Authorization", "Bearer " + token);
            webRequest.KeepAlive = false;
            webRequest.Timeout = 1000000;
            webRequest.ServicePoint.ConnectionLeaseTimeout = 1000000;
            webRequest.ServicePoint.MaxIdleTime = 1000000;
            var webResponse = (HttpWebResponse)webRequest.GetResponse();
            string strResponse = string.Empty;
            if (webResponse.StatusCode == HttpStatusCode.OK)
            {
                var responseStream = webResponse.GetResponseStream();

                StreamReader responseReader = null;

                if (string.IsNullOrEmpty(webResponse.CharacterSet))
                {
                    responseReader = new StreamReader(responseStream);
                }
                else
                {
                    responseReader = new StreamReader(responseStream, Encoding.GetEncoding(webResponse.CharacterSet));
                }

                strResponse = responseReader.ReadToEnd();
                webResponse.Close();

            }
            var roots = JsonConvert.DeserializeObject<List<RootDataReportDisposal>>("[" + strResponse + "]");
            var rows = new List<DataReportDisposal>();
            foreach (RootDataReportDisposal item in roots)
            {
                rows = item.data.ToList();
            }

            var report = new ReportViewer
            {
                ProcessingMode = ProcessingMode.Local,
                LocalReport = { ReportPath = Server.MapPath(@"~/Rpt/RptDisposal.rdlc") }
            };

            // As in ReportTireScrap, today's date without a prefix stays the label when StartDate
            // is set and EndDate is "0".
            string periode = DateTime.Now.ToString("dd-MMMM-yyyy");

            if (dateFrom != "0" && dateTo != "0")
            {
                var fromLabel = DateTime.Parse(dateFrom).ToString("dd-MMMM-yyyy");
                var toLabel = DateTime.Parse(dateTo).ToString("dd-MMMM-yyyy");
                if (dateFrom == dateTo)
                {
                    periode = "Per " + fromLabel;
                }
                else
                {
                    periode = "Per " + fromLabel + " / " + toLabel;
                }
            }
            else if (dateFrom == "0")
            {
                periode = "Per " + DateTime.Now.ToString("dd-MMMM-yyyy");
            }
            ReportParameter[] arrReportParam = new ReportParameter[9];
            arrReportParam[0] = new ReportParameter("HLogo1", "Logo1");
            arrReportParam[1] = new ReportParameter("HAddress", "Alamat");
            arrReportParam[2] = new ReportParameter("HPhoneHome", "Telp");
            arrReportParam[3] = new ReportParameter("HFax", "Fax");
            arrReportParam[4] = new ReportParameter("HPhoneDirect", "Phone");
            arrReportParam[5] = new ReportParameter("HReportName", title);
            arrReportParam[6] = new ReportParameter("Periode", periode);
            arrReportParam[7] = new ReportParameter("CustName", "customer");
            arrReportParam[8] = new ReportParameter("HTitle", "RFID for Tyre Management System");
            report.LocalReport.EnableExternalImages = true;
            report.LocalReport.DataSources.Clear();
            report.LocalReport.SetParameters(arrReportParam);
            report.LocalReport.DataSources.Add(new ReportDataSource("DataSet1", rows));
            report.LocalReport.Refresh();

            byte[] bytes = null;
            String mimetype = "";
            String encoding = "";
            String extension = "";
            String[] streams = null;
            Warning[] warnings = null;

            string fileName = "";
            if(isPdf)
            {
                bytes = report.LocalReport.Render("PDF", null, out mimetype, out encoding, out extension, out streams, out warnings);
                fileName = "Report Tyre Dispose - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".pdf";
            }
            else
            {
                bytes = report.LocalReport.Render("Excel", null, out mimetype, out encoding, out extension, out streams, out warnings);
                // The name follows ReportTireDisposalExcel's; the unique part keeps the two apart.
                fileName = "Report Tyre Dispose - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".xls";
            }


            FileStream fs = System.IO.File.Create(TempDirectory + fileName, bytes.Length);
            fs.Write(bytes, 0, bytes.Length);
            fs.Close();

            var urlHelper = new UrlHelper(System.Web.HttpContext.Current.Request.RequestContext);
            string urlString = urlHelper.Content("~/ReportTemp/" + fileName);
            Response.Write("<script>");
            Response.Write("window.location.href='" + urlString + "';");
            Response.Write("</script>");
        }

        /// <summary>
        /// Runs the same fetch, period label and file naming as ReportTireDisposal but binds the
        /// rows to RptDisposalExcel.rdlc. The isPdf flag still applies, so passing true renders
        /// this layout as PDF.
        /// </summary>
        public void ReportTireDisposalExcel(string StartDate, string EndDate, bool isPdf = false)
        {
            string title = "Report Tyre Dispose";
            var dateFrom = StartDate;
            var dateTo = EndDate;
            string strWebRequest = Rest.URL_RPT_DISPOSAL.Replace("{date_start}", EscapeUrlValue(StartDate)).Replace("{date_end}", EscapeUrlValue(EndDate)); ;
            var webRequest = (HttpWebRequest)WebRequest.Create(strWebRequest);
            var token = GlobarVar.GetToken();
            webRequest.Headers.Add("Authorization", "Bearer " + token);
            webRequest.KeepAlive = false;
            webRequest.Timeout = 1000000;
            webRequest.ServicePoint.ConnectionLeaseTimeout = 1000000;
            webRequest.ServicePoint.MaxIdleTime = 1000000;
            var webResponse = (HttpWebResponse)webRequest.GetResponse();
            string strResponse = string.Empty;
            if (webResponse.StatusCode == HttpStatusCode.OK)
            {
                var responseStream = webResponse.GetResponseStream();

                StreamReader responseReader = null;

                if (string.IsNullOrEmpty(webResponse.CharacterSet))
                {
                    responseReader = new StreamReader(responseStream);
                }
                else
                {
                    responseReader = new StreamReader(responseStream, Encoding.GetEncoding(webResponse.CharacterSet));
                }

                strResponse = responseReader.ReadToEnd();
                webResponse.Close();

            }
            var roots = JsonConvert.DeserializeObject<List<RootDataReportDisposal>>("[" + strResponse + "]");
            var rows = new List<DataReportDisposal>();
            foreach (RootDataReportDisposal item in roots)
            {
                rows = item.data.ToList();
            }


            // Only the report definition differs from ReportTireDisposal, so DataSet1 and all nine
            // parameter names must also be declared in this .rdlc file.
            var report = new ReportViewer
            {
                ProcessingMode = ProcessingMode.Local,
                LocalReport = { ReportPath = Server.MapPath(@"~/Rpt/RptDisposalExcel.rdlc") }
            };

            string periode = DateTime.Now.ToString("dd-MMMM-yyyy");

            if (dateFrom != "0" && dateTo != "0")
            {
                var fromLabel = DateTime.Parse(dateFrom).ToString("dd-MMMM-yyyy");
                var toLabel = DateTime.Parse(dateTo).ToString("dd-MMMM-yyyy");
                if (dateFrom == dateTo)
                {
                    periode = "Per " + fromLabel;
                }
                else
                {
                    periode = "Per " + fromLabel + " / " + toLabel;
                }
            }
            else if (dateFrom == "0")
            {
                periode = "Per " + DateTime.Now.ToString("dd-MMMM-yyyy");
            }
            ReportParameter[] arrReportParam = new ReportParameter[9];
            arrReportParam[0] = new ReportParameter("HLogo1", "Logo1");
            arrReportParam[1] = new ReportParameter("HAddress", "Alamat");
            arrReportParam[2] = new ReportParameter("HPhoneHome", "Telp");
            arrReportParam[3] = new ReportParameter("HFax", "Fax");
            arrReportParam[4] = new ReportParameter("HPhoneDirect", "Phone");
            arrReportParam[5] = new ReportParameter("HReportName", title);
            arrReportParam[6] = new ReportParameter("Periode", periode);
            arrReportParam[7] = new ReportParameter("CustName", "customer");
            arrReportParam[8] = new ReportParameter("HTitle", "RFID for Tyre Management System");
            report.LocalReport.EnableExternalImages = true;
            report.LocalReport.DataSources.Clear();
            report.LocalReport.SetParameters(arrReportParam);
            report.LocalReport.DataSources.Add(new ReportDataSource("DataSet1", rows));
            report.LocalReport.Refresh();

            byte[] bytes = null;
            String mimetype = "";
            String encoding = "";
            String extension = "";
            String[] streams = null;
            Warning[] warnings = null;

            string fileName = "";
            if (isPdf)
            {
                bytes = report.LocalReport.Render("PDF", null, out mimetype, out encoding, out extension, out streams, out warnings);
                fileName = "Report Tyre Dispose - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".pdf";
            }
            else
            {
                bytes = report.LocalReport.Render("Excel", null, out mimetype, out encoding, out extension, out streams, out warnings);
                fileName = "Report Tyre Dispose - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".xls";
            }

            // As in the other exports, the temporary file name is TempDirectory concatenated with
            // the generated name, and its buffer size equals the rendered length.
            FileStream fs = System.IO.File.Create(TempDirectory + fileName, bytes.Length);
            fs.Write(bytes, 0, bytes.Length);
            fs.Close();

            var urlHelper = new UrlHelper(System.Web.HttpContext.Current.Request.RequestContext);
            string urlString = urlHelper.Content("~/ReportTemp/" + fileName);
            Response.Write("<script>");
            Response.Write("window.location.href='" + urlString + "';");
            Response.Write("</script>");
        }

    }
}
