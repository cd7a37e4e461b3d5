#pragma warning disable 1591

namespace VaultExplorer.Views.Explorer
{
    #line 1 "..\..\Views\Explorer\_Explorer.cshtml"
    using System;
    
    #line default
    #line hidden
    #line 1 "..\..\Views\Explorer\_Explorer.cshtml"
    
    #line default
    #line hidden
    #line 1 "..\..\Views\Explorer\_Explorer.cshtml"
    
    #line default
    #line hidden
    #line 1 "..\..\Views\Explorer\_Explorer.cshtml"
    using System.Security.Policy;
    
    #line default
    #line hidden
    #line 1 "..\..\Views\Explorer\_Explorer.cshtml"
    
    #line default
    #line hidden
    #line 1 "..\..\Views\Explorer\_Explorer.cshtml"
    using System.Web;
    
    #line default
    #line hidden
    #line 1 "..\..\Views\Explorer\_Explorer.cshtml"
    using System.Web.Mvc;
    
    #line default
    #line hidden
    #line 1 "..\..\Views\Explorer\_Explorer.cshtml"
    using System.Web.Mvc.Html;
    
    #line default
    #line hidden
    #line 1 "..\..\Views\Explorer\_Explorer.cshtml"
    using System.Web.UI;
    
    #line default
    #line hidden
    #line 1 "..\..\Views\Explorer\_Explorer.cshtml"
    using System.Web.UI.WebControls;
    
    #line default
    #line hidden
    #line 1 "..\..\Views\Explorer\_Explorer.cshtml"
    using DevExpress.Utils;
    
    #line default
    #line hidden
    #line 1 "..\..\Views\Explorer\_Explorer.cshtml"
    using DevExpress.Web;
    
    #line default
    #line hidden
    #line 1 "..\..\Views\Explorer\_Explorer.cshtml"
    using DevExpress.Web.ASPxClasses;
    
    #line default
    #line hidden
    #line 1 "..\..\Views\Explorer\_Explorer.cshtml"
    using DevExpress.Web.ASPxPopupControl;
    
    #line default
    #line hidden
    #line 1 "..\..\Views\Explorer\_Explorer.cshtml"
    using DevExpress.Web.Mvc;
    
    #line default
    #line hidden
    #line 1 "..\..\Views\Explorer\_Explorer.cshtml"
    using DevExpress.Web.Mvc.UI;
    
    #line default
    #line hidden
    #line 2 "..\..\Views\Explorer\_Explorer.cshtml"
    using VaultExplorer.Controllers;
    
    #line default
    #line hidden
    #line 1 "..\..\Views\Explorer\_Explorer.cshtml"
    using Melnotro.DxpAppServer.Shell.Classes;
    
    #line default
    #line hidden
    
