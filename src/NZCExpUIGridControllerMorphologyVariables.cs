/*
 * Shows the experiment's custom morphology variables in a grid and lets the user add, edit and
 * delete them through three buttons, a row double-click and a confirmation box. Each row stores
 * its variable in Tag, so edit and delete read the variables back from the selected rows. Changes
 * are sent to Experiment and are not written to the grid here. The grid is rebuilt by FillGrid in
 * the constructor and whenever one of three morphology-variable application events arrives, after
 * that event is moved onto the UI thread. The Edit and Delete buttons are enabled only while rows
 * are selected.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using Melbelor.ZAF.Base.Service;
using Melbelor.ZAF.Base.UI;
using Melbelor.ZAF.Morphology.UI;
using Melbelor.ZAF.Text;
using Melbelor.ZAF.VariableList.Service.DataClasses_1;
using Melbelor.ZAF.VariableList.Service;

namespace Melbelor.ZAF.Experiment.UI
{
    /// <summary>
    /// Grid controller for the grid that displays the list of all morphological variables.
    /// </summary>
	internal class NZCExpUIGridControllerMorphologyVariables : NZCBaseUIGridControllerBase
    {
        #region Instance data
        /// <summary>
        /// Buttons supplied by the owner; their Click events are wired in the constructor, and Edit
        /// and Delete are enabled or disabled by UpdateButtonStates.
        /// </summary>
        private Button m_btnAddVariable;
        private Button m_btnEditVariable;
        private Button m_btnDeleteVariables;

        /// <summary>
        /// Internal column names, used as keys when cells are written in AddVariableToGrid.
        /// </summary>
        private const string m_strVariableColumnName = "VariableColumn";
        private const string m_strTypeColumnName = "TypeColumn";
        private const string m_strMethodColumnName = "MethodColumn";
        private const string m_strDescriptionColumnName = "DescriptionColumn";

        /// <summary>
        /// Maps the row index returned by Rows.Add to that row's variable; FillGrid clears it
        /// together with the rows, so indices restart at zero and Add never meets a duplicate key.
        /// </summary>
        private Dictionary<int, NZCVlstSVariable1> m_mapRowIndexToVariable;
        #endregion Instance data

        #region Construction and destruction
        /// <summary>
        /// Constructor.
        /// </summary>
        public NZCExpUIGridControllerMorphologyVariables(DataGridView dataGridView, Button btnAddVariable, Button btnEditVariable, Button btnDeleteVariables,
            NZIBaseUIMainInterface mainInterface) :
            base(dataGridView, mainInterface, null, null)
        {
            // Each button is stored and its click routed to the matching OnAdd/OnEdit/OnDelete
            // method.
            m_btnAddVariable = btnAddVariable;
            m_btnAddVariable.Click += new EventHandler(m_btnAddVariable_Click);

            m_btnEditVariable = btnEditVariable;
            m_btnEditVariable.Click += new EventHandler(m_btnEditVariable_Click);

            m_btnDeleteVariables = btnDeleteVariables;
            m_btnDeleteVariables.Click += new EventHandler(m_btnDeleteVariables_Click);

            m_mapRowIndexToVariable = new Dictionary<int, NZCVlstSVariable1>();

            // Selection changes keep the button states current, and a double-click opens the edit
            // dialog for that row.
            this.Grid.SelectionChanged += new EventHandler(Grid_SelectionChanged);
            this.Grid.CellMouseDoubleClick += new DataGridViewCellMouseEventHandler(Grid_CellMouseDoubleClick);

            // Populates the grid at once, so it shows the current variables as soon as the
            // controller exists.
            FillGrid();
        }
        #endregion Construction and destruction

        #region Grid
		/// <summary>
		/// Creates a number of columns.
		/// </summary>
		protected override void CreateColumns()
		{
			AddTextBoxColumn(NZCTxtStrings.Variable, m_strVariableColumnName, true, false);
			AddTextBoxColumn(NZCTxtStrings.Type, m_strTypeColumnName, true, false);
			AddTextBoxColumn(NZCTxtStrings.Method, m_strMethodColumnName, true, false);
            // Only the description column uses Fill, so it takes up the width the other three
            // columns leave.
            AddTextBoxColumn(NZCTxtStrings.Description, m_strDescriptionColumnName, true, false, DataGridViewAutoSizeColumnMode.Fill);
        }

		/// <summary>
		/// Fills the grid.
		/// </summary>
        protected override void FillGrid()
		{
            // The flag stays set for the whole rebuild, including the clearing of selection and
            // the button update.
            IsFillingGrid = true;

            // The map and the rows are cleared together so that row indices and map keys stay
            // aligned.
            m_mapRowIndexToVariable.Clear();
			this.Grid.Rows.Clear();

			// Only custom variables selected for the morphology measurement type are listed, which
			// is the same query GetExistingVariableNames uses.
			foreach (NZCVlstSVariable1 variable in Experiment.GetVariablesSelectedForMeasurementType(VariableType.Custom, MeasurementType.Morphology))
			{
				AddVariableToGrid(variable);
			}

			// Clears any selection left after the rows are added, so the refilled grid starts with
			// no row selected.
			this.Grid.ClearSelection();

			UpdateButtonStates();

			IsFillingGrid = false;
		}
        #endregion Grid

        #region Event handling
        /// <summary>
        /// React to an application event.
        /// </summary>
        /// <param name="e">The application event.</param>
        protected override void OnApplicationEvent(ApplicationEvent e, NZCBaseSEventHintBase hint)
		{
            // Events can arrive on other threads; Invoke runs HandleApplicationEvent synchronously
            // on the grid's UI thread.
            if (this.Grid.InvokeRequired)
            {
                ApplicationEventHandler handler = new ApplicationEventHandler(HandleApplicationEvent);
                this.Grid.Invoke(handler, new object[] { e, hint });
            }
            else
            {
                HandleApplicationEvent(e, hint);
            }
        }

        /// <summary>
        /// React to an application event in the context of the UI thread.
        /// </summary>
        /// <param name="e">The application event.</param>
		private void HandleApplicationEvent(ApplicationEvent e, NZCBaseSEventHintBase hint)
		{
			// Any event other than the three morphology-variable changes is ignored.
			switch (e)
			{
				case ApplicationEvent.MorphologyVariablesAdded:
				case ApplicationEvent.MorphologyVariableUpdated:
				case ApplicationEvent.MorphologyVariablesDeleted:
					FillGrid();
					UpdateButtonStates();
					break;
            }
        }
        #endregion Event handling

        #region Grid helper functions

		/// <summary>
		/// Updates the state of the Edit and Delete buttons.
		/// </summary>
		private void UpdateButtonStates()
		{
			// Both buttons share one rule: at least one selected row.
			m_btnEditVariable.Enabled = this.Grid.SelectedRows.Count > 0;
			m_btnDeleteVariables.Enabled = this.Grid.SelectedRows.Count > 0;
		}

		/// <summary>
		/// Adds a morphology variable to the grid.
		/// </summary>
        private void AddVariableToGrid(NZCVlstSVariable1 variable)
		{
			int intRowIndex = this.Grid.Rows.Add();

            // The variable's Tag is cast to its morphology type, which drives the Type, Method and
            // Description cells.
            MorphologyVariableType morphologyVariableType = (MorphologyVariableType)variable.Tag;
			this.Grid.Rows[intRowIndex].Tag = variable;
			this.Grid.Rows[intRowIndex].Cells[m_strVariableColumnName].Value = variable.Name;
            this.Grid.Rows[intRowIndex].Cells[m_strTypeColumnName].Value = morphologyVariableType.ToString();

            // Numeric types show Measurement and text types show Observation; any other type
            // leaves the Method cell empty.
            switch (morphologyVariableType)
            {
                case MorphologyVariableType.NumericSingleInstance:
                case MorphologyVariableType.NumericTimeSeries:
                    this.Grid.Rows[intRowIndex].Cells[m_strMethodColumnName].Value = NZCTxtStrings.Measurement;
                    break;

                case MorphologyVariableType.TextSingleInstance:
                case MorphologyVariableType.TextTimeSeries:
                    this.Grid.Rows[intRowIndex].Cells[m_strMethodColumnName].Value = NZCTxtStrings.Observation;
                    break;
            }

            // For text time series the description is prefixed with the predefined classes, e.g.
            // values red and blue with description "Eye colour" give: The observed classes "red",
            // "blue". Eye colour. An empty list gives: The observed classes -. Eye colour.
            if (morphologyVariableType == MorphologyVariableType.TextTimeSeries)
            {
                StringBuilder sbDescription = new StringBuilder();
                sbDescription.Append("The observed classes ");
                if (variable.PredefinedValueStrings.Count > 0)
                {
                    // The bFirst flag puts ", " before every value except the first.
                    bool bFirst = true;

                    foreach (string value in variable.PredefinedValueStrings)
                    {
                        if (!bFirst)
                        {
                            sbDescription.Append(", ");
                        }
                        else
                        {
                            bFirst = false;
                        }

                        sbDescription.Append(@"""" + value + @"""");
                    }
                }
                else
                {
                    sbDescription.Append("-");
                }

                sbDescription.Append(". ");
                sbDescription.Append(variable.Description);

                this.Grid.Rows[intRowIndex].Cells[m_strDescriptionColumnName].Value = sbDescription.ToString();
            }
            else
            {
                this.Grid.Rows[intRowIndex].Cells[m_strDescriptionColumnName].Value = variable.Description;
            }

            m_mapRowIndexToVariable.Add(intRowIndex, variable);
		}

        /// <summary>
        /// Add a new morphology variable.
        /// </summary>
        private void OnAddVariable()
		{
			// Null is passed as the variable and the current names are passed in as well; the grid
			// is not refreshed here.
			using (NZCMrphUIDlgAddEditMorphologyVariable dlg = new NZCMrphUIDlgAddEditMorphologyVariable(null, Experiment, GetExistingVariableNames()))
			{
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					// NewValues is passed as a read-only view.
					Experiment.AddNewMorphologyVariable(dlg.VariableName, dlg.MorphologyVariableType, dlg.VariableDescription, dlg.NewValues.AsReadOnly());
				}
			}
		}

        /// <summary>
        /// Edit a morphological variable.
        /// </summary>
        private void OnEditVariable()
		{
			// Only the first selected row is edited, even when several are selected.
			if (this.Grid.SelectedRows.Count > 0)
			{
				NZCVlstSVariable1 variable = (NZCVlstSVariable1)this.Grid.SelectedRows[0].Tag;
				EditVariable(variable);
			}
		}

        /// <summary>
        /// Edit a morphological variable.
        /// </summary>
        private void EditVariable(NZCVlstSVariable1 variable)
        {
            // A row whose Tag is null is skipped without opening a dialog.
            if (variable != null)
            {
                using (NZCMrphUIDlgAddEditMorphologyVariable dlg = new NZCMrphUIDlgAddEditMorphologyVariable(variable, Experiment, GetExistingVariableNames()))
                {
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        // The dialog's deleted and renamed values are passed on with the new name,
                        // type and description.
                        Experiment.UpdateMorphologyVariable(variable, dlg.VariableName, dlg.MorphologyVariableType, dlg.VariableDescription, dlg.DeletedValues, dlg.RenamedValues);
                    }
                }
            }
        }

        /// <summary>
        /// Delete morphological variables.
        /// </summary>
        private void OnDeleteVariables()
		{
			List<NZCVlstSVariable1> selectedVariables = new List<NZCVlstSVariable1>();

			// Rows whose Tag is null are left out of the deletion list.
			foreach (DataGridViewRow row in this.Grid.SelectedRows)
			{
				NZCVlstSVariable1 variable = (NZCVlstSVariable1)row.Tag;

				if (variable != null)
				{
					selectedVariables.Add(variable);
				}
			}

			// Check for morph data.
			bool bSelectionIncludesVariableWithData = false;
			// The loop stops at the first variable that subjects use, because one is enough to
			// choose the with-data message.
			foreach (NZCVlstSVariable1 variable in selectedVariables)
			{
                if (Experiment.IsVariableUsedBySubjects(variable.ID))
				{
					bSelectionIncludesVariableWithData = true;
					break;
				}
			}

			string strMessage = string.Empty;
			// One variable gets the singular message and any other count gets the plural one; a
			// count of zero would take the plural branch, but the Delete button is disabled when
			// nothing is selected.
			if (selectedVariables.Count == 1)
			{
				strMessage = bSelectionIncludesVariableWithData ? NZCTxtMessages.DeleteMorphologicalVariableWithData : NZCTxtMessages.DeleteMorphologicalVariable;
			}
			else
			{
				strMessage = bSelectionIncludesVariableWithData ? NZCTxtMessages.DeleteMorphologicalVariablesWithData : NZCTxtMessages.DeleteMorphologicalVariables;
			}

			if (MessageBox.Show(strMessage, NZCTxtStrings.ApplicationName,
				MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				// Deletion happens only after the user answers Yes.
				Experiment.DeleteMorphologyVariables(selectedVariables);
			}
		}
        #endregion Grid helper functions

        #region Helper functions
        /// <summary>
        /// Gets a list with all current variable names.
        /// </summary>
        private List<string> GetExistingVariableNames()
		{
			List<string> variableNames = new List<string>();

			// Names come from Experiment rather than from the grid rows, so the list matches the
			// stored variables.
			foreach (NZCVlstSVariable1 variable in Experiment.GetVariablesSelectedForMeasurementType(VariableType.Custom, MeasurementType.Morphology))
			{
				variableNames.Add(variable.Name);
			}

			return variableNames;
		}
        #endregion Helper functions

        #region Event handlers
        /// <summary>
        /// Each button handler forwards to its operation method without extra logic.
        /// </summary>
        private void m_btnAddVariable_Click(object sender, EventArgs e)
        {
            OnAddVariable();
        }

        private void m_btnEditVariable_Click(object sender, EventArgs e)
        {
            OnEditVariable();
        }

        private void m_btnDeleteVariables_Click(object sender, EventArgs e)
        {
            OnDeleteVariables();
        }

        /// <summary>
        /// Keeps Edit and Delete enabled only while rows are selected.
        /// </summary>
        private void Grid_SelectionChanged(object sender, EventArgs e)
        {
            UpdateButtonStates();
        }

        private void Grid_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // A RowIndex of -1 means the column header was double-clicked, which is ignored.
            if (e.RowIndex >= 0)
            {
                NZCVlstSVariable1 variable = (NZCVlstSVariable1)this.Grid.Rows[e.RowIndex].Tag;
                EditVariable(variable);
            }
        }
        #endregion Event handlers
    }
}
