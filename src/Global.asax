<%@ Application Codebehind="Global.asax.cs" Inherits="RFID_TMS.MvcApplication" Language="C#" %>
