<%@ Application Inherits="LiteBlog.Web.MvcApplication" Language="C#" %>
