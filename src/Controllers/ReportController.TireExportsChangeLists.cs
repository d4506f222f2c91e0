/*
 * Turns data from a remote report API into downloadable report files or JSON for the browser.
 * Three actions fetch tyre, tyre-registration and tyre-activity data with a bearer token from
 * GlobarVar.GetToken. Each one wraps the JSON body in brackets so it deserializes as a list of
 * root objects, and binds the rows to a local RDLC report with fixed header parameters. It renders
 * the report as PDF or Excel, saves it under TempDirectory, and answers with a script that sends
 * the browser to the file under ~/ReportTemp. The other five actions forward a GET to prefix +
 * baseUrl plus an API path and return the parsed JSON object with a Flag property added: true when
 * the call succeeds, false when it raises a WebException. Any other exception gives a fixed
 * "Internal Error" message instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Data;
using Dapper;

using System.Web;
using System.Web.Mvc;

using Microsoft.Reporting.WinForms;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using RFID_TMS;
using RFID_TMS.Models;
using RFID_TMS.Models.Extensions;
using RFID_TMS.Models.ReportModels;

namespace RFID_TMS.Controllers
{
    public partial class ReportController : Controller
    {
        /// <summary>
        /// Builds the tyre report for one supplier and tyre brand, with isPdf choosing PDF and
        /// otherwise Excel. The action returns nothing; the response body is only the redirect
        /// script written at the end.
        /// </summary>
        public void ReportTire(String supplier_id,String brand_id,Boolean isPdf=false)
        {

            string subject = "Report Tyre";

           
            
            // String.Replace is case-sensitive and replaces every occurrence, so the template must
            // contain {supplier_id} and {brand_tire_id} spelled exactly like this; the brand value
            // goes into a placeholder whose name differs from the parameter brand_id.
            string url = Rest.URL_RPT_TIRE.Replace("{supplier_id}", EscapeUrlSegment(supplier_id)).
                                        Replace("{brand_tire_id}", EscapeUrlSegment(brand_id));

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                string token = GlobarVar.GetToken();
                request.Headers.Add("Authorization", "Bearer " + token);
                // With KeepAlive off, the connection is closed after this response instead of
                // being kept for reuse.
                request.KeepAlive = false;
                // Timeout is in milliseconds, so 1000000 allows about 16.7 minutes before
                // GetResponse throws a timeout WebException, instead of the default 100 seconds.
                request.Timeout = 1000000;
                // The ServicePoint is shared by requests to the same host, so these lease and idle
                // values (also milliseconds) apply to other calls to that host too.
                request.ServicePoint.ConnectionLeaseTimeout = 1000000;
                request.ServicePoint.MaxIdleTime = 1000000;

                // GetResponse throws a WebException for 4xx and 5xx statuses and for timeouts.
                // Nothing in this action catches it, so such a failure ends the request with that
                // exception.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                string responseJson = string.Empty;
                // A status that does not throw but is not 200 skips the read and leaves
                // responseJson empty, which the wrapping below turns into "[]" and a report with
                // no rows.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    Stream receiveStream = response.GetResponseStream();
                    StreamReader readStream = null;

                    // Without a charset in the Content-Type, StreamReader decodes as UTF-8 with
                    // byte-order-mark detection. A charset name unknown to Encoding.GetEncoding
                    // throws ArgumentException.
                    if (string.IsNullOrEmpty(response.CharacterSet))
                    {
                        readStream = new StreamReader(receiveStream);
                    }
                    else
                    {
                        readStream = new StreamReader(receiveStream, Encoding.GetEncoding(response.CharacterSet));
                    }

                    responseJson = readStream.ReadToEnd();

                    // Closing the response also closes its stream and frees the connection; it
                    // happens only on the 200 path.
                    response.Close();



                }

                // The brackets turn one JSON object into a one-element array, so a body like
                // {"data":[...]} becomes a list holding one RootTire. The body must therefore be a
                // single object: a body that is already an array would become nested arrays and
                // fail to deserialize.
                List<RootTire> roots = JsonConvert.DeserializeObject<List<RootTire>>("[" + responseJson + "]");
                List<DataTire> rows = new List<DataTire>();
                // Each pass replaces rows instead of appending to it, so only the data of the
                // last root object reaches the report. With the bracket wrapping there is normally
                // exactly one root.
                foreach (RootTire item in roots)
                {
                    // Each root's data must be non-null, because ToList throws
                    // ArgumentNullException on null.
                    rows = item.data.ToList();

                }


                // A new viewer is made for each request. Local mode renders in process from the
                // .rdlc file instead of from a report server.
                ReportViewer reportView = new ReportViewer();
                reportView.ProcessingMode = ProcessingMode.Local;

                reportView.LocalReport.ReportPath = Server.MapPath("~/Rpt/RptTire.rdlc");

                // "dd-MMMM-yyyy" writes a two-digit day, the full month name in the current thread
                // culture, and a four-digit year. This value fills the Periode parameter.
                string datenow = DateTime.Now.ToString("dd-MMMM-yyyy");

                // The nine names must match parameters declared in RptTire.rdlc; SetParameters
                // throws for a name the report does not define.
                ReportParameter[] parameters = new ReportParameter[9];
                parameters[0] = new ReportParameter("HLogo1", "LOGO");
                parameters[1] = new ReportParameter("HAddress", "Jl. Example Street 1 Example City");
                parameters[2] = new ReportParameter("HPhoneHome", "Telp : 0000000000");
                parameters[3] = new ReportParameter("HFax", "0000000001");
                parameters[4] = new ReportParameter("HPhoneDirect", "0000000002");
                parameters[5] = new ReportParameter("HReportName", subject);
                parameters[6] = new ReportParameter("Periode", datenow);
                parameters[7] = new ReportParameter("CustName", "PT Example Company");
                parameters[8] = new ReportParameter("HTitle", "RFID for Tyre Manangement System");

                // Lets the report load images from outside the report definition; without it such
                // images are not drawn.
                reportView.LocalReport.EnableExternalImages = true;
                // Leaves DataSet1, added below, as the only data source bound to the report.
                reportView.LocalReport.DataSources.Clear();
                reportView.LocalReport.SetParameters(parameters);
                // "DataSet1" must equal the dataset name inside the .rdlc; the report reads its
                // fields from the public properties of each DataTire in rows.
                reportView.LocalReport.DataSources.Add(new ReportDataSource("DataSet1", rows));


                reportView.LocalReport.Refresh();

                // Render requires all these out arguments, but only bytes is used afterwards.
                byte[] bytes = null;
                string mimeType = "";
                string encoding = "";
                string extension = "";
                String[] streams;
                Warning[] warnings;
                string fileName = "";

                if (isPdf)
                {
                    // A null device-info argument renders with the renderer's default settings.
                    bytes = reportView.LocalReport.Render("PDF", null, out mimeType, out encoding, out extension, out streams, out warnings);
                    // The file name carries the day (ddMMyyyy) and a unique part, so no request
                    // overwrites another's file.
                    fileName = "Report Tyre - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".pdf";
                }
                else
                {
                    // The "Excel" renderer produces the Excel 97-2003 binary format, which is why
                    // the file gets an .xls extension.
                    bytes = reportView.LocalReport.Render("Excel", null, out mimeType, out encoding, out extension, out streams, out warnings);
                    fileName = "Report Tyre - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".xls";
                }

                // The second argument of File.Create is the write buffer size, set here to the
                // whole payload. TempDirectory is joined by plain concatenation, so it must end
                // with a path separator, and a missing folder throws DirectoryNotFoundException.
                FileStream fs = System.IO.File.Create(TempDirectory + fileName, bytes.Length);
                fs.Write(bytes, 0, bytes.Length);
                fs.Close();


                // UrlHelper.Content resolves "~" to the application's virtual root; for an
                // application at /tms the URL becomes /tms/ReportTemp/ followed by the file name.
                UrlHelper u = new UrlHelper(System.Web.HttpContext.Current.Request.RequestContext);
                string fileUrl = u.Content("~/ReportTemp/" + fileName);
                // The three writes form one script element that navigates the browser to the saved
                // file, so the download is a second request. It only finds the file if
                // TempDirectory is the physical folder behind ~/ReportTemp.
                Response.Write("<script>");
                Response.Write("window.location.href='" + fileUrl + "';");
                Response.Write("</script>");

            
        }


        /// <summary>
        /// Same flow as ReportTire, but filtered by a date range and the signed-in user. A date
        /// value of "0" stands for no date and changes only the period text, not the request.
        /// </summary>
        public void ReportTireRegister(string StartDate, string EndDate, bool isPdf=false)
        {
            
            
            // The user id comes from the signed-in identity through GetIdUser and fills the
            // {userid} placeholder.
            string UserId = User.Identity.GetIdUser();
            string subject = "Report Tyre Register";
            string date_start = StartDate;
            string date_end = EndDate;
            string url = Rest.URL_RPT_TIREREGISTRATION.Replace("{date_start}", EscapeUrlSegment(date_start))
                                                      .Replace("{date_end}", EscapeUrlSegment(date_end))
                                                      .Replace("{userid}", UserId);

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            string token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);
            request.KeepAlive = false;
            request.Timeout = 1000000;
            request.ServicePoint.ConnectionLeaseTimeout = 1000000;
            request.ServicePoint.MaxIdleTime = 1000000;

            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            string responseJson = string.Empty;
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

                responseJson = readStream.ReadToEnd();

                response.Close();



            }

            // The same bracket wrapping applies: the body must be one JSON object, and an empty
            // body gives an empty list and a report with no rows.
            List<RootTireRegister> roots = JsonConvert.DeserializeObject<List<RootTireRegister>>("[" + responseJson + "]");
            List<DataTireRegister> rows = new List<DataTireRegister>();
            foreach (RootTireRegister item in roots)
            {
                rows = item.data.ToList();

            }


            ReportViewer reportView = new ReportViewer();
            reportView.ProcessingMode = ProcessingMode.Local;

            reportView.LocalReport.ReportPath = Server.MapPath("~/Rpt/RptTireRegister.rdlc");

            string datenow = DateTime.Now.ToString("dd-MMMM-yyyy");

            // This sets the Periode text. With both dates given, equal strings give "Per " plus
            // one formatted date, and different strings give "Per start / end".
            if (date_start != "0" && date_end != "0")
            {

                // DateTime.Parse reads the text in the current culture and throws FormatException
                // for text it cannot read. Nothing here catches that, so the request fails after
                // the API call has already been made.
                string datestart = DateTime.Parse(date_start).ToString("dd-MMMM-yyyy");
                string dateend = DateTime.Parse(date_end).ToString("dd-MMMM-yyyy");

                // The test compares the raw strings, not the dates, so two spellings of the same
                // day take the range branch and show that date twice.
                if (date_start == date_end)
                {
                    datenow = "Per " + datestart;
                }
                else
                {
                    datenow = "Per " + datestart + " / " + dateend;
                }


            }
            else if (date_start == "0")
            {
                datenow = "Per " + DateTime.Now.ToString("dd-MMMM-yyyy");
            }
            // The header values match those of ReportTire, so a change to the company details must
            // be made in both places.
            ReportParameter[] parameters = new ReportParameter[9];
            parameters[0] = new ReportParameter("HLogo1", "LOGO");
            parameters[1] = new ReportParameter("HAddress", "Jl. Example Street 1 Example City");
            parameters[2] = new ReportParameter("HPhoneHome", "Telp : 0000000000");
            parameters[3] = new ReportParameter("HFax", "0000000001");
            parameters[4] = new ReportParameter("HPhoneDirect", "0000000002");
            parameters[5] = new ReportParameter("HReportName", subject);
            parameters[6] = new ReportParameter("Periode", datenow);
            parameters[7] = new ReportParameter("CustName", "PT Example Company");
            parameters[8] = new ReportParameter("HTitle", "RFID for Tyre Management System");

            reportView.LocalReport.EnableExternalImages = true;
            reportView.LocalReport.DataSources.Clear();
            reportView.LocalReport.SetParameters(parameters);
            reportView.LocalReport.DataSources.Add(new ReportDataSource("DataSet1", rows));


            reportView.LocalReport.Refresh();

            byte[] bytes = null;
            string mimeType = "";
            string encoding = "";
            string extension = "";
            String[] streams;
            Warning[] warnings;
            string fileName = "";
            
            if (isPdf)
            {
                bytes = reportView.LocalReport.Render("PDF", null, out mimeType, out encoding, out extension, out streams, out warnings);
                // Only the file-name prefix differs from the tyre report. The rendering and saving
                // steps are the same.
                fileName = "Report Tyre RFID Reg - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".pdf";
            }
            else
            {
                bytes = reportView.LocalReport.Render("Excel", null, out mimeType, out encoding, out extension, out streams, out warnings);
                fileName = "Report Tyre RFID Reg - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".xls";
            }

            FileStream fs = System.IO.File.Create(TempDirectory + fileName, bytes.Length);
            fs.Write(bytes, 0, bytes.Length);
            fs.Close();


            UrlHelper u = new UrlHelper(System.Web.HttpContext.Current.Request.RequestContext);
            string fileUrl = u.Content("~/ReportTemp/" + fileName);
            Response.Write("<script>");
            Response.Write("window.location.href='" + fileUrl + "';");
            Response.Write("</script>");
        }
        
        /// <summary>
        /// Same flow and period logic as ReportTireRegister, against the activity endpoint and
        /// RptTireActivity.rdlc.
        /// </summary>
        public void ReportTireActivity(string StartDate, string EndDate, bool isPdf = false)
        {
            
            string UserId = User.Identity.GetIdUser();
            string subject = "Report Tyre Activity";
            string date_start = StartDate;
            string date_end = EndDate;
          
            
            // These placeholder names use a different case from the registration template
            // ({StartDate}, {EndDate}, {UserId}). Replace matches case exactly, so they must agree
            // with Rest.URL_RPT_TIREACTIVITY character for character.
            string url = Rest.URL_RPT_TIREACTIVITY.Replace("{StartDate}", EscapeUrlSegment(date_start))
                                                      .Replace("{EndDate}", EscapeUrlSegment(date_end))
                                                      .Replace("{UserId}", UserId);

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            string token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);
            request.KeepAlive = false;
            request.Timeout = 1000000;
            request.ServicePoint.ConnectionLeaseTimeout = 1000000;
            request.ServicePoint.MaxIdleTime = 1000000;

            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            string responseJson = string.Empty;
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

                responseJson = readStream.ReadToEnd();

                response.Close();



            }

            List<RootTireActivity> roots = JsonConvert.DeserializeObject<List<RootTireActivity>>("[" + responseJson + "]");
            List<DataTireActivity> rows = new List<DataTireActivity>();
            foreach (RootTireActivity item in roots)
            {
                rows = item.data.ToList();

            }


            ReportViewer reportView = new ReportViewer();
            reportView.ProcessingMode = ProcessingMode.Local;

            reportView.LocalReport.ReportPath = Server.MapPath("~/Rpt/RptTireActivity.rdlc");

            string datenow = DateTime.Now.ToString("dd-MMMM-yyyy");

            // The period text follows the same three cases as in ReportTireRegister, including the
            // plain date with no prefix when only the end is "0".
            if (date_start != "0" && date_end != "0")
            {

                string datestart = DateTime.Parse(date_start).ToString("dd-MMMM-yyyy");
                string dateend = DateTime.Parse(date_end).ToString("dd-MMMM-yyyy");

                if (date_start == date_end)
                {
                    datenow = "Per " + datestart;
                }
                else
                {
                    datenow = "Per " + datestart + " / " + dateend;
                }


            }
            else if (date_start == "0")
            {
                datenow = "Per " + DateTime.Now.ToString("dd-MMMM-yyyy");
            }
            ReportParameter[] parameters = new ReportParameter[9];
            // Here the header text parameters get whitespace values and HLogo1 gets lower-case
            // "logo". Every parameter is still set, because each name declared in the report is
            // supplied.
            parameters[0] = new ReportParameter("HLogo1", "logo");
            parameters[1] = new ReportParameter("HAddress", "   ");
            parameters[2] = new ReportParameter("HPhoneHome", "  ");
            parameters[3] = new ReportParameter("HFax", "  ");
            parameters[4] = new ReportParameter("HPhoneDirect", "  ");
            parameters[5] = new ReportParameter("HReportName", subject);
            parameters[6] = new ReportParameter("Periode", datenow);
            parameters[7] = new ReportParameter("CustName", "  ");
            parameters[8] = new ReportParameter("HTitle", "RFID for Tyre Management System");

            reportView.LocalReport.EnableExternalImages = true;
            reportView.LocalReport.DataSources.Clear();
            reportView.LocalReport.SetParameters(parameters);
            reportView.LocalReport.DataSources.Add(new ReportDataSource("DataSet1", rows));


            reportView.LocalReport.Refresh();

            byte[] bytes = null;
            string mimeType = "";
            string encoding = "";
            string extension = "";
            String[] streams;
            Warning[] warnings;
            string fileName = "";

            if (isPdf)
            {
                bytes = reportView.LocalReport.Render("PDF", null, out mimeType, out encoding, out extension, out streams, out warnings);
                fileName = "Report Tyre Activity - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".pdf";
            }
            else
            {
                bytes = reportView.LocalReport.Render("Excel", null, out mimeType, out encoding, out extension, out streams, out warnings);
                fileName = "Report Tyre Activity - " + DateTime.Now.ToString("ddMMyyyy") + " " + Guid.NewGuid().ToString("N") + ".xls";
            }

            FileStream fs = System.IO.File.Create(TempDirectory + fileName, bytes.Length);
            fs.Write(bytes, 0, bytes.Length);
            fs.Close();


            UrlHelper u = new UrlHelper(System.Web.HttpContext.Current.Request.RequestContext);
            string fileUrl = u.Content("~/ReportTemp/" + fileName);
            Response.Write("<script>");
            Response.Write("window.location.href='" + fileUrl + "';");
            Response.Write("</script>");
        }

        /// <summary>
        /// HttpGet limits the action to GET. Because the return type is not an ActionResult, MVC
        /// writes the object's string form, which for a JObject is its JSON text.
        /// </summary>
        [HttpGet]
        public JObject getRptChangeTyre(string strDateStart, string strDateEnd)
        {
            var UserId = User.Identity.GetIdUser();
            // The URL is plain concatenation; for example, start "a", end "b" and user "u" give
            // prefix + baseUrl + "/api/Report/getRptChangeTire/a/b/u". The user id is not passed
            // through EscapeUrlSegment.
            var url = prefix+baseUrl + "/api/Report/getRptChangeTire/" + EscapeUrlSegment(strDateStart) + "/" + EscapeUrlSegment(strDateEnd) + "/"+ UserId;
            // WebRequest.Create returns an HttpWebRequest for http and https URLs. No timeout is
            // set, so the default of 100 seconds applies, unlike the report actions above.
            var messageRequest = WebRequest.Create(url);
            messageRequest.Method = "GET";
            var token = GlobarVar.GetToken();
            messageRequest.Headers.Add("Authorization", "Bearer " + token);
            var responseJson = string.Empty;
            try
            {
                // An error status raises a WebException here, which moves control to the first
                // catch so the server's error body can still be returned.
                WebResponse messageResponse = messageRequest.GetResponse();

                using (Stream stream = messageResponse.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(stream);

                    responseJson = reader.ReadToEnd();
                }
                messageResponse.Close();

                // The body must be a JSON object. An array or invalid JSON throws and falls to the
                // general catch. An empty body deserializes to null, so the Add on the next line
                // throws NullReferenceException, and the caller gets "Internal Error".
                JObject result = JsonConvert.DeserializeObject<JObject>(responseJson);
                // JObject.Add throws ArgumentException if the server already sent a Flag property;
                // that also ends in the general catch.
                result.Add("Flag", true);
                return result;

            }
            catch (WebException wx)
            {


                // An exception raised inside this catch block, such as an error body that is not a
                // JSON object, is not handled by the catch (Exception) below; it leaves the
                // action.
                using (Stream stream = Rest.ErrorStream(wx))
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        responseJson = reader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                    }
                }



                JObject result = JsonConvert.DeserializeObject<JObject>(responseJson);
                // Flag false keeps the server's own error fields while letting the client tell an
                // API error apart from a success.
                result.Add("Flag", false);
                return result;
            }
            catch (Exception e)
            {


                var message = "Internal Error";





                // Debug.WriteLine is compiled only into DEBUG builds. e.Message is never sent to
                // the client, which only sees the fixed message.
                System.Diagnostics.Debug.WriteLine("Error : " + e.Message);

                // The client receives {"Message":"Internal Error","Flag":false}, with no other
                // fields.
                JObject result = new JObject { { "Message", message } };
                result.Add("Flag", false);
                return result;
            }
        }

        [HttpGet]
        public JObject getRptChangeTyrePerformance(string strDateStart, string strDateEnd)
        {
            var UserId = User.Identity.GetIdUser();
            // Same request and error handling as getRptChangeTyre; only the API path differs, with
            // the same three segments: start, end and user id.
            var url = prefix + baseUrl + "/api/Report/getRptChangeTirePerformance/" + EscapeUrlSegment(strDateStart) + "/" + EscapeUrlSegment(strDateEnd) + "/" + UserId;
            var messageRequest = WebRequest.Create(url);
            messageRequest.Method = "GET";
            var token = GlobarVar.GetToken();
            messageRequest.Headers.Add("Authorization", "Bearer " + token);
            var responseJson = string.Empty;
            try
            {
                WebResponse messageResponse = messageRequest.GetResponse();

                using (Stream stream = messageResponse.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(stream);

                    responseJson = reader.ReadToEnd();
                }
                messageResponse.Close();

                // As above, a success body without a JSON object, or one already carrying Flag,
                // ends in the "Internal Error" result.
                JObject result = JsonConvert.DeserializeObject<JObject>(responseJson);
                result.Add("Flag", true);
                return result;

            }
            catch (WebException wx)
            {


                // The API's error body is read through Rest.ErrorStream and must be a JSON object,
                // since the parse below is outside any further catch.
                using (Stream stream = Rest.ErrorStream(wx))
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        responseJson = reader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                    }
                }



                JObject result = JsonConvert.DeserializeObject<JObject>(responseJson);
                result.Add("Flag", false);
                return result;
            }
            catch (Exception e)
            {


                var message = "Internal Error";





                System.Diagnostics.Debug.WriteLine("Error : " + e.Message);

                // The fallback object has the same shape as in the other actions, so a client can
                // handle all of them alike.
                JObject result = new JObject { { "Message", message } };
                result.Add("Flag", false);
                return result;
            }
        }
        /// <summary>
        /// Fetches performance detail for one year, month, day and group. The user id is not part
        /// of this URL.
        /// </summary>
        [HttpGet]
        public JObject getRptChangeTyrePerformanceDetail(string year, string month, string date, string group_id)
        {
            // The four segments go in the order year, month, date, group_id, each through
            // EscapeUrlSegment; swapping arguments at the call site shifts every segment.
            var url = prefix+baseUrl + "/api/Report/getRptChangeTirePerformanceDetail/"+EscapeUrlSegment(year)+"/"+EscapeUrlSegment(month)+"/"+EscapeUrlSegment(date)+"/"+EscapeUrlSegment(group_id);
            var messageRequest = WebRequest.Create(url);
            messageRequest.Method = "GET";
            var token = GlobarVar.GetToken();
            messageRequest.Headers.Add("Authorization", "Bearer " + token);
            var responseJson = string.Empty;
            try
            {
                WebResponse messageResponse = messageRequest.GetResponse();

                using (Stream stream = messageResponse.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(stream);

                    responseJson = reader.ReadToEnd();
                }
                messageResponse.Close();

                // On success the API's JSON object is returned with Flag true added to it.
                JObject result = JsonConvert.DeserializeObject<JObject>(responseJson);
                result.Add("Flag", true);
                return result;

            }
            catch (WebException wx)
            {


                // The error path reads and parses the API's error body just like the other JSON
                // actions.
                using (Stream stream = Rest.ErrorStream(wx))
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        responseJson = reader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                    }
                }



                JObject result = JsonConvert.DeserializeObject<JObject>(responseJson);
                result.Add("Flag", false);
                return result;
            }
            catch (Exception e)
            {


                var message = "Internal Error";





                System.Diagnostics.Debug.WriteLine("Error : " + e.Message);

                JObject result = new JObject { { "Message", message } };
                result.Add("Flag", false);
                return result;
            }
        }


        [HttpGet]
        public JObject getRptScheduleEmployee( string year, string month )
        {
            // Only year and month build this path, and no user id is sent, so every caller gets
            // the same schedule for a given month.
            var url = prefix + baseUrl + "/api/Report/getRptScheduleEmployee/"+EscapeUrlSegment(year)+"/"+EscapeUrlSegment(month);
            var messageRequest = WebRequest.Create(url);
            messageRequest.Method = "GET";
            var token = GlobarVar.GetToken();
            messageRequest.Headers.Add("Authorization", "Bearer " + token);
            var responseJson = string.Empty;
            try
            {
                WebResponse messageResponse = messageRequest.GetResponse();

                using (Stream stream = messageResponse.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(stream);

                    responseJson = reader.ReadToEnd();
                }
                messageResponse.Close();

                // The returned object is the API's JSON object plus Flag; the success path has no
                // other checks.
                JObject result = JsonConvert.DeserializeObject<JObject>(responseJson);
                result.Add("Flag", true);
                return result;

            }
            catch (WebException wx)
            {


                // A WebException from GetResponse brings its error body here.
                using (Stream stream = Rest.ErrorStream(wx))
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        responseJson = reader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                    }
                }



                // The error body must be a JSON object for this parse and the Add that follows to
                // succeed.
                JObject result = JsonConvert.DeserializeObject<JObject>(responseJson);
                result.Add("Flag", false);
                return result;
            }
            catch (Exception e)
            {


                var message = "Internal Error";





                System.Diagnostics.Debug.WriteLine("Error : " + e.Message);

                JObject result = new JObject { { "Message", message } };
                result.Add("Flag", false);
                return result;
            }
        }


        [HttpGet]
        public JObject getRptScheduleEmployeeDetail(string tsch_id)
        {
            // One id segment selects the schedule detail; as with the other calls, the bearer
            // token is the only credential sent.
            var url = prefix + baseUrl + "/api/Report/getRptScheduleEmployeeDetail/" + EscapeUrlSegment(tsch_id);
            var messageRequest = WebRequest.Create(url);
            messageRequest.Method = "GET";
            var token = GlobarVar.GetToken();
            messageRequest.Headers.Add("Authorization", "Bearer " + token);
            var responseJson = string.Empty;
            try
            {
                WebResponse messageResponse = messageRequest.GetResponse();

                using (Stream stream = messageResponse.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(stream);

                    responseJson = reader.ReadToEnd();
                }
                messageResponse.Close();

                // A success body that is empty, not an object, or already carrying Flag sends
                // control to the general catch.
                JObject result = JsonConvert.DeserializeObject<JObject>(responseJson);
                result.Add("Flag", true);
                return result;

            }
            catch (WebException wx)
            {


                // Reads the API's error body for the failed detail request.
                using (Stream stream = Rest.ErrorStream(wx))
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        responseJson = reader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                    }
                }



                // A parse failure here escapes the action instead of producing the "Internal
                // Error" result.
                JObject result = JsonConvert.DeserializeObject<JObject>(responseJson);
                result.Add("Flag", false);
                return result;
            }
            catch (Exception e)
            {


                var message = "Internal Error";





                System.Diagnostics.Debug.WriteLine("Error : " + e.Message);

                // Only the fixed message and Flag false reach the client.
                JObject result = new JObject { { "Message", message } };
                result.Add("Flag", false);
                return result;
            }
        }

    }
}
