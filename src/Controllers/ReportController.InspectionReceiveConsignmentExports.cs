/*
 * Exports inspection, inbound store and consignment reports as PDF or Excel files for the browser
 * to download. Each action takes the same path. It fills the date range into a URL template and
 * calls the service with a bearer token. It wraps the JSON body in brackets, deserializes it and
 * takes the rows from the data member. It binds those rows and a set of header parameters to a
 * local RDLC report, renders it, writes the bytes to TempDirectory and answers with a script that
 * sends the browser to the file's URL. The actions keep no state of their own between calls, so
 * they can run in any order.
 */
using Microsoft.Reporting.WinForms;
using Newtonsoft.Json;
using RFID_TMS.Models.Extensions;
using RFID_TMS.Models.ReportModels;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Mvc;

namespace RFID_TMS.Controllers
{
    public partial class ReportController : Controller
    {
        /// <summary>
        /// Builds the inspection report. StartDate and EndDate travel as text and go to the service
        /// and the period label unchanged. isPdf picks PDF, and otherwise the output is Excel. The
        /// HTTP response carries no file, only a redirect script.
        /// </summary>
        public void ReportTireInspection(string StartDate, string EndDate, bool isPdf = false)
        {
            String ReportTitle = "Report Observation & Maintenance";
            String Datestart = StartDate;
            String Dateend = EndDate;


            // The dates go into the URL template escaped as path segments. A caller may pass "0"
            // instead of a date, and the periode logic below treats that as "no date".
            string strRptTireInspection = Rest.URL_RPT_TIREINSPECTION.Replace("{date_start}", PathSegment(Datestart)).Replace("{date_end}", PathSegment(Dateend));
            // WebRequest.Create throws UriFormatException if the filled template is not a valid
            // absolute URI.
            HttpWebRequest httpWebRequest = (HttpWebRequest)HttpWebRequest.Create(strRptTireInspection);

            // The token is fetched again on each call and sent as a standard bearer Authorization
            // header.
            string AuthorizationToken = Models.GlobarVar.GetToken();

            httpWebRequest.Headers.Add("Authorization", "Bearer " + AuthorizationToken);

            // KeepAlive false closes the connection after this response. Timeout,
            // ConnectionLeaseTimeout and MaxIdleTime are in milliseconds, so 1000000 allows about
            // 16.7 minutes. The two ServicePoint settings apply to every request that shares this
            // host's service point, not only this one.
            httpWebRequest.KeepAlive = false;
            httpWebRequest.Timeout = 1000000;
            httpWebRequest.ServicePoint.ConnectionLeaseTimeout = 1000000;
            httpWebRequest.ServicePoint.MaxIdleTime = 1000000;
            // GetResponse blocks until the headers arrive. It throws WebException for error
            // statuses such as 404 or 500, so those never reach the status check.
            HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();

            string results = string.Empty;
            // A success status other than OK, such as 204, leaves results empty. The wrapped text
            // is then "[]", which deserializes to an empty list, so the report renders with no
            // rows.
            if (httpWebResponse.StatusCode == HttpStatusCode.OK)
            {
                Stream responseStream = httpWebResponse.GetResponseStream();
                StreamReader streamReader = null;
                // CharacterSet comes from the Content-Type header. When it is missing, the reader
                // uses UTF-8 and detects a byte order mark. A charset name the runtime does not
                // know makes GetEncoding throw.
                if (string.IsNullOrEmpty(httpWebResponse.CharacterSet))
                {
                    streamReader = new StreamReader(responseStream);
                }
                else
                {
                    streamReader = new StreamReader(responseStream, System.Text.Encoding.GetEncoding(httpWebResponse.CharacterSet));
                }
                results = streamReader.ReadToEnd();

                httpWebResponse.Close();
            }

            // Wrapping the body in brackets lets a single JSON object deserialize as a one-item
            // list, so the loop below always has a list to walk.
            List<RootTireInspection> jsonData = JsonConvert.DeserializeObject<List<RootTireInspection>>("[" + results + "]");

            List<DataTireInspection> src = new List<DataTireInspection>();

            // Each pass replaces src, so with several roots only the last root's rows reach the
            // report. With one root, that root's data becomes the data set.
            foreach (RootTireInspection jd in jsonData)
            {
                src = jd.data.ToList();
            }

            // ReportViewer serves only as a host for LocalReport here. Local mode renders the RDLC
            // in this process, with no report server involved.
            ReportViewer RV = new ReportViewer();
            RV.ProcessingMode = ProcessingMode.Local;
            // Server.MapPath turns the app-relative path into the physical path of the report
            // definition.
            RV.LocalReport.ReportPath = Server.MapPath(@"~/Rpt/RptTireInspection.rdlc");

            // The label starts as today's date without "Per". With both dates set, it becomes "Per
            // " plus the start when the two strings are equal, or "Per start / end" when they
            // differ. With StartDate "0" it becomes "Per " plus today. A start with EndDate "0"
            // keeps the plain default. This action shows the incoming strings as they are, without
            // parsing.
            string periode = DateTime.Now.ToString("yyyy-MM-dd");
            if (Datestart != "0" && Dateend != "0")
            {
                if (Datestart == Dateend)
                    periode = "Per " + Datestart;
                else periode = "Per " + Datestart + " / " + Dateend;
            }
            else if (Datestart == "0")
            {
                periode = "Per " + DateTime.Now.ToString("yyyy-MM-dd");
            }


            // SetParameters matches each name against the parameters the report definition
            // declares. This report gets eight of them, with no HTitle.
            ReportParameter[] parameters = new ReportParameter[8];
            parameters[0] = new ReportParameter("HLogo1", "LOGO");
            parameters[1] = new ReportParameter("HAddress", "Example Street 1, Sample City");
            parameters[2] = new ReportParameter("HPhoneHome", "Telp : 0215550100");
            parameters[3] = new ReportParameter("HFax", "5550100200");
            parameters[4] = new ReportParameter("HPhoneDirect", "5550100300");
            parameters[5] = new ReportParameter("HReportName", ReportTitle);
            parameters[6] = new ReportParameter("Periode", periode);
            parameters[7] = new ReportParameter("CustName", "Example Customer Ltd");

            // External images allow the report to load pictures from outside its definition.
            // Clearing before the add leaves only DataSet1, and that name is what ties the rows to
            // the dataset in the RDLC.
            RV.LocalReport.EnableExternalImages = true;
            RV.LocalReport.DataSources.Clear();
            RV.LocalReport.SetParameters(parameters);
            RV.LocalReport.DataSources.Add(new ReportDataSource("DataSet1", src));
            RV.LocalReport.Refresh();

            byte[] pdfByte = null;

            string mimeType = "";
            string encoding = "";
            string extension = "";
            string[] streams;
            Warning[] warnings;

            string fileName = "";

            // The "Excel" renderer produces the binary workbook format, which matches the .xls
            // extension used below.
            if (isPdf)
            {
                pdfByte = RV.LocalReport.Render("PDF", null, out mimeType, out encoding, out extension, out streams, out warnings);
                // The file name holds the day and a unique part, so each request writes its own
                // file in TempDirectory.
                fileName = "Report Tyre Inspection - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".pdf";
            }
            else
            {
                pdfByte = RV.LocalReport.Render("Excel", null, out mimeType, out encoding, out extension, out streams, out warnings);
                fileName = "Report Tyre Inspection - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".xls";
            }


            // The second argument of File.Create is the buffer size, here the whole payload. The
            // path is a plain concatenation, so TempDirectory must end with a directory separator.
            FileStream fs = System.IO.File.Create(TempDirectory + fileName, pdfByte.Length);
            fs.Write(pdfByte, 0, pdfByte.Length);
            fs.Close();

            // Content resolves "~/ReportTemp/" against the application root. The redirect finds
            // the file only if TempDirectory is the physical folder behind that URL.
            var path = new UrlHelper(System.Web.HttpContext.Current.Request.RequestContext).Content("~/ReportTemp/" + fileName);



            // The page receives only this script. It moves the browser to the file's URL, and the
            // browser then fetches the file as static content.
            Response.Write("<script>");
            Response.Write("window.location.href='" + path + "';");
            Response.Write("</script>");
            return;
        }
        
