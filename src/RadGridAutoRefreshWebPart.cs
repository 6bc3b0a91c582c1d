/*
 * A SharePoint web part that shows a Telerik grid of randomly generated rows, a combo box whose
 * selection refreshes the grid over AJAX, and a button that reports how many grid rows are
 * selected. OnInit adjusts the page's submit handling, makes sure a script manager exists and
 * builds the child controls early. OnLoad then makes the combo an AJAX trigger for the grid.
 * Controls are found again by the IDs given in CreateChildControls, so those strings must stay in
 * step. The grid gets its rows from NeedDataSource, which builds a fresh five-row table on every
 * call.
 */
using System;
using System.Data;
using System.Runtime.InteropServices;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint.WebControls;
using Telerik.Web.UI;

namespace RadGridAutoRefreshWebPart
{
    [Guid("b7297f44-2c42-426f-9f7a-fbfbc95f713e")]
    public class RadGridAutoRefreshWebPart : Microsoft.SharePoint.WebPartPages.WebPart
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ((RadAjaxManager)this.FindControl("RadAjaxManager1")).AjaxSettings.AddAjaxSetting(this.FindControl("radCombo"), this.FindControl("RadGrid1"));
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // The script is keyed by type and this.ID, so it is registered once per part instance;
            // it saves the form's original action and sets SharePoint's flag to suppress its
            // submit wrapper.
            this.Page.ClientScript.RegisterStartupScript(typeof(RadGridAutoRefreshWebPart), this.ID, "_spOriginalFormAction = document.forms[0].action;" +
            "_spSuppressFormOnSubmitWrapper=true;", true);
            if (this.Page.Form != null)
            {
                string orgOnSubmit = this.Page.Form.Attributes["onsubmit"];
                // Only the exact default value is rewritten, dropping "return" so the wrapper's
                // result cannot cancel the submit; any other onsubmit value is left as it is.
                if (!string.IsNullOrEmpty(orgOnSubmit) && orgOnSubmit == "return _spFormOnSubmitWrapper();")
                {
                    this.Page.Form.Attributes["onsubmit"] = "_spFormOnSubmitWrapper();";
                }
            }
            System.Web.UI.ScriptManager sm = System.Web.UI.ScriptManager.GetCurrent(this.Page);
            // A page may hold only one ScriptManager, so a RadScriptManager is added only when
            // none is found.
            if (sm == null)
            {
                sm = new RadScriptManager();
                this.Page.Form.Controls.Add(sm);
            }

