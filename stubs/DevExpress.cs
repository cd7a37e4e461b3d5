// Stand-in for the DevExpress ASP.NET MVC extensions (not served by any registry): a plain renderer.
// Html.DevExpress().TextBox/PopupControl/PopupMenu/LoadingPanel/TreeList run their settings lambdas and
// write simple HTML; client-event handler names stay on the markup as data-ev-* attributes, and GetScripts and
// GetStyleSheets write the client side (DevExpress.js, DevExpress.css, embedded in this assembly).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Data;
using DevExpress.Data.Linq.Helpers;
using DevExpress.Utils;
using DevExpress.Web;
using DevExpress.Web.ASPxClasses;
using DevExpress.Web.ASPxPopupControl;
using DevExpress.Web.ASPxTreeList;
using Newtonsoft.Json;

namespace DevExpress.Utils
{
    /// <summary>
    /// Only True exists here; the library's DefaultBoolean also has False and Default.
    /// </summary>
    public enum DefaultBoolean { True }
}

namespace DevExpress.Web
{
    public enum AnimationType { Fade }
}

namespace DevExpress.Data
{
    public static class DataItemReader
    {
        public static string Text(object dataItem, string fieldName)
        {
            var value = string.IsNullOrEmpty(fieldName) ? null : DataBinder.Eval(dataItem, fieldName);
            return value == null ? string.Empty : value.ToString();
        }
    }
}

namespace DevExpress.Data.Linq.Helpers
{
    public static class TreeOrder
    {
        /// <summary>Orders flat rows parent first, each followed by its children, with their depth.</summary>
        public static IEnumerable<KeyValuePair<object, int>> Walk(IEnumerable<object> rows, string keyField, string parentField, string parent, int level)
        {
            foreach (var row in rows.Where(r => DataItemReader.Text(r, parentField) == parent))
            {
                yield return new KeyValuePair<object, int>(row, level);
                foreach (var child in Walk(rows, keyField, parentField, DataItemReader.Text(row, keyField), level + 1))
                    yield return child;
            }
        }
    }
}

namespace DevExpress.Web.ASPxClasses
{
    public enum PopupAction { RightMouseClick }
    public enum ColumnResizeMode { NextColumn }
    public enum ScrollBarMode { Auto }

    public class ASPxWebControl
    {
        public static void SetIECompatibilityModeEdge()
        {
            HttpContext.Current.Response.AppendHeader("X-UA-Compatible", "IE=edge");
        }
    }
}

namespace DevExpress.Web.ASPxPopupControl
{
    public enum CloseAction { CloseButton }
    public enum PopupHorizontalAlign { WindowCenter }
    public enum PopupVerticalAlign { WindowCenter }
    public enum LoadContentViaCallback { OnFirstShow }
}

namespace DevExpress.Web.ASPxTreeList
{
    public enum TreeListExpandCollapseAction { NodeDblClick }

    public class ASPxTreeList
    {
        public string FocusedNodeKey { get; set; }
    }
}

namespace DevExpress.Web.Mvc
{
    /// <summary>The plain inputs post under their own names, so the stock binding maps them.</summary>
    public class DevExpressEditorsBinder : DefaultModelBinder
    {
    }

