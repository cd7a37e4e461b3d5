<%@ WebService Language="C#" Class="Melnotro.DxpAppServer.Service.ConfigStore.TC2WebService, Stubs" %>
