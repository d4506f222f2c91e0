/*
 * Builds three downloadable reports: tyre changes, tyre change performance, and an employee
 * schedule. Each action calls a REST endpoint with a bearer token and deserializes the JSON rows.
 * It binds them to a local RDLC template with nine header parameters and renders PDF or Excel. It
 * then writes the bytes into the ReportTemp folder and answers with a script that sends the
 * browser to that file. The actions share the configuration-derived fields, TempDirectory above
 * all, and none depends on another being called first.
 */
using Microsoft.Reporting.WinForms;
using Newtonsoft.Json;
using RFID_TMS.Dal;
using RFID_TMS.Models;
using RFID_TMS.Models.Extensions;
using RFID_TMS.Models.ReportModels;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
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
        // Access to Connection String
        private string con = System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ToString();
        // Base Url Applications
        private string baseUrl = ConfigurationManager.AppSettings["baseurl"];
        /// <summary>
        /// Read once per controller instance from appSettings; a missing key leaves the field null
        /// rather than throwing.
        /// </summary>
        private string prefix = ConfigurationManager.AppSettings["prefix"];
        private string pathDir = ConfigurationManager.AppSettings["pathdir"];
        private string RoleAdmin = ConfigurationManager.AppSettings["RoleAdmin"];
        private string RoleSuperAdmin = ConfigurationManager.AppSettings["RoleAdmin"];
        private string RolePrintReport = ConfigurationManager.AppSettings["RolePrintReport"];
        /// <summary>
        /// MapPath through HttpContext.Current runs in the field initializer, so the controller can
        /// only be constructed during a request; this physical folder is the one the
        /// "~/ReportTemp/" download URLs below point at.
        /// </summary>
        private string TempDirectory = System.Web.HttpContext.Current.Server.MapPath("~/ReportTemp/");
        private MTSContext db = new MTSContext();
        private int sessionTime = 60;

        /// <summary>
        /// Fetches change-tyre rows for a date range and renders them to a temp file. It writes a
        /// redirect script instead of returning an ActionResult; isPdf picks PDF, otherwise Excel.
        /// </summary>
        public void ReportChangeTyre(string StartDate, string EndDate, bool isPdf = false)
        {
            string modulReportName = "Report Change Tyre";
            // The current user's id fills the {userid} placeholder; a null id becomes an empty
            // segment.
            var id = User.Identity.GetIdUser();

            // The raw strings are kept because "0" is used as the marker for "no date" when
            // building the period text.
            string isStartDate = StartDate;
            string isEndDate = EndDate;


            // Each value is URI-escaped before substitution, so slashes or spaces in a date string
            // cannot break the path; null inputs become empty segments.
            var url = Rest.URL_RPT_CHANGE_TYRE.Replace("{date_start}", Uri.EscapeDataString(StartDate ?? string.Empty)).Replace("{date_end}", Uri.EscapeDataString(EndDate ?? string.Empty)).Replace("{userid}", Uri.EscapeDataString(id ?? string.Empty));
            HttpWebRequest objRequest = (HttpWebRequest)HttpWebRequest.Create(url);
            String token = GlobarVar.GetToken();
            objRequest.Headers.Add("Authorization", "Bearer " + token);
            // Timeout values are in milliseconds, so 1,000,000 allows about 16.7 minutes;
            // KeepAlive false closes the connection once the response is read.
            objRequest.KeepAlive = false;
            objRequest.Timeout = 1000000;
            objRequest.ServicePoint.ConnectionLeaseTimeout = 1000000;
            objRequest.ServicePoint.MaxIdleTime = 1000000;
            // GetResponse throws a WebException for error status codes, so a failed call ends the
            // action with that exception and no file is written.
            HttpWebResponse objResponse = (HttpWebResponse)objRequest.GetResponse();
            string responseText = string.Empty;
            // Only a 200 response is read; any other success status leaves responseText empty,
            // which yields an empty report below.
            if (objResponse.StatusCode == HttpStatusCode.OK)
            {
                Stream objResponseStream = objResponse.GetResponseStream();
                StreamReader objResponseReader = null;
                // The charset comes from the Content-Type header; without one, StreamReader falls
                // back to its default UTF-8 decoding.
                if (string.IsNullOrEmpty(objResponse.CharacterSet))
                {
                    objResponseReader = new StreamReader(objResponseStream);
                }
                else
                {
                    objResponseReader = new StreamReader(objResponseStream, Encoding.GetEncoding(objResponse.CharacterSet));
                }
                responseText = objResponseReader.ReadToEnd();
                objResponse.Close();
            }
            // Wrapping the text in brackets turns the single JSON object into a one-element array;
            // empty text becomes "[]" and gives zero roots.
            var roots = JsonConvert.DeserializeObject<List<RootDataReportChangeTyre>>("[" + responseText + "]");
            var rows = new List<DataReportChangeTyre>();
            // Each pass replaces rows, so the result is the last root's data; with zero roots rows
            // stays empty and the report renders without detail lines, while a null data list
            // makes ToList throw.
            foreach (var root in roots)
            {
                rows = root.data.ToList();
            }




            // Local mode renders the RDLC in-process from the in-memory rows, with no report
            // server involved.
            var viewer = new ReportViewer
            {
                ProcessingMode = ProcessingMode.Local
            };


            viewer.LocalReport.ReportPath = Server.MapPath("~/Rpt/RptChangeTyre.rdlc");
            // Default period text is today's date without the "Per" prefix; it survives only when
            // the start is set and the end is "0".
            string periode = DateTime.Now.ToString("dd-MMMM-yyyy");
            // Both dates given: e.g. equal strings produce "Per " plus one dd-MMMM-yyyy date,
            // different strings produce "Per start / end".
            if (isStartDate != "0" && isEndDate != "0")
            {
                // DateTime.Parse uses the current culture, and an unparsable string throws
                // FormatException; MMMM writes the full month name in that culture.
                var sd = DateTime.Parse(isStartDate).ToString("dd-MMMM-yyyy");
                var ed = DateTime.Parse(isEndDate).ToString("dd-MMMM-yyyy");
                // This compares the raw strings, not the parsed dates, so two spellings of the
                // same day fall into the range form.
                if (isStartDate == isEndDate)
                {
                    periode = "Per " + sd;
                }
                else
                {
                    periode = "Per " + sd + " / " + ed;
                }
            }
            else if (isStartDate == "0")
            {
                periode = "Per " + DateTime.Now.ToString("dd-MMMM-yyyy");
            }

            // The nine names must match parameters declared in the RDLC file, since SetParameters
            // rejects undeclared ones; the header values are fixed literal text.
            var reportParameter = new ReportParameter[9];
            reportParameter[0] = new ReportParameter("HLogo1", "Logo1");
            reportParameter[1] = new ReportParameter("HAddress", "Alamat");
            reportParameter[2] = new ReportParameter("HPhoneHome", "Telp");
            reportParameter[3] = new ReportParameter("HFax", "Fax");
            reportParameter[4] = new ReportParameter("HPhoneDirect", "Phone");
            reportParameter[5] = new ReportParameter("HReportName", modulReportName);
            reportParameter[6] = new ReportParameter("Periode", periode);
            reportParameter[7] = new ReportParameter("CustName", "customer");
            reportParameter[8] = new ReportParameter("HTitle", "RFID for Tyre Management System");
            // External images must be enabled before rendering for the template to load any image
            // referenced by path or URL.
            viewer.LocalReport.EnableExternalImages = true;
            // Clearing first guarantees "DataSet1" is the only source; the name must match the
            // dataset declared in the template.
            viewer.LocalReport.DataSources.Clear();
            viewer.LocalReport.SetParameters(reportParameter);
            viewer.LocalReport.DataSources.Add(new ReportDataSource("DataSet1", rows));
            viewer.LocalReport.Refresh();

            byte[] bytes = null;
            string mimeType;
            string encoding;
            string[] streams;
            Warning[] warnings;
            string fileName = "";
            if (isPdf)
            {
                // The file name Render reports is discarded and replaced on the next line.
                bytes = viewer.LocalReport.Render("PDF", null, out mimeType, out encoding, out fileName, out streams, out warnings);
                // The 32-hex-digit GUID makes each export's name unique, so concurrent exports on
                // the same day never overwrite each other.
                fileName = "Report Change Tyre - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".pdf";
            }
            else
            {
                // The "Excel" renderer produces the legacy binary workbook format, hence the .xls
                // extension.
                bytes = viewer.LocalReport.Render("Excel", null, out mimeType, out encoding, out fileName, out streams, out warnings);
                fileName = "Report Change Tyre - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".xls";
            }

            // File.Create overwrites any existing file and throws DirectoryNotFoundException if
            // the ReportTemp folder does not exist; the buffer size is set to the report length.
            var download = System.IO.File.Create(this.TempDirectory + fileName, bytes.Length);
            download.Write(bytes, 0, bytes.Length);
            download.Close();

            // The same virtual folder as TempDirectory, resolved to an application-relative URL.
            var fileUrl = new UrlHelper(System.Web.HttpContext.Current.Request.RequestContext).Content("~/ReportTemp/" + fileName); ;
            // The browser runs this script and navigates to the saved file, which starts the
            // download or opens the PDF.
            this.Response.Write("<script>");
            this.Response.Write("window.location.href='" + fileUrl + "';");
            this.Response.Write("</script>");
        }

        /// <summary>
        /// Same fetch, bind, render and redirect pipeline as ReportChangeTyre. Only the endpoint,
        /// row types, template and report name differ, so a change to one copy usually belongs in
        /// the other.
        /// </summary>
        public void ReportChangeTyrePerformance(string StartDate, string EndDate, bool isPdf = false)
        {
            string modulReportName = "Report Change Tyre Performance";
            var id = User.Identity.GetIdUser();

            string isStartDate = StartDate;
            string isEndDate = EndDate;


            // Same placeholders and escaping as the change-tyre URL, on the performance endpoint.
            var url = Rest.URL_RPT_CHANGE_TYRE_PERFORMANCE.Replace("{date_start}", Uri.EscapeDataString(StartDate ?? string.Empty)).Replace("{date_end}", Uri.EscapeDataString(EndDate ?? string.Empty)).Replace("{userid}", Uri.EscapeDataString(id ?? string.Empty));
            HttpWebRequest objRequest = (HttpWebRequest)HttpWebRequest.Create(url);
            String token = GlobarVar.GetToken();
            objRequest.Headers.Add("Authorization", "Bearer " + token);
            objRequest.KeepAlive = false;
            objRequest.Timeout = 1000000;
            objRequest.ServicePoint.ConnectionLeaseTimeout = 1000000;
            objRequest.ServicePoint.MaxIdleTime = 1000000;
            // Error statuses throw here as well, so nothing is rendered when the call fails.
            HttpWebResponse objResponse = (HttpWebResponse)objRequest.GetResponse();
            string responseText = string.Empty;
            if (objResponse.StatusCode == HttpStatusCode.OK)
            {
                Stream objResponseStream = objResponse.GetResponseStream();
                StreamReader objResponseReader = null;
                if (string.IsNullOrEmpty(objResponse.CharacterSet))
                {
                    objResponseReader = new StreamReader(objResponseStream);
                }
                else
                {
                    objResponseReader = new StreamReader(objResponseStream, Encoding.GetEncoding(objResponse.CharacterSet));
                }
                responseText = objResponseReader.ReadToEnd();
                objResponse.Close();
            }
            // Bracket wrapping again yields one root per JSON object, or none for empty text.
            var roots = JsonConvert.DeserializeObject<List<RootDataReportChangeTyrePerformance>>("[" + responseText + "]");
            var rows = new List<DataReportChangeTyrePerformance>();
            foreach (var root in roots)
            {
                rows = root.data.ToList();
            }



            var viewer = new ReportViewer
            {
                ProcessingMode = ProcessingMode.Local
            };


            // The template must declare the same nine parameters and a "DataSet1" dataset shaped
            // like DataReportChangeTyrePerformance.
            viewer.LocalReport.ReportPath = Server.MapPath("~/Rpt/RptChangeTyrePerformance2.rdlc");
            string periode = DateTime.Now.ToString("dd-MMMM-yyyy");
            // Same period rules as the change-tyre report: "0" marks a missing date.
            if (isStartDate != "0" && isEndDate != "0")
            {
                var sd = DateTime.Parse(isStartDate).ToString("dd-MMMM-yyyy");
                var ed = DateTime.Parse(isEndDate).ToString("dd-MMMM-yyyy");
                if (isStartDate == isEndDate)
                {
                    periode = "Per " + sd;
                }
                else
                {
                    periode = "Per " + sd + " / " + ed;
                }
            }
            else if (isStartDate == "0")
            {
                periode = "Per " + DateTime.Now.ToString("dd-MMMM-yyyy");
            }

            var reportParameter = new ReportParameter[9];
            reportParameter[0] = new ReportParameter("HLogo1", "Logo1");
            reportParameter[1] = new ReportParameter("HAddress", "Alamat");
            reportParameter[2] = new ReportParameter("HPhoneHome", "Telp");
            reportParameter[3] = new ReportParameter("HFax", "Fax");
            reportParameter[4] = new ReportParameter("HPhoneDirect", "Phone");
            reportParameter[5] = new ReportParameter("HReportName", modulReportName);
            reportParameter[6] = new ReportParameter("Periode", periode);
            reportParameter[7] = new ReportParameter("CustName", "customer");
            reportParameter[8] = new ReportParameter("HTitle", "RFID for Tyre Management System");
            viewer.LocalReport.EnableExternalImages = true;
            viewer.LocalReport.DataSources.Clear();
            viewer.LocalReport.SetParameters(reportParameter);
            viewer.LocalReport.DataSources.Add(new ReportDataSource("DataSet1", rows));
            viewer.LocalReport.Refresh();

            byte[] bytes = null;
            string mimeType;
            string encoding;
            string[] streams;
            Warning[] warnings;
            string fileName = "";
            if (isPdf)
            {
                bytes = viewer.LocalReport.Render("PDF", null, out mimeType, out encoding, out fileName, out streams, out warnings);
                // The name prefix differs from the change-tyre export, so the two reports stay
                // apart in ReportTemp.
                fileName = "Report Change Tyre Performance - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".pdf";
            }
            else
            {
                bytes = viewer.LocalReport.Render("Excel", null, out mimeType, out encoding, out fileName, out streams, out warnings);
                fileName = "Report Change Tyre Performance - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".xls";
            }

            // Written fully and closed before the redirect script is emitted, so the file is
            // complete when the browser requests it.
            var download = System.IO.File.Create(this.TempDirectory + fileName, bytes.Length);
            download.Write(bytes, 0, bytes.Length);
            download.Close();

            var fileUrl = new UrlHelper(System.Web.HttpContext.Current.Request.RequestContext).Content("~/ReportTemp/" + fileName); ;
            this.Response.Write("<script>");
            this.Response.Write("window.location.href='" + fileUrl + "';");
            this.Response.Write("</script>");
        }

        /// <summary>
        /// Renders the group schedule for one month of one year. Unlike the tyre reports, no user
        /// id is sent to the endpoint.
        /// </summary>
        public void ReportScheduleEmployee(string year, string month, bool isPdf = false)
        {
            string modulReportName = "Report Schedule";


            // Only {year} and {month} are substituted; the strings are passed through as given
            // apart from escaping.
            var url = Rest.URL_RPT_SCHEDULE_EMPLOYEE.Replace("{year}", Uri.EscapeDataString(year ?? string.Empty)).Replace("{month}", Uri.EscapeDataString(month ?? string.Empty));
            HttpWebRequest objRequest = (HttpWebRequest)HttpWebRequest.Create(url);
            String token = GlobarVar.GetToken();
            objRequest.Headers.Add("Authorization", "Bearer " + token);
            objRequest.KeepAlive = false;
            objRequest.Timeout = 1000000;
            objRequest.ServicePoint.ConnectionLeaseTimeout = 1000000;
            objRequest.ServicePoint.MaxIdleTime = 1000000;
            HttpWebResponse objResponse = (HttpWebResponse)objRequest.GetResponse();
            string responseText = string.Empty;
            if (objResponse.StatusCode == HttpStatusCode.OK)
            {
                Stream objResponseStream = objResponse.GetResponseStream();
                StreamReader objResponseReader = null;
                if (string.IsNullOrEmpty(objResponse.CharacterSet))
                {
                    objResponseReader = new StreamReader(objResponseStream);
                }
                else
                {
                    objResponseReader = new StreamReader(objResponseStream, Encoding.GetEncoding(objResponse.CharacterSet));
                }
                responseText = objResponseReader.ReadToEnd();
                objResponse.Close();
            }
            // Bracket wrapping turns the single JSON object into a one-element list, as in the
            // tyre reports.
            var roots = JsonConvert.DeserializeObject<List<RootDataScheduleGroup>>("[" + responseText + "]");
            var rows = new List<DataScheduleGroup>();
            foreach (var root in roots)
            {
                rows = root.data.ToList();
            }
            

            var viewer = new ReportViewer
            {
                ProcessingMode = ProcessingMode.Local
            };


            // The schedule template must also declare the nine header parameters and a "DataSet1"
            // dataset shaped like DataScheduleGroup.
            viewer.LocalReport.ReportPath = Server.MapPath("~/Rpt/RptGroupSchedule.rdlc");
            string periode = DateTime.Now.ToString("dd-MMMM-yyyy");
            var yy = year;
            var mm = "";
            // Only two-digit month strings are recognised: "03" becomes "March", while "3" or "13"
            // leaves mm empty.
            if (month == "01")
            {
                mm = "January";
            }
            else if (month == "02")
            {
                mm = "February";
            }
            else if (month == "03")
            {
                mm = "March";
            }
            else if (month == "04")
            {
                mm = "April";
            }
            else if (month == "05")
            {
                mm = "May";
            }
            else if (month == "06")
            {
                mm = "June";
            }
            else if (month == "07")
            {
                mm = "July";
            }
            else if (month == "08")
            {
                mm = "August";
            }
            else if (month == "09")
            {
                mm = "September";
            }
            else if (month == "10")
            {
                mm = "October";
            }
            else if (month == "11")
            {
                mm = "November";
            }
            else if (month == "12")
            {
                mm = "December";
            }
            else
            {
                mm = "";
            }

            // With both values set, e.g. month "03" gives "Year " + year + " Month March"; an
            // unrecognised month still takes this branch and ends the text with "Month ". Either
            // value "0" falls back to today's date with no prefix.
            if (yy != "0" && month != "0")
            {
                periode = "Year "+ yy + " Month "+ mm;
            }
            else
            {
                periode = DateTime.Now.ToString("dd-MMMM-yyyy");
            }

            var reportParameter = new ReportParameter[9];
            reportParameter[0] = new ReportParameter("HLogo1", "Logo1");
            reportParameter[1] = new ReportParameter("HAddress", "Alamat");
            reportParameter[2] = new ReportParameter("HPhoneHome", "Telp");
            reportParameter[3] = new ReportParameter("HFax", "Fax");
            reportParameter[4] = new ReportParameter("HPhoneDirect", "Phone");
            reportParameter[5] = new ReportParameter("HReportName", modulReportName);
            reportParameter[6] = new ReportParameter("Periode", periode);
            reportParameter[7] = new ReportParameter("CustName", "customer");
            reportParameter[8] = new ReportParameter("HTitle", "RFID for Tyre Management System");
            viewer.LocalReport.EnableExternalImages = true;
            viewer.LocalReport.DataSources.Clear();
            viewer.LocalReport.SetParameters(reportParameter);
            viewer.LocalReport.DataSources.Add(new ReportDataSource("DataSet1", rows));
            viewer.LocalReport.Refresh();

            

            byte[] bytes = null;
            string mimeType;
            string encoding;
            string[] streams;
            Warning[] warnings;
            string fileName = "";
            if (isPdf)
            {
                // As in the tyre exports, Render's own file name is replaced by the timestamped,
                // GUID-suffixed one.
                bytes = viewer.LocalReport.Render("PDF", null, out mimeType, out encoding, out fileName, out streams, out warnings);
                fileName = "Report Schedule - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".pdf";
            }
            else
            {
                bytes = viewer.LocalReport.Render("Excel", null, out mimeType, out encoding, out fileName, out streams, out warnings);
                fileName = "Report Schedule - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".xls";
            }

            // Overwrites an existing file of the same name and needs the ReportTemp folder to
            // exist.
            var download = System.IO.File.Create(this.TempDirectory + fileName, bytes.Length);
            download.Write(bytes, 0, bytes.Length);
            download.Close();

            // Builds the download URL from the same virtual folder the file was written to.
            var fileUrl = new UrlHelper(System.Web.HttpContext.Current.Request.RequestContext).Content("~/ReportTemp/" + fileName); ;
            this.Response.Write("<script>");
            this.Response.Write("window.location.href='" + fileUrl + "';");
            this.Response.Write("</script>");
        }
    }
}
