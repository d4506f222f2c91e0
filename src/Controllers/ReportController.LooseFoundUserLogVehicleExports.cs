/*
 * Produces four downloadable reports, each built by one controller action that runs the same
 * pipeline. An action puts the date range into a REST URL, fetches JSON with a bearer token, and
 * deserializes it into report rows. It then binds those rows and nine header parameters to a local
 * RDLC report and renders the report as PDF or Excel. The file is written under a unique name into
 * TempDirectory, and the response is a small script that sends the browser to that file under
 * ~/ReportTemp/. The actions share no state beyond TempDirectory and the token source, and within
 * an action the parameters and data source must be set before Render.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Net;
using System.Web.Mvc;
using System.Collections.Generic;
using System.Data;
using Microsoft.Reporting.WinForms;
using Newtonsoft.Json;
using RFID_TMS.Models.ReportModels;

namespace RFID_TMS.Controllers
{
    public partial class ReportController : Controller
    {
        #region ReportTyreLoose        
        /// <summary>
        /// Builds the tyre detach report for StartDate to EndDate. It answers with a redirect
        /// script rather than an ActionResult, so the file reaches the user as a separate download.
        /// isPdf picks PDF, otherwise Excel. Either date may be "0", which the period label treats
        /// as no date.
        /// </summary>
        public void ReportTireLoose(string StartDate, string EndDate, bool isPdf = false)
        {
            // Goes into the HReportName parameter, the report's printed title.
            string RptHeadNamed = "Report Letter Tyre Detach";

            string DocFrom = StartDate;
            string DocTo = EndDate;

            // Each date is percent-escaped before it replaces its placeholder, so spaces or
            // slashes in a date cannot break the URL. A null date becomes an empty value instead
            // of throwing.
            string restUrl = Rest.URL_RPT_TYRE_LOOSE.Replace("{date_start}", Uri.EscapeDataString(StartDate ?? String.Empty)).Replace("{date_end}", Uri.EscapeDataString(EndDate ?? String.Empty));


            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(restUrl);
            // The token is sent as a Bearer Authorization header on each request.
            String tokenHeader = Models.GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + tokenHeader);
            // KeepAlive false closes the connection once this response is read. The three 1000000
            // values are milliseconds, about 16.7 minutes, so a slow report query is waited on
            // rather than cut off at the default 100-second timeout.
            request.KeepAlive = false;
            request.Timeout = 1000000;
            request.ServicePoint.ConnectionLeaseTimeout = 1000000;
            request.ServicePoint.MaxIdleTime = 1000000;
            // GetResponse throws a WebException for error statuses, so the action fails here. A
            // status that reaches the check below but is not OK leaves strresp empty.
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            string strresp = String.Empty;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Stream responseStream = response.GetResponseStream();
                StreamReader sr = null;

                // With no charset in the response, StreamReader uses its default UTF-8 decoding;
                // otherwise the server's declared charset is used.
                if (string.IsNullOrEmpty(response.CharacterSet))
                {
                    sr = new StreamReader(responseStream);
                }
                else
                {
                    sr = new StreamReader(responseStream, Encoding.GetEncoding(response.CharacterSet));
                }



                strresp = sr.ReadToEnd();
                response.Close();
            }
            // Wrapping the body in brackets lets a single JSON object parse as a one-item list. An
            // empty body becomes "[]", which yields an empty list and a report with no rows.
            var resultObject = JsonConvert.DeserializeObject<List<RootDataReportTyreLoose>>("[" + strresp + "]");
            List<DataReportTyreLoose> ListData = new List<DataReportTyreLoose>();
            // Each pass replaces ListData, so with several items only the last one's data is kept.
            // With the single wrapped object, ListData is just that object's rows.
            foreach (var res in resultObject)
            {
                ListData = res.data.ToList();
            }
            // The viewer serves only as a host for LocalReport rendering on the server. Local mode
            // reads the RDLC file from the site's Rpt folder and uses no report server.
            var ReportViewer1 = new Microsoft.Reporting.WinForms.ReportViewer();
            ReportViewer1.ProcessingMode = Microsoft.Reporting.WinForms.ProcessingMode.Local;
            ReportViewer1.LocalReport.ReportPath = Server.MapPath("~/Rpt/RptTyreLose.rdlc");


            // For the period label, two real dates give "Per from / to", or "Per from" when the
            // two strings are equal. A StartDate of "0" gives "Per " plus today. If only EndDate
            // is "0", neither branch runs and the label stays today's date with no "Per " prefix.
            string periode = DateTime.Now.ToString("dd-MMMM-yyyy");
            if (DocFrom != @"0" && DocTo != @"0")
            {
                // DateTime.Parse uses the server's current culture and throws on a null or
                // unreadable date, so any value other than "0" must be a date that culture can
                // read. The output shows the day, the full month name and a four-digit year.
                string fromLabel = DateTime.Parse(DocFrom).ToString("dd-MMMM-yyyy");
                string toLabel = DateTime.Parse(DocTo).ToString("dd-MMMM-yyyy");
                // The check compares the raw strings, so the same day written in two different
                // ways still shows as a range.
                if (DocFrom == DocTo) periode = "Per " + fromLabel; else periode = "Per " + fromLabel + " / " + toLabel;
            }
            else if (DocFrom == @"0")
            {
                periode = "Per " + DateTime.Now.ToString("dd-MMMM-yyyy");
            }
            // Each of the nine names must match a parameter declared in RptTyreLose.rdlc, or
            // SetParameters rejects the call.
            ReportParameter[] parameters = new ReportParameter[9]; // set banyak parameter

            parameters[0] = new ReportParameter("HLogo1", "Logo1");
            parameters[1] = new ReportParameter("HAddress", "Alamat");
            parameters[2] = new ReportParameter("HPhoneHome", "Telp");
            parameters[3] = new ReportParameter("HFax", "Fax");
            parameters[4] = new ReportParameter("HPhoneDirect", "Phone");
            parameters[5] = new ReportParameter("HReportName", RptHeadNamed);
            parameters[6] = new ReportParameter("Periode", periode);

            parameters[7] = new ReportParameter("CustName", "customer");
            parameters[8] = new ReportParameter("HTitle", "RFID for Tyre Management System");

            // Lets the report load images referenced from outside the RDLC file.
            ReportViewer1.LocalReport.EnableExternalImages = true;
            // Clearing first leaves "DataSet1" as the only source. That name must match the
            // dataset in the RDLC, and the list's property names supply its fields.
            ReportViewer1.LocalReport.DataSources.Clear();
            ReportViewer1.LocalReport.SetParameters(parameters);
            ReportViewer1.LocalReport.DataSources.Add(new ReportDataSource("DataSet1", ListData));
            ReportViewer1.LocalReport.Refresh();

            // Render fills these out values, but only the returned bytes are read afterward.
            byte[] renderedBytes = null;
            String mimeType;
            String encoding;
            String fileNameExtension;
            String[] streams;
            Warning[] warnings;
            string fileName = "";

            if (isPdf)
            {
                // "PDF" and "Excel" are LocalReport renderer names. The Excel renderer writes the
                // older binary workbook format, which is why the other branch ends its file name
                // in .xls.
                renderedBytes = ReportViewer1.LocalReport.Render("PDF", null, out mimeType, out encoding, out fileNameExtension, out streams, out warnings);
                // The file name carries the day and a unique part, so no run overwrites another's
                // file.
                fileName = "Report Letter Tyre Detach - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".pdf";
            }
            else
            {
                renderedBytes = ReportViewer1.LocalReport.Render("Excel", null, out mimeType, out encoding, out fileNameExtension, out streams, out warnings);
                fileName = "Report Letter Tyre Detach - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".xls";
            }

            // TempDirectory is joined by plain concatenation, so it must end with a path separator
            // and point at the folder served as ~/ReportTemp/, or the link below leads nowhere.
            // Passing the byte count as the buffer size lets the file be written in one go.
            FileStream fs = System.IO.File.Create(TempDirectory + fileName, renderedBytes.Length);
            fs.Write(renderedBytes, 0, renderedBytes.Length);
            // Close flushes and releases the file before the browser is told to fetch it. Nothing
            // in this method deletes the file afterward.
            fs.Close();

            // Content turns the app-relative path into a URL that includes the application's
            // virtual directory.
            String fileUrl = new UrlHelper(System.Web.HttpContext.Current.Request.RequestContext)
              .Content("~/ReportTemp/" + fileName);

            // The response body is only this script. When the browser runs it, it navigates to the
            // file, and the PDF or .xls is downloaded or opened.
            Response.Write("<script>");
            Response.Write("window.location.href='" + fileUrl + "';");
            Response.Write("</script>");
        }
        #endregion

        #region ReportTyreFound
        /// <summary>
        /// Builds the tyre found report through the same pipeline as ReportTireLoose, using
        /// URL_RPT_TYRE_FOUND and RptTyreFound.rdlc. The same date, "0" and isPdf rules apply.
        /// </summary>
        public void ReportTireFound(string StartDate, string EndDate, bool isPdf = false)
        {
            string RptHeadNamed = "Report Letter Tyre Found";

            string DocFrom = StartDate;
            string DocTo = EndDate;

            // Escaping keeps each date a single URL component. The unescaped dates are reused
            // below for the period label.
            string restUrl = Rest.URL_RPT_TYRE_FOUND.Replace("{date_start}", Uri.EscapeDataString(StartDate ?? String.Empty)).Replace("{date_end}", Uri.EscapeDataString(EndDate ?? String.Empty));


            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(restUrl);
            String tokenHeader = Models.GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + tokenHeader);
            request.KeepAlive = false;
            request.Timeout = 1000000;
            request.ServicePoint.ConnectionLeaseTimeout = 1000000;
            request.ServicePoint.MaxIdleTime = 1000000;
            // A non-OK status that does not throw leaves strresp empty, which ends as a report
            // with no rows.
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            string strresp = String.Empty;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Stream responseStream = response.GetResponseStream();
                StreamReader sr = null;

                if (string.IsNullOrEmpty(response.CharacterSet))
                {
                    sr = new StreamReader(responseStream);
                }
                else
                {
                    sr = new StreamReader(responseStream, Encoding.GetEncoding(response.CharacterSet));
                }



                strresp = sr.ReadToEnd();
                response.Close();
            }
            // The rows in each item's data collection must carry the field names that
            // RptTyreFound.rdlc expects in DataSet1.
            var resultObject = JsonConvert.DeserializeObject<List<RootDataReportTyreFound>>("[" + strresp + "]");
            List<DataReportTyreFound> ListData = new List<DataReportTyreFound>();
            foreach (var res in resultObject)
            {
                ListData = res.data.ToList();
            }
            var ReportViewer1 = new Microsoft.Reporting.WinForms.ReportViewer();
            ReportViewer1.ProcessingMode = Microsoft.Reporting.WinForms.ProcessingMode.Local;
            ReportViewer1.LocalReport.ReportPath = Server.MapPath("~/Rpt/RptTyreFound.rdlc");


            string periode = DateTime.Now.ToString("dd-MMMM-yyyy");
            // "0" is the only value that skips date parsing. A StartDate of "0" takes precedence
            // over any EndDate and gives "Per " plus today.
            if (DocFrom != @"0" && DocTo != @"0")
            {
                string fromLabel = DateTime.Parse(DocFrom).ToString("dd-MMMM-yyyy");
                string toLabel = DateTime.Parse(DocTo).ToString("dd-MMMM-yyyy");
                if (DocFrom == DocTo) periode = "Per " + fromLabel; else periode = "Per " + fromLabel + " / " + toLabel;
            }
            else if (DocFrom == @"0")
            {
                periode = "Per " + DateTime.Now.ToString("dd-MMMM-yyyy");
            }
            // Only HReportName and Periode vary between calls; the other seven values are fixed
            // text.
            ReportParameter[] parameters = new ReportParameter[9]; // set banyak parameter

            parameters[0] = new ReportParameter("HLogo1", "Logo1");
            parameters[1] = new ReportParameter("HAddress", "Alamat");
            parameters[2] = new ReportParameter("HPhoneHome", "Telp");
            parameters[3] = new ReportParameter("HFax", "Fax");
            parameters[4] = new ReportParameter("HPhoneDirect", "Phone");
            parameters[5] = new ReportParameter("HReportName", RptHeadNamed);
            parameters[6] = new ReportParameter("Periode", periode);

            parameters[7] = new ReportParameter("CustName", "customer");
            parameters[8] = new ReportParameter("HTitle", "RFID for Tyre Management System");

            ReportViewer1.LocalReport.EnableExternalImages = true;
            ReportViewer1.LocalReport.DataSources.Clear();
            ReportViewer1.LocalReport.SetParameters(parameters);
            ReportViewer1.LocalReport.DataSources.Add(new ReportDataSource("DataSet1", ListData));
            ReportViewer1.LocalReport.Refresh();

            byte[] renderedBytes = null;
            String mimeType;
            String encoding;
            String fileNameExtension;
            String[] streams;
            Warning[] warnings;
            string fileName = "";

            if (isPdf)
            {
                renderedBytes = ReportViewer1.LocalReport.Render("PDF", null, out mimeType, out encoding, out fileNameExtension, out streams, out warnings);
                // The ddMMyyyy date is followed by 32 hex digits from the GUID, which keeps two
                // downloads made on the same day apart.
                fileName = "Report Letter Tyre Found - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".pdf";
            }
            else
            {
                renderedBytes = ReportViewer1.LocalReport.Render("Excel", null, out mimeType, out encoding, out fileNameExtension, out streams, out warnings);
                fileName = "Report Letter Tyre Found - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".xls";
            }

            // The same rule applies: TempDirectory must end with a separator and be the folder
            // behind ~/ReportTemp/.
            FileStream fs = System.IO.File.Create(TempDirectory + fileName, renderedBytes.Length);
            fs.Write(renderedBytes, 0, renderedBytes.Length);
            fs.Close();

            String fileUrl = new UrlHelper(System.Web.HttpContext.Current.Request.RequestContext)
              .Content("~/ReportTemp/" + fileName);

            // The single quotes around fileUrl are safe only because the name is built from fixed
            // text, digits and hex.
            Response.Write("<script>");
            Response.Write("window.location.href='" + fileUrl + "';");
            Response.Write("</script>");
        }
        #endregion


        #region ReportUserLog
        /// <summary>
        /// Builds the user log report from URL_RPT_USER_LOG through RptUserLog.rdlc. It uses the
        /// same fetch, render, save and redirect steps and the same date and format rules.
        /// </summary>
        public void ReportUserLog(string StartDate, string EndDate, bool isPdf = false)
        {
            string RptHeadNamed = "Report User Log";

            string DocFrom = StartDate;
            string DocTo = EndDate;

            // A null StartDate or EndDate becomes an empty URL value. It still reaches
            // DateTime.Parse below, because null is not "0".
            string restUrl = Rest.URL_RPT_USER_LOG.Replace("{date_start}", Uri.EscapeDataString(StartDate ?? String.Empty)).Replace("{date_end}", Uri.EscapeDataString(EndDate ?? String.Empty));


            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(restUrl);
            String tokenHeader = Models.GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + tokenHeader);
            request.KeepAlive = false;
            request.Timeout = 1000000;
            request.ServicePoint.ConnectionLeaseTimeout = 1000000;
            request.ServicePoint.MaxIdleTime = 1000000;
            // Error statuses throw here, before any report or file is made.
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            string strresp = String.Empty;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Stream responseStream = response.GetResponseStream();
                StreamReader sr = null;

                if (string.IsNullOrEmpty(response.CharacterSet))
                {
                    sr = new StreamReader(responseStream);
                }
                else
                {
                    sr = new StreamReader(responseStream, Encoding.GetEncoding(response.CharacterSet));
                }



                strresp = sr.ReadToEnd();
                response.Close();
            }
            // An empty body gives "[]", so the list has no items. The loop then never runs, and
            // ListData stays the empty list created on the next line.
            var resultObject = JsonConvert.DeserializeObject<List<RootDataReportUserLog>>("[" + strresp + "]");
            List<DataReportUserLog> ListData = new List<DataReportUserLog>();
            foreach (var res in resultObject)
            {
                ListData = res.data.ToList();
            }
            var ReportViewer1 = new Microsoft.Reporting.WinForms.ReportViewer();
            ReportViewer1.ProcessingMode = Microsoft.Reporting.WinForms.ProcessingMode.Local;
            ReportViewer1.LocalReport.ReportPath = Server.MapPath("~/Rpt/RptUserLog.rdlc");


            string periode = DateTime.Now.ToString("dd-MMMM-yyyy");
            // Equal StartDate and EndDate strings print the date only once, as "Per " plus that
            // day.
            if (DocFrom != @"0" && DocTo != @"0")
            {
                string fromLabel = DateTime.Parse(DocFrom).ToString("dd-MMMM-yyyy");
                string toLabel = DateTime.Parse(DocTo).ToString("dd-MMMM-yyyy");
                if (DocFrom == DocTo) periode = "Per " + fromLabel; else periode = "Per " + fromLabel + " / " + toLabel;
            }
            else if (DocFrom == @"0")
            {
                periode = "Per " + DateTime.Now.ToString("dd-MMMM-yyyy");
            }
            // The names must match those declared in RptUserLog.rdlc.
            ReportParameter[] parameters = new ReportParameter[9]; // set banyak parameter

            parameters[0] = new ReportParameter("HLogo1", "Logo1");
            parameters[1] = new ReportParameter("HAddress", "Alamat");
            parameters[2] = new ReportParameter("HPhoneHome", "Telp");
            parameters[3] = new ReportParameter("HFax", "Fax");
            parameters[4] = new ReportParameter("HPhoneDirect", "Phone");
            parameters[5] = new ReportParameter("HReportName", RptHeadNamed);
            parameters[6] = new ReportParameter("Periode", periode);

            parameters[7] = new ReportParameter("CustName", "customer");
            parameters[8] = new ReportParameter("HTitle", "RFID for Tyre Management System");

            ReportViewer1.LocalReport.EnableExternalImages = true;
            ReportViewer1.LocalReport.DataSources.Clear();
            ReportViewer1.LocalReport.SetParameters(parameters);
            // The user log rows fill DataSet1, and their property names must match the dataset
            // fields in RptUserLog.rdlc.
            ReportViewer1.LocalReport.DataSources.Add(new ReportDataSource("DataSet1", ListData));
            ReportViewer1.LocalReport.Refresh();

            byte[] renderedBytes = null;
            String mimeType;
            String encoding;
            String fileNameExtension;
            String[] streams;
            Warning[] warnings;
            string fileName = "";

            if (isPdf)
            {
                renderedBytes = ReportViewer1.LocalReport.Render("PDF", null, out mimeType, out encoding, out fileNameExtension, out streams, out warnings);
                fileName = "Report User Log - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".pdf";
            }
            else
            {
                // The Excel output pairs with the .xls extension on the next line.
                renderedBytes = ReportViewer1.LocalReport.Render("Excel", null, out mimeType, out encoding, out fileNameExtension, out streams, out warnings);
                fileName = "Report User Log - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".xls";
            }

            // The file is written to disk before the redirect below, so the URL already exists
            // when the browser requests it.
            FileStream fs = System.IO.File.Create(TempDirectory + fileName, renderedBytes.Length);
            fs.Write(renderedBytes, 0, renderedBytes.Length);
            fs.Close();

            String fileUrl = new UrlHelper(System.Web.HttpContext.Current.Request.RequestContext)
              .Content("~/ReportTemp/" + fileName);

            // Because the action returns void, MVC adds nothing to this script.
            Response.Write("<script>");
            Response.Write("window.location.href='" + fileUrl + "';");
            Response.Write("</script>");
        }
        #endregion

        #region ReportChangeVehicle
        /// <summary>
        /// Builds the change vehicle report from URL_RPT_CHANGE_VEHICLE through
        /// RptChangeVehicle.rdlc. It follows the same fetch, render, save and redirect steps and
        /// the same date and format rules.
        /// </summary>
        public void ReportChangeVehicle(string StartDate, string EndDate, bool isPdf = false)
        {
            string RptHeadNamed = "Report Change Vehicle";

            string DocFrom = StartDate;
            string DocTo = EndDate;

            // The placeholders are replaced by plain text search, so a template without them is
            // requested unchanged.
            string restUrl = Rest.URL_RPT_CHANGE_VEHICLE.Replace("{date_start}", Uri.EscapeDataString(StartDate ?? String.Empty)).Replace("{date_end}", Uri.EscapeDataString(EndDate ?? String.Empty));


            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(restUrl);
            String tokenHeader = Models.GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + tokenHeader);
            request.KeepAlive = false;
            request.Timeout = 1000000;
            request.ServicePoint.ConnectionLeaseTimeout = 1000000;
            request.ServicePoint.MaxIdleTime = 1000000;
            // Error statuses throw here, so no file is written for them.
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            string strresp = String.Empty;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Stream responseStream = response.GetResponseStream();
                StreamReader sr = null;

                if (string.IsNullOrEmpty(response.CharacterSet))
                {
                    sr = new StreamReader(responseStream);
                }
                else
                {
                    sr = new StreamReader(responseStream, Encoding.GetEncoding(response.CharacterSet));
                }



                strresp = sr.ReadToEnd();
                response.Close();
            }
            // An empty body becomes "[]" and leaves ListData empty, so the report renders its
            // layout with no rows.
            var resultObject = JsonConvert.DeserializeObject<List<RootDataReportChangeVehicle>>("[" + strresp + "]");
            List<DataReportChangeVehicle> ListData = new List<DataReportChangeVehicle>();
            foreach (var res in resultObject)
            {
                ListData = res.data.ToList();
            }
            var ReportViewer1 = new Microsoft.Reporting.WinForms.ReportViewer();
            ReportViewer1.ProcessingMode = Microsoft.Reporting.WinForms.ProcessingMode.Local;
            // Server.MapPath resolves the app-relative path to the physical .rdlc file on disk.
            ReportViewer1.LocalReport.ReportPath = Server.MapPath("~/Rpt/RptChangeVehicle.rdlc");


            string periode = DateTime.Now.ToString("dd-MMMM-yyyy");
            // If only EndDate is "0", neither branch runs and the label stays today's date without
            // "Per ".
            if (DocFrom != @"0" && DocTo != @"0")
            {
                string fromLabel = DateTime.Parse(DocFrom).ToString("dd-MMMM-yyyy");
                string toLabel = DateTime.Parse(DocTo).ToString("dd-MMMM-yyyy");
                if (DocFrom == DocTo) periode = "Per " + fromLabel; else periode = "Per " + fromLabel + " / " + toLabel;
            }
            else if (DocFrom == @"0")
            {
                periode = "Per " + DateTime.Now.ToString("dd-MMMM-yyyy");
            }
            ReportParameter[] parameters = new ReportParameter[9]; // set banyak parameter

            parameters[0] = new ReportParameter("HLogo1", "Logo1");
            parameters[1] = new ReportParameter("HAddress", "Alamat");
            parameters[2] = new ReportParameter("HPhoneHome", "Telp");
            parameters[3] = new ReportParameter("HFax", "Fax");
            parameters[4] = new ReportParameter("HPhoneDirect", "Phone");
            parameters[5] = new ReportParameter("HReportName", RptHeadNamed);
            parameters[6] = new ReportParameter("Periode", periode);

            parameters[7] = new ReportParameter("CustName", "customer");
            parameters[8] = new ReportParameter("HTitle", "RFID for Tyre Management System");

            ReportViewer1.LocalReport.EnableExternalImages = true;
            ReportViewer1.LocalReport.DataSources.Clear();
            ReportViewer1.LocalReport.SetParameters(parameters);
            ReportViewer1.LocalReport.DataSources.Add(new ReportDataSource("DataSet1", ListData));
            // Refresh runs after both the parameters and the data source are in place, so Render
            // works with the full input.
            ReportViewer1.LocalReport.Refresh();

            byte[] renderedBytes = null;
            String mimeType;
            String encoding;
            String fileNameExtension;
            String[] streams;
            Warning[] warnings;
            string fileName = "";

            if (isPdf)
            {
                // PDF output pairs with the .pdf extension on the next line.
                renderedBytes = ReportViewer1.LocalReport.Render("PDF", null, out mimeType, out encoding, out fileNameExtension, out streams, out warnings);
                fileName = "Report Change Vehicle - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".pdf";
            }
            else
            {
                renderedBytes = ReportViewer1.LocalReport.Render("Excel", null, out mimeType, out encoding, out fileNameExtension, out streams, out warnings);
                fileName = "Report Change Vehicle - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".xls";
            }

            // TempDirectory plus the name must form a valid path, so TempDirectory needs its
            // trailing separator.
            FileStream fs = System.IO.File.Create(TempDirectory + fileName, renderedBytes.Length);
            fs.Write(renderedBytes, 0, renderedBytes.Length);
            fs.Close();

            String fileUrl = new UrlHelper(System.Web.HttpContext.Current.Request.RequestContext)
              .Content("~/ReportTemp/" + fileName);

            // The script is written straight to the response, so the download starts only in a
            // browser that runs scripts.
            Response.Write("<script>");
            Response.Write("window.location.href='" + fileUrl + "';");
            Response.Write("</script>");
        }
        #endregion
    }
}
