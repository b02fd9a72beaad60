<%@ Application Inherits="Example.Host.Global" Language="C#" %>
