#pragma warning disable 1591

namespace ASP
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using System.Web.Helpers;
    using System.Web.Mvc;
    using System.Web.Mvc.Ajax;
    using System.Web.UI;
    using System.Web.WebPages;
    using DevExpress.Web.Mvc;
    using DevExpress.Web.Mvc.UI;
    using DevExpress.Web.ASPxTreeList;
    
    #line 1 "..\..\Views\Explorer\_VaultItemsRevisions.cshtml"
    using VaultExplorer.ViewModel
    
    #line default
    #line hidden
    ;
    using VaultExplorer;
    
    #line 2 "..\..\Views\Explorer\_VaultItemsRevisions.cshtml"
    using VaultExplorer.Controllers
    
    #line default
    #line hidden
    ;
    using VaultExplorer.Helper;
    
    
    #line 4 "..\..\Views\Explorer\_VaultItemsRevisions.cshtml"
    using VaultExplorer.Enum
    
    #line default
    #line hidden
    ;
    
    #line 5 "..\..\Views\Explorer\_VaultItemsRevisions.cshtml"
    using VaultExplorer.Configuration
    
    #line default
    #line hidden
    ;
    
    [System.Web.WebPages.PageVirtualPathAttribute("~/Views/Explorer/_VaultItemsRevisions.cshtml")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorGenerator", "2.0.0.0")]
    public class _Views_Explorer__VaultItemsRevisions_cshtml : System.Web.Mvc.WebViewPage<System.Collections.Generic.IEnumerable<VaultExplorer.ViewModel.VaultItemsRevisionsViewModel>>
    {
        public override void Execute()
        {
            Write(Html.DevExpress().TreeList(settings => {
                settings.Name = "tlItemsRevisions";
                settings.CallbackRouteValues = new {Controller="Explorer", Action="VaultItemsRevisions"};
                settings.ClientSideEvents.Init = @"function (s, e) { vaultExplorer.bindDownloadRevisionLinks(); }";
                settings.ClientSideEvents.BeginCallback = "vaultExplorer.onTlItemsRevisionsBeginCallback";
                settings.ClientSideEvents.EndCallback = "vaultExplorer.onTlItemsRevisionsEndCallback";
                settings.ClientSideEvents.FocusedNodeChanged = "vaultExplorer.getAspects";
                settings.ClientSideEvents.ContextMenu = "tlItemsRevisions_onContextMenu";
                settings.ClientSideEvents.NodeClick = "vaultExplorer.tlItemsRevisionsNodeClick";
                settings.CustomJSProperties = (s, e) => {
                    var hridList = new Dictionary<string, string>();
                    foreach (var item in Model)
                    {
                        if (string.IsNullOrEmpty(item.ParentGUID))
                            hridList.Add(item.GUID, item.HRID);
                        else
                            hridList.Add(item.GUID, Model.First(m => m.GUID == item.ParentGUID).HRID);
                    }
                    e.Properties["cpItemsHridList"] = hridList;
                };
                settings.SettingsLoadingPanel.Enabled = false;
                settings.SettingsSelection.Enabled = true;
                settings.SettingsCookies.StoreExpandedNodes = true;
                settings.Width = System.Web.UI.WebControls.Unit.Percentage(100);
                settings.ControlStyle.Border.BorderWidth = 0;
                settings.SettingsBehavior.AllowFocusedNode = true;
                settings.SettingsBehavior.ColumnResizeMode = DevExpress.Web.ASPxClasses.ColumnResizeMode.NextColumn;
                settings.SettingsBehavior.ExpandCollapseAction = DevExpress.Web.ASPxTreeList.TreeListExpandCollapseAction.NodeDblClick;
                settings.Settings.VerticalScrollBarMode = DevExpress.Web.ASPxClasses.ScrollBarMode.Auto;
                settings.AutoGenerateColumns = false;
                settings.KeyFieldName = "GUID";
                settings.ParentFieldName = "ParentGUID";                
                settings.RootValue = "";
                settings.Theme = "MelnotroModern";
                settings.SetDataCellTemplateContent(c =>
                {
                    string cellValue = (string)DataBinder.Eval(c.DataItem, c.Column.FieldName);
                    if (c.Column.FieldName == "HRID")
                    {
                        string contentTypeGUID = (string)DataBinder.Eval(c.DataItem, "ContentTypeGUID");
                        string imgUrl = Url.Content("~/") + "EmbeddedContent/Content.VaultExplorerContent.Images.Items." + contentTypeGUID + ".png";
                        ViewContext.Writer.Write(@"<span><img src=""{0}"">{1}</span>", HttpUtility.HtmlEncode(imgUrl), HttpUtility.HtmlEncode(cellValue));
                    } else
                        ViewContext.Writer.Write(@"<span>" + HttpUtility.HtmlEncode(cellValue) + "</span>");
                });
                settings.Columns.Add("HRID", "Item");
                settings.Columns.Add(columnSettings => {
                    columnSettings.FieldName = "RevisionId";
                    columnSettings.Caption = "Revision";
                    columnSettings.Width = 67;
                });
                settings.Columns.Add(columnSettings => {
                    columnSettings.FieldName = "State";
                    columnSettings.Caption = "State";
                });
                settings.Columns.Add(columnSettings => {
                    columnSettings.FieldName = "Description";
                    columnSettings.Caption = "Description";
                    columnSettings.SetDataCellTemplateContent(c =>
                    {
                        string description = (string)DataBinder.Eval(c.DataItem, "Description");
                        ViewContext.Writer.Write(@"<span title='{0}'>{0}</span>", HttpUtility.HtmlEncode(description));
                    });
                });
                settings.Columns.Add(columnSettings => {
                    columnSettings.FieldName = "Comment";
                    columnSettings.Caption = "Comment";
                    columnSettings.SetDataCellTemplateContent(c =>
                    {
                        string comment = (string)DataBinder.Eval(c.DataItem, "Comment");
                        ViewContext.Writer.Write(@"<span title='{0}'>{0}</span>", HttpUtility.HtmlEncode(comment));
                    });
                });
                settings.Columns.Add(columnSettings => {
                    columnSettings.FieldName = "ContentTypeGUID";
                    columnSettings.Visible = false;
                });
                settings.Columns.Add(columnSettings => {
                    columnSettings.FieldName = "RevisionGUID";
                    columnSettings.Visible = false;
                });
                settings.Columns.Add(columnSettings =>
                {
                    columnSettings.Caption = " ";
                    columnSettings.Width = 28;
                    columnSettings.SetDataCellTemplateContent(t => {
                        if ((bool)DataBinder.Eval(t.DataItem, "CanDownloadRevision"))
                            ViewContext.Writer.Write(@"<a href='#' class='link-to-download-revision' data-itemrevision-key='{0}' data-url='{1}'>
                                    <img src='{2}EmbeddedContent/Content.VaultExplorerContent.Images.save.png' title='Download revision' />
                                </a>", HttpUtility.HtmlEncode((string)DataBinder.Eval(t.DataItem, "GUID")), HttpUtility.HtmlEncode(Url.Action("GetItemRevisionDownloadUrl", "Explorer")), HttpUtility.HtmlEncode(Url.Content("~/")));
                    });
                });

                settings.PreRender = (sender, e) => {
                    ASPxTreeList tl = (ASPxTreeList)sender;
                    VaultItemsRevisionsViewModel selectedItemRevision = ((ExplorerController)this.ViewContext.Controller).GetSelectedItemRevision();
                    if (selectedItemRevision != null)
                        tl.FocusedNodeKey = selectedItemRevision.GUID;
                };
            }).Bind(Model).GetHtml());
        }
    }
}
