<%@ Application Inherits="ProV2.MvcApplication" Language="C#" %>