    public class MVCxTreeListNode
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public object KeyObject { get; set; }
        public bool Expanded { get; set; }
        public MVCxTreeListNodeCollection ChildNodes { get; } = new MVCxTreeListNodeCollection();
        public object this[string fieldName]
        {
            set { values[fieldName] = value; }
        }
    }

    public class MVCxTreeListNodeCollection : List<MVCxTreeListNode>
    {
        public MVCxTreeListNode Add()
        {
            var node = new MVCxTreeListNode();
            Add(node);
            return node;
        }
    }

    public class ClientSideEvents
    {
        public string Init { get; set; }
        public string KeyPress { get; set; }
        public string BeginCallback { get; set; }
        public string EndCallback { get; set; }
        public string CloseUp { get; set; }
        public string PopUp { get; set; }
        public string ItemClick { get; set; }
        public string FocusedNodeChanged { get; set; }
        public string ContextMenu { get; set; }
        public string NodeClick { get; set; }

        public string Attributes()
        {
            return string.Concat(GetType().GetProperties().Where(p => p.GetValue(this) != null)
                .Select(p => string.Format(" data-ev-{0}=\"{1}\"", p.Name.ToLower(), HttpUtility.HtmlAttributeEncode((string)p.GetValue(this)))));
        }
    }

    public class BorderStyle { public Unit BorderWidth { get; set; } }
    public class Paddings { public Unit Padding { get; set; } }
    public class ControlStyle
    {
        public string CssClass { get; set; }
        public BorderStyle Border { get; } = new BorderStyle();
        public Paddings Paddings { get; } = new Paddings();
    }
    public class PopupStyles { public ControlStyle Content { get; } = new ControlStyle(); }
    public class EditProperties
    {
        public string NullText { get; set; }
        public ClientSideEvents ClientSideEvents { get; } = new ClientSideEvents();
    }

    public class SettingsBase
    {
        public string Name { get; set; }
        public Unit Width { get; set; }
        public Unit Height { get; set; }
        public object CallbackRouteValues { get; set; }
        public ControlStyle ControlStyle { get; } = new ControlStyle();
        public ClientSideEvents ClientSideEvents { get; } = new ClientSideEvents();
    }

    public class TextBoxSettings : SettingsBase
    {
        public EditProperties Properties { get; } = new EditProperties();
    }

    public class PopupControlSettings : SettingsBase
    {
        public LoadContentViaCallback LoadContentViaCallback { get; set; }
        public bool AllowDragging { get; set; }
        public CloseAction CloseAction { get; set; }
        public AnimationType PopupAnimationType { get; set; }
        public string HeaderText { get; set; }
        public bool Modal { get; set; }
        public PopupHorizontalAlign PopupHorizontalAlign { get; set; }
        public PopupVerticalAlign PopupVerticalAlign { get; set; }
        public PopupStyles Styles { get; } = new PopupStyles();
    }

    public class MenuItemImage { public string Url { get; set; } }
    public class MenuItem
    {
        public string Name { get; set; }
        public string Text { get; set; }
        public bool BeginGroup { get; set; }
        public MenuItemImage Image { get; } = new MenuItemImage();
    }
    public class MenuItemCollection : List<MenuItem>
    {
        public void Add(Action<MenuItem> method)
        {
            var item = new MenuItem();
            method(item);
            Add(item);
        }
    }

    public class PopupMenuSettings : SettingsBase
    {
        public DefaultBoolean ShowPopOutImages { get; set; }
        public PopupAction PopupAction { get; set; }
        public MenuItemCollection Items { get; } = new MenuItemCollection();
    }

    public class LoadingPanelSettings : SettingsBase
    {
        public bool Modal { get; set; }
        public string ContainerElementID { get; set; }
        public int HorizontalOffset { get; set; }
    }

    public class TreeListDataCellTemplateContainer
    {
        public object DataItem { get; set; }
        public MVCxTreeListColumn Column { get; set; }
    }

    public class MVCxTreeListColumn
    {
        public string FieldName { get; set; }
        public string Caption { get; set; }
        public Unit Width { get; set; }
        public bool Visible { get; set; } = true;
        public Action<TreeListDataCellTemplateContainer> DataCellTemplate { get; private set; }
        public void SetDataCellTemplateContent(Action<TreeListDataCellTemplateContainer> content) { DataCellTemplate = content; }
    }

    public class MVCxTreeListColumnCollection : List<MVCxTreeListColumn>
    {
        public MVCxTreeListColumn Add(string fieldName, string caption)
        {
            var column = new MVCxTreeListColumn { FieldName = fieldName, Caption = caption };
            Add(column);
            return column;
        }

        public MVCxTreeListColumn Add(Action<MVCxTreeListColumn> method)
        {
            var column = new MVCxTreeListColumn();
            method(column);
            Add(column);
            return column;
        }
    }

    public class CustomJSPropertiesEventArgs : EventArgs
    {
        public Dictionary<string, object> Properties { get; } = new Dictionary<string, object>();
    }

    public class EnabledSetting { public bool Enabled { get; set; } }
    public class TreeListCookiesSettings { public bool StoreExpandedNodes { get; set; } }
    public class TreeListBehaviorSettings
    {
        public bool AllowFocusedNode { get; set; }
        public ColumnResizeMode ColumnResizeMode { get; set; }
        public TreeListExpandCollapseAction ExpandCollapseAction { get; set; }
    }
    public class TreeListScrollSettings { public ScrollBarMode VerticalScrollBarMode { get; set; } }

    public class TreeListSettings : SettingsBase
    {
        public Action<object, CustomJSPropertiesEventArgs> CustomJSProperties { get; set; }
        public EventHandler PreRender { get; set; }
        public EnabledSetting SettingsLoadingPanel { get; } = new EnabledSetting();
        public EnabledSetting SettingsSelection { get; } = new EnabledSetting();
        public TreeListCookiesSettings SettingsCookies { get; } = new TreeListCookiesSettings();
        public TreeListBehaviorSettings SettingsBehavior { get; } = new TreeListBehaviorSettings();
        public TreeListScrollSettings Settings { get; } = new TreeListScrollSettings();
        public bool AutoGenerateColumns { get; set; }
        public string KeyFieldName { get; set; }
        public string ParentFieldName { get; set; }
        public object RootValue { get; set; }
        public string Theme { get; set; }
        public MVCxTreeListColumnCollection Columns { get; } = new MVCxTreeListColumnCollection();
        public Action<TreeListDataCellTemplateContainer> DataCellTemplate { get; private set; }
        public void SetDataCellTemplateContent(Action<TreeListDataCellTemplateContainer> content) { DataCellTemplate = content; }
    }

    /// <summary>Writes straight to the view's writer, so templates that write there land in place.</summary>
    public abstract class ExtensionBase<TSettings> where TSettings : SettingsBase
    {
        protected readonly TSettings Settings;
        protected readonly ViewContext ViewContext;

        protected ExtensionBase(TSettings settings, ViewContext viewContext)
        {
            Settings = settings;
            ViewContext = viewContext;
        }

        protected string Url(string contentPath)
        {
            return UrlHelper.GenerateContentUrl(contentPath, ViewContext.HttpContext);
        }

        protected string CallbackUrl()
        {
            return new UrlHelper(ViewContext.RequestContext).RouteUrl(new RouteValueDictionary(Settings.CallbackRouteValues));
        }

        /// <summary>The script that sets up the control's client object once its markup is in the page.</summary>
        protected string Client()
        {
            return string.Format("<script>dx.init('{0}');</script>", Settings.Name);
        }

        protected string Open(string tag, string cssClass, string extra)
        {
            return string.Format("<{0} id=\"{1}\" class=\"{2}\"{3}{4}>", tag, Settings.Name, cssClass,
                Settings.ClientSideEvents.Attributes(), extra);
        }

        protected abstract void Render(TextWriter writer);

        public MvcHtmlString GetHtml()
        {
            Render(ViewContext.Writer);
            return MvcHtmlString.Empty;
        }
    }

    public class TextBoxExtension : ExtensionBase<TextBoxSettings>
    {
        public TextBoxExtension(TextBoxSettings settings, ViewContext viewContext) : base(settings, viewContext) { }

        protected override void Render(TextWriter writer)
        {
            // Border and padding from ControlStyle are not written here, unlike DevExpress, which
            // applies them as styles.
            writer.Write("<input type=\"text\" id=\"{0}\" name=\"{0}\" class=\"{1}\" placeholder=\"{2}\" style=\"width:{3}\"{4} />",
                Settings.Name, Settings.ControlStyle.CssClass, HttpUtility.HtmlAttributeEncode(Settings.Properties.NullText),
                Settings.Width, Settings.Properties.ClientSideEvents.Attributes());
        }
    }

    public class PopupControlExtension : ExtensionBase<PopupControlSettings>
    {
        public PopupControlExtension(PopupControlSettings settings, ViewContext viewContext) : base(settings, viewContext) { }

        /// <summary>
        /// Only Name, Width, Height, HeaderText and the callback route reach the markup; Modal,
        /// AllowDragging, alignment, animation, CloseAction, LoadContentViaCallback and Styles are
        /// kept but ignored, unlike DevExpress, which applies them.
        /// </summary>
        protected override void Render(TextWriter writer)
        {
            writer.Write(Open("div", "dx-popup", string.Format(" data-url=\"{0}\" style=\"display:none;width:{1};min-height:{2}\"",
                CallbackUrl(), Settings.Width, Settings.Height)));
            writer.Write("<div class=\"dx-popup-header\">{0}<a href=\"#\" class=\"dx-popup-close\">&times;</a></div>",
                HttpUtility.HtmlEncode(Settings.HeaderText));
            writer.Write("<div class=\"dx-popup-content\"></div></div>" + Client());
        }
    }

    public class PopupMenuExtension : ExtensionBase<PopupMenuSettings>
    {
        public PopupMenuExtension(PopupMenuSettings settings, ViewContext viewContext) : base(settings, viewContext) { }

        protected override void Render(TextWriter writer)
        {
            writer.Write(Open("ul", "dx-menu", " style=\"display:none\""));
            foreach (var item in Settings.Items)
            {
                writer.Write("<li data-name=\"{0}\"{1}><img src=\"{2}\" alt=\"\" />{3}</li>", item.Name,
                    item.BeginGroup ? " class=\"dx-begin-group\"" : string.Empty, Url(item.Image.Url), HttpUtility.HtmlEncode(item.Text));
            }
            writer.Write("</ul>" + Client());
        }
    }

    public class LoadingPanelExtension : ExtensionBase<LoadingPanelSettings>
    {
        public LoadingPanelExtension(LoadingPanelSettings settings, ViewContext viewContext) : base(settings, viewContext) { }

        /// <summary>
        /// Modal, ContainerElementID and HorizontalOffset are ignored and no client setup script is
        /// written, whereas DevExpress uses these settings to place the panel over its container.
        /// </summary>
        protected override void Render(TextWriter writer)
        {
            writer.Write(Open("div", "dx-loading", " style=\"display:none\""));
            writer.Write("Loading&hellip;</div>");
        }
    }

    public class TreeListExtension : ExtensionBase<TreeListSettings>
    {
        private IEnumerable<object> rows = Enumerable.Empty<object>();

        public TreeListExtension(TreeListSettings settings, ViewContext viewContext) : base(settings, viewContext) { }

        public TreeListExtension Bind(object dataObject)
        {
            rows = dataObject is IEnumerable ? ((IEnumerable)dataObject).Cast<object>().ToList() : rows;
            return this;
        }

        /// <summary>
        /// All rows render as one flat, fully expanded table; node expand and collapse, cookies,
        /// selection, scrolling, Theme, AutoGenerateColumns and the loading-panel setting are
        /// ignored, unlike the DevExpress tree list, which honours them.
        /// </summary>
        protected override void Render(TextWriter writer)
        {
            var properties = new CustomJSPropertiesEventArgs();
            if (Settings.CustomJSProperties != null)
                Settings.CustomJSProperties(this, properties);
            // PreRender receives a fresh object that carries only FocusedNodeKey, so setting that
            // key is the one thing the handler can change here; it marks the matching row with
            // dx-focused.
            var treeList = new global::DevExpress.Web.ASPxTreeList.ASPxTreeList();
            if (Settings.PreRender != null)
                Settings.PreRender(treeList, EventArgs.Empty);

            var columns = Settings.Columns.Where(c => c.Visible).ToList();
            writer.Write(Open("div", "dx-treelist", string.Format(" data-url=\"{0}\" data-cp=\"{1}\"", CallbackUrl(),
                HttpUtility.HtmlAttributeEncode(JsonConvert.SerializeObject(properties.Properties)))));
            writer.Write("<table style=\"width:{0}\"><thead><tr>", Settings.Width);
            foreach (var column in columns)
                writer.Write("<th style=\"width:{0}\">{1}</th>", column.Width, HttpUtility.HtmlEncode(column.Caption ?? column.FieldName));
            writer.Write("</tr></thead><tbody>");
            var root = Settings.RootValue == null ? string.Empty : Settings.RootValue.ToString();
            foreach (var row in TreeOrder.Walk(rows, Settings.KeyFieldName, Settings.ParentFieldName, root, 0))
            {
                var key = DataItemReader.Text(row.Key, Settings.KeyFieldName);
                writer.Write("<tr data-key=\"{0}\"{1}>", HttpUtility.HtmlAttributeEncode(key),
                    key == treeList.FocusedNodeKey ? " class=\"dx-focused\"" : string.Empty);
                foreach (var column in columns)
                {
                    // A column with no template of its own falls back to the grid-wide one; if
                    // both are null the call below throws, whereas DevExpress would print the
                    // field's value.
                    writer.Write(column == columns[0] ? "<td style=\"padding-left:{0}em\">" : "<td>", row.Value * 1.5);
                    (column.DataCellTemplate ?? Settings.DataCellTemplate)(new TreeListDataCellTemplateContainer { DataItem = row.Key, Column = column });
                    writer.Write("</td>");
                }
                writer.Write("</tr>");
            }
            writer.Write("</tbody></table></div>" + Client());
        }
    }
}

