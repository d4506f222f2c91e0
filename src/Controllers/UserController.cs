/*
 * Lists, edits and deletes rows of the AspNetUsers table through an Entity Framework context and
 * returns JSON. GetDataUser reads every user and numbers the rows. SaveData and DeleteData take a
 * CrudViewModel whose value carries the target Id, and they reply with a success flag, a message
 * and the affected record. All three actions share the one context created with the controller.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using RFID_TMS.Dal;
using Microsoft.AspNet.Identity;

namespace RFID_TMS.Controllers
{
    public class UserController : Controller
    {
        /// <summary>
        /// One context per controller instance, so each action works against the same change
        /// tracker.
        /// </summary>
        private MTSContext db = new MTSContext();
        // GET: User
        public ActionResult Index()
        {
            return View();
        }
        [HttpGet]
        public ActionResult GetDataUser()
        {
            var searchValue = "";


            // Builds an unexecuted query; nothing is read until Count and ToList run below, and
            // each of those makes its own database round trip.
            var header = from AspNetUsers in db.AspNetUsers
                       select AspNetUsers;

            if (!string.IsNullOrEmpty(searchValue))
            {
                header = header.Where(m => m.Id == searchValue);
            }

            int totalRecords = header.Count();

            // No OrderBy is applied, so rows arrive in whatever order the database returns them.
            List<RFID_TMS.Models.AspNetUsers> records = header.ToList();

            var result = records.AsEnumerable()
                         .Select((t, ridx) => new {
                             RowNum = ridx + 1,
                             Id = t.Id,
                             Email = t.Email,
                             EmailConfirmed = t.EmailConfirmed,
                             PhoneNumber = t.PhoneNumber,
                             PhoneNumberConfirmed = t.PhoneNumberConfirmed,
                             TwoFactorEnabled = t.TwoFactorEnabled,
                             LockoutEndDateUtc = t.LockoutEndDateUtc,
                             LockoutEnabled = t.LockoutEnabled,
                             AccessFailedCount = t.AccessFailedCount,
                             UserName = t.UserName,
                             CreateDate = Convert.ToDateTime(t.CreateDate).ToString("yyyy-MM-dd")
                         });


            // recordsTotal equals the length of data, because no paging or filtering is applied
            // before ToList.
            return Json(new { recordsTotal = totalRecords, data = result }, JsonRequestBehavior.AllowGet);

        }

        public ActionResult SaveData(Models.CrudViewModel<Models.AspNetUsers> payload)
        {
            bool s = false;
            // Sent back as an empty user whenever the update does not go through.
            Models.AspNetUsers records = new Models.AspNetUsers();
            string Msg = "";
            try
            {
                // Acts only when exactly one row has the Id; when none matches, success stays
                // false and the message stays empty.
                List<Models.AspNetUsers> list = db.AspNetUsers.Where(p => p.Id == payload.value.Id).ToList();
                if (list.Count() == 1)
                {
                    Models.AspNetUsers rcd = new Models.AspNetUsers();
                    rcd = db.AspNetUsers.Where(p => p.Id == payload.value.Id).First();
                    // Only Email and PhoneNumber are copied from the payload; every other column
                    // keeps its stored value.
                    rcd.Email = payload.value.Email;
                    rcd.PhoneNumber = payload.value.PhoneNumber;

                    db.SaveChanges();
                    if (db.SaveChanges() == 0)
                    {
                        s = true;
                        Msg = "Modify Succesfully";
                        records = rcd;
                    }
                }
            }
            catch (Exception exc)
            {
                // Any exception, such as a database error during save, lands here with success
                // still false.
                Msg = "Failed to modify.  " + "\n" + exc.Message;
            }
            var resultx = Json(new { success = s, Msg = Msg, records = records });
            return resultx;
        }

        public ActionResult DeleteData(Models.CrudViewModel<Models.AspNetUsers> payload)
        {
            bool s = false;
            Models.AspNetUsers records = new Models.AspNetUsers();
            string Msg = "";
            try
            {
                // An empty Id skips the lookup and reports "data not found"; a null Id passes this
                // check and goes on to the lookup.
                if (payload.value.Id != "")
                {
                    // First throws when no row matches, so an unknown Id ends in the catch with
                    // "Delete not succes." plus the exception text, not "data not found".
                    records = db.AspNetUsers.Where(p => p.Id == payload.value.Id).First();
                    db.AspNetUsers.Remove(records);

                    db.SaveChanges();
                    if (db.SaveChanges() == 0)
                    {
                        s = true;
                        Msg = "Delete Succesfully";
                    }
                    else
                    {
                        Msg = "data not found";
                    }
                }
                else
                {
                    Msg = "data not found";
                }
            }
            catch (Exception exc)
            {
                Msg = "Delete not succes. " + "\n" + exc.Message;
            }

            // After a successful delete, records still holds the removed user, so the reply shows
            // what was deleted.
            var resultx = Json(new { success = s, Msg = Msg, records = records });

            return resultx;
        }


    }
}
