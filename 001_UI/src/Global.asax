<%@ Application Codebehind="Melnotro/DxpAppServer/TC2/UI/MvcApplication.cs" Inherits="Melnotro.DxpAppServer.TC2.UI.MvcApplication" Language="C#" %>