         /// <summary>
         /// Builds the inbound store report. The flow matches ReportTireInspection, but with its
         /// own endpoint, RDLC and model types, a ninth parameter HTitle, and dates reformatted in
         /// the period label.
         /// </summary>
         public void ReportReceive(string StartDate, string EndDate, bool isPdf = false)
        {

            String ReportTitle = "Report Tyre Inbound Store";
            String Datestart = StartDate;
            String Dateend = EndDate;


            // The template is filled from the parameters directly, which hold the same strings as
            // Datestart and Dateend.
            string strRptReceive = Rest.URL_RPT_INBOUND_STORE.Replace("{date_start}", PathSegment(StartDate)).Replace("{date_end}", PathSegment(EndDate));
            HttpWebRequest httpWebRequest = (HttpWebRequest)HttpWebRequest.Create(strRptReceive);

            string AuthorizationToken = Models.GlobarVar.GetToken();

            httpWebRequest.Headers.Add("Authorization", "Bearer " + AuthorizationToken);

            httpWebRequest.KeepAlive = false;
            // Same long millisecond timeouts and shared service point settings as in the
            // inspection action.
            httpWebRequest.Timeout = 1000000;
            httpWebRequest.ServicePoint.ConnectionLeaseTimeout = 1000000;
            httpWebRequest.ServicePoint.MaxIdleTime = 1000000;
            HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();

            string results = string.Empty;
            // As above, a success status other than OK leaves results empty, and the report then
            // has no rows.
            if (httpWebResponse.StatusCode == HttpStatusCode.OK)
            {
                Stream responseStream = httpWebResponse.GetResponseStream();
                StreamReader streamReader = null;
                if (string.IsNullOrEmpty(httpWebResponse.CharacterSet))
                {
                    streamReader = new StreamReader(responseStream);
                }
                else
                {
                    streamReader = new StreamReader(responseStream, System.Text.Encoding.GetEncoding(httpWebResponse.CharacterSet));
                }
                results = streamReader.ReadToEnd();

                httpWebResponse.Close();
            }

            // The same single-object wrapping is applied here, with DataReceive rows as the
            // payload.
            List<RootReceive> jsonData = JsonConvert.DeserializeObject<List<RootReceive>>("[" + results + "]");

            List<DataReceive> src = new List<DataReceive>();

            foreach (RootReceive jd in jsonData)
            {

                // Only the last root's rows survive the loop. With the usual one-item list, that
                // is the whole data set.
                src = jd.data.ToList();
            }

            ReportViewer RV = new ReportViewer();
            RV.ProcessingMode = ProcessingMode.Local;
            RV.LocalReport.ReportPath = Server.MapPath(@"~/Rpt/RptReceive.rdlc");

            // With both dates set, each is parsed with the current culture and shown as day, full
            // month name and year, with the month name in the current culture too. The
            // equal-or-range choice compares the raw strings, so two different spellings of one
            // day still give a range label. DateTime.Parse throws FormatException on text it
            // cannot read, so any value other than "0" must be a parseable date.
            string periode = DateTime.Now.ToString("dd-MMMM-yyyy");
            if (Datestart != "0" && Dateend != "0")
            {
                DateTime dateStart = DateTime.Parse(Datestart);
                String fromLabel = dateStart.ToString("dd-MMMM-yyyy");
                DateTime dateEnd = DateTime.Parse(Dateend);
                String toLabel = dateEnd.ToString("dd-MMMM-yyyy");
                if (Datestart == Dateend)
                    periode = "Per " + fromLabel;
                else periode = "Per " + fromLabel + " / " + toLabel;
            }
            else if (Datestart == "0")
            {
                periode = "Per " + DateTime.Now.ToString("dd-MMMM-yyyy");
            }


            // Nine parameters are set here. HTitle is the ninth, so RptReceive.rdlc must declare
            // it by that name, or SetParameters fails.
            ReportParameter[] parameters = new ReportParameter[9];
            parameters[0] = new ReportParameter("HLogo1", "Logo1");
            parameters[1] = new ReportParameter("HAddress", "Alamat");
            parameters[2] = new ReportParameter("HPhoneHome", "Telp");
            parameters[3] = new ReportParameter("HFax", "Fax");
            parameters[4] = new ReportParameter("HPhoneDirect", "Phone");
            parameters[5] = new ReportParameter("HReportName", ReportTitle);
            parameters[6] = new ReportParameter("Periode", periode);
            parameters[7] = new ReportParameter("CustName", "customer");
            parameters[8] = new ReportParameter("HTitle", "RFID for Tyre Management System");

            RV.LocalReport.EnableExternalImages = true;
            RV.LocalReport.DataSources.Clear();
            RV.LocalReport.SetParameters(parameters);

            // DataSet1 must be the dataset name in RptReceive.rdlc for the DataReceive rows to
            // bind.
            RV.LocalReport.DataSources.Add(new ReportDataSource("DataSet1", src));


            RV.LocalReport.Refresh();
            byte[] pdfByte = null;

            string mimeType = "";
            string encoding = "";
            string extension = "";
            string[] streams;
            Warning[] warnings;

            string fileName = "";

            // PDF or Excel is chosen as in the inspection action. Only the renderer name and the
            // extension differ between the branches.
            if (isPdf)
            {
                pdfByte = RV.LocalReport.Render("PDF", null, out mimeType, out encoding, out extension, out streams, out warnings);
                // Both inbound store actions use the same file name pattern, each with a unique part.
                fileName = "Report Tyre Inbound Store - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".pdf";
            }
            else
            {
                pdfByte = RV.LocalReport.Render("Excel", null, out mimeType, out encoding, out extension, out streams, out warnings);
                fileName = "Report Tyre Inbound Store - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".xls";
            }


            // The same write applies, so TempDirectory again needs a trailing separator and must
            // lie behind ~/ReportTemp.
            FileStream fs = System.IO.File.Create(TempDirectory + fileName, pdfByte.Length);
            fs.Write(pdfByte, 0, pdfByte.Length);
            fs.Close();

            var path = new UrlHelper(System.Web.HttpContext.Current.Request.RequestContext).Content("~/ReportTemp/" + fileName);



            // The response is a redirect script, as in the other actions.
            Response.Write("<script>");
            Response.Write("window.location.href='" + path + "';");
            Response.Write("</script>");
            return;

        }

