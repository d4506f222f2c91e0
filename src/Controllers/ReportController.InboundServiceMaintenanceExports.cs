/*
 * Builds downloadable tyre reports for inbound tyres, service and maintenance, and scheduled
 * maintenance. Each action fetches JSON from a REST endpoint with a bearer token, unwraps its data
 * list, and binds it to a local RDLC report along with nine header parameters and a period label.
 * It then renders PDF or Excel, writes the bytes under TempDirectory, and replies with a script
 * that sends the browser to the file's ~/ReportTemp/ URL. The actions share no state beyond the
 * controller's TempDirectory and Response, and the steps must stay in order: data and parameters
 * are set before Render, and the file is written before its URL is sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Http.Results;
using Dapper;
using System.IO;
using Microsoft.Reporting.WinForms;
using RFID_TMS.Models.ReportModels;
using System.Data;
using Newtonsoft.Json;
using System.Web.Mvc;
using RFID_TMS.Models;
using RFID_TMS.Models.Extensions;

namespace RFID_TMS.Controllers
{
    public partial class ReportController : System.Web.Mvc.Controller
    {
        /// <summary>
        /// Returns nothing to MVC, so the reply is the script written to Response at the end.
        /// StartDate and EndDate are either strings DateTime.Parse can read or the literal "0". The
        /// signed-in user's id and location_id also go into the endpoint URL.
        /// </summary>
        public void ReportInbound(string StartDate,string EndDate, string location_id, bool isPdf = false)
        {
            // The id comes from the signed-in identity and is placed in the URL, so the endpoint
            // is asked for that user's inbound rows.
            String userid = User.Identity.GetIdUser();
            // String.Replace swaps every occurrence of each placeholder for the value returned by
            // EscapeUrlValue. A placeholder absent from the template simply leaves that value out
            // of the URL.
            String url = RFID_TMS.Rest.URL_RPT_INBOUND.Replace("{date_start}", EscapeUrlValue(StartDate)).Replace("{date_end}", EscapeUrlValue(EndDate)).Replace("{userid}", EscapeUrlValue(userid)).Replace("{location_id}", EscapeUrlValue(location_id));
            string reportName = "Report Tyre Inbound";
            string start_date = StartDate;
            string end_date = EndDate;

            
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

            // The token is read again on every call, not cached in the action.
            var token = GlobarVar.GetToken();

            // The header value is the literal "Bearer " followed by the token; string
            // concatenation turns a null token into "Bearer " with nothing after it.
            request.Headers.Add("Authorization", "Bearer " + token); 
            request.KeepAlive = false;
            // All three values are milliseconds, so 1000000 ms is about 16.7 minutes before
            // GetResponse gives up on a slow report query. ConnectionLeaseTimeout and MaxIdleTime
            // are set on the ServicePoint that .NET shares for this host, so they also apply to
            // other requests to the same endpoint.
            request.Timeout = 1000000;
            request.ServicePoint.ConnectionLeaseTimeout = 1000000;
            request.ServicePoint.MaxIdleTime = 1000000;
            // GetResponse throws WebException for error status codes and for timeouts. A failed
            // fetch therefore ends the action with an exception, and no file is written.
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();

            string rawResponse = String.Empty;
            // Only status 200 reads the body. Another success code such as 204 leaves rawResponse
            // empty, which later becomes "[]" and yields a report with no rows.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Stream receiveStream = response.GetResponseStream();
                StreamReader readStream = null;
                // Without a charset in the response, StreamReader uses its default UTF-8 decoding.
                // Otherwise the declared charset is looked up, and a name Encoding.GetEncoding
                // does not know makes it throw.
                if (string.IsNullOrEmpty(response.CharacterSet))
                {
                    readStream = new StreamReader(receiveStream);
                }
                else
                {
                    readStream = new StreamReader(receiveStream, Encoding.GetEncoding(response.CharacterSet));
                }

                // ReadToEnd loads the whole body into memory as one string before any parsing
                // starts.
                rawResponse = readStream.ReadToEnd();

                response.Close();
            }

            // The endpoint body is one JSON object, and wrapping it in brackets lets it
            // deserialize as a one-element list. The loop keeps only the last element's data list.
            // An empty body gives "[]", so the loop never runs and the empty list above is bound.
            // If the object lacks a data array, ToList throws ArgumentNullException.
            List<RootDataReportInbound> rootData = JsonConvert.DeserializeObject<List<RootDataReportInbound>>("[" + rawResponse + "]");
            List<DataReportInbound> reportdataInbound = new List<DataReportInbound>();
            foreach (RootDataReportInbound data in rootData)
            {
                reportdataInbound = data.data.ToList();
            }


            ReportViewer report = new ReportViewer();
            report.ProcessingMode = ProcessingMode.Local;
            // Server.MapPath turns the app-relative path into a physical file path. The RDLC there
            // must declare the dataset DataSet1 and the nine parameters set below.
            report.LocalReport.ReportPath = Server.MapPath("~/Rpt/RptInbound.rdlc");

            // This is the label used when neither branch below applies: today's date with no "Per
            // " prefix. That happens, for example, when StartDate is a date but EndDate is "0".
            string Periode = DateTime.Now.ToString("dd-MMMM-yyyy");

            // "0" marks a missing date. When both dates are given, each is parsed with the current
            // culture and reformatted as two-digit day, full month name and four-digit year, so
            // the month name follows that culture too. A string that does not parse throws
            // FormatException here.
            if (start_date != "0" && end_date != "0")
            {
                string fromLabel = DateTime.Parse(start_date).ToString("dd-MMMM-yyyy");
                string toLabel = DateTime.Parse(end_date).ToString("dd-MMMM-yyyy");

                // The comparison is on the raw strings, not the parsed dates. The same day written
                // two different ways therefore gives the range form "Per A / A" instead of "Per
                // A".
                if (start_date == end_date)
                {
                    Periode = "Per " + fromLabel;
                }
                else
                {
                    Periode = "Per " + fromLabel + " / " + toLabel ;
                }
            }


            else if (start_date == "0")
            {
                // Reached whenever StartDate is "0", whatever EndDate holds; the label becomes
                // "Per " plus today's date.
                Periode = "Per " + DateTime.Now.ToString("dd-MMMM-yyyy");
            }

            // The array has nine slots and each is filled below. Every name must match a parameter
            // declared in the RDLC, because LocalReport rejects a name the report does not define.
            // Most values are fixed text; only HReportName and Periode change per action or call.
            ReportParameter[] param = new ReportParameter[9];
            param[0] = new ReportParameter("HLogo1", "Logo1");
            param[1] = new ReportParameter("HAddress", "Alamat");
            param[2] = new ReportParameter("HPhoneHome", "Telp");
            param[3] = new ReportParameter("HFax", "Fax");
            param[4] = new ReportParameter("HPhoneDirect", "Phone");
            param[5] = new ReportParameter("HReportName", reportName);
            param[6] = new ReportParameter("Periode", Periode);
            param[7] = new ReportParameter("CustName", "customer");
            param[8] = new ReportParameter("HTitle", "RFID for Tyre Management System");

            report.LocalReport.EnableExternalImages = true;
            // Clearing first leaves exactly one source, named DataSet1 to match the dataset the
            // RDLC expects.
            report.LocalReport.DataSources.Clear();
            report.LocalReport.SetParameters(param);
            // The list bound here is the one unwrapped from the endpoint response, and an empty
            // list is bound just as it is.
            report.LocalReport.DataSources.Add(new ReportDataSource("DataSet1", reportdataInbound));
            report.LocalReport.Refresh();

            byte[] bytes = null;
            string mimeType;
            string encoding;
            string fileNameExtension;

            string[] streams;
            Warning[] warnings;
            string filename = "";
            // isPdf picks the renderer and the file extension together, so the two stay paired and
            // the file opens as the format it holds.
            if (isPdf)
            {
                // Render returns the whole document as one byte array. Its out values (MIME type,
                // encoding, extension, streams, warnings) are not used, which is why the extension
                // is written into the name by hand.
                bytes = report.LocalReport.Render("PDF", null, out mimeType, out encoding, out fileNameExtension, out streams, out warnings);
                // The name carries the day (ddMMyyyy) and a unique part, so no run overwrites
                // another's file.
                filename = "Report Tyre Inbound - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".pdf";
            }
            else
            {
                // "Excel" is the renderer for the older binary workbook format, which is why the
                // name ends in .xls.
                bytes = report.LocalReport.Render("Excel", null, out mimeType, out encoding, out fileNameExtension, out streams, out warnings);
                filename = "Report Tyre Inbound - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".xls";
            }
            // TempDirectory is joined by plain concatenation, so it must end with a path
            // separator. The buffer size equals the byte count, so the single Write fills it in
            // one pass. Nothing here deletes the file, so each call adds a new one.
            FileStream fs = System.IO.File.Create(TempDirectory + filename, bytes.Length);
            fs.Write(bytes, 0, bytes.Length);
            fs.Close();

            var urlhelper = new UrlHelper(System.Web.HttpContext.Current.Request.RequestContext);
            // The link assumes TempDirectory is the physical folder behind ~/ReportTemp/. If the
            // two differ, the browser is sent to a URL with no file behind it. UrlHelper.Content
            // resolves the ~ against the application's virtual root.
            var fileUrl = urlhelper.Content("~/ReportTemp/" + filename);
            // Because the action returns void, these three writes are the whole response body: a
            // script that moves the browser to the file URL, where the report downloads or opens.
            Response.Write("<script>");
            Response.Write("window.location.href='" + fileUrl + "';");
            Response.Write("</script>");
        }

        /// <summary>
        /// Runs the same chain as ReportInbound, with the same endpoint, parameters, period rules
        /// and file names. Only the RDLC template differs, and isPdf still chooses the output
        /// format.
        /// </summary>
        public void ReportInboundExcel(string StartDate, string EndDate, string location_id, bool isPdf = false)
        {
            String userid = User.Identity.GetIdUser();
            String url = RFID_TMS.Rest.URL_RPT_INBOUND.Replace("{date_start}", EscapeUrlValue(StartDate)).Replace("{date_end}", EscapeUrlValue(EndDate)).Replace("{userid}", EscapeUrlValue(userid)).Replace("{location_id}", EscapeUrlValue(location_id));
            string reportName = "Report Tyre Inbound";
            string start_date = StartDate;
            string end_date = EndDate;


            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            var token = GlobarVar.GetToken();

            request.Headers.Add("Authorization", "Bearer " + token);  
            request.KeepAlive = false;
            request.Timeout = 1000000;
            request.ServicePoint.ConnectionLeaseTimeout = 1000000;
            request.ServicePoint.MaxIdleTime = 1000000;
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();

            string rawResponse = String.Empty;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Stream receiveStream = response.GetResponseStream();
                StreamReader readStream = null;
                if (string.IsNullOrEmpty(response.CharacterSet))
                {
                    readStream = new StreamReader(receiveStream);
                }
                else
                {
                    readStream = new StreamReader(receiveStream, Encoding.GetEncoding(response.CharacterSet));
                }

                rawResponse = readStream.ReadToEnd();

                response.Close();
            }

            List<RootDataReportInbound> rootData = JsonConvert.DeserializeObject<List<RootDataReportInbound>>("[" + rawResponse + "]");
            List<DataReportInbound> reportdataInbound = new List<DataReportInbound>();
            foreach (RootDataReportInbound data in rootData)
            {
                reportdataInbound = data.data.ToList();
            }


            ReportViewer report = new ReportViewer();
            report.ProcessingMode = ProcessingMode.Local;
            // This template path is the one line that sets this action apart from ReportInbound;
            // the same data is bound to RptInboundExcel.rdlc instead.
            report.LocalReport.ReportPath = Server.MapPath("~/Rpt/RptInboundExcel.rdlc");

            string Periode = DateTime.Now.ToString("dd-MMMM-yyyy");

            if (start_date != "0" && end_date != "0")
            {
                string fromLabel = DateTime.Parse(start_date).ToString("dd-MMMM-yyyy");
                string toLabel = DateTime.Parse(end_date).ToString("dd-MMMM-yyyy");

                if (start_date == end_date)
                {
                    Periode = "Per " + fromLabel;
                }
                else
                {
                    Periode = "Per " + fromLabel + " / " + toLabel;
                }
            }


            else if (start_date == "0")
            {
                Periode = "Per " + DateTime.Now.ToString("dd-MMMM-yyyy");
            }


            ReportParameter[] param = new ReportParameter[9];
            param[0] = new ReportParameter("HLogo1", "Logo1");
            param[1] = new ReportParameter("HAddress", "Alamat");
            param[2] = new ReportParameter("HPhoneHome", "Telp");
            param[3] = new ReportParameter("HFax", "Fax");
            param[4] = new ReportParameter("HPhoneDirect", "Phone");
            param[5] = new ReportParameter("HReportName", reportName);
            param[6] = new ReportParameter("Periode", Periode);
            param[7] = new ReportParameter("CustName", "customer");
            param[8] = new ReportParameter("HTitle", "RFID for Tyre Management System");

            report.LocalReport.EnableExternalImages = true;
            report.LocalReport.DataSources.Clear();
            report.LocalReport.SetParameters(param);
            report.LocalReport.DataSources.Add(new ReportDataSource("DataSet1", reportdataInbound));
            report.LocalReport.Refresh();

            byte[] bytes = null;
            string mimeType;
            string encoding;
            string fileNameExtension;

            string[] streams;
            Warning[] warnings;
            string filename = "";
            if (isPdf)
            {
                bytes = report.LocalReport.Render("PDF", null, out mimeType, out encoding, out fileNameExtension, out streams, out warnings);
                filename = "Report Tyre Inbound - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".pdf";
            }
            else
            {
                bytes = report.LocalReport.Render("Excel", null, out mimeType, out encoding, out fileNameExtension, out streams, out warnings);
                filename = "Report Tyre Inbound - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".xls";
            }
            FileStream fs = System.IO.File.Create(TempDirectory + filename, bytes.Length);
            fs.Write(bytes, 0, bytes.Length);
            fs.Close();

            var urlhelper = new UrlHelper(System.Web.HttpContext.Current.Request.RequestContext);
            var fileUrl = urlhelper.Content("~/ReportTemp/" + filename);
            Response.Write("<script>");
            Response.Write("window.location.href='" + fileUrl + "';");
            Response.Write("</script>");
        }

        /// <summary>
        /// Runs the same chain as ReportInbound for service and maintenance records, with its own
        /// endpoint, model types, template and file name prefix.
        /// </summary>
        public void ReportService(string StartDate, string EndDate, bool isPdf = false)
        {
            // Only the two date placeholders are filled; no user id or location is sent, so these
            // rows are not fetched per user.
            String url = RFID_TMS.Rest.URL_RPT_SERVICE.Replace("{date_start}", EscapeUrlValue(StartDate)).Replace("{date_end}", EscapeUrlValue(EndDate));
            string reportName = "Report Service & Maintenance";
            string start_date = StartDate;
            string end_date = EndDate;

            
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

            var token = GlobarVar.GetToken();

            request.Headers.Add("Authorization", "Bearer " + token);  
            request.KeepAlive = false;
            request.Timeout = 1000000;
            request.ServicePoint.ConnectionLeaseTimeout = 1000000;
            request.ServicePoint.MaxIdleTime = 1000000;
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();

            string rawResponse = String.Empty;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Stream receiveStream = response.GetResponseStream();
                StreamReader readStream = null;
                if (string.IsNullOrEmpty(response.CharacterSet))
                {
                    readStream = new StreamReader(receiveStream);
                }
                else
                {
                    readStream = new StreamReader(receiveStream, Encoding.GetEncoding(response.CharacterSet));
                }

                rawResponse = readStream.ReadToEnd();

                response.Close();
            }

            // Uses the same bracket wrapping as ReportInbound with the service types: the last
            // element's data list is kept, and an empty body binds no rows.
            List<RootDataReportService> rootData = JsonConvert.DeserializeObject<List<RootDataReportService>>("[" + rawResponse + "]");
            List<DataReportService> reportdataservice = new List<DataReportService>();
            foreach (RootDataReportService data in rootData)
            {
                reportdataservice = data.data.ToList();
            }


            ReportViewer report = new ReportViewer();
            report.ProcessingMode = ProcessingMode.Local;
            report.LocalReport.ReportPath = Server.MapPath("~/Rpt/RptServiceAndMaintenance.rdlc");

            string Periode = DateTime.Now.ToString("dd-MMMM-yyyy");

            if (start_date != "0" && end_date != "0")
            {
                string fromLabel = DateTime.Parse(start_date).ToString("dd-MMMM-yyyy");
                string toLabel = DateTime.Parse(end_date).ToString("dd-MMMM-yyyy");

                if (start_date == end_date)
                {
                    Periode = "Per " + fromLabel;
                }
                else
                {
                    Periode = "Per " + fromLabel + " / " + toLabel;
                }
            }


            else if (start_date == "0")
            {
                Periode = "Per " + DateTime.Now.ToString("dd-MMMM-yyyy");
            }

            ReportParameter[] param = new ReportParameter[9];
            param[0] = new ReportParameter("HLogo1", "Logo1");
            param[1] = new ReportParameter("HAddress", "Alamat");
            param[2] = new ReportParameter("HPhoneHome", "Telp");
            param[3] = new ReportParameter("HFax", "Fax");
            param[4] = new ReportParameter("HPhoneDirect", "Phone");
            param[5] = new ReportParameter("HReportName", reportName);
            param[6] = new ReportParameter("Periode", Periode);
            param[7] = new ReportParameter("CustName", "customer");
            param[8] = new ReportParameter("HTitle", "RFID for Tyre Management System");

            report.LocalReport.EnableExternalImages = true;
            report.LocalReport.DataSources.Clear();
            report.LocalReport.SetParameters(param);
            report.LocalReport.DataSources.Add(new ReportDataSource("DataSet1", reportdataservice));
            report.LocalReport.Refresh();

            byte[] bytes = null;
            string mimeType;
            string encoding;
            string fileNameExtension;

            string[] streams;
            Warning[] warnings;
            string filename = "";
            if (isPdf)
            {
                bytes = report.LocalReport.Render("PDF", null, out mimeType, out encoding, out fileNameExtension, out streams, out warnings);
                filename = "Report Tyre Service - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".pdf";
            }
            else
            {
                bytes = report.LocalReport.Render("Excel", null, out mimeType, out encoding, out fileNameExtension, out streams, out warnings);
                filename = "Report Tyre Service - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".xls";
            }
            FileStream fs = System.IO.File.Create(TempDirectory + filename, bytes.Length);
            fs.Write(bytes, 0, bytes.Length);
            fs.Close();

            var urlhelper = new UrlHelper(System.Web.HttpContext.Current.Request.RequestContext);
            var fileUrl = urlhelper.Content("~/ReportTemp/" + filename);
            Response.Write("<script>");
            Response.Write("window.location.href='" + fileUrl + "';");
            Response.Write("</script>");
        }

        /// <summary>
        /// Runs the same chain as ReportService for scheduled maintenance: dates only in the URL,
        /// RptSchMaintenance.rdlc as the template, and files named with a "Report Sch Maintenance"
        /// prefix.
        /// </summary>
        public void ReportSchMaintenance(string StartDate, string EndDate, bool isPdf = false)
        {
            String url = RFID_TMS.Rest.URL_RPT_SCH_MAINTENANCE.Replace("{date_start}", EscapeUrlValue(StartDate)).Replace("{date_end}", EscapeUrlValue(EndDate));
            string reportName = "Report Schedule Maintenance";
            string start_date = StartDate;
            string end_date = EndDate;


            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

            var token = GlobarVar.GetToken();

            request.Headers.Add("Authorization", "Bearer " + token);    
            request.KeepAlive = false;
            request.Timeout = 1000000;
            request.ServicePoint.ConnectionLeaseTimeout = 1000000;
            request.ServicePoint.MaxIdleTime = 1000000;
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();

            string rawResponse = String.Empty;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Stream receiveStream = response.GetResponseStream();
                StreamReader readStream = null;
                if (string.IsNullOrEmpty(response.CharacterSet))
                {
                    readStream = new StreamReader(receiveStream);
                }
                else
                {
                    readStream = new StreamReader(receiveStream, Encoding.GetEncoding(response.CharacterSet));
                }

                rawResponse = readStream.ReadToEnd();

                response.Close();
            }

            // Uses the maintenance types with the same rule as above: the body is wrapped into a
            // one-element list and only the last element's data is kept.
            List<RootDataReportMaintenance> rootData = JsonConvert.DeserializeObject<List<RootDataReportMaintenance>>("[" + rawResponse + "]");
            List<DataReportMaintenance> rptmaintenanceData = new List<DataReportMaintenance>();
            foreach (RootDataReportMaintenance data in rootData)
            {
                rptmaintenanceData = data.data.ToList();
            }


            ReportViewer report = new ReportViewer();
            report.ProcessingMode = ProcessingMode.Local;
            report.LocalReport.ReportPath = Server.MapPath("~/Rpt/RptSchMaintenance.rdlc");

            string Periode = DateTime.Now.ToString("dd-MMMM-yyyy");

            if (start_date != "0" && end_date != "0")
            {
                string fromLabel = DateTime.Parse(start_date).ToString("dd-MMMM-yyyy");
                string toLabel = DateTime.Parse(end_date).ToString("dd-MMMM-yyyy");

                if (start_date == end_date)
                {
                    Periode = "Per " + fromLabel;
                }
                else
                {
                    Periode = "Per " + fromLabel + " / " + toLabel;
                }
            }


            else if (start_date == "0")
            {
                Periode = "Per " + DateTime.Now.ToString("dd-MMMM-yyyy");
            }

            ReportParameter[] param = new ReportParameter[9];
            param[0] = new ReportParameter("HLogo1", "Logo1");
            param[1] = new ReportParameter("HAddress", "Alamat");
            param[2] = new ReportParameter("HPhoneHome", "Telp");
            param[3] = new ReportParameter("HFax", "Fax");
            param[4] = new ReportParameter("HPhoneDirect", "Phone");
            param[5] = new ReportParameter("HReportName", reportName);
            param[6] = new ReportParameter("Periode", Periode);
            param[7] = new ReportParameter("CustName", "customer");
            param[8] = new ReportParameter("HTitle", "RFID for Tyre Management System");

            report.LocalReport.EnableExternalImages = true;
            report.LocalReport.DataSources.Clear();
            report.LocalReport.SetParameters(param);
            report.LocalReport.DataSources.Add(new ReportDataSource("DataSet1", rptmaintenanceData));
            report.LocalReport.Refresh();

            byte[] bytes = null;
            string mimeType;
            string encoding;
            string fileNameExtension;

            string[] streams;
            Warning[] warnings;
            string filename = "";
            if (isPdf)
            {
                bytes = report.LocalReport.Render("PDF", null, out mimeType, out encoding, out fileNameExtension, out streams, out warnings);
                filename = "Report Sch Maintenance - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".pdf";
            }
            else
            {
                bytes = report.LocalReport.Render("Excel", null, out mimeType, out encoding, out fileNameExtension, out streams, out warnings);
                filename = "Report Sch Maintenance - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".xls";
            }
            // As in the other actions, TempDirectory must end with a separator and be the folder
            // served as ~/ReportTemp/ for the link built below.
            FileStream fs = System.IO.File.Create(TempDirectory + filename, bytes.Length);
            fs.Write(bytes, 0, bytes.Length);
            fs.Close();

            var urlhelper = new UrlHelper(System.Web.HttpContext.Current.Request.RequestContext);
            var fileUrl = urlhelper.Content("~/ReportTemp/" + filename);
            Response.Write("<script>");
            Response.Write("window.location.href='" + fileUrl + "';");
            Response.Write("</script>");
        }

    }
}
