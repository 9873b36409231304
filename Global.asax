<%@ Application Inherits="ShopTimeTracking.MvcApplication" Language="C#" %>
