/*
 * Builds a form for a morphological variable's name, type, description and predefined values, and
 * checks the name when OK is clicked. In edit mode each value row keeps its original text in its
 * Tag. The caller can then read NewValues, DeletedValues and RenamedValues, which compare the rows
 * with the variable's PredefinedValueStrings. The caller reads these results after a DialogResult
 * of OK. btnOK_Click sets that result only when the name is neither empty nor taken.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Melbelor.ZAF.Experiment.Service;
using Melbelor.ZAF.Text;
using Melbelor.ZAF.VariableList.Service;
using Melbelor.ZAF.VariableList.Service.DataClasses_1;

namespace Melbelor.ZAF.Morphology.UI
{
	/// <summary>
	/// Dialog that adds a morphological variable or edits one.
	/// </summary>
	internal class NZCMrphUIDlgAddEditMorphologyVariable : Form
	{
		#region Instance data
		private TextBox m_txtName = new TextBox();
		private ComboBox m_cboType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
		private TextBox m_txtDescription = new TextBox();
		private DataGridView m_gridValues = new DataGridView();

		private NZCVlstSVariable1 m_variable;
		/// <summary>
		/// Names the new name must not match, apart from the edited variable's own name.
		/// </summary>
		private List<string> m_existingNames;
		#endregion Instance data

		#region Construction and destruction
		/// <summary>
		/// Constructor. A null variable opens the dialog in add mode.
		/// </summary>
		public NZCMrphUIDlgAddEditMorphologyVariable(NZCVlstSVariable1 variable, NZCExpSExperiment experiment, List<string> existingNames)
		{
			m_variable = variable;
			m_existingNames = existingNames;

			Text = NZCTxtStrings.MorphologicalVariable;
			ClientSize = new Size(420, 300);

			// The four enum values in declaration order, so index 0 makes NumericSingleInstance
			// the default in add mode and MorphologyVariableType never casts a null item.
			m_cboType.Items.AddRange(Enum.GetValues(typeof(MorphologyVariableType)).Cast<object>().ToArray());
			m_cboType.SelectedIndex = 0;

			// UpdateMorphologyVariable takes no new values, so rows are added only in add mode.
			m_gridValues.AllowUserToAddRows = variable == null;
			m_gridValues.Columns.Add("ValueColumn", NZCTxtStrings.PredefinedValues);
			m_gridValues.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

			if (variable != null)
			{
				m_txtName.Text = variable.Name;
				m_cboType.SelectedItem = variable.Tag;
				m_txtDescription.Text = variable.Description;

				// Each row's Tag holds the value as it was, to tell renamed and deleted values.
				foreach (string strValue in variable.PredefinedValueStrings)
				{
					// Rows.Add returns the new row's index, which is used here to set that row's
					// Tag.
					m_gridValues.Rows[m_gridValues.Rows.Add(strValue)].Tag = strValue;
				}
			}

			Button btnOK = new Button { Text = NZCTxtStrings.OK };
			btnOK.Click += new EventHandler(btnOK_Click);
			// Only Cancel closes through its DialogResult; OK has none, so the dialog stays open
			// until btnOK_Click accepts the name.
			Button btnCancel = new Button { Text = NZCTxtStrings.Cancel, DialogResult = DialogResult.Cancel };
			AcceptButton = btnOK;
			CancelButton = btnCancel;

			FlowLayoutPanel pnlButtons = new FlowLayoutPanel { AutoSize = true };
			pnlButtons.Controls.AddRange(new Control[] { btnOK, btnCancel });

			TableLayoutPanel pnlLayout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
			pnlLayout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			pnlLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
			// With two columns the table fills left to right, so each label lands beside its
			// control and the empty label pushes the buttons into the second column.
			foreach (Control control in new Control[] {
				new Label { Text = NZCTxtStrings.Variable }, m_txtName,
				new Label { Text = NZCTxtStrings.Type }, m_cboType,
				new Label { Text = NZCTxtStrings.Description }, m_txtDescription,
				new Label { Text = NZCTxtStrings.PredefinedValues }, m_gridValues,
				new Label(), pnlButtons })
			{
				control.Dock = DockStyle.Fill;
				pnlLayout.Controls.Add(control);
			}
			Controls.Add(pnlLayout);
		}
		#endregion Construction and destruction

		#region Properties
		/// <summary>
		/// Trimmed, so a name of only spaces counts as empty in btnOK_Click.
		/// </summary>
		public string VariableName => m_txtName.Text.Trim();

		public MorphologyVariableType MorphologyVariableType => (MorphologyVariableType)m_cboType.SelectedItem;

		public string VariableDescription => m_txtDescription.Text;

		/// <summary>
		/// The values typed into new rows.
		/// </summary>
		public List<string> NewValues => ValueRows.Where(r => r.Tag == null && !string.IsNullOrEmpty((string)r.Cells[0].Value))
			.Select(r => (string)r.Cells[0].Value).ToList();

		/// <summary>
		/// The variable's values whose rows were deleted.
		/// </summary>
		public List<string> DeletedValues => m_variable == null ? new List<string>()
			: m_variable.PredefinedValueStrings.Except(ValueRows.Select(r => (string)r.Tag)).ToList();

		/// <summary>
		/// The variable's values that were changed, old to new.
		/// </summary>
		public Dictionary<string, string> RenamedValues => ValueRows.Where(r => r.Tag != null && !r.Tag.Equals(r.Cells[0].Value))
			.ToDictionary(r => (string)r.Tag, r => (string)r.Cells[0].Value);

		/// <summary>
		/// Skips the grid's blank new row, which exists only when adding rows is allowed. Example:
		/// values A and B, with A's cell edited to Round and B's row removed, give RenamedValues
		/// {A: Round} and DeletedValues [B].
		/// </summary>
		private IEnumerable<DataGridViewRow> ValueRows => m_gridValues.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow);
		#endregion Properties

		#region Event handlers
		private void btnOK_Click(object sender, EventArgs e)
		{
			// Commits the cell being edited, so the checks and the properties read the typed text.
			m_gridValues.EndEdit();

			// The edited variable may keep its own name.
			if (VariableName.Length == 0)
			{
				MessageBox.Show(NZCTxtMessages.EmptyVariableName, NZCTxtStrings.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			else if (m_existingNames.Contains(VariableName) && (m_variable == null || VariableName != m_variable.Name))
			{
				// Example: when editing Shape with existing names Shape and Colour, Colour is
				// refused here, while Shape itself passes.
				MessageBox.Show(NZCTxtMessages.VariableNameExists, NZCTxtStrings.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			else
			{
				// In a modal dialog this closes the form and tells the caller to read the
				// properties.
				DialogResult = DialogResult.OK;
			}
		}
		#endregion Event handlers
	}
}