    [System.Web.WebPages.PageVirtualPathAttribute("~/Views/Explorer/_Explorer.cshtml")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorGenerator", "2.0.0.0")]
    public class Explorer : System.Web.Mvc.WebViewPage<string>
    {
        public Explorer()
        {
        }

        public override void Execute()
        {
WriteLiteral("<input");

WriteLiteral(" type=\"hidden\"");

WriteLiteral(" id=\"ContentTypeGuid\"");

WriteAttribute("value", Tuple.Create(" value=\"", 100), Tuple.Create("\"", 114)
            
            #line 11 "..\..\Views\Explorer\_Explorer.cshtml"
, Tuple.Create(Tuple.Create("", 108), Tuple.Create<System.Object, System.Int32>(Model
            
            #line default
            #line hidden
, 108), false)
);

WriteLiteral(">\r\n\r\n<div");

WriteLiteral(" class=\"VaultExplorerCommon\"");

WriteAttribute("CurrentUserIsAdmin", Tuple.Create(" CurrentUserIsAdmin=\"", 152), Tuple.Create("\"", 213)
            
            #line 13 "..\..\Views\Explorer\_Explorer.cshtml"
, Tuple.Create(Tuple.Create("", 173), Tuple.Create<System.Object, System.Int32>(ShellUtils.CheckIsAdmin() ? "1" : "0"
            
            #line default
            #line hidden
, 173), false)
);

WriteLiteral(">\r\n    <div");

WriteLiteral(" class=\"VaultExplorerCommon-Header\"");

WriteLiteral(">\r\n        <div");

WriteLiteral(" id=\"breadcrumbs\"");

WriteLiteral("><ul><li>Top</li><li>> No items selected</li></ul></div>\r\n        <div");

WriteLiteral(" class=\"searchBlock\"");

WriteLiteral(">\r\n");

WriteLiteral("            ");

            
            #line 29 "..\..\Views\Explorer\_Explorer.cshtml"
       Write(Html.DevExpress().TextBox(
                settings => {
                    settings.Name = "tbSearch";
                    settings.ControlStyle.CssClass = "textboxSearch";
                    settings.Properties.NullText = "Search Vault...";
                    settings.Width = Unit.Pixel(165);
                    settings.Properties.ClientSideEvents.KeyPress = "function(s, e){ if (e.htmlEvent.keyCode == 13 || e.htmlEvent.keyCode == 9) { vaultExplorer.VaultSearch();}  }";
                }
            ).GetHtml());

            
            #line default
            #line hidden
WriteLiteral("\r\n            <a");

WriteLiteral(" href=\"javascript:vaultExplorer.VaultSearch();\"");

WriteLiteral(" id=\"beginSearchLink\"");

WriteLiteral("><img");

WriteAttribute("src", Tuple.Create(" src=\"", 1029), Tuple.Create("\"", 1099)
            
            #line 41 "..\..\Views\Explorer\_Explorer.cshtml"
, Tuple.Create(Tuple.Create("", 1035), Tuple.Create<System.Object, System.Int32>(Href("~/EmbeddedContent/Content.VaultExplorerContent.Images.search.png")
            
            #line default
            #line hidden
, 1035), false)
);

WriteLiteral(" /></a>\r\n        </div>\r\n    </div>\r\n\r\n");

WriteLiteral("    ");

            
            #line 47 "..\..\Views\Explorer\_Explorer.cshtml"
Write(Html.Action("ContentLoader", new {firstLoad = true}));

            
            #line default
            #line hidden
WriteLiteral("\r\n</div>\r\n\r\n");

            
            #line 98 "..\..\Views\Explorer\_Explorer.cshtml"
       Write(Html.DevExpress().PopupControl(
                settings =>
                {
                    settings.Name = "pcCreateFolder";
                    settings.CallbackRouteValues = new { Controller = "Explorer", Action = "CreateFolderPopupControl" };
                    settings.LoadContentViaCallback = LoadContentViaCallback.OnFirstShow;
                    settings.ClientSideEvents.BeginCallback = "OnCreateFolderBeginCallback";
                    settings.ClientSideEvents.CloseUp = "function(s, e){ ASPxClientEdit.ClearEditorsInContainer(null, '', true);  $('#CreateOrEditFolderForm').remove(); }";
                    settings.Width = Unit.Pixel(550);
                    settings.Height = Unit.Pixel(350);
                    settings.AllowDragging = true;
                    settings.CloseAction = CloseAction.CloseButton;
                    settings.PopupAnimationType = AnimationType.Fade;
                    settings.HeaderText = "Create Folder";
                    settings.Modal = true;
                    settings.PopupHorizontalAlign = PopupHorizontalAlign.WindowCenter;
                    settings.PopupVerticalAlign = PopupVerticalAlign.WindowCenter;
                    settings.Styles.Content.Paddings.Padding = Unit.Pixel(0);
                }
            ).GetHtml());

            
            #line default
            #line hidden
WriteLiteral("\r\n\r\n");

            
            #line 120 "..\..\Views\Explorer\_Explorer.cshtml"
       Write(Html.DevExpress().PopupControl(
                settings =>
                {
                    settings.Name = "pcEditFolder";
                    settings.CallbackRouteValues = new { Controller = "Explorer", Action = "EditFolderPopupControl" };
                    settings.LoadContentViaCallback = LoadContentViaCallback.OnFirstShow;
                    settings.ClientSideEvents.BeginCallback = "OnCreateFolderBeginCallback";
                    settings.ClientSideEvents.CloseUp = "function(s, e){ ASPxClientEdit.ClearEditorsInContainer(null, '', true); $('#CreateOrEditFolderForm').remove(); }";
                    settings.Width = Unit.Pixel(550);
                    settings.Height = Unit.Pixel(350);
                    settings.AllowDragging = true;
                    settings.CloseAction = CloseAction.CloseButton;
                    settings.PopupAnimationType = AnimationType.Fade;
                    settings.HeaderText = "Edit Folder";
                    settings.Modal = true;
                    settings.PopupHorizontalAlign = PopupHorizontalAlign.WindowCenter;
                    settings.PopupVerticalAlign = PopupVerticalAlign.WindowCenter;
                    settings.Styles.Content.Paddings.Padding = Unit.Pixel(0);
                }
            ).GetHtml());

            
            #line default
            #line hidden
WriteLiteral("\r\n\r\n");

            
            #line 140 "..\..\Views\Explorer\_Explorer.cshtml"
       Write(Html.DevExpress().PopupControl(
                settings =>
                {
                    settings.Name = "pcShare";
                    settings.CallbackRouteValues = new { Controller = "Explorer", Action = "Share" };
                    settings.LoadContentViaCallback = LoadContentViaCallback.OnFirstShow;
                    settings.ClientSideEvents.BeginCallback = "OnpcShareBeginCallback";
                    settings.ClientSideEvents.EndCallback = "OnpcShareEndCallback";
                    settings.ClientSideEvents.CloseUp = "function(s, e){ ASPxClientEdit.ClearEditorsInContainer(null, '', true); }";
                    settings.Width = Unit.Pixel(500);
                    settings.Height = Unit.Pixel(200);
                    settings.AllowDragging = true;
                    settings.CloseAction = CloseAction.CloseButton;
                    settings.PopupAnimationType = AnimationType.Fade;
                    settings.HeaderText = "Sharing Settings";
                    settings.Modal = true;
                    settings.PopupHorizontalAlign = PopupHorizontalAlign.WindowCenter;
                    settings.PopupVerticalAlign = PopupVerticalAlign.WindowCenter;
                    
                }
            ).GetHtml());

            
            #line default
            #line hidden
WriteLiteral("\r\n\r\n");

            
            #line 163 "..\..\Views\Explorer\_Explorer.cshtml"
       Write(Html.DevExpress().PopupMenu(
                settings =>
                {
                    settings.Name = "pmFolders";
                    settings.ShowPopOutImages = DefaultBoolean.True;
                    settings.PopupAction = DevExpress.Web.ASPxClasses.PopupAction.RightMouseClick;
                    settings.Items.Add(item =>
                    {
                        item.Text = "Add Top Level Folder";
                        item.Name = "pmiCreateFolderTopLevel";
                        item.Image.Url = "~/EmbeddedContent/Content.VaultExplorerContent.Images.add.gif";
                    });
                    settings.Items.Add(item =>
                    {
                        item.Name = "pmiCreateFolder";
                        item.Text = "Add Folder";
                        item.Image.Url = "~/EmbeddedContent/Content.VaultExplorerContent.Images.add.gif";
                    });
                    settings.Items.Add(item =>
                    { 
                        item.Name = "pmiEditFolder";
                        item.Text = "Edit Folder";
                        item.Image.Url = "~/EmbeddedContent/Content.VaultExplorerContent.Images.edit.gif";
                    });
                    settings.Items.Add(item =>
                    { 
                        item.Name = "pmiShareFolder";
                        item.Text = "Share Folder";
                        item.Image.Url = "~/EmbeddedContent/Content.VaultExplorerContent.Images.users.png";
                    });
                    settings.Items.Add(item =>
                    { 
                        item.Name = "pmiChangeFollow";
                        item.Text = "Follow: Please wait...";
                        item.Image.Url = "~/EmbeddedContent/Content.VaultExplorerContent.Images.follow.png";
                    });
                    settings.Items.Add(item =>
                    { 
                        item.Name = "pmiRemoveFolder";
                        item.Text = "Remove Folder";
                        item.Image.Url = "~/EmbeddedContent/Content.VaultExplorerContent.Images.remove.png";
                        item.BeginGroup = true;
                    });
                    settings.Items.Add(item =>
                    { 
                        item.Name = "pmiExpandAll";
                        item.Text = "Expand All";
                        item.BeginGroup = true;
                        item.Image.Url = "~/EmbeddedContent/Content.VaultExplorerContent.Images.expand-all.png";
                    });
                    settings.Items.Add(item =>
                    { 
                        item.Name = "pmiCollapseAll";
                        item.Text = "Collapse All";
                        item.Image.Url = "~/EmbeddedContent/Content.VaultExplorerContent.Images.collapse-all.png";
                    });
                    settings.ClientSideEvents.PopUp = "pmFolders_OnPopUp";
                    settings.ClientSideEvents.ItemClick = "pmFolders_OnItemClick";
                    settings.PopupAction = DevExpress.Web.ASPxClasses.PopupAction.RightMouseClick;

                }
            ).GetHtml());

            
            #line default
            #line hidden
WriteLiteral("\r\n\r\n");

            
            #line 221 "..\..\Views\Explorer\_Explorer.cshtml"
       Write(Html.DevExpress().PopupMenu(
                settings =>
                {
                    settings.Name = "pmItemRevision";
                    settings.ClientSideEvents.ItemClick = "pmItemRevision_OnItemClick";
                    settings.PopupAction = DevExpress.Web.ASPxClasses.PopupAction.RightMouseClick;
                    settings.ShowPopOutImages = DefaultBoolean.True;
                    settings.Items.Add(item =>
                    { 
                        item.Text = "Navigate";
                        item.Name = "pmiItemRevisionOpenRevision";
                        item.Image.Url = "~/EmbeddedContent/Content.VaultExplorerContent.Images.navigate.png";
                    });
                    settings.Items.Add(item =>
                    { 
                        item.Text = "Share";
                        item.Name = "pmiItemRevisionShare";
                        item.Image.Url = "~/EmbeddedContent/Content.VaultExplorerContent.Images.add.gif";
                    });
                    settings.Items.Add(item =>
                    { 
                        item.Text = "Full item info";
                        item.Name = "pmiItemSinglePage";
                        item.Image.Url = "~/EmbeddedContent/Content.VaultExplorerContent.Images.information-16.png";
                    }); 
                    settings.Items.Add(item =>
                    { 
                        item.Text = "Full item info";
                        item.Name = "pmiRevisionSinglePage";
                        item.Image.Url = "~/EmbeddedContent/Content.VaultExplorerContent.Images.information-16.png";
                    });
                    settings.Items.Add(item =>
                    {
                        item.Text = "Delete Item";
                        item.Name = "pmiItemRevisionDeleteItem";
                        item.Image.Url = "~/EmbeddedContent/Content.VaultExplorerContent.Images.remove.png";
                    });
                    settings.Items.Add(item =>
                    { 
                        item.Text = "Delete Revision";
                        item.Name = "pmiItemRevisionDeleteRevision";
                        item.Image.Url = "~/EmbeddedContent/Content.VaultExplorerContent.Images.remove.png";
                    });
                }
            ).GetHtml());

            
            #line default
            #line hidden
WriteLiteral("\r\n\r\n");

            
            #line 280 "..\..\Views\Explorer\_Explorer.cshtml"
       Write(Html.DevExpress().LoadingPanel(
                settings =>
                {
                    settings.Name = "VaultExplorerLoadingPanel";
                    settings.Modal = true;
                }
            ).GetHtml());

            
            #line default
            #line hidden
WriteLiteral("\r\n\r\n");

            
            #line 289 "..\..\Views\Explorer\_Explorer.cshtml"
       Write(Html.DevExpress().LoadingPanel(
                settings =>
                {
                    settings.Name = "lp_firstload_cbVaultFolders";
                    settings.Modal = false;
                    settings.ContainerElementID = "splVaultExplorerMain_0";
                    settings.HorizontalOffset = 90;
                }
            ).GetHtml());

            
            #line default
            #line hidden
WriteLiteral("\r\n\r\n");

            
            #line 299 "..\..\Views\Explorer\_Explorer.cshtml"
       Write(Html.DevExpress().LoadingPanel(
                settings =>
                {
                    settings.Name = "lp_cbVaultFolders";
                    settings.Modal = false;
                    settings.ContainerElementID = "splVaultExplorerMain_0";
                   
                }
            ).GetHtml());

            
            #line default
            #line hidden
WriteLiteral("\r\n\r\n");

            
            #line 306 "..\..\Views\Explorer\_Explorer.cshtml"
       Write(Html.DevExpress().LoadingPanel(
                settings =>
                {
                    settings.Name = "lp_cpItemsRevisionsHead";
                    settings.Modal = false;
                    settings.ContainerElementID = "splVaultExplorerMain_1i0";
                }
            ).GetHtml());

            
            #line default
            #line hidden
WriteLiteral("\r\n\r\n");

            
            #line 313 "..\..\Views\Explorer\_Explorer.cshtml"
       Write(Html.DevExpress().LoadingPanel(
                settings =>
                {
                    settings.Name = "lp_tlItemsRevisions";
                    settings.Modal = false;
                    settings.ContainerElementID = "splVaultExplorerMain_1i0";

                }
            ).GetHtml());

            
            #line default
            #line hidden
        }
    }
}
#pragma warning restore 1591