        //RECEIVE EXCEL
        public void ReportReceiveForExcel(string StartDate, string EndDate, bool isPdf = false)
        {

            // ReportReceiveForExcel matches ReportReceive step for step and differs only in the
            // RDLC it renders. Its download name is the same pattern, so only the unique part
            // tells the files apart.
            String ReportTitle = "Report Tyre Inbound Store";
            String Datestart = StartDate;
            String Dateend = EndDate;


            string strRptReceive = Rest.URL_RPT_INBOUND_STORE.Replace("{date_start}", PathSegment(StartDate)).Replace("{date_end}", PathSegment(EndDate));
            HttpWebRequest httpWebRequest = (HttpWebRequest)HttpWebRequest.Create(strRptReceive);

            string AuthorizationToken = Models.GlobarVar.GetToken();

            httpWebRequest.Headers.Add("Authorization", "Bearer " + AuthorizationToken);

            httpWebRequest.KeepAlive = false;
            httpWebRequest.Timeout = 1000000;
            httpWebRequest.ServicePoint.ConnectionLeaseTimeout = 1000000;
            httpWebRequest.ServicePoint.MaxIdleTime = 1000000;
            // The request, headers and timeouts are built exactly as in ReportReceive.
            HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();

            string results = string.Empty;
            if (httpWebResponse.StatusCode == HttpStatusCode.OK)
            {
                Stream responseStream = httpWebResponse.GetResponseStream();
                StreamReader streamReader = null;
                if (string.IsNullOrEmpty(httpWebResponse.CharacterSet))
                {
                    streamReader = new StreamReader(responseStream);
                }
                else
                {
                    streamReader = new StreamReader(responseStream, System.Text.Encoding.GetEncoding(httpWebResponse.CharacterSet));
                }
                results = streamReader.ReadToEnd();

                httpWebResponse.Close();
            }

            // The body is wrapped and deserialized into RootReceive as in ReportReceive, with an
            // empty body giving an empty list.
            List<RootReceive> jsonData = JsonConvert.DeserializeObject<List<RootReceive>>("[" + results + "]");

            List<DataReceive> src = new List<DataReceive>();

            foreach (RootReceive jd in jsonData)
            {

                src = jd.data.ToList();
            }

            ReportViewer RV = new ReportViewer();
            RV.ProcessingMode = ProcessingMode.Local;
            // This detail layout is the only difference from ReportReceive. It binds the same
            // DataReceive rows under the name DataSet1.
            RV.LocalReport.ReportPath = Server.MapPath(@"~/Rpt/RptReceiveDetailExcel.rdlc");

            // The same parsed, culture-formatted period label is used. A start with EndDate "0"
            // keeps the default without "Per".
            string periode = DateTime.Now.ToString("dd-MMMM-yyyy");
            if (Datestart != "0" && Dateend != "0")
            {
                DateTime dateStart = DateTime.Parse(Datestart);
                String fromLabel = dateStart.ToString("dd-MMMM-yyyy");
                DateTime dateEnd = DateTime.Parse(Dateend);
                String toLabel = dateEnd.ToString("dd-MMMM-yyyy");
                if (Datestart == Dateend)
                    periode = "Per " + fromLabel;
                else periode = "Per " + fromLabel + " / " + toLabel;
            }
            else if (Datestart == "0")
            {
                periode = "Per " + DateTime.Now.ToString("dd-MMMM-yyyy");
            }


            // These are the same nine parameters as ReportReceive, so RptReceiveDetailExcel.rdlc
            // must declare all nine, HTitle included.
            ReportParameter[] parameters = new ReportParameter[9];
            parameters[0] = new ReportParameter("HLogo1", "Logo1");
            parameters[1] = new ReportParameter("HAddress", "Alamat");
            parameters[2] = new ReportParameter("HPhoneHome", "Telp");
            parameters[3] = new ReportParameter("HFax", "Fax");
            parameters[4] = new ReportParameter("HPhoneDirect", "Phone");
            parameters[5] = new ReportParameter("HReportName", ReportTitle);
            parameters[6] = new ReportParameter("Periode", periode);
            parameters[7] = new ReportParameter("CustName", "customer");
            parameters[8] = new ReportParameter("HTitle", "RFID for Tyre Management System");

            RV.LocalReport.EnableExternalImages = true;
            RV.LocalReport.DataSources.Clear();
            RV.LocalReport.SetParameters(parameters);

            RV.LocalReport.DataSources.Add(new ReportDataSource("DataSet1", src));


            RV.LocalReport.Refresh();
            byte[] pdfByte = null;

            string mimeType = "";
            string encoding = "";
            string extension = "";
            string[] streams;
            Warning[] warnings;

            string fileName = "";

            // isPdf is honored here as well, so this layout can also come out as a PDF.
            if (isPdf)
            {
                pdfByte = RV.LocalReport.Render("PDF", null, out mimeType, out encoding, out extension, out streams, out warnings);
                fileName = "Report Tyre Inbound Store - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".pdf";
            }
            else
            {
                pdfByte = RV.LocalReport.Render("Excel", null, out mimeType, out encoding, out extension, out streams, out warnings);
                // The file name follows ReportReceive's, with a unique part of its own.
                fileName = "Report Tyre Inbound Store - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".xls";
            }


            // The file goes to TempDirectory under a unique name, like the other exports.
            FileStream fs = System.IO.File.Create(TempDirectory + fileName, pdfByte.Length);
            fs.Write(pdfByte, 0, pdfByte.Length);
            fs.Close();

            var path = new UrlHelper(System.Web.HttpContext.Current.Request.RequestContext).Content("~/ReportTemp/" + fileName);



            Response.Write("<script>");
            Response.Write("window.location.href='" + path + "';");
            Response.Write("</script>");
            return;

        }

