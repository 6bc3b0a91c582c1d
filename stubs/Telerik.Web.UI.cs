// Stand-in for Telerik's ASP.NET AJAX controls: only the members the web part uses, on top of
// System.Web's own controls. RadAjaxManager records its settings but does no partial update.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    /// <summary>
    /// Here Rebind needs a NeedDataSource handler and a DataTable as DataSource, since it sorts
    /// through that table's DefaultView; Telerik's RadGrid also binds other kinds of data source.
    /// </summary>
    public class RadScriptManager : ScriptManager
    {
        /// <summary>
        /// Registers a submit statement holding the form's onsubmit, as .NET does and Mono does not, so that
        /// the AJAX script, which cancels a submit whose onsubmit is not true, lets the button post.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            this.Page.ClientScript.RegisterOnSubmitStatement(typeof(ScriptManager), "onsubmit", this.Page.Form.Attributes["onsubmit"] + "null;");
        }
    }

    public class RadAjaxManager : Control
    {
        public AjaxSettingsCollection AjaxSettings { get; } = new AjaxSettingsCollection();
    }

    public class AjaxSettingsCollection : List<Tuple<Control, Control>>
    {
        public void AddAjaxSetting(Control ajaxifiedControl, Control updatedControl)
        {
            this.Add(Tuple.Create(ajaxifiedControl, updatedControl));
        }
    }

    public class RadComboBoxItem
    {
        private readonly ListItem item;

        public RadComboBoxItem(string text, string value)
        {
            this.item = new ListItem(text, value);
        }

        public static implicit operator ListItem(RadComboBoxItem item)
        {
            return item.item;
        }
    }

    /// <summary>
    /// These arguments carry no text or value, unlike Telerik's, which expose the new and old text
    /// and value of the combo box.
    /// </summary>
    public class RadComboBoxSelectedIndexChangedEventArgs : EventArgs
    {
    }

    public delegate void RadComboBoxSelectedIndexChangedEventHandler(object o, RadComboBoxSelectedIndexChangedEventArgs e);

    public class RadComboBox : DropDownList
    {
        public new event RadComboBoxSelectedIndexChangedEventHandler SelectedIndexChanged;

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            this.SelectedIndexChanged?.Invoke(this, new RadComboBoxSelectedIndexChangedEventArgs());
        }
    }

    public enum GridCommandItemDisplay
    {
        None,
        Top
    }

    public class GridBoundColumn : BoundField
    {
        public override string SortExpression
        {
            get { return this.DataField; }
        }
    }

    public class GridClientSelectColumn : TemplateField, ITemplate
    {
        public GridClientSelectColumn()
        {
            this.ItemTemplate = this;
        }

        public string UniqueName { get; set; }

        public void InstantiateIn(Control container)
        {
            container.Controls.Add(new CheckBox());
        }
    }

    public class GridTableView
    {
        public GridTableView(RadGrid grid)
        {
            this.Columns = grid.Columns;
        }

        public GridCommandItemDisplay CommandItemDisplay { get; set; }

        public DataControlFieldCollection Columns { get; }

        public List<string> SortExpressions { get; } = new List<string>();
    }

    public class GridSelectingSettings
    {
        public bool AllowRowSelect { get; set; }
    }

    public class GridClientSettings
    {
        public GridSelectingSettings Selecting { get; } = new GridSelectingSettings();
    }

    public class GridNeedDataSourceEventArgs : EventArgs
    {
    }

    public delegate void GridNeedDataSourceEventHandler(object source, GridNeedDataSourceEventArgs e);

    public class GridCommandEventArgs : EventArgs
    {
    }

    public delegate void GridCommandEventHandler(object source, GridCommandEventArgs e);

    /// <summary>
    /// A GridView bound from NeedDataSource on the first request, on Rebind and on sorting.
    /// </summary>
    public class RadGrid : GridView
    {
        public RadGrid()
        {
            this.MasterTableView = new GridTableView(this);
        }

        public string Skin { get; set; }

        public bool AllowMultiRowSelection { get; set; }

        public GridTableView MasterTableView { get; }

        public GridClientSettings ClientSettings { get; } = new GridClientSettings();

        public List<int> SelectedIndexes
        {
            get { return this.Rows.Cast<GridViewRow>().Where(row => row.Cells.Cast<TableCell>().SelectMany(cell => cell.Controls.OfType<CheckBox>()).Any(box => box.Checked)).Select(row => row.RowIndex).ToList(); }
        }

        public event GridNeedDataSourceEventHandler NeedDataSource;

        public event GridCommandEventHandler InsertCommand;

        public void Rebind()
        {
            this.NeedDataSource(this, new GridNeedDataSourceEventArgs());
            ((DataTable)this.DataSource).DefaultView.Sort = string.Join(",", this.MasterTableView.SortExpressions);
            this.DataBind();
        }

        /// <summary>
        /// A click on a header sorts on its field: ascending, or descending when it was ascending.
        /// </summary>
        protected override void OnSorting(GridViewSortEventArgs e)
        {
            bool ascending = this.MasterTableView.SortExpressions.Contains(e.SortExpression + " ASC");
            this.MasterTableView.SortExpressions.Clear();
            this.MasterTableView.SortExpressions.Add(e.SortExpression + (ascending ? " DESC" : " ASC"));
            this.Rebind();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!this.Page.IsPostBack)
            {
                this.Rebind();
            }
        }

        protected override void LoadViewState(object savedState)
        {
            object[] state = (object[])savedState;
            base.LoadViewState(state[0]);
            this.MasterTableView.SortExpressions.AddRange((string[])state[1]);
        }

        protected override object SaveViewState()
        {
            return new object[] { base.SaveViewState(), this.MasterTableView.SortExpressions.ToArray() };
        }
    }
}