namespace DevExpress.Web.Mvc.UI
{
    using DevExpress.Web.Mvc;

    public class ExtensionsFactory
    {
        private readonly HtmlHelper html;

        public ExtensionsFactory(HtmlHelper html)
        {
            this.html = html;
        }

        private T Configure<T>(Action<T> method) where T : new()
        {
            var settings = new T();
            method(settings);
            return settings;
        }

        public TextBoxExtension TextBox(Action<TextBoxSettings> method)
        {
            return new TextBoxExtension(Configure(method), html.ViewContext);
        }

        public PopupControlExtension PopupControl(Action<PopupControlSettings> method)
        {
            return new PopupControlExtension(Configure(method), html.ViewContext);
        }

        public PopupMenuExtension PopupMenu(Action<PopupMenuSettings> method)
        {
            return new PopupMenuExtension(Configure(method), html.ViewContext);
        }

        public LoadingPanelExtension LoadingPanel(Action<LoadingPanelSettings> method)
        {
            return new LoadingPanelExtension(Configure(method), html.ViewContext);
        }

        public TreeListExtension TreeList(Action<TreeListSettings> method)
        {
            return new TreeListExtension(Configure(method), html.ViewContext);
        }

        public MvcHtmlString GetScripts()
        {
            return Embedded("script", "DevExpress.js");
        }

        public MvcHtmlString GetStyleSheets()
        {
            return Embedded("style", "DevExpress.css");
        }

        private static MvcHtmlString Embedded(string tag, string file)
        {
            using (var reader = new StreamReader(typeof(ExtensionsFactory).Assembly.GetManifestResourceStream("Stubs." + file)))
                return MvcHtmlString.Create(string.Format("<{0}>{1}</{0}>", tag, reader.ReadToEnd()));
        }
    }

    public static class HtmlHelperExtension
    {
        public static ExtensionsFactory DevExpress(this HtmlHelper html)
        {
            return new ExtensionsFactory(html);
        }
    }
}