            // Building the children during init means they exist before postback data is loaded
            // and before OnLoad looks them up.
            this.EnsureChildControls();
        }

        protected override void CreateChildControls()
        {
            base.CreateChildControls();

            RadComboBox cb = new RadComboBox();
            cb.ID = "radCombo";
            cb.AutoPostBack = true;
            // The item values are never read; any change of selection only clears the sort and
            // rebinds the grid.
            cb.Items.Add(new RadComboBoxItem("05", "05"));
            cb.Items.Add(new RadComboBoxItem("15", "15"));
            cb.Items.Add(new RadComboBoxItem("25", "25"));
            cb.SelectedIndexChanged += new RadComboBoxSelectedIndexChangedEventHandler(combo_SelectedIndexChanged);


            RadAjaxManager oRadAjaxManager = new RadAjaxManager();
            oRadAjaxManager.ID = "RadAjaxManager1";

            this.Controls.Add(oRadAjaxManager);
            // Stored under its type so that code looking up the current manager through Page.Items
            // finds this instance.
            this.Page.Items[typeof(RadAjaxManager)] = oRadAjaxManager;


            RadGrid objGrid = CreateRadGrid();

            TextField _FieldControl = new TextField();
            _FieldControl.ID = "fieldControl";
            _FieldControl.FieldName = "fieldControl";
            _FieldControl.Value = "A text field control";
            _FieldControl.Text = "A text field control";

            System.Web.UI.WebControls.Button btn = new System.Web.UI.WebControls.Button();
            btn.Text = "Submit selection";
            btn.Click += new EventHandler(submit_Click);

            System.Web.UI.WebControls.Label lbl = new System.Web.UI.WebControls.Label();
            lbl.ID = "selectionLable";

            // The controls render in the order they are added here.
            this.Controls.Add(objGrid);
            this.Controls.Add(cb);
            this.Controls.Add(_FieldControl);
            this.Controls.Add(btn);
            this.Controls.Add(lbl);
        }

        protected void submit_Click(object sender, EventArgs e)
        {
            ((System.Web.UI.WebControls.Label)this.FindControl("selectionLable")).Text = "Selected items: " + ((RadGrid)this.FindControl("RadGrid1")).SelectedIndexes.Count.ToString();
        }



        protected void combo_SelectedIndexChanged(object o, RadComboBoxSelectedIndexChangedEventArgs e)
        {
            ((RadGrid)this.FindControl("RadGrid1")).MasterTableView.SortExpressions.Clear();
            ((RadGrid)this.FindControl("RadGrid1")).Rebind();
        }

        /// <summary>
        /// This is virtual, so an override can build a different grid, but it must keep the ID
        /// "RadGrid1", which the other methods look up.
        /// </summary>
        protected virtual RadGrid CreateRadGrid()
        {

            RadGrid oGrid = new RadGrid();
            oGrid.ID = "RadGrid1";
            oGrid.Skin = "Vista";
            oGrid.AutoGenerateColumns = false;
            oGrid.AllowPaging = true;
            oGrid.AllowSorting = true;
            oGrid.MasterTableView.CommandItemDisplay = GridCommandItemDisplay.Top;
            oGrid.ClientSettings.Selecting.AllowRowSelect = true;
            oGrid.AllowMultiRowSelection = true;
            oGrid.NeedDataSource += new GridNeedDataSourceEventHandler(oGrid_NeedDataSource);
            oGrid.InsertCommand += new GridCommandEventHandler(oGrid_InsertCommand);


            GridBoundColumn column1 = new GridBoundColumn();
            // Each column is added to the collection before its properties are set, which Telerik
            // requires for columns created in code.
            oGrid.MasterTableView.Columns.Add(column1);
            column1.DataField = "StockTicker";
            column1.HeaderText = "StockTicker";

            GridBoundColumn column2 = new GridBoundColumn();
            oGrid.MasterTableView.Columns.Add(column2);
            column2.DataField = "LastTrade";
            column2.HeaderText = "LastTrade";

            GridBoundColumn column3 = new GridBoundColumn();
            oGrid.MasterTableView.Columns.Add(column3);
            column3.HeaderText = "Change";
            column3.DataField = "Change";
            column3.ItemStyle.Font.Bold = true;

            GridBoundColumn column4 = new GridBoundColumn();
            oGrid.MasterTableView.Columns.Add(column4);
            column4.DataField = "LastUpdated";
            column4.HeaderText = "LastUpdated";

            // This gives each row a checkbox; together with AllowMultiRowSelection, the checked
            // rows fill SelectedIndexes.
            GridClientSelectColumn column5 = new GridClientSelectColumn();
            oGrid.MasterTableView.Columns.Add(column5);
            column5.UniqueName = "ClientSelect";

            return oGrid;
        }

        protected void oGrid_InsertCommand(object source, GridCommandEventArgs e)
        {

        }
        protected void oGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e) 
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("StockTicker");
            dt.Columns.Add("LastTrade");
            dt.Columns.Add("Change");
            dt.Columns.Add("LastUpdated");

            // The seed is the current millisecond, 0 to 999. Each cell is a label followed by a
            // double in [0,1), for example "Change 0.37".
            Random rand = new Random(DateTime.Now.Millisecond);
            for (int i = 0; i < 5; i++)
            {
                dt.Rows.Add("StockTicker " + rand.NextDouble(),
                            "LastTrade " + rand.NextDouble(),
                            "Change " + rand.NextDouble(),
                            "LastUpdated " + rand.NextDouble()
                            );
            }

            ((RadGrid)source).DataSource = dt;


        }

    }
}
