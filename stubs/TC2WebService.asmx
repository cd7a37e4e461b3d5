<%-- Stand-in for the maker's TC2 configuration service: the ASMX endpoint of stubs/TC2Service.cs, laid beside the TC2 UI by run.sh. --%>
<%@ WebService Language="C#" Class="Melnotro.DxpAppServer.Service.ConfigStore.TC2WebService, Stubs" %>
