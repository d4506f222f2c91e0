/*
 * Accepts authenticated multipart uploads and saves them as image files under folders inside the
 * web root's img directory. Both actions pass every client-supplied name through
 * ResolvePathInside, which rejects any path that leaves the intended folder. They then check the
 * extension against ImageExtensions before saving. Outcomes and errors are returned as JSON bodies
 * rather than HTTP error codes.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;

namespace RFID_TMS.Controllers.Api
{
    [Authorize]
    public class MasterApiController : ApiController
    {
        // Uploads land under the web root: only image files, or names without an extension.
        private static readonly string[] ImageExtensions = { "", ".jpg", ".jpeg", ".png", ".gif", ".bmp" };

        [System.Web.Http.Route("api/MasterApi/UploadImgKaryawan")]
        [System.Web.Http.HttpPost]
        public IHttpActionResult UploadImgKaryawan(string id)
        {
            // Set to true only once a file has been saved.
            bool chk = false;
            string error = "";
            string filename_ = "";
            try
            {
                var httpRequest = HttpContext.Current.Request;

                if (httpRequest.Files.Count > 0)
                {
                    List<string> keys = new List<string>();
                    foreach (string file in httpRequest.Files)
                    {
                        HttpPostedFile postedFile = httpRequest.Files[file];
                        // A non-empty id replaces the uploaded name for every posted file, so with
                        // several files each one overwrites the same path and filename_ reports
                        // the last one.
                        string file_name = ((id != null) && (id != "")) ? id : postedFile.FileName;
                        var folder_path = HttpContext.Current.Server.MapPath("~/img/img-karyawan");
                        if (!Directory.Exists(folder_path)) { Directory.CreateDirectory(folder_path); }
                        var filePath = ResolvePathInside(folder_path, file_name);
                        // The check uses the resolved path, so an id such as "A12" with no
                        // extension passes through the "" entry, while "A12.pdf" is rejected.
                        if (!ImageExtensions.Contains(Path.GetExtension(filePath).ToLowerInvariant())) throw new InvalidOperationException("Only image files are allowed");

                        // Any existing file is removed first so the new upload replaces it.
                        if (System.IO.File.Exists(filePath)) { System.IO.File.Delete(filePath); }

                        postedFile.SaveAs(filePath);
                        keys.Add(filePath);
                        filename_ = file_name;
                        chk = true;
                    }
                }
                else
                {
                    error = "file not found";
                }

                return Json(new { chk = chk, msg = error, filename = filename_ });
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return Json(new { chk = false, msg = error, filename = "" });
            }

        }
        [System.Web.Http.Route("api/Master/UploadFileImg/{folder}")]
        [System.Web.Http.HttpPost]
        public IHttpActionResult UploadFileImg(string folder)
        {
            var httpRequest = HttpContext.Current.Request;
            if (httpRequest.Files.Count > 0)
            {
                try
                {
                    List<JObject> list = new List<JObject>();
                    foreach (string file in httpRequest.Files)
                    {
                        var postedFile = httpRequest.Files[file];

                        // The folder is resolved under ~/img/; a value such as "../bin" lands
                        // outside it, throws, and is returned as success false.
                        var folder_path = ResolvePathInside(HttpContext.Current.Server.MapPath("~/img/"), folder) + "/";
                        if (!Directory.Exists(folder_path)) { Directory.CreateDirectory(folder_path); }

                        // The check uses the client's file name. A rejection in the middle of the
                        // loop leaves earlier files saved while the response says success false.
                        if (!ImageExtensions.Contains(Path.GetExtension(postedFile.FileName).ToLowerInvariant())) throw new InvalidOperationException("Only image files are allowed");
                        postedFile.SaveAs(ResolvePathInside(folder_path, postedFile.FileName));

                        dynamic json_one = new JObject();
                        json_one.filename = postedFile.FileName;
                        list.Add(json_one);

                    }
                    return Json(new { success = true, detail = "Successfully", rowItems = list });
                }
                catch (Exception ex)
                {
                    return Json(new { success = false, detail = ex.Message });
                }
            }
            else
            {
                return Json(new { success = false, detail = "file not found" });
            }
        }

        /// <summary>
        /// Normalises the base and the combined path with GetFullPath and throws unless the result
        /// lies under the base. The trailing separator stops a sibling such as "img-karyawan2" from
        /// passing the prefix test. For example, base C:\site\img with name "..\web.config"
        /// resolves to C:\site\web.config, which does not start with C:\site\img\, so it throws. A
        /// null name resolves to the base folder itself.
        /// </summary>
        private static string ResolvePathInside(string basePath, string name)
        {
            string root = Path.GetFullPath(basePath);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString())) { root += Path.DirectorySeparatorChar; }
            string fullPath = Path.GetFullPath(Path.Combine(root, name ?? ""));
            if (!fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException("Invalid file or folder name");
            }
            return fullPath;
        }
    }
}
