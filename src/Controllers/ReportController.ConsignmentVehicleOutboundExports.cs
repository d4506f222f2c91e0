/*
 * Four report actions fetch JSON rows from a REST endpoint and render them through a local RDLC
 * layout into PDF or Excel bytes. Each saves the bytes under TempDirectory and answers with a
 * script that sends the browser to the saved file. Every action follows the same path. It fills a
 * URL template from Rest with escaped query values and calls it with the bearer token from
 * GlobarVar. It then wraps the body in brackets, deserializes it, binds the last root's data list
 * as DataSet1, sets nine header parameters, renders, writes the file and redirects to
 * ~/ReportTemp/. The actions do not call one another; they share only the controller's Server,
 * Response and TempDirectory folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Dapper;
using System.Data.SqlClient;
using RFID_TMS.Models;
using System.Net;
using Newtonsoft.Json;
using System.IO;
using RFID_TMS.Models.Extensions;
using Microsoft.Reporting.WinForms;
using System.Threading;

namespace RFID_TMS.Controllers
{
    public partial class ReportController : Controller
    {

        /// <summary>
        /// Consignment export. The literal "0" in a date is treated as "no date" by the title logic
        /// below. The action returns void, so its whole output is the redirect script. Unlike the
        /// other three, its URL carries only the two dates and no user id.
        /// </summary>
        public void ReportConsignmentForExcel(string StartDate, string EndDate, bool isPdf = false)
        {
            // Passed as HReportName only; the saved file name uses its own literal prefix below.
            string reportname = "Report Consignment";
            string tglawal = StartDate;
            string tglakhir = EndDate;


            // Dates are escaped so spaces, slashes or colons in a date string cannot break the
            // query. Null becomes an empty string first because Uri.EscapeDataString throws on
            // null.
            string url = Rest.URL_RPT_CONSIGNMENT.Replace("{date_start}", Uri.EscapeDataString(StartDate ?? string.Empty)).Replace("{date_end}", Uri.EscapeDataString(EndDate ?? string.Empty));
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
            // A token is fetched on every call and sent as a bearer credential.
            var token = GlobarVar.GetToken();
            webRequest.Headers.Add("Authorization", "Bearer " + token);
            // With KeepAlive off, the connection is closed after this response instead of going
            // back to the pool.
            webRequest.KeepAlive = false;
            // 1000 * 1000 ms is 1,000,000 ms, about 16 minutes 40 seconds, so a slow report query
            // can hold this request that long before a WebException ends it. The lease and idle
            // values on the host's ServicePoint use the same span.
            webRequest.Timeout = 1000 * 1000;
            webRequest.ServicePoint.ConnectionLeaseTimeout = 1000 * 1000;
            webRequest.ServicePoint.MaxIdleTime = 1000 * 1000;

            // GetResponse throws a WebException for 4xx and 5xx statuses, so nothing is rendered
            // or written then. The check below only separates 200 from other success codes.
            HttpWebResponse responseweb = (HttpWebResponse)webRequest.GetResponse();


            string Results = string.Empty;
            // For a success code other than 200, such as 204, Results stays empty. The
            // deserializer then sees "[]" and the report renders with no rows.
            if (responseweb.StatusCode == HttpStatusCode.OK)
            {
                Stream responseStream = responseweb.GetResponseStream();
                StreamReader reader = null;
                // The charset the server declared is used when present; otherwise StreamReader
                // defaults to UTF-8 with byte-order-mark detection.
                if (string.IsNullOrEmpty(responseweb.CharacterSet))
                    reader = new StreamReader(responseStream);
                else
                    reader = new StreamReader(responseStream, System.Text.Encoding.GetEncoding(responseweb.CharacterSet));
                // The body is read in one piece, and closing the response also releases the stream
                // the reader wraps.
                Results = reader.ReadToEnd();
                responseweb.Close();
            }



            // The endpoint answers with one JSON object, and the brackets let it deserialize as a
            // one-element list. An empty body becomes "[]", an empty list.
            var rootconsignment = JsonConvert.DeserializeObject<List<Models.ReportModels.RootDataReportConsignment>>("[" + Results + "]");
            List<Models.ReportModels.DataReportConsignment> parsData = new List<Models.ReportModels.DataReportConsignment>();

            // Each pass overwrites parsData, so with several roots only the last one's rows are
            // bound. With no roots, the empty list created above is kept.
            foreach (var item in rootconsignment)
            {
                // ToList copies the rows into a new list that the report data source then holds.
                parsData = item.data.ToList();
            }

            // Only LocalReport is used. In local mode, rendering runs in this process from the
            // RDLC file, with no report server.
            var rpt = new ReportViewer();
            rpt.ProcessingMode = ProcessingMode.Local;
            // MapPath turns the app-relative layout path into a disk path. The layout must declare
            // the nine parameters and the DataSet1 dataset set below.
            rpt.LocalReport.ReportPath = Server.MapPath("~/Rpt/RptConsignmentExcel.rdlc");

            // This default has no "Per" prefix. It survives only when StartDate is not "0" but
            // EndDate is.
            String titlePeriode = DateTime.Now.ToString("dd-MMMM-yyyy");

            // When both dates are given, DateTime.Parse reads them in the server's current
            // culture, and each is reformatted as day, full month name and four-digit year.
            if (tglawal != "0" && tglakhir != "0")
            {
                var tgl_awal_parsed = DateTime.Parse(tglawal).ToString("dd-MMMM-yyyy");
                var tgl_akhir_parsed = DateTime.Parse(tglakhir).ToString("dd-MMMM-yyyy");
                // This compares the raw input strings, not the parsed dates, so two spellings of
                // the same day take the range form and show that date twice.
                if (tglawal == tglakhir)
                {
                    titlePeriode = "Per " + tgl_awal_parsed;
                }
                else
                {
                    titlePeriode = "Per " + tgl_awal_parsed + " / " + tgl_akhir_parsed;
                }
            }
            else if (tglawal == "0")
            {
                // A StartDate of "0" gives today's date with the prefix, whatever EndDate holds.
                titlePeriode = "Per " + DateTime.Now.ToString("dd-MMMM-yyyy");
            }

            // Each name must match a parameter declared in the RDLC, and SetParameters rejects
            // names the report does not define. Here the header fields get short fixed labels;
            // only the report name and period change per call.
            ReportParameter[] Param = new ReportParameter[9];
            Param[0] = new ReportParameter("HLogo1", "Logo1");
            Param[1] = new ReportParameter("HAddress", "Alamat");
            Param[2] = new ReportParameter("HPhoneHome", "Telp");
            Param[3] = new ReportParameter("HFax", "Fax");
            Param[4] = new ReportParameter("HPhoneDirect", "Phone");
            Param[5] = new ReportParameter("HReportName", reportname);
            Param[6] = new ReportParameter("Periode", titlePeriode);
            Param[7] = new ReportParameter("CustName", "customer");
            Param[8] = new ReportParameter("HTitle", "RFID for Tyre Management System");






            // Allows images the layout references by external path or URL to be loaded during
            // rendering.
            rpt.LocalReport.EnableExternalImages = true;
            // Clearing first leaves DataSet1 as the only bound source, so no leftover source with
            // the same name remains.
            rpt.LocalReport.DataSources.Clear();

            rpt.LocalReport.SetParameters(Param);
            // The name DataSet1 ties this list to the layout's dataset. An empty list renders the
            // layout with empty data regions.
            rpt.LocalReport.DataSources.Add(new ReportDataSource("DataSet1", parsData));


            rpt.LocalReport.Refresh();

            byte[] bytes = null;
            string mimeType = "";
            string encoding = "";
            string[] streams;
            Warning[] warnings;
            // Render fills this with the format's extension, and the variable is then reused for
            // the full file name.
            string extensionfile = "";

            // isPdf picks the renderer: "PDF" produces a PDF file; otherwise the "Excel" renderer
            // produces the .xls file named below.
            if (isPdf)
            {
                bytes = rpt.LocalReport.Render(
              "PDF", null, out mimeType, out encoding, out extensionfile,
              out streams, out warnings);

                // The name has the day and a unique part, so no render overwrites another's file.
                extensionfile = "Report Consignment - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".pdf";
            }
            else
            {
                bytes = rpt.LocalReport.Render(
              "Excel", null, out mimeType, out encoding, out extensionfile,
              out streams, out warnings);

                // Uses the same day-plus-GUID naming as the PDF branch, with the .xls extension
                // matching the Excel renderer's output.
                extensionfile = "Report Consignment - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".xls";
            }


            // TempDirectory is joined by plain concatenation, so it must end with a path
            // separator. The buffer size is set to the report's byte count.
            var stream = System.IO.File.Create(TempDirectory + extensionfile, bytes.Length);

            stream.Write(bytes, 0, bytes.Length);
            stream.Close();

            // Built from the current request so "~" resolves against the application root, even
            // under a virtual directory.
            var urlHelper = new System.Web.Mvc.UrlHelper(System.Web.HttpContext.Current.Request.RequestContext);
            // The redirect only reaches the saved file if ~/ReportTemp/ maps to the same folder as
            // TempDirectory.
            var newpath = urlHelper.Content("~/ReportTemp/" + extensionfile);

            // Once the browser runs this script, it navigates to the file URL and opens or
            // downloads the report.
            Response.Write("<script>");
            Response.Write("window.location.href='" + newpath + "';");
            Response.Write("</script>");


        }

        /// <summary>
        /// Vehicle RFID registration export. It follows the consignment flow, but the URL also
        /// carries the signed-in user's id, and the header parameters hold fixed literal contact
        /// text instead of short labels.
        /// </summary>
        public void ReportVehicleReg(string StartDate, String EndDate, bool isPdf = false)
        {
            // The id from the identity extension fills {userid} in the URL.
            string userId = User.Identity.GetIdUser();
            string reportname = "Report Vehicle RFID Registration";
            string tglawal = StartDate;
            string tglakhir = EndDate;


            // The dates are escaped, but the user id is inserted exactly as GetIdUser returns it.
            string url = Rest.URL_RTP_VEHICLEREGISTRATION.Replace("{date_start}", Uri.EscapeDataString(StartDate ?? string.Empty)).Replace("{date_end}", Uri.EscapeDataString(EndDate ?? string.Empty)).Replace("{userid}", userId);
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
            var token = GlobarVar.GetToken();
            webRequest.Headers.Add("Authorization", "Bearer " + token);
            webRequest.KeepAlive = false;
            webRequest.Timeout = 1000 * 1000;
            webRequest.ServicePoint.ConnectionLeaseTimeout = 1000 * 1000;
            webRequest.ServicePoint.MaxIdleTime = 1000 * 1000;

            // As in the consignment export, an error status surfaces as a WebException before any
            // file is written.
            HttpWebResponse responseweb = (HttpWebResponse)webRequest.GetResponse();


            string Results = string.Empty;
            if (responseweb.StatusCode == HttpStatusCode.OK)
            {
                Stream responseStream = responseweb.GetResponseStream();
                StreamReader reader = null;
                if (string.IsNullOrEmpty(responseweb.CharacterSet))
                    reader = new StreamReader(responseStream);
                else
                    reader = new StreamReader(responseStream, System.Text.Encoding.GetEncoding(responseweb.CharacterSet));
                Results = reader.ReadToEnd();
                responseweb.Close();
            }



            // The same bracket wrapping turns the single registration object into a one-element
            // list.
            var root = JsonConvert.DeserializeObject<List<Models.ReportModels.RootReportVehicleReg>>("[" + Results + "]");
            List<Models.ReportModels.DataReportVehicleReg> parsData = new List<Models.ReportModels.DataReportVehicleReg>();

            foreach (var item in root)
            {
                // With the single wrapped object, this runs once and parsData takes that object's
                // rows.
                parsData = item.data.ToList();
            }

            var rpt = new ReportViewer();
            rpt.ProcessingMode = ProcessingMode.Local;
            // The vehicle registration layout; its dataset fields must match the row type bound
            // below.
            rpt.LocalReport.ReportPath = Server.MapPath("~/Rpt/RptVehicleRfidRegistration.rdlc");

            String titlePeriode = DateTime.Now.ToString("dd-MMMM-yyyy");

            // The period rules are the same: both dates give "Per" plus one or two dates, a
            // StartDate of "0" gives today with the prefix, and an EndDate of "0" alone leaves the
            // unprefixed default.
            if (tglawal != "0" && tglakhir != "0")
            {
                var tgl_awal_parsed = DateTime.Parse(tglawal).ToString("dd-MMMM-yyyy");
                var tgl_akhir_parsed = DateTime.Parse(tglakhir).ToString("dd-MMMM-yyyy");
                if (tglawal == tglakhir)
                {
                    titlePeriode = "Per " + tgl_awal_parsed;
                }
                else
                {
                    titlePeriode = "Per " + tgl_awal_parsed + " / " + tgl_akhir_parsed;
                }
            }
            else if (tglawal == "0")
            {
                titlePeriode = "Per " + DateTime.Now.ToString("dd-MMMM-yyyy");
            }

            // Only this export sends literal contact text for the header fields; the other three
            // send short labels under the same parameter names.
            ReportParameter[] Param = new ReportParameter[9];
            Param[0] = new ReportParameter("HLogo1", "LOGO");
            Param[1] = new ReportParameter("HAddress", "Example Street 1 Sampletown");
            Param[2] = new ReportParameter("HPhoneHome", "Telp : 0215550100");
            Param[3] = new ReportParameter("HFax", "5550100199");
            Param[4] = new ReportParameter("HPhoneDirect", "5550100123");
            Param[5] = new ReportParameter("HReportName", reportname);
            Param[6] = new ReportParameter("Periode", titlePeriode);
            Param[7] = new ReportParameter("CustName", "Sample Customer Co");
            Param[8] = new ReportParameter("HTitle", "RFID for Tyre Management System");






            rpt.LocalReport.EnableExternalImages = true;
            rpt.LocalReport.DataSources.Clear();

            rpt.LocalReport.SetParameters(Param);
            // The rows come from the registration endpoint and are bound under the same dataset
            // name as in the other layouts.
            rpt.LocalReport.DataSources.Add(new ReportDataSource("DataSet1", parsData));


            rpt.LocalReport.Refresh();

            byte[] bytes = null;
            string mimeType = "";
            string encoding = "";
            string[] streams;
            Warning[] warnings;
            string extensionfile = "";

            // Same format switch: "PDF" or the "Excel" .xls renderer.
            if (isPdf)
            {
                bytes = rpt.LocalReport.Render(
              "PDF", null, out mimeType, out encoding, out extensionfile,
              out streams, out warnings);

                // Each render writes its own file: the name carries a unique part.
                extensionfile = "Report Vehicle RFID Reg - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".pdf";
            }
            else
            {
                bytes = rpt.LocalReport.Render(
              "Excel", null, out mimeType, out encoding, out extensionfile,
              out streams, out warnings);

                // The prefix is a shortened report name. The GUID in "N" format is 32 hex digits
                // with no hyphens.
                extensionfile = "Report Vehicle RFID Reg - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".xls";
            }


            // Writes into the same folder as the other exports, and nothing here deletes earlier
            // files.
            var stream = System.IO.File.Create(TempDirectory + extensionfile, bytes.Length);

            stream.Write(bytes, 0, bytes.Length);
            stream.Close();

            var urlHelper = new System.Web.Mvc.UrlHelper(System.Web.HttpContext.Current.Request.RequestContext);
            var newpath = urlHelper.Content("~/ReportTemp/" + extensionfile);

            // The response body is only this redirect script.
            Response.Write("<script>");
            Response.Write("window.location.href='" + newpath + "';");
            Response.Write("</script>");
        }

        /// <summary>
        /// Tyre outbound export filtered by location. The URL takes the dates, the user id and
        /// location_id, and the rows are bound to the RptOutbound layout.
        /// </summary>
        public void ReportOutbound(string StartDate, String EndDate, string location_id, bool isPdf = false)
        {
            string userId = User.Identity.GetIdUser();
            string reportname = "Report Tyre Outbound";
            string tglawal = StartDate;
            string tglakhir = EndDate;


            // location_id is escaped like the dates. A null value becomes an empty string, so
            // {location_id} is replaced with nothing rather than left in the URL.
            string url = Rest.URL_RPT_OUTBOUND.Replace("{date_start}", Uri.EscapeDataString(StartDate ?? string.Empty)).Replace("{date_end}", Uri.EscapeDataString(EndDate ?? string.Empty)).Replace("{userid}", userId).Replace("{location_id}", Uri.EscapeDataString(location_id ?? string.Empty));
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
            var token = GlobarVar.GetToken();
            webRequest.Headers.Add("Authorization", "Bearer " + token);
            webRequest.KeepAlive = false;
            webRequest.Timeout = 1000 * 1000;
            webRequest.ServicePoint.ConnectionLeaseTimeout = 1000 * 1000;
            webRequest.ServicePoint.MaxIdleTime = 1000 * 1000;

            // Blocks until the outbound endpoint answers or the long timeout above expires.
            HttpWebResponse responseweb = (HttpWebResponse)webRequest.GetResponse();


            string Results = string.Empty;
            if (responseweb.StatusCode == HttpStatusCode.OK)
            {
                Stream responseStream = responseweb.GetResponseStream();
                StreamReader reader = null;
                if (string.IsNullOrEmpty(responseweb.CharacterSet))
                    reader = new StreamReader(responseStream);
                else
                    reader = new StreamReader(responseStream, System.Text.Encoding.GetEncoding(responseweb.CharacterSet));
                Results = reader.ReadToEnd();
                responseweb.Close();
            }



            // Outbound rows use the same wrapped-list deserialization.
            var rootoutbound = JsonConvert.DeserializeObject<List<Models.ReportModels.RootDataReportOutbound>>("[" + Results + "]");
            List<Models.ReportModels.DataReportOutbound> parsData = new List<Models.ReportModels.DataReportOutbound>();

            foreach (var item in rootoutbound)
            {
                // Only the last root's rows survive the loop.
                parsData = item.data.ToList();
            }

            var rpt = new ReportViewer();
            rpt.ProcessingMode = ProcessingMode.Local;
            // The sibling ReportOutboundExcel differs from this method only in its layout path.
            rpt.LocalReport.ReportPath = Server.MapPath("~/Rpt/RptOutbound.rdlc");

            String titlePeriode = DateTime.Now.ToString("dd-MMMM-yyyy");

            // The period title follows the same rules as the other exports.
            if (tglawal != "0" && tglakhir != "0")
            {
                var tgl_awal_parsed = DateTime.Parse(tglawal).ToString("dd-MMMM-yyyy");
                var tgl_akhir_parsed = DateTime.Parse(tglakhir).ToString("dd-MMMM-yyyy");
                if (tglawal == tglakhir)
                {
                    titlePeriode = "Per " + tgl_awal_parsed;
                }
                else
                {
                    titlePeriode = "Per " + tgl_awal_parsed + " / " + tgl_akhir_parsed;
                }
            }
            else if (tglawal == "0")
            {
                titlePeriode = "Per " + DateTime.Now.ToString("dd-MMMM-yyyy");
            }

            // The same short header labels as the consignment export.
            ReportParameter[] Param = new ReportParameter[9];
            Param[0] = new ReportParameter("HLogo1", "Logo1");
            Param[1] = new ReportParameter("HAddress", "Alamat");
            Param[2] = new ReportParameter("HPhoneHome", "Telp");
            Param[3] = new ReportParameter("HFax", "Fax");
            Param[4] = new ReportParameter("HPhoneDirect", "Phone");
            Param[5] = new ReportParameter("HReportName", reportname);
            Param[6] = new ReportParameter("Periode", titlePeriode);
            Param[7] = new ReportParameter("CustName", "customer");
            Param[8] = new ReportParameter("HTitle", "RFID for Tyre Management System");






            rpt.LocalReport.EnableExternalImages = true;
            rpt.LocalReport.DataSources.Clear();

            rpt.LocalReport.SetParameters(Param);
            // The outbound row list becomes DataSet1 for the layout.
            rpt.LocalReport.DataSources.Add(new ReportDataSource("DataSet1", parsData));


            rpt.LocalReport.Refresh();

            byte[] bytes = null;
            string mimeType = "";
            string encoding = "";
            string[] streams;
            Warning[] warnings;
            string extensionfile = "";

            // The PDF branch renders and names the file as in the other exports.
            if (isPdf)
            {
                bytes = rpt.LocalReport.Render(
              "PDF", null, out mimeType, out encoding, out extensionfile,
              out streams, out warnings);

                // The name follows ReportOutboundExcel's; the unique part keeps the two apart.
                extensionfile = "Report Tyre Outbound - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".pdf";
            }
            else
            {
                bytes = rpt.LocalReport.Render(
              "Excel", null, out mimeType, out encoding, out extensionfile,
              out streams, out warnings);

                extensionfile = "Report Tyre Outbound - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".xls";
            }


            // Written to TempDirectory, and served back through ~/ReportTemp/ below.
            var stream = System.IO.File.Create(TempDirectory + extensionfile, bytes.Length);

            stream.Write(bytes, 0, bytes.Length);
            stream.Close();

            var urlHelper = new System.Web.Mvc.UrlHelper(System.Web.HttpContext.Current.Request.RequestContext);
            var newpath = urlHelper.Content("~/ReportTemp/" + extensionfile);

            // Sends the browser to the saved outbound file.
            Response.Write("<script>");
            Response.Write("window.location.href='" + newpath + "';");
            Response.Write("</script>");
        }

        /// <summary>
        /// Uses the same endpoint, parameters and naming as ReportOutbound, but binds the rows to
        /// the RptOutboundExcel layout. isPdf still chooses PDF or Excel output from that layout.
        /// </summary>
        public void ReportOutboundExcel(string StartDate, String EndDate, string location_id, bool isPdf = false)
        {
            string userId = User.Identity.GetIdUser();
            string reportname = "Report Tyre Outbound";
            string tglawal = StartDate;
            string tglakhir = EndDate;


            // This URL matches ReportOutbound's, so both actions fetch the same rows for the same
            // inputs.
            string url = Rest.URL_RPT_OUTBOUND.Replace("{date_start}", Uri.EscapeDataString(StartDate ?? string.Empty)).Replace("{date_end}", Uri.EscapeDataString(EndDate ?? string.Empty)).Replace("{userid}", userId).Replace("{location_id}", Uri.EscapeDataString(location_id ?? string.Empty));
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
            var token = GlobarVar.GetToken();
            webRequest.Headers.Add("Authorization", "Bearer " + token);
            webRequest.KeepAlive = false;
            webRequest.Timeout = 1000 * 1000;
            webRequest.ServicePoint.ConnectionLeaseTimeout = 1000 * 1000;
            webRequest.ServicePoint.MaxIdleTime = 1000 * 1000;

            HttpWebResponse responseweb = (HttpWebResponse)webRequest.GetResponse();


            string Results = string.Empty;
            if (responseweb.StatusCode == HttpStatusCode.OK)
            {
                Stream responseStream = responseweb.GetResponseStream();
                StreamReader reader = null;
                if (string.IsNullOrEmpty(responseweb.CharacterSet))
                    reader = new StreamReader(responseStream);
                else
                    reader = new StreamReader(responseStream, System.Text.Encoding.GetEncoding(responseweb.CharacterSet));
                Results = reader.ReadToEnd();
                responseweb.Close();
            }



            // The same bracket wrapping and the same outbound root type as ReportOutbound.
            var rootoutbound = JsonConvert.DeserializeObject<List<Models.ReportModels.RootDataReportOutbound>>("[" + Results + "]");
            List<Models.ReportModels.DataReportOutbound> parsData = new List<Models.ReportModels.DataReportOutbound>();

            foreach (var item in rootoutbound)
            {
                parsData = item.data.ToList();
            }

            var rpt = new ReportViewer();
            rpt.ProcessingMode = ProcessingMode.Local;
            // The only difference from ReportOutbound: the layout file that shapes the output.
            rpt.LocalReport.ReportPath = Server.MapPath("~/Rpt/RptOutboundExcel.rdlc");

            String titlePeriode = DateTime.Now.ToString("dd-MMMM-yyyy");

            // The period rules are the same: a "0" StartDate gives today's date, and matching
            // strings give a single date.
            if (tglawal != "0" && tglakhir != "0")
            {
                var tgl_awal_parsed = DateTime.Parse(tglawal).ToString("dd-MMMM-yyyy");
                var tgl_akhir_parsed = DateTime.Parse(tglakhir).ToString("dd-MMMM-yyyy");
                if (tglawal == tglakhir)
                {
                    titlePeriode = "Per " + tgl_awal_parsed;
                }
                else
                {
                    titlePeriode = "Per " + tgl_awal_parsed + " / " + tgl_akhir_parsed;
                }
            }
            else if (tglawal == "0")
            {
                titlePeriode = "Per " + DateTime.Now.ToString("dd-MMMM-yyyy");
            }

            // Header parameters identical to ReportOutbound's.
            ReportParameter[] Param = new ReportParameter[9];
            Param[0] = new ReportParameter("HLogo1", "Logo1");
            Param[1] = new ReportParameter("HAddress", "Alamat");
            Param[2] = new ReportParameter("HPhoneHome", "Telp");
            Param[3] = new ReportParameter("HFax", "Fax");
            Param[4] = new ReportParameter("HPhoneDirect", "Phone");
            Param[5] = new ReportParameter("HReportName", reportname);
            Param[6] = new ReportParameter("Periode", titlePeriode);
            Param[7] = new ReportParameter("CustName", "customer");
            Param[8] = new ReportParameter("HTitle", "RFID for Tyre Management System");






            rpt.LocalReport.EnableExternalImages = true;
            rpt.LocalReport.DataSources.Clear();

            rpt.LocalReport.SetParameters(Param);
            // The rows bound here are the same ones ReportOutbound would bind for these inputs.
            rpt.LocalReport.DataSources.Add(new ReportDataSource("DataSet1", parsData));


            rpt.LocalReport.Refresh();

            byte[] bytes = null;
            string mimeType = "";
            string encoding = "";
            string[] streams;
            Warning[] warnings;
            string extensionfile = "";

            // isPdf is honored here too, so this action can also produce a PDF.
            if (isPdf)
            {
                bytes = rpt.LocalReport.Render(
              "PDF", null, out mimeType, out encoding, out extensionfile,
              out streams, out warnings);

                extensionfile = "Report Tyre Outbound - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".pdf";
            }
            else
            {
                bytes = rpt.LocalReport.Render(
              "Excel", null, out mimeType, out encoding, out extensionfile,
              out streams, out warnings);

                // Follows ReportOutbound's name; the unique part keeps the two apart.
                extensionfile = "Report Tyre Outbound - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".xls";
            }


            // The GUID part keeps this file distinct from any other saved the same day under the
            // same prefix.
            var stream = System.IO.File.Create(TempDirectory + extensionfile, bytes.Length);

            stream.Write(bytes, 0, bytes.Length);
            stream.Close();

            var urlHelper = new System.Web.Mvc.UrlHelper(System.Web.HttpContext.Current.Request.RequestContext);
            var newpath = urlHelper.Content("~/ReportTemp/" + extensionfile);

            // The response is only the redirect script, as in the other three actions.
            Response.Write("<script>");
            Response.Write("window.location.href='" + newpath + "';");
            Response.Write("</script>");

        }
    }
}
