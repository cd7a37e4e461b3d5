<%@ Application Codebehind="MvcApplication.cs" Inherits="VaultExplorer.MvcApplication" Language="C#" %>