        //CONSIGNMENT
        public void ReportConsignment(string StartDate, string EndDate, bool isPdf = false)
        {

            // Builds the consignment report with the same steps as ReportReceive. It uses the
            // consignment endpoint, RootDataReportConsignment and DataReportConsignment types, and
            // RptConsignment.rdlc.
            string ReportTitle = "Report Consignment";
            String Datestart = StartDate;
            String Dateend = EndDate;


            // Both placeholders in the template are replaced. A "0" date is sent to the service as
            // "0", escaped like any other segment.
            string strRptConsignment = Rest.URL_RPT_CONSIGNMENT.Replace("{date_start}", PathSegment(StartDate)).Replace("{date_end}", PathSegment(EndDate));
            HttpWebRequest httpWebRequest = (HttpWebRequest)HttpWebRequest.Create(strRptConsignment);

            string AuthorizationToken = Models.GlobarVar.GetToken();

            httpWebRequest.Headers.Add("Authorization", "Bearer " + AuthorizationToken);

            httpWebRequest.KeepAlive = false;
            httpWebRequest.Timeout = 1000000;
            httpWebRequest.ServicePoint.ConnectionLeaseTimeout = 1000000;
            httpWebRequest.ServicePoint.MaxIdleTime = 1000000;
            // An error status makes GetResponse throw, so this action then writes no file and
            // sends no script.
            HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();

            string results = string.Empty;
            if (httpWebResponse.StatusCode == HttpStatusCode.OK)
            {
                Stream responseStream = httpWebResponse.GetResponseStream();
                StreamReader streamReader = null;
                if (string.IsNullOrEmpty(httpWebResponse.CharacterSet))
                {
                    streamReader = new StreamReader(responseStream);
                }
                else
                {
                    streamReader = new StreamReader(responseStream, System.Text.Encoding.GetEncoding(httpWebResponse.CharacterSet));
                }
                results = streamReader.ReadToEnd();

                httpWebResponse.Close();
            }

            // The same bracket wrapping turns the single response object into a one-item list.
            List<RootDataReportConsignment> jsonData = JsonConvert.DeserializeObject<List<RootDataReportConsignment>>("[" + results + "]");

            List<DataReportConsignment> src = new List<DataReportConsignment>();

            foreach (RootDataReportConsignment jd in jsonData)
            {

                // The last root's data list becomes the report rows. With one root, that is all of
                // them.
                src = jd.data.ToList();
            }



            ReportViewer RV = new ReportViewer();
            RV.ProcessingMode = ProcessingMode.Local;
            RV.LocalReport.ReportPath = Server.MapPath(@"~/Rpt/RptConsignment.rdlc");

            // The same date rules as ReportReceive apply. Equal strings give one formatted date,
            // different strings give "Per start / end", and StartDate "0" gives "Per " with today.
            string periode = DateTime.Now.ToString("dd-MMMM-yyyy");
            if (Datestart != "0" && Dateend != "0")
            {
                DateTime dateStart = DateTime.Parse(Datestart);
                String fromLabel = dateStart.ToString("dd-MMMM-yyyy");
                DateTime dateEnd = DateTime.Parse(Dateend);
                String toLabel = dateEnd.ToString("dd-MMMM-yyyy");
                if (Datestart == Dateend)
                    periode = "Per " + fromLabel;
                else periode = "Per " + fromLabel + " / " + toLabel;
            }
            else if (Datestart == "0")
            {
                periode = "Per " + DateTime.Now.ToString("dd-MMMM-yyyy");
            }


            // The nine parameters are the same names as in the inbound store reports, so
            // RptConsignment.rdlc must declare each of them.
            ReportParameter[] parameters = new ReportParameter[9];
            parameters[0] = new ReportParameter("HLogo1", "Logo1");
            parameters[1] = new ReportParameter("HAddress", "Alamat");
            parameters[2] = new ReportParameter("HPhoneHome", "Telp");
            parameters[3] = new ReportParameter("HFax", "Fax");
            parameters[4] = new ReportParameter("HPhoneDirect", "Phone");
            parameters[5] = new ReportParameter("HReportName", ReportTitle);
            parameters[6] = new ReportParameter("Periode", periode);
            parameters[7] = new ReportParameter("CustName", "customer");
            parameters[8] = new ReportParameter("HTitle", "RFID for Tyre Management System");

            RV.LocalReport.EnableExternalImages = true;
            RV.LocalReport.DataSources.Clear();
            RV.LocalReport.SetParameters(parameters);

            RV.LocalReport.DataSources.Add(new ReportDataSource("DataSet1", src));


            RV.LocalReport.Refresh();
            byte[] pdfByte = null;

            string mimeType = "";
            string encoding = "";
            string extension = "";
            string[] streams;
            Warning[] warnings;

            string fileName = "";

            // The chosen format fixes both the renderer and the extension written into the file
            // name.
            if (isPdf)
            {
                pdfByte = RV.LocalReport.Render("PDF", null, out mimeType, out encoding, out extension, out streams, out warnings);
                fileName = "Report Consignment - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".pdf";
            }
            else
            {
                pdfByte = RV.LocalReport.Render("Excel", null, out mimeType, out encoding, out extension, out streams, out warnings);
                fileName = "Report Consignment - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".xls";
            }


            // The bytes are written in one call and the stream is closed before the redirect, so
            // the file is complete when the browser asks for it.
            FileStream fs = System.IO.File.Create(TempDirectory + fileName, pdfByte.Length);
            fs.Write(pdfByte, 0, pdfByte.Length);
            fs.Close();

            var path = new UrlHelper(System.Web.HttpContext.Current.Request.RequestContext).Content("~/ReportTemp/" + fileName);



            // The script is the whole body of the action's response, and the browser follows it to
            // the consignment file.
            Response.Write("<script>");
            Response.Write("window.location.href='" + path + "';");
            Response.Write("</script>");
            return;

        }
    }
}
